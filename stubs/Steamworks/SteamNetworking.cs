// Stand-in of the Steamworks API: peer-to-peer packets, one file a packet in the receiver's <dir>/users/<id>/inbox.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
	public static class SteamNetworking
	{
		class Packet { public ulong From; public int Channel; public byte[] Data; }

		static readonly HashSet<ulong> sessions = new HashSet<ulong>(), requested = new HashSet<ulong>(), failed = new HashSet<ulong>();
		static readonly List<Packet> received = new List<Packet>();
		static long lastStamp;

		static string Inbox(ulong id) { return Path.Combine(StandIn.UserDir(id), "inbox"); }

		internal static void ClearInbox()
		{
			if (Directory.Exists(Inbox(StandIn.Me)))
				foreach (string file in Directory.GetFiles(Inbox(StandIn.Me)))
					StandIn.Delete(file);
		}

		// Sending opens the session from this side; a peer whose game is not running gets a P2PSessionConnectFail_t.
		public static bool SendP2PPacket(CSteamID steamIDRemote, byte[] pubData, uint cubData, EP2PSend eP2PSendType, int nChannel)
		{
			ulong to = steamIDRemote.m_SteamID;
			sessions.Add(to);
			if (!StandIn.Alive(to))
			{
				if (failed.Add(to))
					Callback<P2PSessionConnectFail_t>.Post(new P2PSessionConnectFail_t { m_steamIDRemote = steamIDRemote, m_eP2PSessionError = (byte)EP2PSessionError.k_EP2PSessionErrorNotRunningApp });
				return true;
			}
			failed.Remove(to);
			lastStamp = Math.Max(lastStamp + 1, DateTime.UtcNow.Ticks);
			byte[] data = new byte[cubData];
			Array.Copy(pubData, data, cubData);
			StandIn.Write(Path.Combine(Inbox(to), lastStamp.ToString("D19") + "-" + StandIn.Me + "-" + nChannel + ".pkt"), data);
			return true;
		}

		// Called by RunCallbacks: takes the packets out of the inbox; the first from a peer without a session asks for one.
		internal static void Poll()
		{
			string inbox = Inbox(StandIn.Me);
			if (!Directory.Exists(inbox))
				return;
			foreach (string file in Directory.GetFiles(inbox, "*.pkt").OrderBy(f => f, StringComparer.Ordinal))
			{
				string[] name = Path.GetFileNameWithoutExtension(file).Split('-');
				Packet p = new Packet { From = ulong.Parse(name[1]), Channel = int.Parse(name[2]), Data = StandIn.ReadBytes(file) };
				StandIn.Delete(file);
				if (p.Data == null)
					continue;
				received.Add(p);
				if (!sessions.Contains(p.From) && requested.Add(p.From))
					Callback<P2PSessionRequest_t>.Post(new P2PSessionRequest_t { m_steamIDRemote = new CSteamID(p.From) });
			}
		}

		static Packet Next(int channel)
		{
			Poll();
			return received.Find(p => p.Channel == channel && sessions.Contains(p.From));
		}

		public static bool IsP2PPacketAvailable(out uint pcubMsgSize, int nChannel = 0)
		{
			Packet p = Next(nChannel);
			pcubMsgSize = p == null ? 0 : (uint)p.Data.Length;
			return p != null;
		}

		public static bool ReadP2PPacket(byte[] pubDest, uint cubDest, out uint pcubMsgSize, out CSteamID psteamIDRemote, int nChannel = 0)
		{
			Packet p = Next(nChannel);
			pcubMsgSize = 0;
			psteamIDRemote = CSteamID.Nil;
			if (p == null)
				return false;
			received.Remove(p);
			pcubMsgSize = (uint)Math.Min(p.Data.Length, cubDest);
			Array.Copy(p.Data, pubDest, pcubMsgSize);
			psteamIDRemote = new CSteamID(p.From);
			return true;
		}

		public static bool AcceptP2PSessionWithUser(CSteamID steamIDRemote)
		{
			requested.Remove(steamIDRemote.m_SteamID);
			failed.Remove(steamIDRemote.m_SteamID);
			sessions.Add(steamIDRemote.m_SteamID);
			return true;
		}

		public static bool CloseP2PSessionWithUser(CSteamID steamIDRemote)
		{
			ulong id = steamIDRemote.m_SteamID;
			requested.Remove(id);
			failed.Remove(id);
			received.RemoveAll(p => p.From == id);
			return sessions.Remove(id);
		}
	}
}
