/*
 * Wraps Steam peer-to-peer networking for lobby members: broadcast overloads walk the members held
 * by LobbyMembersManager, skip those who left and the local user, and serialize each message with
 * ToBytes. steamIDRemote records peers that have an accepted session or a successful send through
 * the message overload, and the close methods and connection callbacks read it. CheckP2PPackets
 * drains the incoming queue and forwards each packet, typed by its first byte, to
 * MultiplayerManager. Initialize creates the list and the network handle, so it must run before
 * any member that uses them.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

public static class P2PManager {

	/// <summary>
	/// Remote peers known to have a session; entries stay unique because both places that add to it
	/// check Contains first.
	/// </summary>
	private static List<CSteamID> steamIDRemote;

	private static SteamNetwork steamNetwork;

	public static void Initialize(){
		steamNetwork = (Platform.Current as SteamPlatform).Network;
		steamIDRemote = new List<CSteamID> ();
	}

	public static void ClearSteamIDRemote(){
		steamIDRemote.Clear ();
	}

	public static int SteamIDRemoteCount{
		get { return steamIDRemote.Count; }
	}

	public static bool SendP2PPacket(BaseServerMessage message, CSteamID notSendTo){
		// The result is false if any single send failed, but the loop still tries every remaining
		// member.
		bool ok = true;
		foreach (LobbyMember member in LobbyMembersManager.LobbyMembers.Values) {
			if(LobbyMembersManager.LeftMembers.ContainsKey(member.steamID.m_SteamID)){
				continue;
			}
			// Skips the local user and the member whose id matches notSendTo.
			if(member.steamID.m_SteamID != steamNetwork.GetSteamID() && notSendTo.m_SteamID != member.steamID.m_SteamID){
				if(!SendP2PPacket(member.steamID, message)){
					ok = false;
				}
			}
		}
		return ok;
	}

	// envoi a tous les membres qui sont dans le lobby (sauf au local)
	public static bool SendP2PPacket(BaseServerMessage message){
		bool ok = true;
		foreach (LobbyMember member in LobbyMembersManager.LobbyMembers.Values) {
			if(LobbyMembersManager.LeftMembers.ContainsKey(member.steamID.m_SteamID)){
				continue;
			}
			if(member.steamID.m_SteamID != steamNetwork.GetSteamID() && !SendP2PPacket(member.steamID, message)){
				ok = false;
			}
		}
		return ok;
	}

	public static bool SendP2PPacket(CSteamID _steamIDRemote, BaseServerMessage message) {
		bool ok = SendP2PPacket (_steamIDRemote, message.ToBytes ()); 
		// Only a successful send registers the peer, so the close methods can find it later.
		if (ok && !steamIDRemote.Contains (_steamIDRemote)) {
			steamIDRemote.Add(_steamIDRemote);
		}
		return ok;
	}

	public static bool SendP2PPacket(CSteamID steamIDRemote, byte[] data) {
		// Sends the whole array reliably on channel 0.
		return SteamNetworking.SendP2PPacket(steamIDRemote, data, (uint)data.Length, EP2PSend.k_EP2PSendReliable, 0);
	}

	public static bool SendP2PPacketUnreliable(BaseServerMessage message){
		bool ok = true;
		foreach (LobbyMember member in LobbyMembersManager.LobbyMembers.Values) {
			if(LobbyMembersManager.LeftMembers.ContainsKey(member.steamID.m_SteamID)){
				continue;
			}
			if(member.steamID.m_SteamID != steamNetwork.GetSteamID()){
				if(!SendP2PPacketUnreliable(member.steamID, message)){
					ok = false;
				}
			}
		}
		return ok;
	}

	public static bool SendP2PPacketUnreliable(CSteamID steamIDRemote, BaseServerMessage message) {
		return SendP2PPacket (steamIDRemote, message.ToBytes ()); 
	}

	public static bool SendP2PPacketUnreliable(CSteamID steamIDRemote, byte[] data) {
		return SteamNetworking.SendP2PPacket(steamIDRemote, data, (uint)data.Length, EP2PSend.k_EP2PSendUnreliable, 0);
	}

	public static void CloseP2PSessionWithUser(ulong steamID) {
		// The first matching tracked peer is closed and removed; the session is then closed again
		// through a newly built ID, so a peer that is not in the list is still closed, and the
		// member is dropped from the connected set.
		int index = -1;
		for(int i=0; i < steamIDRemote.Count; i++){
			if(steamIDRemote[i].m_SteamID == steamID){
				index = i;
				steamNetwork.CloseP2PSessionWithUser (steamIDRemote[i]);
				break;
			}
		}
		if (index >= 0) {
			steamIDRemote.RemoveAt (index);
		}
		steamNetwork.CloseP2PSessionWithUser (new CSteamID (steamID));
		LobbyMembersManager.RemoveConnectedMember (steamID);
	}

	public static void CloseP2PSessionWithAllUsers() {
		for(int i=0; i < steamIDRemote.Count; i++){
			steamNetwork.CloseP2PSessionWithUser (steamIDRemote[i]);
		}
		steamIDRemote.Clear ();
		LobbyMembersManager.ClearConnectedMembers ();
	}

	public static void OnP2PSessionRequest(P2PSessionRequest_t pCallback) {
		// A new peer is added and reported with the updated count; a repeat request from a known
		// peer is accepted without notifying MultiplayerManager again.
		if (steamNetwork.AcceptP2PSessionWithUser(pCallback.m_steamIDRemote)) {
			if(!steamIDRemote.Contains(pCallback.m_steamIDRemote)){
				steamIDRemote.Add (pCallback.m_steamIDRemote);
				MultiplayerManager.Instance.OnP2PConnectionRequest (steamIDRemote.Count);
			}
		}
	}

	public static void OnP2PSessionConnectFail(P2PSessionConnectFail_t pCallback) {
		// Failures from untracked peers are ignored; a peer that has already left is closed
		// quietly, and any other is reported as a connection error.
		if(steamIDRemote.Contains(pCallback.m_steamIDRemote)){
			if(LobbyMembersManager.LeftMembers.ContainsKey(pCallback.m_steamIDRemote.m_SteamID)) {
				CloseP2PSessionWithUser(pCallback.m_steamIDRemote.m_SteamID);
			} else {
				MultiplayerManager.Instance.OnConnectionError(pCallback.m_steamIDRemote);
			}
		}
	}

	public static void CheckP2PPackets() {
		uint cubMsgSize;
		CSteamID msgSteamID;
		// Loops until the queue is empty, allocating a buffer of the reported size for each
		// packet.
		while (SteamNetworking.IsP2PPacketAvailable(out cubMsgSize)) {
			byte[] data = new byte[cubMsgSize];
			uint cubMsgSizeReceived;
			bool success = SteamNetworking.ReadP2PPacket (data, cubMsgSize, out cubMsgSizeReceived, out msgSteamID);
			LobbyMember member = LobbyMembersManager.GetLobbyMember(msgSteamID.m_SteamID);
			// Packets from senders who are not lobby members are read and then dropped.
			if(member == null){
				continue;
			}
			// A zero-length or failed read has no type byte to dispatch.
			if(cubMsgSize < 1 || !success){
				continue;
			}
			// The first byte is the type written by BaseServerMessage.Write; the whole buffer,
			// type byte included, is passed on so ReadMessage can parse it.
			GameNetworkMessage message = (GameNetworkMessage)data[0];
			if(message != GameNetworkMessage.Ping && Debugger.MultiplayerMessages){
				Debug.Log(string.Format("Network message {0}",message));
			}
			MultiplayerManager.Instance.OnP2PMessageReceived(message, data, member, msgSteamID);
		}
	}
}
