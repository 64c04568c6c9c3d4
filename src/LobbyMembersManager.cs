// The lobby's members by Steam id: the local player is player 0, the others 1..3.
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

public static class LobbyMembersManager
{
	public static Dictionary<ulong, LobbyMember> LobbyMembers = new Dictionary<ulong, LobbyMember>();
	public static Dictionary<ulong, LobbyMember> LeftMembers = new Dictionary<ulong, LobbyMember>();
	public static List<ulong> DeadMembers = new List<ulong>();

	private static List<ulong> connectedMembers = new List<ulong>();
	private static SteamNetwork steamNetwork;
	private static int playersCount = 4;

	public static void Initialize()
	{
		steamNetwork = (Platform.Current as SteamPlatform).Network;
		ClearAll();
	}

	public static void RefreshLobbyMembers()
	{
		int count = steamNetwork.GetNumLobbyMembers();
		for (int i = 0; i < count; i++)
		{
			CSteamID steamID = SteamMatchmaking.GetLobbyMemberByIndex(steamNetwork.Lobby, i);
			LobbyMember member = GetLobbyMember(steamID.m_SteamID);
			if (member == null)
			{
				member = new LobbyMember();
				member.steamID = steamID;
				member.playerId = steamID.m_SteamID == steamNetwork.GetSteamID() ? 0 : FreePlayerId();
				LobbyMembers.Add(steamID.m_SteamID, member);
			}
			RefreshMemberInfo(member);
		}
	}

	public static void RefreshMemberInfo(LobbyMember member)
	{
		string name = GetData(member, MemberDataKey.Name);
		if (!string.IsNullOrEmpty(name))
		{
			member.name = name;
		}
		int.TryParse(GetData(member, MemberDataKey.CharId), out member.charId);
		int.TryParse(GetData(member, MemberDataKey.Skill), out member.skill);
		int.TryParse(GetData(member, MemberDataKey.Rank), out member.rank);
		int.TryParse(GetData(member, MemberDataKey.Best), out member.best);
		int.TryParse(GetData(member, MemberDataKey.Wins), out member.wins);
		member.ready = GetData(member, MemberDataKey.Ready) == true.ToString();
	}

	// True once the member has posted its data.
	public static bool RefreshAndValidateLobbyMember(CSteamID steamID)
	{
		LobbyMember member = GetLobbyMember(steamID.m_SteamID);
		if (member == null)
		{
			return false;
		}
		member.isValid = !string.IsNullOrEmpty(GetData(member, MemberDataKey.Name));
		if (member.isValid)
		{
			RefreshMemberInfo(member);
		}
		return member.isValid;
	}

	private static string GetData(LobbyMember member, MemberDataKey key)
	{
		return steamNetwork.GetLobbyMemberData(member.steamID, key.ToString());
	}

	public static void SetLobbyMemberData(MemberDataKey key, string value)
	{
		steamNetwork.SetLobbyMemberData(key.ToString(), value);
	}

	public static LobbyMember LocalMember()
	{
		return GetLobbyMember(steamNetwork.GetSteamID());
	}

	public static LobbyMember GetLobbyMember(ulong steamId)
	{
		LobbyMember member;
		LobbyMembers.TryGetValue(steamId, out member);
		return member;
	}

	public static LobbyMember GetLobbyMemberById(int playerId)
	{
		foreach (LobbyMember member in LobbyMembers.Values)
		{
			if (member.playerId == playerId)
			{
				return member;
			}
		}
		return null;
	}

	public static Texture2D GetPlayerAvatar(int playerId)
	{
		return steamNetwork.GetLobbyMemberAvatar(GetLobbyMemberById(playerId));
	}

	private static int FreePlayerId()
	{
		int id = 1;
		while (LobbyMembers.Values.Concat(LeftMembers.Values).Any(m => m.playerId == id))
		{
			id++;
		}
		return id;
	}

	public static void SetPlayersCount(int count)
	{
		playersCount = count;
	}

	// At a match start: players who left take the ids past the count, the others fill the empty ids below it.
	public static void UpdateEmptyLobbyMemberIds()
	{
		int nextId = playersCount;
		foreach (LobbyMember left in LeftMembers.Values)
		{
			left.playerId = nextId++;
			if (LobbyMembers.ContainsKey(left.steamID.m_SteamID))
			{
				LobbyMembers[left.steamID.m_SteamID].playerId = left.playerId;
			}
		}
		foreach (LobbyMember member in LobbyMembers.Values)
		{
			if (LeftMembers.ContainsKey(member.steamID.m_SteamID))
			{
				continue;
			}
			if (member.playerId >= playersCount)
			{
				member.playerId = FreePlayerId();
			}
			if (member.playerId != 0)
			{
				MultiplayerManager.Instance.ReplaceCharacter(member.playerId, member.charId);
			}
			AvatarsManager.Instance.ShowAvatar(member.playerId);
		}
	}

	public static void AddConnectedMember(ulong steamId)
	{
		if (!connectedMembers.Contains(steamId))
		{
			connectedMembers.Add(steamId);
		}
	}

	public static void RemoveConnectedMember(ulong steamId)
	{
		connectedMembers.Remove(steamId);
	}

	public static void ClearConnectedMembers()
	{
		connectedMembers.Clear();
	}

	// True once every other member still here has connected; the next start waits for new connects.
	public static bool CheckStartGame()
	{
		foreach (LobbyMember member in LobbyMembers.Values)
		{
			ulong steamId = member.steamID.m_SteamID;
			if (member.playerId != 0 && !LeftMembers.ContainsKey(steamId) && !connectedMembers.Contains(steamId))
			{
				return false;
			}
		}
		connectedMembers.Clear();
		return true;
	}

	public static void LobbyMemberDied(ulong steamId)
	{
		if (!DeadMembers.Contains(steamId))
		{
			DeadMembers.Add(steamId);
		}
	}

	public static bool IsLobbyMemberDead(int playerId)
	{
		LobbyMember member = GetLobbyMemberById(playerId);
		return member != null && DeadMembers.Contains(member.steamID.m_SteamID);
	}

	public static bool IsGameOver()
	{
		return LobbyMembers.Keys.Count(id => !DeadMembers.Contains(id)) <= 1;
	}

	public static void ClearDeadMember(ulong steamId)
	{
		DeadMembers.Remove(steamId);
	}

	public static void ClearDeadMembers()
	{
		DeadMembers.Clear();
	}

	public static void OnMemberLeft(LobbyMember member, ulong steamId)
	{
		LobbyMembers.Remove(steamId);
		DeadMembers.Remove(steamId);
		connectedMembers.Remove(steamId);
	}

	// The player keeps its board until the next start and holds nobody back meanwhile.
	public static void OnMemberLeftInGame(LobbyMember member, ulong steamId)
	{
		if (member != null)
		{
			LeftMembers[steamId] = new LobbyMember(member);
			member.ready = true;
		}
	}

	public static void ClearLeftMembers()
	{
		LeftMembers.Clear();
	}

	// Drops the members no longer in the lobby; the others keep their ids.
	public static void ClearLobbyMembers()
	{
		foreach (ulong steamId in LobbyMembers.Keys.ToList())
		{
			if (!steamNetwork.IsMemberOfLobby(steamNetwork.Lobby, new CSteamID(steamId)))
			{
				LobbyMembers.Remove(steamId);
			}
		}
	}

	public static void ClearAll()
	{
		LobbyMembers.Clear();
		LeftMembers.Clear();
		DeadMembers.Clear();
		connectedMembers.Clear();
	}
}
