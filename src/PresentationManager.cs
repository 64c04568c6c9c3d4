/*
 * Coordinates per-opponent presentation panels through waiting for an opponent's lobby data,
 * presenting it and ending, and sets MultiplayerClientState at each step. Panels are indexed by a
 * member's playerId minus one, so playerId 1 uses panel 0. WaitForOpponentData starts a panel
 * coroutine that calls back OnOpponentDataReceived, which applies the character, avatar and stats
 * and then starts the presentation. When the presentation ends, OnPresentationEnded moves the
 * client to waiting for ready or for another opponent, depending on whether the lobby is full.
 */
using UnityEngine;
using Steamworks;

public class PresentationManager : MonoBehaviour {

	private static PresentationManager instance;

	public PresentationPanel[] presentationPanel;

	private SteamNetwork steamNetwork;

	public static PresentationManager Instance {
		get {
			// Finds the scene's component on first access and throws if there is none.
			if( instance == null ) {
				instance = FindObjectOfType( typeof( PresentationManager ) ) as PresentationManager;
				if( instance == null )
					throw new UnityException( "PresentationManager not found" );
			}
			return instance;
		}
	}

	public void Initialize(){
		steamNetwork = (Platform.Current as SteamPlatform).Network;
	}

	public void UpdateInfo(int playerId, int rank, int wins, int best){
		presentationPanel[playerId].UpdateInfo(rank, wins, best);
	}

	public void WaitForAllOpponentsData(){
		LobbyMembersManager.RefreshLobbyMembers ();
		foreach (LobbyMember member in LobbyMembersManager.LobbyMembers.Values) {
			// The local user is skipped, and every other member gets a panel waiting for its data.
			if(member.steamID.m_SteamID != steamNetwork.GetSteamID()){
				WaitForOpponentData(member.steamID.m_SteamID);
			}
		}
	}

	public void WaitForOpponentData(ulong steamId){
		LobbyMembersManager.RefreshLobbyMembers ();
		LobbyMember member = LobbyMembersManager.GetLobbyMember (steamId);
		// If the member is gone after the refresh, the client goes back to waiting for ready
		// instead of presenting.
		if (member != null) {
			MultiplayerClientState.ClientState = ClientState.Presentation;
			int playerId = member.playerId;
			presentationPanel[playerId - 1].WaitForOpponentData(steamId);
		} else {
			MultiplayerClientState.ClientState = ClientState.WaitingForReady;
		}
	}

	public void OnOpponentDataReceived(ulong steamId){
		// Nothing happens unless the lobby is valid and has another member; the local user is
		// ignored as well.
		if (steamNetwork.IsLobbyValid() && steamNetwork.GetNumLobbyMembers() > 1) {
			LobbyMember member = LobbyMembersManager.GetLobbyMember (steamId);
			if (member != null && member.steamID.m_SteamID != steamNetwork.GetSteamID ()) {
				int playerId = member.playerId;
				// A charId of 0 or less is passed on as 0.
				if (member.charId > 0) {
					MultiplayerManager.Instance.ReplaceCharacter (playerId, member.charId);
				} else {
					MultiplayerManager.Instance.ReplaceCharacter(playerId, 0);
				}
				AvatarsManager.Instance.UpdateAvatarTexture (playerId, steamNetwork.GetLobbyMemberAvatar(member));
				AvatarsManager.Instance.ShowAvatar (playerId);
				LobbyMembersManager.RefreshMemberInfo (member);
				// Stats go to the panel at playerId - 1, while the character and avatar calls use
				// playerId itself.
				UpdateInfo(playerId - 1, member.rank, member.wins, member.best);
				StartPresentation (steamId);
			}
		}
	}

	public void StartPresentation(ulong opponentId){
		LobbyMember member = LobbyMembersManager.GetLobbyMember (opponentId);
		if (member != null) {
			int playerId = member.playerId - 1;
			presentationPanel[playerId].StartPresentation(opponentId);
		}
	}

	public void StopOpponentPresentation(ulong opponentId){
		LobbyMember member = LobbyMembersManager.GetLobbyMember (opponentId);
		if (member != null) {
			presentationPanel[member.playerId - 1].StopWaitingForOpponentData();
		}
	}

	public void StopAllPresentationCoroutines(){
		for(int i=0; i<3; i++){
			presentationPanel[i].StopWaitingForOpponentData();
		}
	}

	public void OnPresentationEnded(ulong opponentId){
		LobbyMember member = LobbyMembersManager.GetLobbyMember (opponentId);
		LobbyMembersManager.RefreshLobbyMembers ();
		if (member != null) {
			// A full lobby moves to waiting for ready; the kick timer and the ready check start
			// only in play-now mode or with four members.
			if(steamNetwork.IsLobbyFull()){
				MultiplayerClientState.ClientState = ClientState.WaitingForReady;
				if(MultiplayerManager.Instance.IsPlayNow || MultiplayerManager.Instance.GetNumLobbyMembers() == 4){
					MultiplayerManager.Instance.CheckKickTimerStart();
					MultiplayerManager.Instance.CheckAllPlayersReady();
				}
			} else {
				MultiplayerClientState.ClientState = ClientState.WaitingForOpponent;
			}
		}
	}
}
