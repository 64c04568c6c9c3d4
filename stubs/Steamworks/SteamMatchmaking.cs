// Stand-in of the Steamworks API: matchmaking; a lobby is the file <dir>/lobbies/<id>.json that its members share.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Steamworks
{
	public static class SteamMatchmaking
	{
		class Member { public ulong Id; public Dictionary<string, string> Data = new Dictionary<string, string>(); }

		class Lobby
		{
			public ulong Owner;
			public int Type, Limit;
			public bool Joinable = true;
			public long Created;
			public Dictionary<string, string> Data = new Dictionary<string, string>();
			public List<Member> Members = new List<Member>();
			public Member Find(ulong id) { return Members.Find(m => m.Id == id); }
		}

		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };
		static readonly Dictionary<ulong, Lobby> seen = new Dictionary<ulong, Lobby>();
		static List<Func<Lobby, bool>> filters = new List<Func<Lobby, bool>>();
		static List<Func<Lobby, long>> nearFilters = new List<Func<Lobby, long>>();
		static int countFilter = 50;
		static List<ulong> found = new List<ulong>();

		static string LobbiesDir { get { return Path.Combine(StandIn.Dir, "lobbies"); } }

		static string PathOf(ulong id) { return Path.Combine(LobbiesDir, id + ".json"); }

		static Lobby Load(ulong id)
		{
			string text = StandIn.Read(PathOf(id));
			return text == null ? null : JsonSerializer.Deserialize<Lobby>(text, Json);
		}

		static Lobby Load(CSteamID lobby) { return Load(lobby.m_SteamID); }

		// Changes a lobby under the lock; the owner passes on when the owner is gone, the last one out removes the lobby.
		static bool Change(ulong id, Func<Lobby, bool> edit)
		{
			return StandIn.Locked("lobbies", () =>
			{
				Lobby l = Load(id);
				if (l == null || !edit(l))
					return false;
				if (l.Members.Count == 0)
					StandIn.Delete(PathOf(id));
				else
				{
					if (l.Find(l.Owner) == null)
						l.Owner = l.Members[0].Id;
					StandIn.Write(PathOf(id), JsonSerializer.Serialize(l, Json));
				}
				return true;
			});
		}

		static bool ChangeMine(CSteamID lobby, Func<Lobby, bool> edit)
		{
			return Change(lobby.m_SteamID, l => l.Owner == StandIn.Me && edit(l));
		}

		static void RemoveGone(ulong id, Lobby l)
		{
			if (l != null && l.Members.Any(m => !StandIn.Alive(m.Id)))
				Change(id, x => x.Members.RemoveAll(m => !StandIn.Alive(m.Id)) > 0);
		}

		static IEnumerable<ulong> AllLobbies()
		{
			if (!Directory.Exists(LobbiesDir))
				return new ulong[0];
			return Directory.GetFiles(LobbiesDir, "*.json").Select(f => ulong.Parse(Path.GetFileNameWithoutExtension(f)));
		}

		public static SteamAPICall_t CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
		{
			ulong id;
			do
				id = 0x0186000000000000UL | (uint)Random.Shared.Next();
			while (File.Exists(PathOf(id)));
			Lobby l = new Lobby { Owner = StandIn.Me, Type = (int)eLobbyType, Limit = cMaxMembers, Created = DateTime.UtcNow.Ticks };
			l.Members.Add(new Member { Id = StandIn.Me });
			StandIn.Locked("lobbies", () => { StandIn.Write(PathOf(id), JsonSerializer.Serialize(l, Json)); return 0; });
			seen[id] = l;
			Console.WriteLine("Lobby created: " + id);
			SteamAPICall_t call = CallResult<LobbyCreated_t>.Post(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id });
			Callback<LobbyEnter_t>.Post(new LobbyEnter_t { m_ulSteamIDLobby = id, m_EChatRoomEnterResponse = (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess });
			return call;
		}

		public static SteamAPICall_t JoinLobby(CSteamID steamIDLobby)
		{
			ulong id = steamIDLobby.m_SteamID;
			EChatRoomEnterResponse response = EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist;
			Change(id, l =>
			{
				bool member = l.Find(StandIn.Me) != null;
				if (member || (l.Joinable && l.Members.Count < l.Limit))
					response = EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess;
				else
					response = l.Joinable ? EChatRoomEnterResponse.k_EChatRoomEnterResponseFull : EChatRoomEnterResponse.k_EChatRoomEnterResponseNotAllowed;
				if (member || !l.Joinable || l.Members.Count >= l.Limit)
					return false;
				l.Members.Add(new Member { Id = StandIn.Me });
				return true;
			});
			if (response == EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
				seen[id] = Load(id);
			LobbyEnter_t enter = new LobbyEnter_t { m_ulSteamIDLobby = id, m_EChatRoomEnterResponse = (uint)response };
			Callback<LobbyEnter_t>.Post(enter);
			return CallResult<LobbyEnter_t>.Post(enter);
		}

		public static void LeaveLobby(CSteamID steamIDLobby)
		{
			seen.Remove(steamIDLobby.m_SteamID);
			Change(steamIDLobby.m_SteamID, l => l.Members.RemoveAll(m => m.Id == StandIn.Me) > 0);
		}

		internal static void LeaveAll()
		{
			foreach (ulong id in AllLobbies().ToList())
				LeaveLobby(new CSteamID(id));
		}

		public static void AddRequestLobbyListStringFilter(string pchKeyToMatch, string pchValueToMatch, ELobbyComparison eComparisonType)
		{
			bool equal = eComparisonType == ELobbyComparison.k_ELobbyComparisonEqual;
			filters.Add(l => (Value(l.Data, pchKeyToMatch) == pchValueToMatch) == equal);
		}

		public static void AddRequestLobbyListNearValueFilter(string pchKeyToMatch, int nValueToBeCloseTo)
		{
			nearFilters.Add(l => { long v; long.TryParse(Value(l.Data, pchKeyToMatch), out v); return Math.Abs(v - nValueToBeCloseTo); });
		}

		public static void AddRequestLobbyListResultCountFilter(int cMaxResults) { countFilter = cMaxResults; }

		// Every instance runs on this machine, so every lobby is near.
		public static void AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter eLobbyDistanceFilter) { }

		// Public, joinable lobbies with room, that pass the filters added since the last request.
		public static SteamAPICall_t RequestLobbyList()
		{
			List<KeyValuePair<ulong, Lobby>> list = new List<KeyValuePair<ulong, Lobby>>();
			foreach (ulong id in AllLobbies())
			{
				RemoveGone(id, Load(id));
				Lobby l = Load(id);
				if (l != null && l.Type == (int)ELobbyType.k_ELobbyTypePublic && l.Joinable && l.Members.Count < l.Limit && filters.All(f => f(l)))
					list.Add(new KeyValuePair<ulong, Lobby>(id, l));
			}
			List<Func<Lobby, long>> near = nearFilters;
			found = list.OrderBy(x => near.Sum(f => f(x.Value))).ThenBy(x => x.Value.Created).Take(countFilter).Select(x => x.Key).ToList();
			filters = new List<Func<Lobby, bool>>();
			nearFilters = new List<Func<Lobby, long>>();
			countFilter = 50;
			return CallResult<LobbyMatchList_t>.Post(new LobbyMatchList_t { m_nLobbiesMatching = (uint)found.Count });
		}

		public static CSteamID GetLobbyByIndex(int iLobby) { return iLobby >= 0 && iLobby < found.Count ? new CSteamID(found[iLobby]) : CSteamID.Nil; }

		static string Value(Dictionary<string, string> data, string key)
		{
			string value;
			return data != null && data.TryGetValue(key, out value) ? value : "";
		}

		public static string GetLobbyData(CSteamID steamIDLobby, string pchKey)
		{
			Lobby l = Load(steamIDLobby);
			return l == null ? "" : Value(l.Data, pchKey);
		}

		public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
		{
			return ChangeMine(steamIDLobby, l => { l.Data[pchKey] = pchValue; return true; });
		}

		public static string GetLobbyMemberData(CSteamID steamIDLobby, CSteamID steamIDUser, string pchKey)
		{
			Lobby l = Load(steamIDLobby);
			Member m = l == null ? null : l.Find(steamIDUser.m_SteamID);
			return m == null ? "" : Value(m.Data, pchKey);
		}

		public static void SetLobbyMemberData(CSteamID steamIDLobby, string pchKey, string pchValue)
		{
			Change(steamIDLobby.m_SteamID, l =>
			{
				Member m = l.Find(StandIn.Me);
				if (m == null || Value(m.Data, pchKey) == pchValue)
					return false;
				m.Data[pchKey] = pchValue;
				return true;
			});
		}

		public static int GetNumLobbyMembers(CSteamID steamIDLobby)
		{
			Lobby l = Load(steamIDLobby);
			return l == null ? 0 : l.Members.Count;
		}

		public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
		{
			Lobby l = Load(steamIDLobby);
			return l != null && iMember >= 0 && iMember < l.Members.Count ? new CSteamID(l.Members[iMember].Id) : CSteamID.Nil;
		}

		public static CSteamID GetLobbyOwner(CSteamID steamIDLobby)
		{
			Lobby l = Load(steamIDLobby);
			return l == null ? CSteamID.Nil : new CSteamID(l.Owner);
		}

		public static bool SetLobbyMemberLimit(CSteamID steamIDLobby, int cMaxMembers)
		{
			return ChangeMine(steamIDLobby, l => { l.Limit = cMaxMembers; return true; });
		}

		public static bool SetLobbyType(CSteamID steamIDLobby, ELobbyType eLobbyType)
		{
			return ChangeMine(steamIDLobby, l => { l.Type = (int)eLobbyType; return true; });
		}

		public static bool SetLobbyJoinable(CSteamID steamIDLobby, bool bLobbyJoinable)
		{
			return ChangeMine(steamIDLobby, l => { l.Joinable = bLobbyJoinable; return true; });
		}

		public static int GetLobbyMemberLimit(CSteamID steamIDLobby)
		{
			Lobby l = Load(steamIDLobby);
			return l == null ? 0 : l.Limit;
		}

		// Called by RunCallbacks: the changes since the last look at each lobby this player is in become callbacks.
		internal static void Poll()
		{
			foreach (ulong id in seen.Keys.ToList())
			{
				Lobby was = seen[id];
				RemoveGone(id, Load(id));
				Lobby now = Load(id);
				if (now == null || now.Find(StandIn.Me) == null)
				{
					seen.Remove(id);
					continue;
				}
				seen[id] = now;
				foreach (Member m in was.Members.Where(m => now.Find(m.Id) == null))
					ChatUpdate(id, m.Id, StandIn.Alive(m.Id) ? EChatMemberStateChange.k_EChatMemberStateChangeLeft : EChatMemberStateChange.k_EChatMemberStateChangeDisconnected);
				foreach (Member m in now.Members)
				{
					Member old = was.Find(m.Id);
					if (old == null)
						ChatUpdate(id, m.Id, EChatMemberStateChange.k_EChatMemberStateChangeEntered);
					if (old == null ? m.Data.Count > 0 : !Same(old.Data, m.Data))
						DataUpdate(id, m.Id);
				}
				if (was.Owner != now.Owner || was.Type != now.Type || was.Limit != now.Limit || was.Joinable != now.Joinable || !Same(was.Data, now.Data))
					DataUpdate(id, id);
			}
		}

		static bool Same(Dictionary<string, string> a, Dictionary<string, string> b)
		{
			return a.Count == b.Count && a.All(kv => Value(b, kv.Key) == kv.Value && b.ContainsKey(kv.Key));
		}

		static void ChatUpdate(ulong lobby, ulong user, EChatMemberStateChange change)
		{
			Callback<LobbyChatUpdate_t>.Post(new LobbyChatUpdate_t { m_ulSteamIDLobby = lobby, m_ulSteamIDUserChanged = user, m_rgfChatMemberStateChange = (uint)change });
		}

		static void DataUpdate(ulong lobby, ulong member)
		{
			Callback<LobbyDataUpdate_t>.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = lobby, m_ulSteamIDMember = member });
		}
	}
}
