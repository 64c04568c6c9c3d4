// Stand-in of the Steamworks API: ids, handles and enums.
namespace Steamworks
{
	public struct CSteamID
	{
		public static readonly CSteamID Nil = new CSteamID(0);
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public bool IsValid() { return m_SteamID != 0; }
		public static explicit operator CSteamID(ulong id) { return new CSteamID(id); }
		public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
		public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
		public override bool Equals(object other) { return other is CSteamID && m_SteamID == ((CSteamID)other).m_SteamID; }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint id) { m_AppId = id; }
	}

	public struct CGameID
	{
		public ulong m_GameID;
		public CGameID(AppId_t appId) { m_GameID = appId.m_AppId; }
	}

	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;
		public SteamAPICall_t(ulong value) { m_SteamAPICall = value; }
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;
		public SteamLeaderboard_t(ulong value) { m_SteamLeaderboard = value; }
	}

	public struct SteamLeaderboardEntries_t
	{
		public ulong m_SteamLeaderboardEntries;
		public SteamLeaderboardEntries_t(ulong value) { m_SteamLeaderboardEntries = value; }
	}

	public enum EResult { k_EResultOK = 1 }

	public enum ELobbyType { k_ELobbyTypeFriendsOnly = 1, k_ELobbyTypePublic = 2 }

	public enum ELobbyComparison { k_ELobbyComparisonEqual = 0 }

	public enum ELobbyDistanceFilter { k_ELobbyDistanceFilterDefault = 1 }

	public enum EChatRoomEnterResponse
	{
		k_EChatRoomEnterResponseSuccess = 1,
		k_EChatRoomEnterResponseDoesntExist = 2,
		k_EChatRoomEnterResponseNotAllowed = 3,
		k_EChatRoomEnterResponseFull = 4,
	}

	[System.Flags]
	public enum EChatMemberStateChange
	{
		k_EChatMemberStateChangeEntered = 1,
		k_EChatMemberStateChangeLeft = 2,
		k_EChatMemberStateChangeDisconnected = 4,
	}

	public enum EP2PSend { k_EP2PSendUnreliable = 0, k_EP2PSendReliable = 2 }

	public enum EP2PSessionError { k_EP2PSessionErrorNotRunningApp = 1 }

	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate = 2 }

	public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestFriends = 2 }
}
