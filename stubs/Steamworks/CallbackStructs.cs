// Stand-in of the Steamworks API: the callback and call result structs, with the fields the game reads.
namespace Steamworks
{
	public struct FavoritesListChanged_t { public const int k_iCallback = 502; public uint m_nIP, m_nQueryPort, m_nConnPort, m_nAppID, m_nFlags, m_unAccountId; public bool m_bAdd; }
	public struct LobbyInvite_t { public const int k_iCallback = 503; public ulong m_ulSteamIDUser, m_ulSteamIDLobby, m_ulGameID; }
	public struct LobbyEnter_t { public const int k_iCallback = 504; public ulong m_ulSteamIDLobby; public uint m_rgfChatPermissions; public bool m_bLocked; public uint m_EChatRoomEnterResponse; }
	public struct LobbyDataUpdate_t { public ulong m_ulSteamIDLobby, m_ulSteamIDMember; }
	public struct LobbyChatUpdate_t { public ulong m_ulSteamIDLobby, m_ulSteamIDUserChanged; public uint m_rgfChatMemberStateChange; }
	public struct LobbyChatMsg_t { public const int k_iCallback = 507; public ulong m_ulSteamIDLobby, m_ulSteamIDUser; public byte m_eChatEntryType; public uint m_iChatID; }
	public struct LobbyGameCreated_t { public const int k_iCallback = 509; public ulong m_ulSteamIDLobby, m_ulSteamIDGameServer; public uint m_unIP; public ushort m_usPort; }
	public struct LobbyMatchList_t { public const int k_iCallback = 510; public uint m_nLobbiesMatching; }
	public struct LobbyKicked_t { public const int k_iCallback = 512; public ulong m_ulSteamIDLobby, m_ulSteamIDAdmin; public byte m_bKickedDueToDisconnect; }
	public struct LobbyCreated_t { public const int k_iCallback = 513; public EResult m_eResult; public ulong m_ulSteamIDLobby; }
	public struct FavoritesListAccountsUpdated_t { public const int k_iCallback = 516; public EResult m_eResult; }
	public struct GameLobbyJoinRequested_t { public CSteamID m_steamIDLobby, m_steamIDFriend; }
	public struct GameOverlayActivated_t { public byte m_bActive; }

	public struct P2PSessionRequest_t { public const int k_iCallback = 1202; public CSteamID m_steamIDRemote; }
	public struct P2PSessionConnectFail_t { public const int k_iCallback = 1203; public CSteamID m_steamIDRemote; public byte m_eP2PSessionError; }
	public struct P2PSessionState_t { public byte m_bConnectionActive, m_bConnecting; }
	public struct SocketStatusCallback_t { public const int k_iCallback = 1201; public uint m_hSocket, m_hListenSocket; public CSteamID m_steamIDRemote; public int m_eSNetSocketState; }

	public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
	public struct GlobalStatsReceived_t { public EResult m_eResult; }
	public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
	public struct LeaderboardScoresDownloaded_t { public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
	public struct LeaderboardScoreUploaded_t { public byte m_bSuccess, m_bScoreChanged; public SteamLeaderboard_t m_hSteamLeaderboard; public int m_nScore, m_nGlobalRankNew, m_nGlobalRankPrevious; }
	public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank, m_nScore; }
}
