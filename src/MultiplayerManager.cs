/*
 * Drives online matches over Steam lobbies and peer-to-peer packets as a state machine stored in
 * MultiplayerClientState, whose setter arms the watchdog, toggles input and updates the status
 * bar. Players search for, create or join a lobby and mark themselves ready. When all are ready
 * the owner broadcasts Connect, each client loads the environment and replies with Connect, the
 * owner loads once everyone has answered, and its StartGame message sends all into warmup.
 * LateUpdate polls packets, pings, checks timeouts and ticks the lobby timers, while deaths feed
 * CheckGameOver, where the owner picks the winner and clients apply its EndGame message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerManager : MonoBehaviour, INetworkClient
{
	/// <summary>
	/// Cached singleton: Awake assigns it, and the Instance getter searches the scene only while it
	/// is still null.
	/// </summary>
	private static MultiplayerManager instance;

	/// <summary>
	/// Countdown labels that mirror the kick timer: they start with its timeout, LateUpdate
	/// refreshes them each frame with its current time, and they stop with it or with
	/// StopAllTimers.
	/// </summary>
	public LobbyTimerText[] lobbyTimerText;
	public StatusBarPanel statusBarPanel;

	/// <summary>
	/// One timer per LobbyTimerType, filled in Initialize, and all three report to OnLobbyTimer.
	/// LateUpdate indexes and ticks every entry, so Initialize must run before any code that
	/// touches this dictionary.
	/// </summary>
	private Dictionary<LobbyTimerType, LobbyTimer> lobbyTimers;

	// ------------------------------------------------------------------------
	// Private Variables

	private bool gameInProgress;

	private LobbyManager lobbyManager;
	private SteamNetwork steamNetwork;

	/// <summary>
	/// Set on lobby entry when the state was CreatingPrivateLobby and cleared when a game starts.
	/// It decides whether the owner reopens the lobby for matchmaking or re-sends friend invites.
	/// </summary>
	private bool isPrivateLobby;
	/// <summary>
	/// Local copy of Steam lobby ownership. It is taken on lobby entry and re-read in MemberLeft,
	/// so a member who inherits the lobby takes over the owner's duties.
	/// </summary>
	private bool imLobbyOwner;

	/// <summary>
	/// Set by OnRematch so the next OnOnlineSelectScreenShow re-enters the current lobby, or
	/// creates a new one if it is gone. CreateLobby and OnLeaveLobby clear it.
	/// </summary>
	private bool isReloading;
	private bool wasInvited;

	/// <summary>
	/// Unscaled time of the last received packet. LateUpdate raises a network timeout when it falls
	/// more than 20 seconds behind while peers exist and the state is an in-game one.
	/// </summary>
	private float lastMessageReceiveTime;
	private float roundStartTime;

	/// <summary>
	/// Makes ShowErrorMessage and OnNetworkTimeOut show one error per failure. It is cleared by
	/// ClearErrorVisible, Reset and ResetErrorMessage.
	/// </summary>
	private bool isErrorVisible;
	/// <summary>
	/// Earliest unscaled time for the next ping. StartGame pushes the first ping one second past
	/// the start of the round.
	/// </summary>
	private float nextPingTime;

	/// <summary>
	/// Text of the last error. It is kept so OnEnvironmentInitialized can show it again when the
	/// scene returns in the None state.
	/// </summary>
	private string errorMsg = string.Empty;
	/// <summary>
	/// True while an early start with the current members is pending. It lets CheckAllPlayersReady
	/// connect from WaitingForOpponent, and it makes the kick timer force the remaining players
	/// ready.
	/// </summary>
	private bool isPlayNow;

	/// <summary>
	/// Shared level seed: the owner rolls it and writes it to lobby data, and joiners take it from
	/// OnLobbyEnter.
	/// </summary>
	private int currSeed;
	/// <summary>
	/// Set once the kick timer has fired and a connect is awaited. While it is set, StartTimer and
	/// CheckKickTimerStart return at once; OnNewGame, OnNewRound, Reset and MemberLeft clear it.
	/// </summary>
	private bool isWaitingForConnecting;

	/// <summary>
	/// Watchdog deadline in unscaled seconds, or -1 when disarmed; CheckWatchDog treats any
	/// negative value as disarmed.
	/// </summary>
	private float nextTimeOut = -1;
	/// <summary>
	/// Player slot of the round winner. It is -1 after a new game or round and 1 when the local
	/// player forfeits, and CalculateEloChange uses it as the skills key when scoring a loss.
	/// </summary>
	private int winnerId;

	/// <summary>
	/// Indexed by PlaySFX; callers pass 0 when a member arrives and 1 when one leaves.
	/// </summary>
	public AudioClip[] audioClips;

	// ------------------------------------------------------------------------
	// Public

	public static MultiplayerManager Instance
	{
		get
		{
			// This lookup covers the case where Awake has not run yet. When no instance exists the
			// getter throws instead of returning null.
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (MultiplayerManager)) as MultiplayerManager;
				if (instance == null)
				{
					throw new UnityException("MultiplayerManager not found");
				}
			}
			return instance;
		}
	}

	public bool IsGameInProgress
	{
		get { return gameInProgress; }
	}

	public bool IsStatusBarVisible()
	{
		return statusBarPanel.IsVisible();
	}

	public void DisableWatchDog()
	{
		nextTimeOut = -1;
	}

	/// <summary>
	/// Sets the deadline in unscaled time, so slowing or pausing timeScale does not stretch it. For
	/// example, a timeout of 15 at time 100 gives a deadline of 115, and any negative timeout
	/// disarms the watchdog.
	/// </summary>
	public void EnableWatchDog(float timeout)
	{
		if (timeout >= 0)
		{
			nextTimeOut = Time.unscaledTime + timeout;
		}
		else
		{
			nextTimeOut = -1;
		}
	}

	/// <summary>
	/// Reports expiry only while the watchdog is armed. LateUpdate turns a true result into
	/// OnNetworkTimeOut and skips the rest of that frame.
	/// </summary>
	private bool CheckWatchDog()
	{
		if (nextTimeOut < 0)
		{
			return false;
		}

		if (Time.unscaledTime > nextTimeOut)
		{
			return true;
		}

		return false;
	}

	public SteamNetwork SteamNetwork
	{
		get { return steamNetwork; }
	}

	/// <summary>
	/// Reads and writes the shared MultiplayerClientState. The setter runs each state's entry
	/// actions, so assigning the same state again repeats them: the watchdog is re-armed and the
	/// timers are stopped again.
	/// </summary>
	private ClientState ClientState
	{
		get { return MultiplayerClientState.ClientState; }
		set
		{
			MultiplayerClientState.ClientState = value;

			switch (MultiplayerClientState.ClientState)
			{
				// The status text only appears when no lobby exists yet, so an owner who searches
				// from inside its own lobby keeps the lobby screen as it is.
				case ClientState.SearchingLobby:
					DisableWatchDog();
					if (!steamNetwork.IsLobbyValid())
					{
						UpdateStatusMessage("SEARCHING GAME", true, 1f, true);
						UpdateProgressValue(1f);
					}

					GameManager.Instance.EnableInput();
					break;

				case ClientState.WaitingForOpponent:
					DisableWatchDog();
					break;

				// Connecting and RestartingConnection lock the game, mark a game in progress and
				// stop the lobby timers. Their watchdog lengths, 15 and 10, are the same ranges
				// LateUpdate feeds to InverseLerp for the progress bar.
				case ClientState.Connecting:
					GUIManager.Instance.StateGame = StateGame.isLock;
					gameInProgress = true;
					EnableWatchDog(15f);
					GameManager.Instance.DisableInput();
					StopAllTimers();
					UpdateStatusMessage("CONNECTING", true, 0, false);
					break;

				case ClientState.RestartingConnection:
					GUIManager.Instance.StateGame = StateGame.isLock;
					gameInProgress = true;
					EnableWatchDog(10f);
					GameManager.Instance.DisableInput();
					StopAllTimers();
					UpdateStatusMessage("RESTARTING", true, 0, false);
					break;

				case ClientState.Connected:
					EnableWatchDog(15f);
					UpdateStatusMessage("CONNECTING", true, 1f, false);
					break;

				case ClientState.EnteringLobby:
					EnableWatchDog(10f);
					GameManager.Instance.DisableInput();
					UpdateStatusMessage("JOINING GAME", true, 1f, false);
					break;

				case ClientState.CreatingLobby:
				case ClientState.CreatingPrivateLobby:
					EnableWatchDog(10f);
					GameManager.Instance.DisableInput();
					UpdateStatusMessage("CREATING GAME", true, 0f, false);
					break;

				case ClientState.WaitingForReady:
					DisableWatchDog();
					break;

				default:
					DisableWatchDog();
					break;
			}
		}
	}

	/// <summary>
	/// While searching, the status button only cancels the search and moves focus back to a menu
	/// button. In any other state it abandons the lobby and returns to the menu; the bar hides in
	/// both cases.
	/// </summary>
	public void OnStatusButton()
	{
		StopAllTimers();
		ResetErrorMessage();

		switch (ClientState)
		{
			case ClientState.SearchingLobby:
				StopSearchingGames();
				InputHandlerManager.Instance.SetSelectedGameObject(GUIManager.Instance.pcMenuButtons[1].MenuButtons[1]);
				break;

			default:
				ClientState = ClientState.None;
				OnLeaveLobby(true);
				GameManager.Instance.BackFromMultiplayerOnError();
				break;
		}

		statusBarPanel.Hide();
	}

	public bool ImLobbyOwner
	{
		get { return imLobbyOwner; }
	}

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Casting Platform.Current throws if the current platform is not a SteamPlatform. All other
	/// members that use steamNetwork, lobbyManager or lobbyTimers depend on this method having run.
	/// </summary>
	public void Initialize()
	{
		steamNetwork = ((SteamPlatform) Platform.Current).Network;

		lobbyManager = new LobbyManager();
		PresentationManager.Instance.Initialize();
		LobbyMembersManager.Initialize();
		P2PManager.Initialize();

		lobbyTimers = new Dictionary<LobbyTimerType, LobbyTimer>();
		lobbyTimers.Add(LobbyTimerType.SearchGame, new LobbyTimer(LobbyTimerType.SearchGame, 3f, OnLobbyTimer));
		lobbyTimers.Add(LobbyTimerType.KickTimer, new LobbyTimer(LobbyTimerType.KickTimer, 10f, OnLobbyTimer));
		lobbyTimers.Add(LobbyTimerType.CreatingGame, new LobbyTimer(LobbyTimerType.CreatingGame, 0.2f, OnLobbyTimer));

		// An invite passed as a launch argument is handled by the WasInvited coroutine; a result
		// of 0 means no invite was found.
		var wasInvitedToLobbyId = WasInvitedToLobby();
		if (wasInvitedToLobbyId > 0)
		{
			StartCoroutine(WasInvited(wasInvitedToLobbyId));
		}
	}

	private void UpdateStatusMessage(string msg, bool showDots, float progress, bool buttonActive)
	{
		statusBarPanel.UpdateMessage(msg, showDots, buttonActive);
		UpdateProgressValue(progress);
	}

	private void UpdateProgressValue(float value)
	{
		statusBarPanel.UpdateProgressValue(value);
	}

	public void ResetState()
	{
		ClientState = ClientState.None;
	}

	/// <summary>
	/// Clears the per-session flags but keeps ownership, the seed and the client state.
	/// </summary>
	public void Reset()
	{
		ClearErrorVisible();
		isReloading = false;
		gameInProgress = false;
		isPlayNow = false;
		isWaitingForConnecting = false;
	}

	private void StartTextTimers(float value)
	{
		for (int i = 0; i < lobbyTimerText.Length; i++)
		{
			lobbyTimerText[i].StartTimer(value);
		}
	}

	private void StopTextTimers()
	{
		for (int i = 0; i < lobbyTimerText.Length; i++)
		{
			lobbyTimerText[i].StopTimer();
		}
	}

	private void UpdateTextTimers(float value)
	{
		for (int i = 0; i < lobbyTimerText.Length; i++)
		{
			lobbyTimerText[i].UpdateTimer(value);
		}
	}

	public void OnOnlineSelectScreenShow()
	{
		statusBarPanel.Hide();

		// A rematch re-enters the existing lobby without scheduling another reload. If the lobby
		// is gone, it creates a new one and stops here, since there is nothing left to rebuild.
		if (isReloading)
		{
			if (steamNetwork.IsLobbyValid())
			{
				OnLobbyEnter(currSeed, false);
			}
			else
			{
				CreateLobbyNow();
				return;
			}
		}

		statusBarPanel.Hide();

		LobbyMembersManager.ClearLeftMembers();

		Reset();
		LobbyMembersManager.RefreshLobbyMembers();

		// The owner of a public lobby reopens it for matchmaking, while the owner of a private
		// lobby re-sends friend invites instead.
		if (ImLobbyOwner)
		{
			if (!isPrivateLobby)
			{
				lobbyManager.OpenLobby(false);
			}
			else
			{
				InviteFriend();
			}
		}

		wasInvited = false;

		// The state follows fullness, so LateUpdate runs the matching ready checks from the next
		// frame.
		if (steamNetwork.IsLobbyFull())
		{
			ClientState = ClientState.WaitingForReady;
		}
		else
		{
			ClientState = ClientState.WaitingForOpponent;
		}

		bool allReady = true;

		foreach (LobbyMember member in LobbyMembersManager.LobbyMembers.Values)
		{
			if (member != null)
			{
				var playerId = member.playerId;

				AvatarsManager.Instance.ShowLobbyAvatar(playerId);

				LobbyMembersManager.RefreshMemberInfo(member);

				// Both branches apply the member's character; only the ready flag differs between
				// them.
				if (member.ready)
				{
					ReplaceCharacter(member.playerId, member.charId);
				}
				else
				{
					ReplaceCharacter(member.playerId, member.charId);
					allReady = false;
				}

				ChangePlayerReadyState(playerId, member.ready);
			}
		}

		// If a kick countdown is already running, the labels restart from its remaining time
		// rather than from a full timeout.
		if (!allReady)
		{
			if (lobbyTimers[LobbyTimerType.KickTimer].IsActive())
			{
				StartTextTimers(lobbyTimers[LobbyTimerType.KickTimer].CurrentTime());
			}
		}

		CheckAllPlayersReady();
	}

	/// <summary>
	/// Leaving the select screen abandons the lobby, except in Connecting or Connected, so hiding
	/// it on the way into a match keeps the lobby.
	/// </summary>
	public void OnMultiplayerSelectHide()
	{
		if (ClientState != ClientState.Connecting && ClientState != ClientState.Connected)
		{
			LeaveLobby(true);
		}
	}

	/// <summary>
	/// Continues the handshake once the environment is ready. A missing lobby sends the player back
	/// to the menu. In Connected or RestartingScene the owner starts the game, while a client sends
	/// Connect to the owner, which records it in OnNewGamePlayerConnected. In None, a pending error
	/// is shown again or the player is sent back.
	/// </summary>
	public void OnEnvironmentInitialized()
	{
		if (!steamNetwork.IsLobbyValid())
		{
			GameManager.Instance.BackToMenuFromOnlinePlay();
			LeaveLobby(true);
			return;
		}

		switch (ClientState)
		{
			case ClientState.Connected:
				statusBarPanel.Hide();

				if (ImLobbyOwner)
				{
					SendStartGame();
				}
				else
				{
					P2PManager.SendP2PPacket(steamNetwork.GetLobbyOwner(), new BaseServerMessage(GameNetworkMessage.Connect));
				}

				GameManager.Instance.SetNetworkClient(this);
				break;

			case ClientState.RestartingScene:
				statusBarPanel.Hide();

				if (ImLobbyOwner)
				{
					SendStartGame();
				}
				else
				{
					P2PManager.SendP2PPacket(steamNetwork.GetLobbyOwner(), new BaseServerMessage(GameNetworkMessage.Connect));
				}

				GameManager.Instance.SetNetworkClient(this);
				break;

			case ClientState.None:
				if (isErrorVisible)
				{
					ShowErrorMessage(errorMsg);
					LeaveLobby(true);
				}
				else
				{
					GameManager.Instance.BackFromMultiplayerOnError();
				}

				break;
		}
	}

	public bool WasInvitedToLobbyNow
	{
		get { return wasInvited; }
	}

	public void InviteFriend()
	{
		steamNetwork.InviteFriendToLobby();
	}

	public void OnLobbyInvite()
	{
		wasInvited = true;
	}

	/// <summary>
	/// Keeps input disabled across two frames and a 0.3 second wait, repeating the call each time.
	/// It then switches to online mode, marks the invite, enters EnteringLobby and waits frame by
	/// frame until Steam reports itself initialized before joining.
	/// </summary>
	private IEnumerator WasInvited(ulong lobbyId)
	{
		GameManager.Instance.DisableInput();
		yield return null;
		yield return null;
		GameManager.Instance.DisableInput();
		yield return new WaitForSeconds(0.3f);
		GameManager.Instance.DisableInput();

		var lobby = new Steamworks.CSteamID(lobbyId);

		if (Debugger.Multiplayer)
		{
			Debug.Log("MultiplayerManager: WasInvited to lobby: " + lobby.m_SteamID);
		}

		S.GameMode = GameMode.Online;

		wasInvited = true;

		this.ClientState = ClientState.EnteringLobby;

		do
		{
			yield return null;
		} while (!SteamManager.Initialized);

		JoinLobby(lobby);
	}

	/// <summary>
	/// Looks for +connect_lobby and parses the next argument as the lobby id. A missing or
	/// malformed argument throws inside the try and yields 0. For example, the arguments
	/// +connect_lobby 123 return 123.
	/// </summary>
	private ulong WasInvitedToLobby()
	{
		try
		{
			var cmdLine = Environment.GetCommandLineArgs();

			for (int i = 0; i < cmdLine.Length; i++)
			{
				if (cmdLine[i] == "+connect_lobby")
				{
					return Convert.ToUInt64(cmdLine[i + 1]);
				}
			}

			return 0;
		}
		catch
		{
			return 0;
		}
	}

	public int GetNumLobbyMembers()
	{
		return steamNetwork.GetNumLobbyMembers();
	}

	public void ClearErrorVisible()
	{
		isErrorVisible = false;
	}

	/// <summary>
	/// Does nothing while an error is already shown or while the client is idle; otherwise
	/// ShowErrorMessage leaves the lobby and shows the timeout.
	/// </summary>
	private void OnNetworkTimeOut()
	{
		if (isErrorVisible)
		{
			return;
		}

		if (ClientState != ClientState.None)
		{
			if (Debugger.Multiplayer)
			{
				Debug.LogWarning("The connection closed unexpectedly");
			}

			ShowErrorMessage("Network timeout!");
		}
	}

	public float RoundStartTime
	{
		get { return roundStartTime; }
	}

	private void SendStartGame()
	{
		StartCoroutine(DelayStartGame());
	}

	/// <summary>
	/// Broadcasts StartGame, which clients answer with PrepareNewGame, then enters warmup itself
	/// 0.05 seconds later.
	/// </summary>
	private IEnumerator DelayStartGame()
	{
		P2PManager.SendP2PPacket(new BaseServerMessage(GameNetworkMessage.StartGame));
		yield return new WaitForSeconds(0.05f);
		PrepareNewGame();
	}

	/// <summary>
	/// Reports the local player's death with slot 0's points narrowed to short and the cause as a
	/// byte. Receivers handle it as PlayerFail.
	/// </summary>
	private void SendDeathMessage(TypeGameOver type, bool isRed)
	{
		if (Debugger.MultiplayerMessages)
		{
			Debug.Log("SendDeathMessage!");
		}

		var points = GameManager.Instance.GetPlayerPoints(0);
		var message = new PlayerFailMessage((byte) type, (short) points, isRed);
		P2PManager.SendP2PPacket(message);
	}

	/// <summary>
	/// Broadcasts another player's death with that player's Steam id and points. Nothing is sent
	/// when no member holds that slot.
	/// </summary>
	private void SendForceDeathMessage(int playerId)
	{
		ulong steamId = 0;
		var member = LobbyMembersManager.GetLobbyMemberById(playerId);
		if (member != null)
		{
			steamId = member.steamID.m_SteamID;
			var points = GameManager.Instance.GetPlayerPoints(playerId);
			var message = new PlayerForceFailMessage(steamId, (short) points);
			P2PManager.SendP2PPacket(message);
		}
	}

	/// <summary>
	/// Sends the local points plus one, so an action at 41 points reports 42.
	/// </summary>
	private void SendActionMessage(int direction)
	{
		var points = GameManager.Instance.GetPlayerPoints(0) + 1;
		var message = new PlayerActionMessage((byte) direction, (short) points);
		P2PManager.SendP2PPacket(message);
	}

	private void SendRoundEndMessage(ulong steamId, int playerId)
	{
		if (Debugger.MultiplayerMessages)
		{
			Debug.Log("SendRoundEndMessage!");
		}

		var points = GameManager.Instance.GetPlayerPoints(playerId);
		var message = new EndGameMessage(steamId, (short) points);
		P2PManager.SendP2PPacket(message);
	}

	/// <summary>
	/// Syncs the local ready flag with the panel that owns it: the lobby panel while waiting or
	/// presenting, the end panel after a round, and false in any other state. Lobby member data is
	/// written only when the value actually changes.
	/// </summary>
	private void CheckIsReadyValid()
	{
		var localMember = LobbyMembersManager.LocalMember();
		if (localMember != null)
		{
			var newReady = false;

			if (ClientState == ClientState.WaitingForOpponent || ClientState == ClientState.WaitingForReady || ClientState == ClientState.Presentation)
			{
				newReady = OnlineLobbyPanel.Instance.IsLocalPlayerReady();
			}

			if (ClientState == ClientState.RoundFinished)
			{
				newReady = OnlineEndPanel.Instance.IsLocalPlayerReady();
			}

			if (localMember.ready != newReady)
			{
				UpdateLobbyMemberReadyData(newReady);
				localMember.ready = newReady;
			}
		}
	}

	/// <summary>
	/// Updates the owner's play-now button. With two or more members it is shown and enabled only
	/// when at least two are ready; with one member it is shown but disabled. Clients, a pending
	/// play-now and a local player who is not ready leave it untouched.
	/// </summary>
	private void CheckPlayNow()
	{
		if (!ImLobbyOwner || isPlayNow)
		{
			return;
		}

		var localMember = LobbyMembersManager.LocalMember();
		if (localMember != null && localMember.ready)
		{
			var lobbyMembers = steamNetwork.GetNumLobbyMembers();
			if (lobbyMembers >= 2)
			{
				var readyCount = 0;
				foreach (var member in LobbyMembersManager.LobbyMembers.Values)
				{
					if (member.ready)
					{
						readyCount++;
					}
				}

				if (readyCount >= 2)
				{
					OnlineLobbyPanel.Instance.SetPlayNowState(true);
					OnlineLobbyPanel.Instance.SetPlayNowEnabledState(true);
				}
				else
				{
					OnlineLobbyPanel.Instance.SetPlayNowState(false);
					OnlineLobbyPanel.Instance.SetPlayNowEnabledState(false);
				}
			}
			else
			{
				OnlineLobbyPanel.Instance.SetPlayNowState(true);
				OnlineLobbyPanel.Instance.SetPlayNowEnabledState(false);
			}
		}
	}

	/// <summary>
	/// Per-frame loop for every state except None. A watchdog expiry ends the frame before packets,
	/// progress or timers are processed.
	/// </summary>
	private void LateUpdate()
	{
		if (ClientState == ClientState.None)
		{
			return;
		}

		if (CheckWatchDog())
		{
			OnNetworkTimeOut();
			return;
		}

		// Packets are read only while remote peers exist. With none, the receive clock is kept
		// current, so the 20 second silence check starts fresh once peers appear.
		if (P2PManager.SteamIDRemoteCount > 0)
		{
			P2PManager.CheckP2PPackets();

			// Lobby, presentation and final states skip both pings and the silence check. Other
			// states ping at most once a second and time out after 20 seconds without any packet.
			if (ClientState != ClientState.GameFinished
			    && ClientState != ClientState.Presentation
			    && ClientState != ClientState.WaitingForOpponent
			    && ClientState != ClientState.WaitingForReady)
			{
				SendPing();

				if (lastMessageReceiveTime + 20 < Time.unscaledTime)
				{
					OnNetworkTimeOut();
					lastMessageReceiveTime = 0;
					return;
				}
			}
		}
		else
		{
			lastMessageReceiveTime = Time.unscaledTime;
		}

		switch (ClientState)
		{
			case ClientState.WaitingForReady:
				CheckIsReadyValid();
				CheckAllPlayersReady();

				if (ImLobbyOwner)
				{
					CheckPlayNow();
				}

				UpdateProgressValue(0);
				break;

			case ClientState.WaitingForOpponent:
				CheckIsReadyValid();
				CheckAllPlayersReady();

				if (ImLobbyOwner)
				{
					CheckPlayNow();
				}

				UpdateProgressValue(0);
				break;

			case ClientState.RoundFinished:
				CheckIsReadyValid();
				CheckAllPlayersReady();
				break;

			case ClientState.Connecting:
				// Progress fills as the watchdog runs down: InverseLerp(15, 0, remaining) gives 0
				// with 15 seconds left, 0.5 with 7.5 left and 1 at 0. The restart case uses a 10
				// second range to match its watchdog.
				var valCon = Mathf.InverseLerp(15f, 0, nextTimeOut - Time.unscaledTime);
				UpdateProgressValue(valCon);
				break;

			case ClientState.RestartingConnection:
				var valRCon = Mathf.InverseLerp(10f, 0, nextTimeOut - Time.unscaledTime);
				UpdateProgressValue(valRCon);
				break;
		}

		// Active search and create timers drive the progress bar, and the kick timer drives the
		// countdown labels. Every timer, active or not, is ticked after it is displayed.
		foreach (var timer in lobbyTimers.Values)
		{
			if (timer.IsActive())
			{
				switch (timer.type)
				{
					case LobbyTimerType.SearchGame:
					case LobbyTimerType.CreatingGame:
						UpdateProgressValue(timer.NormalizedTime());
						break;

					case LobbyTimerType.KickTimer:
						UpdateTextTimers(timer.CurrentTime());
						break;
				}
			}

			timer.Tick();
		}
	}

	// ------------------------------------------------------------------------
	// INetworkClient

	public void OnP2PConnectionRequest(int count)
	{
	}

	public void OnP2PMessageReceived(GameNetworkMessage message, byte[] bytes, LobbyMember member,
		Steamworks.CSteamID SteamIdRemote)
	{
		// Any packet, pings included, refreshes the receive clock that guards the 20 second
		// silence check.
		lastMessageReceiveTime = Time.unscaledTime;

		switch (message)
		{
			case GameNetworkMessage.Connect:
				// Connect means different things by role. To the owner it is a client confirming
				// it has loaded. To a client after a round, or during a restart, it triggers the
				// restart. Otherwise it starts a new game, pings the owner back and loads the
				// environment.
				if (ImLobbyOwner)
				{
					OnNewGamePlayerConnected(SteamIdRemote.m_SteamID);
				}
				else if (ClientState == ClientState.RestartingConnection
				         || ClientState == ClientState.RoundFinished)
				{
					ClientState = ClientState.RestartingScene;
					OnNewRound();
					RestartEnvironment();
				}
				else
				{
					OnConnecting();
					ClientState = ClientState.Connected;
					OnNewGame();
					P2PManager.SendP2PPacket(new BaseServerMessage(GameNetworkMessage.Ping), SteamIdRemote);
					LobbyMembersManager.RefreshLobbyMembers();
					LoadEnvironment();
				}

				break;

			case GameNetworkMessage.StartGame:
				if (!ImLobbyOwner)
				{
					PrepareNewGame();
				}

				break;

			case GameNetworkMessage.PlayerFail:
				// Gameplay messages are ignored unless the shared state reports that the game is
				// playing.
				if (MultiplayerClientState.IsPlaying)
				{
					var playerFailMessage = BaseServerMessage.ReadMessage<PlayerFailMessage>(bytes);
					// Fail packets for a member already marked dead are dropped here, and
					// OnPlayerDied also checks GameManager's dead flag.
					if (!LobbyMembersManager.IsLobbyMemberDead(member.playerId))
					{
						OnPlayerDied(member.playerId, member.steamID.m_SteamID, true, (TypeGameOver) playerFailMessage.typeOver, playerFailMessage.isRed);
					}
				}

				break;

			case GameNetworkMessage.PlayerAction:
				if (MultiplayerClientState.IsPlaying)
				{
					var playerActionMessage = BaseServerMessage.ReadMessage<PlayerActionMessage>(bytes);
					OnPlayerAction(member.playerId, playerActionMessage);
				}

				break;

			case GameNetworkMessage.EndGame:
				if (MultiplayerClientState.IsPlaying)
				{
					var endGameMessage = BaseServerMessage.ReadMessage<EndGameMessage>(bytes);
					OnGameEnd(endGameMessage.winnerSteamID, endGameMessage.points);
				}

				break;

			case GameNetworkMessage.PlayerForceFail:
				if (MultiplayerClientState.IsPlaying)
				{
					var playerForceFailMessage = BaseServerMessage.ReadMessage<PlayerForceFailMessage>(bytes);
					ForcePlayerDied(playerForceFailMessage.deadPlayerID, playerForceFailMessage.points);
				}
				break;
		}
	}

	/// <summary>
	/// Unreliable ping, sent at most once per second. The receiver has no case for Ping, so its
	/// only effect there is a refreshed receive clock.
	/// </summary>
	protected void SendPing()
	{
		if (Time.unscaledTime > nextPingTime)
		{
			P2PManager.SendP2PPacketUnreliable(new BaseServerMessage(GameNetworkMessage.Ping));
			nextPingTime = Time.unscaledTime + 1;
		}
	}

	/// <summary>
	/// Publishes the saved skill and rank to lobby member data and mirrors them on the local member
	/// and avatar slot 0. Nothing happens outside a valid lobby.
	/// </summary>
	public void UpdateRankAndSkill()
	{
		if (steamNetwork.IsLobbyValid())
		{
			var skill = SaveManager.GetIntValue(IntKeys.LastSkill, 0);
			var rank = SaveManager.GetIntValue(IntKeys.LastRank, 0);

			LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Skill, skill.ToString());
			LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Rank, rank.ToString());

			var localMember = LobbyMembersManager.LocalMember();
			if (localMember != null)
			{
				localMember.skill = skill;
				localMember.rank = rank;
			}

			AvatarsManager.Instance.UpdateAvatarRank(0, rank);
			AvatarsManager.Instance.avatars[0].RefreshSkill(skill);
		}
	}

	// ------------------------------------------------------------------------
	// Methods

	public void SearchGames()
	{
		// Entering SearchingLobby first disarms the watchdog and shows the search status. The list
		// request only matches lobbies whose version string equals this build's (DEV for
		// developers), as written by UpdateLobbyData on the owner side, and it is capped at 50
		// results.
		ClientState = ClientState.SearchingLobby;

		Steamworks.SteamMatchmaking.AddRequestLobbyListStringFilter(LobbyDataKey.Version.ToString(),
			Debugger.IsDeveloper ? "DEV" : SaveManager.Version.ToString(), Steamworks.ELobbyComparison.k_ELobbyComparisonEqual);
		Steamworks.SteamMatchmaking.AddRequestLobbyListResultCountFilter(50);
		Steamworks.SteamMatchmaking.AddRequestLobbyListDistanceFilter(Steamworks.ELobbyDistanceFilter.k_ELobbyDistanceFilterDefault);

		steamNetwork.RequestLobbyList();
	}

	public void StopSearchingGames()
	{
		if (ClientState == ClientState.SearchingLobby)
		{
			ClientState = ClientState.None;
		}
	}

	/// <summary>
	/// Creation waits for the CreatingGame timer, whose expiry makes OnLobbyTimer call CreateLobby.
	/// </summary>
	public void TryCreateLobby()
	{
		PresentationManager.Instance.StopAllPresentationCoroutines();
		StopAllTimers();

		ClientState = ClientState.CreatingLobby;
		StartTimer(LobbyTimerType.CreatingGame);
	}

	public void CreateLobbyNow()
	{
		PresentationManager.Instance.StopAllPresentationCoroutines();
		StopAllTimers();

		ClientState = ClientState.CreatingLobby;
		CreateLobby();
	}

	/// <summary>
	/// Requests a public lobby of four. Unlike CreateLobbyNow, it leaves the client state as the
	/// caller set it.
	/// </summary>
	public void CreateLobby()
	{
		isReloading = false;
		PresentationManager.Instance.StopAllPresentationCoroutines();

		StopAllTimers();

		UpdateStatusMessage("CREATING GAME", true, 1, false);

		steamNetwork.CreateLobby(Steamworks.ELobbyType.k_ELobbyTypePublic, 4);
	}

	/// <summary>
	/// Friends-only lobby of four. OnLobbyEnter reads the CreatingPrivateLobby state to mark the
	/// lobby private.
	/// </summary>
	public void CreatePrivateLobby()
	{
		PresentationManager.Instance.StopAllPresentationCoroutines();
		StopAllTimers();

		ClientState = ClientState.CreatingPrivateLobby;
		steamNetwork.CreateLobby(Steamworks.ELobbyType.k_ELobbyTypeFriendsOnly, 4);
	}

	public void JoinLobby(Steamworks.CSteamID lobby)
	{
		PresentationManager.Instance.StopAllPresentationCoroutines();

		ClientState = ClientState.EnteringLobby;
		steamNetwork.JoinLobby(lobby);
	}

	/// <summary>
	/// Tears down all local lobby state without telling Steam; LeaveLobby adds the Steam leave.
	/// Pass false from a coroutine that must keep running, as WaitForGameEnd does so it can still
	/// save afterwards.
	/// </summary>
	private void OnLeaveLobby(bool stopAllCoroutines)
	{
		LobbyMembersManager.ClearAll();
		PresentationManager.Instance.StopAllPresentationCoroutines();
		GameManager.Instance.SetNetworkClient(null);

		StopAllTimers();
		if (stopAllCoroutines)
		{
			StopAllCoroutines();
		}

		DisableWatchDog();

		isReloading = false;
		gameInProgress = false;
		imLobbyOwner = false;
		wasInvited = false;
		isPlayNow = false;
		isWaitingForConnecting = false;

		P2PManager.CloseP2PSessionWithAllUsers();

		ClientState = ClientState.None;
	}

	public void LeaveLobby(bool stopAllCoroutines)
	{
		if (Debugger.Multiplayer)
		{
			Debug.Log("MultiplayerManager: LeaveLobby");
		}

		OnLeaveLobby(stopAllCoroutines);
		steamNetwork.LeaveLobby();
	}

	public Steamworks.CSteamID GetSteamID
	{
		get { return Steamworks.SteamUser.GetSteamID(); }
	}

	/// <summary>
	/// After a finished match on the game-over screen, a dropped peer only closes its own session.
	/// At any other time all sessions close and the error is shown.
	/// </summary>
	public void OnConnectionError(Steamworks.CSteamID steamID)
	{
		if (GameManager.Instance.IsMatchOver() && GUIManager.Instance.StateGame == StateGame.inGameOver)
		{
			P2PManager.CloseP2PSessionWithUser(steamID.m_SteamID);
		}
		else
		{
			P2PManager.CloseP2PSessionWithAllUsers();

			if (Debugger.MultiplayerMessages)
			{
				Debug.LogWarning("The connection closed unexpectedly: " + steamID.m_SteamID);
			}

			ShowErrorMessage("CONNECTION ERROR!");
		}
	}

	/// <summary>
	/// Shows at most one error, never in GameFinished, and only while a lobby or an active state
	/// exists. Leaving the lobby first resets the state to None, and errorMsg is kept for
	/// OnEnvironmentInitialized.
	/// </summary>
	public void ShowErrorMessage(string msg)
	{
		if (ClientState != ClientState.GameFinished && !isErrorVisible)
		{
			if (steamNetwork.IsLobbyValid() || ClientState != ClientState.None)
			{
				LeaveLobby(true);

				isErrorVisible = true;
				errorMsg = msg;
				GameManager.Instance.EnableInput();
				statusBarPanel.UpdateMessage(msg, false, true);
				UpdateProgressValue(1);
			}
		}
	}

	public void ResetErrorMessage()
	{
		isErrorVisible = false;
		errorMsg = string.Empty;
	}

	public void ConnectionFailed()
	{
		LeaveLobby(true);
	}

	/// <summary>
	/// Quitting mid-match, once past the connecting stages, is scored as a double-weight loss
	/// before the Steam lobby is left and PlayerPrefs are flushed.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (steamNetwork.IsLobbyValid())
		{
			if (gameInProgress &&
				ClientState != ClientState.Connecting &&
				ClientState != ClientState.Connected)
			{
				// Slot 1 stands in as the winner, so the loss is scored against that player's
				// skill.
				winnerId = 1;
				CalculateEloChange(false, 2);
			}

			P2PManager.CloseP2PSessionWithAllUsers();
			steamNetwork.LeaveLobby();

			PlayerPrefs.Save();
		}
	}

	public void LoadEnvironment()
	{
		LobbyMembersManager.SetPlayersCount(GetNumLobbyMembers());
		GameManager.Instance.StartOnlineMultiPlayer();
	}

	public void RestartEnvironment()
	{
		GameManager.Instance.OnRestartOnlineMultiPlayer(false);
	}

	/// <summary>
	/// Clears the local ready flag before each load and, on round 0 only, updates the empty member
	/// ids. Of the four slots, each filled one gets its avatar texture and a green border, and each
	/// empty one is hidden.
	/// </summary>
	public void BeforeEnvironmentLoad()
	{
		UpdateLobbyMemberReadyData(false);
		OnlineEndPanel.Instance.SetPlayerReady(0, false);

		if (GameManager.Instance.CurrentRound == 0)
		{
			LobbyMembersManager.UpdateEmptyLobbyMemberIds();
		}

		for (int playerId = 0; playerId < 4; playerId++)
		{
			var member = LobbyMembersManager.GetLobbyMemberById(playerId);

			if (member == null)
			{
				AvatarsManager.Instance.HideAvatar(playerId);
			}
			else
			{
				LobbyMembersManager.RefreshMemberInfo(member);
				AvatarsManager.Instance.UpdateAvatarTexture(member.playerId, steamNetwork.GetLobbyMemberAvatar(member));
				AvatarsManager.Instance.SetAvatarBorderColor(member.playerId, BorderColorType.Green);
			}
		}
	}

	public bool IsPlayNow
	{
		get { return isPlayNow; }
	}

	/// <summary>
	/// Applies a play-now request. True arms the flag and starts the kick timer once, and only in
	/// lobby, presentation or finished states; false just clears the flag.
	/// </summary>
	public void OnLobbyPlayNow(bool state)
	{
		if (state)
		{
			if (!isPlayNow)
			{
				if (ClientState == ClientState.WaitingForOpponent
				    || ClientState == ClientState.WaitingForReady
				    || ClientState == ClientState.Presentation
				    || ClientState == ClientState.GameFinished)
				{
					isPlayNow = true;
					StartTimer(LobbyTimerType.KickTimer);
				}
			}
		}
		else
		{
			isPlayNow = false;
		}
	}

	/// <summary>
	/// Starts early with the current members: it closes the lobby and caps its size at the current
	/// count without re-checking fullness. If everyone is ready, the connect starts at once.
	/// Otherwise play-now is published and the kick timer gives the others time.
	/// </summary>
	public void OnPlayNow()
	{
		lobbyManager.CloseLobby();
		SetLobbyMemberLimit(steamNetwork.GetNumLobbyMembers(), false);

		GameManager.Instance.DisableInput();

		var allPlayersReady = true;
		foreach (var member in LobbyMembersManager.LobbyMembers.Values)
		{
			if (!member.ready)
			{
				allPlayersReady = false;
				break;
			}
		}

		if (allPlayersReady)
		{
			OnNewGameConnecting();
		}
		else
		{
			isPlayNow = true;
			lobbyManager.SetLobbyData(LobbyDataKey.PlayNow, true.ToString());
			StartTimer(LobbyTimerType.KickTimer);
		}
	}

	public void OnNewGameConnecting()
	{
		if (ImLobbyOwner)
		{
			ConnectPlayers();
		}
	}

	/// <summary>
	/// Moves this client into Connecting; for the owner only, it then resets the round state and
	/// broadcasts Connect to every peer.
	/// </summary>
	private void ConnectPlayers()
	{
		OnConnecting();
		if (ImLobbyOwner)
		{
			OnNewGame();
			P2PManager.SendP2PPacket(new BaseServerMessage(GameNetworkMessage.Connect));
		}
	}

	/// <summary>
	/// Starting the coroutine by name lets StopCoroutine cancel a pending one, so repeated calls
	/// leave a single delayed Connect.
	/// </summary>
	private void ConnectPlayersAgain()
	{
		OnRestartConnecting();
		if (ImLobbyOwner)
		{
			StopCoroutine("ConnectAgainDelay");
			StartCoroutine("ConnectAgainDelay");
		}
	}

	private IEnumerator ConnectAgainDelay()
	{
		yield return new WaitForSeconds(0.6f);
		OnNewRound();
		P2PManager.SendP2PPacket(new BaseServerMessage(GameNetworkMessage.Connect));
	}

	/// <summary>
	/// Clears dead members, play-now (in lobby data too, for the owner), the timers and the winner.
	/// It also restarts the receive clock, so the silence check does not fire on stale time.
	/// </summary>
	private void OnNewRound()
	{
		if (Debugger.Multiplayer)
		{
			Debug.Log("MultiplayerManager: OnNewRound");
		}

		LobbyMembersManager.ClearDeadMembers();
		if (ImLobbyOwner)
		{
			lobbyManager.SetLobbyData(LobbyDataKey.PlayNow, false.ToString());
		}

		isPlayNow = false;
		isWaitingForConnecting = false;
		StopAllTimers();
		winnerId = -1;
		lastMessageReceiveTime = Time.unscaledTime;
	}

	/// <summary>
	/// Performs the same reset as OnNewRound, on the path that starts a fresh game rather than a
	/// following round.
	/// </summary>
	private void OnNewGame()
	{
		if (Debugger.Multiplayer)
		{
			Debug.Log("MultiplayerManager: OnNewGame");
		}

		LobbyMembersManager.ClearDeadMembers();
		if (ImLobbyOwner)
		{
			lobbyManager.SetLobbyData(LobbyDataKey.PlayNow, false.ToString());
		}

		isPlayNow = false;
		isWaitingForConnecting = false;
		StopAllTimers();
		winnerId = -1;
		lastMessageReceiveTime = Time.unscaledTime;
	}

	/// <summary>
	/// Owner side of the handshake: it records the confirming peer and checks whether everyone has
	/// arrived for the current phase.
	/// </summary>
	private void OnNewGamePlayerConnected(ulong steamId)
	{
		LobbyMembersManager.AddConnectedMember(steamId);
		if (ClientState == ClientState.Connecting)
		{
			CheckStartGame();
		}
		else if (ClientState == ClientState.RestartingConnection)
		{
			CheckRestartGame();
		}
	}

	/// <summary>
	/// Once LobbyMembersManager reports that all members have connected, the member list is rebuilt
	/// and the environment loads in Connected.
	/// </summary>
	private void CheckStartGame()
	{
		if (LobbyMembersManager.CheckStartGame())
		{
			LobbyMembersManager.ClearLobbyMembers();
			LobbyMembersManager.RefreshLobbyMembers();

			ClientState = ClientState.Connected;
			LoadEnvironment();
		}
	}

	private void CheckRestartGame()
	{
		if (LobbyMembersManager.CheckStartGame())
		{
			LobbyMembersManager.ClearLobbyMembers();
			LobbyMembersManager.RefreshLobbyMembers();

			ClientState = ClientState.RestartingScene;
			RestartEnvironment();
		}
	}

	/// <summary>
	/// Enters warmup with the timers stopped, then has GameManager play the next online round.
	/// </summary>
	private void PrepareNewGame()
	{
		StopAllTimers();
		ClientState = ClientState.WarmupLevel;

		AchievementsManager.CheckBlackCharacterSmith();

		GameManager.Instance.PlayNextOnlineRound();
	}

	/// <summary>
	/// Enters Playing and starts the round clock, with the first ping one second away. Members who
	/// left before the round are marked dead without a game-over check for each, then one check
	/// runs if that alone ends the game.
	/// </summary>
	public void StartGame()
	{
		ClientState = ClientState.Playing;

		nextPingTime = Time.unscaledTime + 1;
		roundStartTime = Time.unscaledTime;

		isPrivateLobby = false;

		GameManager.Instance.EnableInput();

		if (LobbyMembersManager.LeftMembers.Count > 0)
		{
			foreach (var leftMember in LobbyMembersManager.LeftMembers.Values)
			{
				OnPlayerDied(leftMember.playerId, leftMember.steamID.m_SteamID, false, TypeGameOver.playerLeft, false);
			}
		}

		if (LobbyMembersManager.IsGameOver())
		{
			CheckGameOver();
		}
	}

	/// <summary>
	/// Publishes the chosen character and readiness and stops the search timer. Outside the round
	/// and match end screens, it also hides the waiting status and shows the owner's play-now
	/// button.
	/// </summary>
	public void OnLocalPlayerReady()
	{
		UpdateLobbyMemberOnReadyData();
		LobbyMembersManager.RefreshLobbyMembers();

		StopTimer(LobbyTimerType.SearchGame);

		if (ClientState != ClientState.RoundFinished && ClientState != ClientState.GameFinished)
		{
			if (ClientState == ClientState.WaitingForOpponent)
			{
				statusBarPanel.Hide();
			}

			if (ImLobbyOwner)
			{
				OnlineLobbyPanel.Instance.SetPlayNowState(true);
			}
		}
	}

	/// <summary>
	/// Starts the kick countdown when someone readies in a full lobby while waiting, after a round,
	/// or after the match if play-now is pending or four are present. A countdown that is already
	/// running is left alone.
	/// </summary>
	public void LobbyMemberIsReady(int playerId)
	{
		ChangePlayerReadyState(playerId, true);

		if ((ClientState == ClientState.WaitingForReady
		     || ClientState == ClientState.RoundFinished
		     || (ClientState == ClientState.GameFinished && (isPlayNow || GetNumLobbyMembers() == 4)))
		    && steamNetwork.IsLobbyFull())
		{
			if (!lobbyTimers[LobbyTimerType.KickTimer].IsActive())
			{
				CheckKickTimerStart();
			}
		}
	}

	public void ChangePlayerReadyState(int playerId, bool state)
	{
		if (ClientState == ClientState.RoundFinished || ClientState == ClientState.GameFinished)
		{
			OnlineEndPanel.Instance.SetPlayerReady(playerId, state);
		}
		else if (GUIManager.Instance.StateMenu == StateMenu.inOnlineLobby)
		{
			OnlineLobbyPanel.Instance.SetReadyState((PlayerID) playerId, state);
			AvatarsManager.Instance.SetAvatarBorderColor(playerId, state ? BorderColorType.Green : BorderColorType.Gray);
		}
	}

	/// <summary>
	/// &amp;&amp; binds tighter than ||, so the check runs in WaitingForReady or GameFinished with
	/// four members, or in RoundFinished with more than one. For example, RoundFinished with two
	/// members passes, while GameFinished with three does not.
	/// </summary>
	public void CheckReadyState()
	{
		if ((ClientState == ClientState.WaitingForReady || ClientState == ClientState.GameFinished) && GetNumLobbyMembers() == 4
		    || ClientState == ClientState.RoundFinished && GetNumLobbyMembers() > 1)
		{
			CheckKickTimerStart();
			CheckAllPlayersReady();
		}
	}

	/// <summary>
	/// Applies when a full lobby is waiting, when play-now is pending, or when a round has ended
	/// with other players present. If every member is ready, input is disabled; the owner closes
	/// the lobby and connects or reconnects everyone, while clients only enter the matching
	/// connecting state and wait for the owner's Connect.
	/// </summary>
	public void CheckAllPlayersReady()
	{
		if ((ClientState == ClientState.WaitingForReady || (ClientState == ClientState.WaitingForOpponent && isPlayNow)) && steamNetwork.IsLobbyFull()
		    || ClientState == ClientState.RoundFinished && GetNumLobbyMembers() > 1
			)
		{
			var allPlayersReady = true;
			foreach (var member in LobbyMembersManager.LobbyMembers.Values)
			{
				if (!member.ready)
				{
					allPlayersReady = false;
				}
			}

			if (allPlayersReady)
			{
				GameManager.Instance.DisableInput();

				if (ImLobbyOwner)
				{
					lobbyManager.CloseLobby();
					if (ClientState == ClientState.WaitingForReady
					    || (ClientState == ClientState.WaitingForOpponent && isPlayNow))
					{
						ConnectPlayers();
					}
					else if (ClientState == ClientState.RoundFinished)
					{
						ConnectPlayersAgain();
					}
				}
				else if (ClientState == ClientState.WaitingForReady
				         || (ClientState == ClientState.WaitingForOpponent && isPlayNow))
				{
					OnConnecting();
				}
				else if (ClientState == ClientState.RoundFinished)
				{
					OnRestartConnecting();
				}
			}
		}
	}

	private void OnConnecting()
	{
		StopAllTimers();
		ClientState = ClientState.Connecting;
	}

	private void OnRestartConnecting()
	{
		StopAllTimers();
		ClientState = ClientState.RestartingConnection;
	}

	/// <summary>
	/// Publishes the full local profile to lobby member data. Ready is written as the opposite of
	/// resetChar, so passing true marks the player as not ready.
	/// </summary>
	private void UpdateLobbyMemberData(bool resetChar)
	{
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Name, Steamworks.SteamFriends.GetPersonaName());
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.CharId, S.GetSelectedCharacter(0).ToString());
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Skill, SaveManager.GetIntValue(IntKeys.LastSkill, 0).ToString());
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Rank, SaveManager.GetIntValue(IntKeys.LastRank, 0).ToString());
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Best, S.bestCounterStrokesGameplay.ToString());
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Wins, SaveManager.GetULongValue(ULongKeys.TotalWins, 0).ToString());
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Ready, (!resetChar).ToString());
	}

	private void UpdateLobbyMemberBest()
	{
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Best, S.bestCounterStrokesGameplay.ToString());
	}

	private void UpdateLobbyMemberReadyData(bool state)
	{
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Ready, state.ToString());

		var localMember = LobbyMembersManager.LocalMember();
		if (localMember != null)
		{
			localMember.ready = state;
		}
	}

	private void UpdateLobbyMemberOnReadyData()
	{
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.CharId, S.GetSelectedCharacter(0).ToString());
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.Ready, true.ToString());

		var localMember = LobbyMembersManager.LocalMember();
		if (localMember != null)
		{
			localMember.charId = S.GetSelectedCharacter(0);
			localMember.ready = true;
		}
	}

	public void UpdateCharacterID(int charId)
	{
		LobbyMembersManager.SetLobbyMemberData(MemberDataKey.CharId, charId.ToString());

		var localMember = LobbyMembersManager.LocalMember();
		if (localMember != null)
		{
			localMember.charId = charId;
		}
	}

	/// <summary>
	/// Clamps the id to 0..12 before applying it, so 15 becomes 12 and -1 becomes 0.
	/// </summary>
	public void ReplaceCharacter(int playerId, int charId)
	{
		charId = Mathf.Clamp(charId, 0, 12);
		S.SetSelectedCharacter(playerId, charId);
		OnlineLobbyPanel.Instance.UpdatePlayerCharID(playerId, charId);
	}

	/// <summary>
	/// Writes the seed (rolled anew when asked), a cleared PlayNow and the version string that
	/// SearchGames filters on.
	/// </summary>
	private void UpdateLobbyData(bool randomNewSeed)
	{
		if (randomNewSeed)
		{
			currSeed = RandomizeNewSeed();
		}

		lobbyManager.SetLobbyData(LobbyDataKey.Seed, currSeed.ToString());
		lobbyManager.SetLobbyData(LobbyDataKey.PlayNow, false.ToString());
		lobbyManager.SetLobbyData(LobbyDataKey.Version, Debugger.IsDeveloper ? "DEV" : SaveManager.Version.ToString());
	}

	public void SetLobbyNewSeed()
	{
		if (steamNetwork.IsLobbyValid())
		{
			currSeed = RandomizeNewSeed();
			lobbyManager.SetLobbyData(LobbyDataKey.Seed, currSeed.ToString());
		}
	}

	public int CurrentSeed
	{
		get { return currSeed; }
	}

	/// <summary>
	/// Derives a seed from the clock. Ticks are never negative, and modulo int.MaxValue keeps the
	/// result within 0..int.MaxValue-1, so the cast cannot overflow.
	/// </summary>
	public static int RandomizeNewSeed()
	{
		return (int) (DateTime.Now.Ticks % int.MaxValue);
	}

	public void RandomNewSeed()
	{
		var randomSeed = RandomizeNewSeed();
		steamNetwork.SetLobbyData("Seed", randomSeed.ToString());
		currSeed = randomSeed;
	}

	public void UpdateSeed(int seed)
	{
		currSeed = seed;
	}

	/// <summary>
	/// Changes the Steam member cap and the expected player count. With checkLobby set, it also
	/// moves between WaitingForOpponent and WaitingForReady as fullness changes, starting readiness
	/// checks or stopping the kick timer.
	/// </summary>
	public void SetLobbyMemberLimit(int count, bool checkLobby)
	{
		steamNetwork.SetLobbyMemberMaxCount(count);
		LobbyMembersManager.SetPlayersCount(count);

		if (!checkLobby)
		{
			return;
		}

		if (steamNetwork.IsLobbyFull())
		{
			if (ClientState == ClientState.WaitingForOpponent)
			{
				ClientState = ClientState.WaitingForReady;
				CheckKickTimerStart();
				CheckAllPlayersReady();
			}
		}
		else if (ClientState == ClientState.WaitingForReady)
		{
			ClientState = ClientState.WaitingForOpponent;
			StopTimer(LobbyTimerType.KickTimer);
		}
	}

	/// <summary>
	/// Any arrival stops the lobby timers. An arrival from another player also plays the join sound
	/// and waits for that player's presentation data.
	/// </summary>
	public void MemberEntered(ulong steamId)
	{
		if (steamNetwork.IsLobbyValid())
		{
			StopAllTimers();
			statusBarPanel.Hide();

			if (steamId != steamNetwork.GetSteamID())
			{
				PlaySFX(0, 0);
				PresentationManager.Instance.WaitForOpponentData(steamId);
			}
		}
	}

	/// <summary>
	/// Handles a departure in whatever state this client is in. Ownership is re-read first, and the
	/// old value is kept, so a client that has just inherited the lobby can take over the owner's
	/// messages.
	/// </summary>
	public void MemberLeft(ulong steamId)
	{
		if (steamNetwork.IsLobbyValid())
		{
			var oldLobbyOwner = imLobbyOwner;
			imLobbyOwner = steamNetwork.IamLobbyOwner;
			isWaitingForConnecting = false;

			var member = LobbyMembersManager.GetLobbyMember(steamId);

			if (member != null)
			{
				PlaySFX(0, 1);
			}

			// In the lobby menu, a connect that is under way carries on with the remaining
			// players; any other state drops the leaver and returns to waiting.
			if (GUIManager.Instance.StateMenu == StateMenu.inOnlineLobby)
			{
				switch (ClientState)
				{
					case ClientState.Connected:
						OnMemberLeftInGame(member, steamId);
						break;

					case ClientState.Connecting:
						OnMemberLeftInGame(member, steamId);
						CheckStartGame();
						break;

					default:
						gameInProgress = false;
						GUIManager.Instance.StateGame = StateGame.inMenu;

						if (member != null)
						{
							AvatarsManager.Instance.HideLobbyAvatar(member.playerId);
							OnlineLobbyPanel.Instance.OnMemberLeft(member.playerId);
						}
						OnMemberLeft(member, steamId, true);

						StopTimer(LobbyTimerType.KickTimer);

						if (GetNumLobbyMembers() > 1)
						{
							ClientState = ClientState.WaitingForOpponent;
						}

						// A lone owner goes back to waiting and, if not ready, starts searching
						// again. A pending play-now is undone by restoring four slots and
						// reopening the lobby.
						if (ImLobbyOwner)
						{
							if (GetNumLobbyMembers() == 1)
							{
								if (!LobbyMembersManager.LocalMember().ready)
								{
									StartTimer(LobbyTimerType.SearchGame);
								}

								ClientState = ClientState.WaitingForOpponent;
							}

							if (isPlayNow)
							{
								isPlayNow = false;

								steamNetwork.SetLobbyMemberMaxCount(4);
								lobbyManager.OpenLobby(isPrivateLobby);
								lobbyManager.SetLobbyData(LobbyDataKey.PlayNow, false.ToString());
							}

							CheckPlayNow();
							lobbyManager.OpenLobby(isPrivateLobby);
						}
						else
						{
							isPlayNow = false;
						}

						statusBarPanel.Hide();
						GameManager.Instance.EnableInput();
						break;
				}
			}
			else
			{
				switch (ClientState)
				{
					case ClientState.Playing:
					case ClientState.Died:
						OnMemberLeftInGame(member, steamId);
						if (member != null)
						{
							OnPlayerDied(member.playerId, member.steamID.m_SteamID, true, TypeGameOver.playerLeft, false);
						}
						break;

					case ClientState.WarmupLevel:
						OnMemberLeftInGame(member, steamId);
						break;

					// If the departure leaves this player alone after a round, the match ends as a
					// win, with slot 0 set to three wins.
					case ClientState.RoundFinished:

						StopTimer(LobbyTimerType.KickTimer);
						OnMemberLeftInGame(member, steamId);

						if (GetNumLobbyMembers() == 1)
						{
							StopAllTimers();

							ClientState = ClientState.GameFinished;
							gameInProgress = false;

							CalculateEloChange(true);
							GameManager.Instance.SetPlayerWins(0, 3);

							OnlineEndPanel.Instance.OnForceWin();
						}
						break;

					case ClientState.GameFinished:
						break;

					// A client that became owner during a restart re-sends Connect, so the restart
					// handshake can still finish.
					case ClientState.RestartingConnection:
						OnMemberLeftInGame(member, steamId);
						if (member != null)
						{
							OnPlayerDied(member.playerId, member.steamID.m_SteamID, true, TypeGameOver.playerLeft, false);
						}

						if (!oldLobbyOwner && imLobbyOwner)
						{
							P2PManager.SendP2PPacket(new BaseServerMessage(GameNetworkMessage.Connect));
						}

						break;

					case ClientState.RestartingScene:
						OnMemberLeftInGame(member, steamId);
						if (member != null)
						{
							OnPlayerDied(member.playerId, member.steamID.m_SteamID, true, TypeGameOver.playerLeft, false);
						}

						// Alone, this client starts the next round itself; a client that has just
						// become owner sends StartGame instead.
						if (GetNumLobbyMembers() == 1)
						{
							PrepareNewGame();
						}
						else if (!oldLobbyOwner && imLobbyOwner)
						{
							SendStartGame();
						}
						break;

					case ClientState.Connected:
						OnMemberLeftInGame(member, steamId);
						if (member != null)
						{
							OnPlayerDied(member.playerId, member.steamID.m_SteamID, true, TypeGameOver.playerLeft, false);
						}

						if (GetNumLobbyMembers() == 1)
						{
							PrepareNewGame();
						}
						else if (!oldLobbyOwner && imLobbyOwner)
						{
							SendStartGame();
						}
						break;
				}
			}
		}
	}

	private void OnMemberLeft(LobbyMember member, ulong steamId, bool stopTimers = true)
	{
		if (stopTimers)
		{
			StopAllCoroutines();
			StopAllTimers();
		}

		LobbyMembersManager.OnMemberLeft(member, steamId);
	}

	private void OnMemberLeftInGame(LobbyMember member, ulong steamId)
	{
		LobbyMembersManager.OnMemberLeftInGame(member, steamId);
	}

	/// <summary>
	/// Starts the countdown when at least one, but not all, of the remaining players are ready,
	/// ignoring members who left. For example, with four players, one gone and two ready, 2 differs
	/// from 4 - 1 = 3, so the timer starts; with three ready it does not.
	/// </summary>
	public void CheckKickTimerStart()
	{
		if (isWaitingForConnecting)
		{
			return;
		}

		var readyMembersCount = 0;

		foreach (var kv in LobbyMembersManager.LobbyMembers)
		{
			var member = kv.Value;

			if (LobbyMembersManager.LeftMembers.ContainsKey(member.steamID.m_SteamID))
			{
				continue;
			}

			if (member.ready)
			{
				readyMembersCount++;
			}
		}

		if (readyMembersCount > 0 && readyMembersCount != GameManager.Instance.PlayerCount - LobbyMembersManager.LeftMembers.Count)
		{
			StartTimer(LobbyTimerType.KickTimer);
		}
	}

	public void StopAllTimers()
	{
		StopTextTimers();

		foreach (var timer in lobbyTimers.Values)
		{
			timer.Stop();
		}
	}

	/// <summary>
	/// Does nothing while a connect is awaited or while the timer already runs, so a repeated start
	/// never resets a countdown. A positive timeOut overrides the timer's length first.
	/// </summary>
	public void StartTimer(LobbyTimerType timerType, int timeOut = -1)
	{
		if (isWaitingForConnecting)
		{
			return;
		}

		if (!lobbyTimers[timerType].IsActive())
		{
			if (timeOut > 0)
			{
				lobbyTimers[timerType].SetTimeOut(timeOut);
			}

			lobbyTimers[timerType].Start();

			if (timerType == LobbyTimerType.KickTimer)
			{
				StartTextTimers(lobbyTimers[timerType].timeOut);
			}
		}
	}

	public void StopTimer(LobbyTimerType timerType)
	{
		lobbyTimers[timerType].Stop();

		if (timerType == LobbyTimerType.KickTimer)
		{
			StopTextTimers();
		}
	}

	public void OnLobbyTimer(LobbyTimerType timerType)
	{
		if (Debugger.MultiplayerTimers)
		{
			Debug.Log("OnTimer: " + timerType);
		}

		switch (timerType)
		{
			case LobbyTimerType.SearchGame:
				OnSearchGameTimer();
				break;

			case LobbyTimerType.KickTimer:
				OnKickTimer();
				break;

			case LobbyTimerType.CreatingGame:
				CreateLobby();
				break;
		}
	}

	private void OnSearchGameTimer()
	{
		if (ClientState == ClientState.SearchingLobby || ClientState == ClientState.WaitingForOpponent)
		{
			UpdateProgressValue(1f);
			StopTimer(LobbyTimerType.SearchGame);
			SearchGames();
		}
	}

	/// <summary>
	/// When the countdown expires, a player who is not yet ready leaves after a finished match on
	/// the game-over screen. In the lobby that player is readied automatically if play-now is
	/// pending or four are present, and after a round play is pressed on the end panel. A ready
	/// player just waits, and isWaitingForConnecting blocks further timer starts.
	/// </summary>
	private void OnKickTimer()
	{
		StopTextTimers();

		if (steamNetwork.IsLobbyValid())
		{
			var localMember = LobbyMembersManager.LocalMember();
			if (localMember != null)
			{
				if (!localMember.ready)
				{
					if (GameManager.Instance.IsMatchOver() && GUIManager.Instance.StateGame == StateGame.inGameOver)
					{
						LeaveLobby(false);
						return;
					}

					switch (ClientState)
					{
						case ClientState.Presentation:
						case ClientState.WaitingForOpponent:
						case ClientState.WaitingForReady:
							if (isPlayNow || GetNumLobbyMembers() == 4)
							{
								OnlineLobbyPanel.Instance.playerPanel[0].OnReady();
								UpdateStatusMessage("CONNECTING", true, 0f, false);
								isWaitingForConnecting = true;
							}
							break;

						case ClientState.RoundFinished:
							OnlineEndPanel.Instance.OnButtonPlay();
							break;
					}
				}
				else if (isPlayNow || GetNumLobbyMembers() == 4)
				{
					UpdateStatusMessage("WAITING", true, 1f, false);
					isWaitingForConnecting = true;
				}
			}
			else
			{
				LeaveLobby(true);
			}
		}
	}

	public void PlayerAction(int direction)
	{
		SendActionMessage(direction);
	}

	/// <summary>
	/// Slot 0 is the local player throughout this class, so a received action only applies to
	/// remote slots.
	/// </summary>
	private void OnPlayerAction(int playerId, PlayerActionMessage msg)
	{
		if (playerId > 0)
		{
			GameManager.Instance.OnPlayerAction(playerId, msg.direction, msg.points);
		}
	}

	/// <summary>
	/// The death is broadcast before the local state changes, then recorded for slot 0 together
	/// with a game-over check.
	/// </summary>
	public void PlayerDied(TypeGameOver type, bool isRed)
	{
		SendDeathMessage(type, isRed);
		ClientState = ClientState.Died;
		OnPlayerDied(0, steamNetwork.GetSteamID(), true, type, false);
		GameManager.Instance.OnPointsChanged();
	}

	/// <summary>
	/// Broadcasts the locally detected death of another player so peers agree. In a four-player
	/// game the statistic counts when the local score leads by 20 or more: 50 against 30 counts, 50
	/// against 31 does not.
	/// </summary>
	public void OtherPlayerDied(int playerId)
	{
		SendForceDeathMessage(playerId);

		var member = LobbyMembersManager.GetLobbyMemberById(playerId);
		if (member != null)
		{
			if (member.playerId != 0 && GameManager.Instance.PlayerCount == 4 && GameManager.Instance.GetPlayerPoints(0) >= GameManager.Instance.GetPlayerPoints(playerId) + 20)
			{
				var muchFaster4PlayerMatches = SaveManager.GetIntValue(IntKeys.MuchFaster4PlayerMatches, 0) + 1;

				SaveManager.SetIntValue(IntKeys.MuchFaster4PlayerMatches, muchFaster4PlayerMatches);
				AchievementsManager.CheckOldSchoolSmith();
			}

			OnPlayerDied(playerId, member.steamID.m_SteamID, true, TypeGameOver.defeated, false);
		}
	}

	/// <summary>
	/// Applies a death reported by a peer. If it names this player, the game locks and the state
	/// becomes Died before the points are set.
	/// </summary>
	private void ForcePlayerDied(ulong steamId, short points)
	{
		var member = LobbyMembersManager.GetLobbyMember(steamId);
		if (member != null)
		{
			if (member.playerId == 0)
			{
				GUIManager.Instance.StateGame = StateGame.isLock;
				ClientState = ClientState.Died;
			}

			GameManager.Instance.SetPlayerPoints(member.playerId, points);

			if (member.playerId != 0 && GameManager.Instance.PlayerCount == 4 && GameManager.Instance.GetPlayerPoints(0) >= points + 20)
			{
				var muchFaster4PlayerMatches = SaveManager.GetIntValue(IntKeys.MuchFaster4PlayerMatches, 0) + 1;

				SaveManager.SetIntValue(IntKeys.MuchFaster4PlayerMatches, muchFaster4PlayerMatches);
				AchievementsManager.CheckOldSchoolSmith();
			}

			OnPlayerDied(member.playerId, steamId, true, TypeGameOver.defeated, false);
		}
	}

	/// <summary>
	/// A second call for a player already marked dead returns at once. Death effects are skipped
	/// during restarts and warmup, a zero Steam id is looked up from the slot, and the member is
	/// recorded dead before the optional game-over check.
	/// </summary>
	private void OnPlayerDied(int playerId, ulong steamId, bool checkGameOver, TypeGameOver type, bool isRed)
	{
		if (GameManager.Instance.IsPlayerDead(playerId))
		{
			return;
		}

		if (playerId > 0 && type == TypeGameOver.badTool)
		{
			if (isRed)
			{
				GameManager.Instance.playerManager[playerId].blacksmithManager.hammerManager.PlayRedBad();
			}
			else
			{
				GameManager.Instance.playerManager[playerId].blacksmithManager.hammerManager.PlayBlueBad();
			}
		}

		GameManager.Instance.SetPlayerDead(playerId, true);

		if (playerId > 0
		    || type == TypeGameOver.defeated)
		{
			if (ClientState != ClientState.RestartingConnection
			    && ClientState != ClientState.RestartingScene
			    && ClientState != ClientState.WarmupLevel)
			{
				if (playerId == 0)
				{
					GameManager.Instance.ForceBlacksmithDied(playerId, type);
				}
				else
				{
					GameManager.Instance.ForceBlacksmithDied(playerId, type);
				}
			}
		}
		else
		{
			GameManager.Instance.SetPlayerDead(playerId, true);
		}

		if (steamId == 0)
		{
			var member = LobbyMembersManager.GetLobbyMemberById(playerId);
			if (member != null)
			{
				steamId = member.steamID.m_SteamID;
			}
		}

		LobbyMembersManager.LobbyMemberDied(steamId);

		if (checkGameOver)
		{
			CheckGameOver();
		}

		GameManager.Instance.OnPointsChanged();
	}

	/// <summary>
	/// Only the owner decides the end of a round. The first member not in DeadMembers becomes the
	/// winner; if all are dead, winnerId keeps its earlier value and an end message goes out only
	/// if that value is non-negative. A slot without a member sends a zero Steam id with slot -1.
	/// </summary>
	private void CheckGameOver()
	{
		if (ImLobbyOwner)
		{
			if (MultiplayerClientState.IsPlaying && LobbyMembersManager.IsGameOver())
			{
				foreach (var lobbyMember in LobbyMembersManager.LobbyMembers.Values)
				{
					if (!LobbyMembersManager.DeadMembers.Contains(lobbyMember.steamID.m_SteamID))
					{
						winnerId = lobbyMember.playerId;
						break;
					}
				}

				if (winnerId >= 0)
				{
					var lobbyMember = LobbyMembersManager.GetLobbyMemberById(winnerId);

					if (lobbyMember != null)
					{
						SendRoundEndMessage(lobbyMember.steamID.m_SteamID, lobbyMember.playerId);
					}
					else
					{
						SendRoundEndMessage(0, -1);
					}
				}

				GameManager.Instance.DisableInput();
				GUIManager.Instance.StateGame = StateGame.isLock;

				ClientState = ClientState.RoundFinished;
				StartCoroutine(WaitForGameEnd());
			}
		}
	}

	public int GetWinnerID
	{
		get
		{
			return winnerId;
		}
	}

	/// <summary>
	/// Client side of EndGame. The winner's slot comes from the Steam id, defaulting to slot 0 when
	/// it is unknown, and receives the sent points. Every other member is marked dead without
	/// game-over checks before the winner is revived.
	/// </summary>
	public void OnGameEnd(ulong winnerSteamId, short points)
	{
		winnerId = 0;

		GUIManager.Instance.StateGame = StateGame.isLock;

		if (LobbyMembersManager.LobbyMembers.ContainsKey(winnerSteamId))
		{
			winnerId = LobbyMembersManager.LobbyMembers[winnerSteamId].playerId;
		}

		GameManager.Instance.SetPlayerPoints(winnerId, points);
		GameManager.Instance.playerManager[winnerId].blacksmithManager.SetCounterStrokesGameplay(points);

		foreach (var member in LobbyMembersManager.LobbyMembers.Values)
		{
			if (member.playerId != winnerId)
			{
				if (!GameManager.Instance.IsPlayerDead(member.playerId))
				{
					OnPlayerDied(member.playerId, member.steamID.m_SteamID, false, TypeGameOver.defeated, false);
				}

				GameManager.Instance.OnPointsChanged();
			}
		}

		LobbyMembersManager.ClearDeadMember(winnerSteamId);
		GameManager.Instance.SetPlayerDead(winnerId, false);

		StartCoroutine(WaitForGameEnd());
	}

	/// <summary>
	/// Runs the end of a round on both sides. It awards the win (three for a lone survivor), moves
	/// to RoundFinished or GameFinished and rerolls the owner's seed. After pauses of 1, 0.2 and
	/// 1.4 seconds it shows the end panel, saves, restores ready marks and re-checks readiness.
	/// </summary>
	private IEnumerator WaitForGameEnd()
	{
		GameManager.Instance.OnOnlineEnd(winnerId);
		GameManager.Instance.playerManager[GetWinnerID].blacksmithManager.CanDie(false);

		if (GetNumLobbyMembers() == 1)
		{
			GameManager.Instance.SetPlayerWins(0, 3);
		}
		else
		{
			GameManager.Instance.IncreasePlayerWins(GetWinnerID);
		}

		LobbyMembersManager.RefreshLobbyMembers();

		if (GameManager.Instance.IsMatchOver())
		{
			EndOfMatch(GetWinnerID == 0);
		}
		else
		{
			EndOfRound();
		}

		if (steamNetwork.IsLobbyValid() && ImLobbyOwner)
		{
			RandomNewSeed();
		}

		yield return new WaitForSeconds(1f);

		AchievementsManager.CheckMultiAnvil();

		UpdateLobbyMemberBest();

		statusBarPanel.Hide();
		GUIManager.Instance.menuAvatarPanel.DownloadLeaderboards();
		yield return new WaitForSeconds(0.2f);
		GameManager.Instance.ShowOnlinePlayerEnd(GetWinnerID);
		yield return new WaitForSeconds(1.4f);

		if (GetNumLobbyMembers() == 1)
		{
			LeaveLobby(false);
		}

		SaveManager.Save();

		LobbyMembersManager.RefreshLobbyMembers();

		for (int i = 0; i < GameManager.Instance.PlayerCount; i++)
		{
			var member = LobbyMembersManager.GetLobbyMemberById(i);
			if (member != null)
			{
				if (member.ready)
				{
					OnlineEndPanel.Instance.SetPlayerReady(i, true);
				}
			}
		}

		CheckReadyState();
	}

	/// <summary>
	/// Stops the timers and moves to RoundFinished, clearing the game-in-progress flag; skill is
	/// not scored here.
	/// </summary>
	public void EndOfRound()
	{
		StopAllTimers();

		ClientState = ClientState.RoundFinished;
		gameInProgress = false;
	}

	/// <summary>
	/// Scores skill only at the end of the whole match, with iWin true when the local slot 0 won.
	/// </summary>
	public void EndOfMatch(bool iWin)
	{
		StopAllTimers();

		ClientState = ClientState.GameFinished;
		gameInProgress = false;

		CalculateEloChange(iWin);
	}

	/// <summary>
	/// Leaving during a game counts as a double-weight loss against slot 1.
	/// </summary>
	public void ExitFromGame()
	{
		if (gameInProgress)
		{
			winnerId = 1;
			CalculateEloChange(false, 2);
		}
	}

	/// <summary>
	/// A win adds, for each opponent, 100 x share x (1 - E), where E = 1 / (1 + 10^((opponent -
	/// own) / 6000)) and share is 1 / (players - 1). A loss uses only the winner's skill, with full
	/// weight. For example, equal skills give E = 0.5: a two-player win is +50, three equal
	/// opponents add 17 each for 51, a loss is -50, and a forfeit with mult 2 is -100.
	/// </summary>
	public void CalculateEloChange(bool win, int mult = 1)
	{
		var currSkill = SaveManager.GetIntValue(IntKeys.LastSkill, 0);
		var oldSkill = currSkill;

		var totalMatches = SaveManager.GetULongValue(ULongKeys.TotalMultiPlays, 0) + 1;
		SaveManager.SetULongValue(ULongKeys.TotalMultiPlays, totalMatches);

		if (win)
		{
			SaveManager.UpdateStat(StatisticID.TotalWins, 1);

			var steamIds = new List<ulong>();
			var strongerIds = new List<ulong>();

			for (int playerId = 1; playerId < GameManager.Instance.PlayerCount; playerId++)
			{
				var member = LobbyMembersManager.GetLobbyMemberById(playerId);
				if (member != null)
				{
					steamIds.Add(member.steamID.m_SteamID);
					// Opponents more than 200 above the current skill are also recorded as
					// stronger players.
					if (member.skill - currSkill > 200)
					{
						strongerIds.Add(member.steamID.m_SteamID);
					}
				}
			}

			SaveManager.AddDefeatedPlayers(steamIds);
			SaveManager.AddStrongerPlayers(strongerIds);

			if (GameManager.Instance.PlayerCount == 4)
			{
				var win4PlayerMatches = SaveManager.GetIntValue(IntKeys.Win4PlayerMatches, 0) + 1;
				SaveManager.SetIntValue(IntKeys.Win4PlayerMatches, win4PlayerMatches);
				AchievementsManager.CheckIcebreakerSmith();
			}
		}

		int change = 0;
		float totalCount = 1;

		var skills = new Dictionary<int, int>();

		for (int playerId = 0; playerId < GameManager.Instance.PlayerCount; playerId++)
		{
			var member = LobbyMembersManager.GetLobbyMemberById(playerId);
			if (member != null)
			{
				var skill = member.skill;
				// Skills of 10 or less are treated as equal to the local skill.
				if (skill <= 10)
				{
					skill = currSkill;
				}

				skills.Add(playerId, skill);
			}
		}

		// With no second known member, both slots 0 and 1 get the local skill, so E is 0.5.
		if (skills.Count > 1)
		{
			totalCount = 1f / (skills.Count - 1);
		}
		else
		{
			skills.Clear();
			skills.Add(0, currSkill);
			skills.Add(1, currSkill);
		}

		if (!win)
		{
			currSkill = skills[winnerId];
			var expectingA = 1.0f / (1.0f + Mathf.Pow(10, (currSkill - oldSkill) / 6000.0f));
			var result = win ? 1 : 0;
			change += Mathf.RoundToInt(100f * (result - expectingA));
		}
		else
		{
			foreach (var kv in skills)
			{
				if (kv.Key == 0)
				{
					continue;
				}

				currSkill = kv.Value;
				var expectingA = 1.0f / (1.0f + Mathf.Pow(10, (currSkill - oldSkill) / 6000.0f));
				var result = win ? 1 : 0;
				change += Mathf.RoundToInt(100f * totalCount * (result - expectingA));
			}
		}

		// A positive change is clamped to 1..100; negative changes are not clamped.
		if (change > 0)
		{
			change = Mathf.Clamp(change, 1, 100);
		}

		OnlineEndPanel.Instance.SetPreviousRankValue(SaveManager.GetIntValue(IntKeys.LastRank, 0));

		OnlineEndPanel.Instance.OnSkillChange(change * mult);
		SaveManager.UpdatePlayerSkill(change * mult, true);

		var localMember = LobbyMembersManager.LocalMember();
		if (localMember != null)
		{
			localMember.skill = SaveManager.GetIntValue(IntKeys.LastSkill, 0);
			localMember.wins = (int) SaveManager.GetULongValue(ULongKeys.TotalWins, 0);
			UpdateLobbyMemberData(true);
		}
	}

	/// <summary>
	/// Rebuilds the member list for the end screen and stops the kick countdown if nobody is ready.
	/// </summary>
	public void OnMultiplayerEndScreenShow()
	{
		LobbyMembersManager.ClearLobbyMembers();
		LobbyMembersManager.RefreshLobbyMembers();

		var someoneReady = false;
		foreach (var member in LobbyMembersManager.LobbyMembers.Values)
		{
			if (member.ready)
			{
				someoneReady = true;
				break;
			}
		}

		if (!someoneReady)
		{
			StopTimer(LobbyTimerType.KickTimer);
		}
	}

	/// <summary>
	/// With a valid lobby and no error showing, it sets isReloading and shows the lobby panel, so
	/// OnOnlineSelectScreenShow re-enters this lobby; without a lobby, creation starts after the
	/// CreatingGame timer.
	/// </summary>
	public void OnRematch()
	{
		if (steamNetwork.IsLobbyValid())
		{
			if (!isErrorVisible)
			{
				isReloading = true;
				OnlineEndPanel.Instance.Hide();
				GUIManager.Instance.ShowOnlineLobbyPanel();
			}
		}
		else
		{
			TryCreateLobby();
		}
	}

	/// <summary>
	/// Resets all local lobby state and reapplies it for the new lobby. The private flag has to be
	/// read before the ClientState assignments below, because it comes from CreatingPrivateLobby.
	/// </summary>
	public void OnLobbyEnter(int seed, bool reloadScene = true)
	{
		StopAllTimers();

		GameManager.Instance.ResetPlayers();
		LobbyMembersManager.ClearAll();
		P2PManager.CloseP2PSessionWithAllUsers();
		statusBarPanel.Hide();

		Reset();
		GameManager.Instance.EnableInput();

		UpdateLobbyMemberData(true);
		LobbyMembersManager.RefreshLobbyMembers();

		if (steamNetwork.IamLobbyOwner)
		{
			imLobbyOwner = true;

			if (ClientState == ClientState.CreatingPrivateLobby)
			{
				isPrivateLobby = true;
			}
			else
			{
				isPrivateLobby = false;
			}

			if (steamNetwork.GetNumLobbyMembers() == 1)
			{
				ClientState = ClientState.WaitingForOpponent;
				statusBarPanel.Hide();
			}
			else
			{
				ClientState = ClientState.WaitingForReady;
				statusBarPanel.Hide();

				foreach (var member in LobbyMembersManager.LobbyMembers.Values)
				{
					if (member.steamID.m_SteamID != steamNetwork.GetSteamID())
					{
						PresentationManager.Instance.WaitForOpponentData(member.steamID.m_SteamID);
					}
				}
			}
		}
		else
		{
			imLobbyOwner = false;
			currSeed = seed;

			PlaySFX(0, 0);
			UpdateSeed(currSeed);
			statusBarPanel.Hide();

			foreach (var member in LobbyMembersManager.LobbyMembers.Values)
			{
				if (member.steamID.m_SteamID != steamNetwork.GetSteamID())
				{
					PresentationManager.Instance.WaitForOpponentData(member.steamID.m_SteamID);
				}
			}
		}

		if (reloadScene)
		{
			StartCoroutine(ReloadOnlineSelectScreen());
		}
	}

	public void ReloadOnlineSelectScreenNow()
	{
		OnLobbyEnter(currSeed, false);
		statusBarPanel.Hide();
	}

	/// <summary>
	/// The owner starts the search timer here, so an owner waiting alone searches for other lobbies
	/// from time to time. After 0.3 seconds the owner writes a new seed, a cleared PlayNow and the
	/// version string.
	/// </summary>
	private IEnumerator ReloadOnlineSelectScreen()
	{
		statusBarPanel.UpdateMessage("JOINING GAME", true, false);
		UpdateProgressValue(1);

		if (steamNetwork.IsLobbyValid())
		{
			GUIManager.Instance.ShowOnlineLobbyPanel();
			OnlineEndPanel.Instance.Hide();
			GameManager.Instance.EnableInput();
			statusBarPanel.Hide();

			if (ImLobbyOwner)
			{
				StartTimer(LobbyTimerType.SearchGame);
				statusBarPanel.Hide();
			}
		}

		yield return new WaitForSeconds(0.3f);

		if (steamNetwork.IsLobbyValid() && ImLobbyOwner)
		{
			UpdateLobbyData(true);
		}
	}

	/// <summary>
	/// A failed search restarts the search timer, which loops back through OnSearchGameTimer to
	/// SearchGames. Without a lobby, the shared state is set directly, which skips the setter's
	/// entry actions such as the status message and re-enabling input.
	/// </summary>
	public void OnGameNotFound()
	{
		if (Debugger.MultiplayerLobby)
		{
			Debug.Log("MultiplayerManager: Lobby not found!");
		}

		if (steamNetwork.IsLobbyValid())
		{
			if (steamNetwork.GetNumLobbyMembers() == 1)
			{
				ClientState = ClientState.WaitingForOpponent;
				StartTimer(LobbyTimerType.SearchGame);
			}
		}
		else
		{
			MultiplayerClientState.ClientState = ClientState.SearchingLobby;
			StartTimer(LobbyTimerType.SearchGame);
		}
	}

	/// <summary>
	/// A full lobby first lets a pending connect complete, then runs the readiness check that may
	/// start one.
	/// </summary>
	public void OnLobbyFull()
	{
		ClientState = ClientState.WaitingForReady;
		CheckStartGame();
		CheckAllPlayersReady();
	}

	/// <summary>
	/// When the lobby stops being full, waiting falls back to WaitingForOpponent, and on the end
	/// screens only the kick countdown stops.
	/// </summary>
	public void OnLobbyNotLongerFull()
	{
		if (ClientState == ClientState.WaitingForReady)
		{
			ClientState = ClientState.WaitingForOpponent;
			StopTimer(LobbyTimerType.KickTimer);
		}
		else if (ClientState == ClientState.GameFinished ||
		         ClientState == ClientState.RoundFinished)
		{
			StopTimer(LobbyTimerType.KickTimer);
		}
	}

	/// <summary>
	/// Plays the clip at index id through the lobby panel; the index must be within audioClips.
	/// </summary>
	public void PlaySFX(int playerId, int id)
	{
		OnlineLobbyPanel.Instance.PlaySound(playerId, audioClips[id]);
	}
}
