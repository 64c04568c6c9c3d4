// Receives the Steam lobby and P2P callbacks and turns them into MultiplayerManager calls; sets the lobby's data and state.
using Steamworks;

public class LobbyManager : INetworkReceiver
{
	private SteamNetwork steamNetwork;

	public LobbyManager()
	{
		steamNetwork = ((SteamPlatform) Platform.Current).Network;
		steamNetwork.SetReceiver(this);
	}

	public void SetLobbyData(LobbyDataKey key, string value)
	{
		steamNetwork.SetLobbyData(key.ToString(), value);
	}

	public void OpenLobby(bool isPrivate)
	{
		SteamMatchmaking.SetLobbyType(steamNetwork.Lobby, isPrivate ? ELobbyType.k_ELobbyTypeFriendsOnly : ELobbyType.k_ELobbyTypePublic);
		SteamMatchmaking.SetLobbyJoinable(steamNetwork.Lobby, true);
	}

	public void CloseLobby()
	{
		SteamMatchmaking.SetLobbyJoinable(steamNetwork.Lobby, false);
	}

	private bool IsMyLobby(ulong lobby)
	{
		return lobby == steamNetwork.Lobby.m_SteamID;
	}

	public void OnLobbyMatchList(LobbyMatchList_t pCallback, bool bIOFailure)
	{
		if (MultiplayerClientState.ClientState != ClientState.SearchingLobby)
		{
			return;
		}

		for (int i = 0; i < pCallback.m_nLobbiesMatching && !bIOFailure; i++)
		{
			CSteamID lobby = steamNetwork.GetLobbyByIndex(i);
			if (!IsMyLobby(lobby.m_SteamID))
			{
				if (steamNetwork.IsLobbyValid())
				{
					MultiplayerManager.Instance.LeaveLobby(false);
				}
				MultiplayerManager.Instance.JoinLobby(lobby);
				return;
			}
		}

		MultiplayerManager.Instance.OnGameNotFound();
	}

	public void OnLobbyCreated(LobbyCreated_t pCallback, bool bIOFailure)
	{
		if (bIOFailure || pCallback.m_eResult != EResult.k_EResultOK)
		{
			MultiplayerManager.Instance.ShowErrorMessage("CREATING GAME FAILED!");
		}
	}

	// Both a created and a joined lobby are entered here.
	public void OnLobbyEnter(LobbyEnter_t pCallback, EChatRoomEnterResponse enterStatus)
	{
		if (MultiplayerClientState.ClientState == ClientState.None)
		{
			steamNetwork.LeaveLobby();
			return;
		}

		if (enterStatus != EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
		{
			if (MultiplayerManager.Instance.WasInvitedToLobbyNow)
			{
				MultiplayerManager.Instance.ShowErrorMessage("JOINING GAME FAILED!");
			}
			else
			{
				MultiplayerManager.Instance.OnGameNotFound();
			}
			return;
		}

		int seed;
		int.TryParse(steamNetwork.GetLobbyData(LobbyDataKey.Seed.ToString()), out seed);
		MultiplayerManager.Instance.OnLobbyEnter(seed);
	}

	public void OnLobbyChatUpdate(LobbyChatUpdate_t pCallback)
	{
		if (!IsMyLobby(pCallback.m_ulSteamIDLobby))
		{
			return;
		}

		var multiplayerManager = MultiplayerManager.Instance;
		if ((pCallback.m_rgfChatMemberStateChange & (uint) EChatMemberStateChange.k_EChatMemberStateChangeEntered) != 0)
		{
			multiplayerManager.MemberEntered(pCallback.m_ulSteamIDUserChanged);
			if (steamNetwork.IsLobbyFull())
			{
				multiplayerManager.OnLobbyFull();
			}
		}
		else
		{
			multiplayerManager.MemberLeft(pCallback.m_ulSteamIDUserChanged);
			if (!steamNetwork.IsLobbyFull())
			{
				multiplayerManager.OnLobbyNotLongerFull();
			}
		}
	}

	public void OnLobbyDataUpdate(LobbyDataUpdate_t pCallback)
	{
		if (!IsMyLobby(pCallback.m_ulSteamIDLobby))
		{
			return;
		}

		var multiplayerManager = MultiplayerManager.Instance;
		if (pCallback.m_ulSteamIDMember == pCallback.m_ulSteamIDLobby)
		{
			int seed;
			if (int.TryParse(steamNetwork.GetLobbyData(LobbyDataKey.Seed.ToString()), out seed))
			{
				multiplayerManager.UpdateSeed(seed);
			}
			multiplayerManager.OnLobbyPlayNow(steamNetwork.GetLobbyData(LobbyDataKey.PlayNow.ToString()) == true.ToString());
			if (!multiplayerManager.ImLobbyOwner)
			{
				multiplayerManager.SetLobbyMemberLimit(steamNetwork.GetLobbyMemberMaxCount(), true);
			}
			return;
		}

		// The local player's own changes are made here already.
		var member = LobbyMembersManager.GetLobbyMember(pCallback.m_ulSteamIDMember);
		if (member == null || member.playerId == 0)
		{
			return;
		}

		LobbyMembersManager.RefreshMemberInfo(member);
		multiplayerManager.ReplaceCharacter(member.playerId, member.charId);
		if (member.ready)
		{
			multiplayerManager.LobbyMemberIsReady(member.playerId);
		}
	}

	public void OnLobbyInvite(LobbyInvite_t pCallback)
	{
		MultiplayerManager.Instance.OnLobbyInvite();
	}

	public void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t pCallback)
	{
		if (steamNetwork.IsLobbyValid())
		{
			MultiplayerManager.Instance.LeaveLobby(true);
		}
		S.GameMode = GameMode.Online;
		MultiplayerManager.Instance.OnLobbyInvite();
		MultiplayerManager.Instance.JoinLobby(pCallback.m_steamIDLobby);
	}

	public void OnP2PSessionRequest(P2PSessionRequest_t pCallback)
	{
		P2PManager.OnP2PSessionRequest(pCallback);
	}

	public void OnP2PSessionConnectFail(P2PSessionConnectFail_t pCallback)
	{
		P2PManager.OnP2PSessionConnectFail(pCallback);
	}

	public void OnFavoritesListChanged(FavoritesListChanged_t pCallback) { }
	public void OnLobbyChatMsg(LobbyChatMsg_t pCallback) { }
	public void OnLobbyGameCreated(LobbyGameCreated_t pCallback) { }
	public void OnLobbyKicked(LobbyKicked_t pCallback) { }
	public void OnFavoritesListAccountsUpdated(FavoritesListAccountsUpdated_t pCallback) { }
}
