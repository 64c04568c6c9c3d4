/*
 * Wraps Steamworks matchmaking, friends and P2P networking behind one object that tracks a single
 * primary lobby ID. The constructor registers Steam callbacks and call results only when
 * SteamManager reports Steam as initialized. Async requests such as creating, joining or listing
 * lobbies hand their API call handle to a stored CallResult, and Steam later invokes the matching
 * handler. The lobby entry and creation handlers update the tracked lobby before passing the event
 * on, and most handlers forward to the receiver given through SetReceiver, if one is set.
 * Parameterless overloads act on the primary lobby held in m_Lobby.
 */
using Steamworks;
using UnityEngine;

public class SteamNetwork
{
    /// <summary>
    /// Callback handles are kept in fields so each registration stays referenced for as long as
    /// this object lives; they stay null if Steam was not initialized at construction.
    /// </summary>
    protected Callback<FavoritesListChanged_t>  m_FavoritesListChanged;
    protected Callback<LobbyInvite_t>           m_LobbyInvite;
    protected Callback<LobbyEnter_t>            m_LobbyEnter;
    protected Callback<LobbyDataUpdate_t>       m_LobbyDataUpdate;
    protected Callback<LobbyChatUpdate_t>       m_LobbyChatUpdate;
    protected Callback<LobbyChatMsg_t>          m_LobbyChatMsg;
    protected Callback<LobbyGameCreated_t>      m_LobbyGameCreated;
    protected Callback<LobbyKicked_t>           m_LobbyKicked;

    protected Callback<FavoritesListAccountsUpdated_t>  m_FavoritesListAccountsUpdated;
    protected Callback<GameLobbyJoinRequested_t>        m_GameLobbyJoinRequested;

    /// <summary>
    /// RequestLobbyList, CreateLobby and JoinLobby bind their API call handles to these; they are
    /// null when Steam was not initialized, so those methods would then throw
    /// NullReferenceException.
    /// </summary>
    protected CallResult<LobbyEnter_t>          OnLobbyEnterCallResult;
    protected CallResult<LobbyMatchList_t>      OnLobbyMatchListCallResult;
    protected CallResult<LobbyCreated_t>        OnLobbyCreatedCallResult;

    protected Callback<P2PSessionRequest_t>         m_P2PSessionRequest;
    protected Callback<P2PSessionConnectFail_t>     m_P2PSessionConnectFail;
    protected Callback<SocketStatusCallback_t>      m_SocketStatusCallback_t;
	
	/// <summary>
	/// Primary lobby used by the parameterless overloads; set by UpdateLobbySteamID, OnLobbyEnter
	/// and OnLobbyCreated, and reset to Nil by LeaveLobby or by an unsuccessful lobby entry.
	/// </summary>
	private CSteamID m_Lobby;
    public CSteamID SteamIDRemote { get { return steamIDRemote; } }
    public CSteamID Lobby { get { return m_Lobby; } }

    /// <summary>
    /// While this is null, events are still handled locally (lobby tracking and logging) but are
    /// not passed on.
    /// </summary>
    private INetworkReceiver m_NetworkReceiver = null;

    private CSteamID steamIDRemote = new CSteamID(0);

    /// <summary>
    /// Without Steam initialized, no callbacks are registered, so no events arrive and the async
    /// request methods have no call results to bind to.
    /// </summary>
    public SteamNetwork()
    {
        if (SteamManager.Initialized)
        {
            CreateCallbacks();
        }
    }

    /// <summary>
    /// Takes a raw 64-bit ID and converts it with the CSteamID cast; this does not join anything,
    /// it only changes which lobby the primary-lobby methods target.
    /// </summary>
    public void UpdateLobbySteamID(ulong steamID)
    {
        m_Lobby = CSteamID.Nil;
        m_Lobby = (CSteamID)steamID;
    }

    public void UpdateLobbySteamID(CSteamID steamID)
    {
        m_Lobby = CSteamID.Nil;
        m_Lobby = steamID;
    }

    public ulong GetSteamID()
    {
        return SteamUser.GetSteamID().m_SteamID; // Return CSteamID.m_SteamID // using Steamworks;
    }

    public bool IsLobbyValid()
    {
        return m_Lobby.IsValid();
    }

    public void SetReceiver(INetworkReceiver networkReceiver)
    {
        m_NetworkReceiver = networkReceiver;
    }

    public void SetLobbyMemberMaxCount(int count)
    {
        // Does nothing when no valid lobby is tracked.
        if (IsLobbyValid())
        {
            SteamMatchmaking.SetLobbyMemberLimit(m_Lobby, count); // max 250 with public // using Steamworks;
        }
    }

    public int GetLobbyMemberMaxCount()
    {
        if (IsLobbyValid())
        {
            return SteamMatchmaking.GetLobbyMemberLimit(m_Lobby); // using Steamworks;
        }

        // A missing lobby reports a limit of 0.
        return 0;
    }

    public bool IsLobbyFull()
    {
        if (!IsLobbyValid())
        {
            return false;
        }
        // Members listed in LobbyMembersManager.LeftMembers still count toward capacity: with 3
        // current members, 1 left member and a limit of 4, 3 + 1 = 4 is not below 4, so the lobby
        // is reported full. An invalid lobby returns false above, so "not full" also covers having
        // no lobby.
        if ((GetNumLobbyMembers() + LobbyMembersManager.LeftMembers.Count) < GetLobbyMemberMaxCount())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Compares the owner of the primary lobby with the local user's ID and queries Steam on every
    /// read.
    /// </summary>
    public bool IamLobbyOwner
    {
        get { return (SteamMatchmaking.GetLobbyOwner(m_Lobby) == SteamUser.GetSteamID()); }
    }

    public CSteamID GetLobbyOwner() // Primary Lobby
    {
        return SteamMatchmaking.GetLobbyOwner(m_Lobby); // using Steamworks;
    }

    public CSteamID GetLobbyOwner(CSteamID lobby)
    {
        return SteamMatchmaking.GetLobbyOwner(lobby); // using Steamworks;
    }

    /// <summary>
    /// Linear scan over the lobby's members by index that stops at the first match; an invalid
    /// lobby or a member ID of 0 returns false without querying Steam.
    /// </summary>
    public bool IsMemberOfLobby(CSteamID lobby, CSteamID member)
    {
        if (!lobby.IsValid() || member.m_SteamID == 0)
        {
            return false;
        }

        bool result = false;
        int i = 0;
        int numCount = SteamMatchmaking.GetNumLobbyMembers(lobby); // using Steamworks;
        for (i = 0; i < numCount; ++i)
        {
            if (SteamMatchmaking.GetLobbyMemberByIndex(lobby, i) == member) // using Steamworks;
            {
                result = true;
                break;
            }
        }

        return result;
    }

    // Searching a Lobby
    public void RequestLobbyList()
    {
        // The result arrives asynchronously in OnLobbyMatchList; filters added through the
        // AddRequestLobbyList methods before this call apply to this request.
        SteamAPICall_t hSteamAPICall = SteamMatchmaking.RequestLobbyList(); // using Steamworks;
        OnLobbyMatchListCallResult.Set(hSteamAPICall);
    }

    /// <summary>
    /// Has to be called before RequestLobbyList to affect the next search.
    /// </summary>
    public void AddRequestLobbyListNearValueFilter(string pchKeyToMatch, int value)
    {
        SteamMatchmaking.AddRequestLobbyListNearValueFilter(pchKeyToMatch, value); // using Steamworks;
    }

    public void AddRequestLobbyListDistanceFilter(ELobbyDistanceFilter eLobbyDistanceFilter)
    {
        SteamMatchmaking.AddRequestLobbyListDistanceFilter(eLobbyDistanceFilter); // using Steamworks;
    }

    public void CreateLobby(ELobbyType lobbyType, int cMaxMembers)
    {
        // The new lobby's ID becomes the primary lobby in OnLobbyCreated when the result arrives,
        // not here.
        SteamAPICall_t hSteamAPICall = SteamMatchmaking.CreateLobby(lobbyType, cMaxMembers); // using Steamworks;
        OnLobbyCreatedCallResult.Set(hSteamAPICall);
    }

    public void JoinLobby(CSteamID lobby)
    {
        // m_Lobby is updated by the LobbyEnter callback handler OnLobbyEnter once the join
        // completes, not in this method.
        SteamAPICall_t hSteamAPICall = SteamMatchmaking.JoinLobby(lobby); // using Steamworks;
        OnLobbyEnterCallResult.Set(hSteamAPICall);
    }

    public void JoinLobby()
    {
        // Joins whatever lobby is currently tracked, for example one set beforehand through
        // UpdateLobbySteamID.
        JoinLobby(m_Lobby);
    }

    public void LeaveLobby()
    {
        // Leaves on Steam first, then clears the tracked ID so IsLobbyValid returns false and the
        // primary-lobby methods stop targeting the old lobby.
        SteamMatchmaking.LeaveLobby(m_Lobby);
        m_Lobby = CSteamID.Nil;
    }

    public void InviteFriendToLobby()
    {
        SteamFriends.ActivateGameOverlayInviteDialog(m_Lobby);
    }

    public CSteamID GetLobbyByIndex(int index)
    {
        // The index refers to the results of the last completed RequestLobbyList, whose count is
        // reported in LobbyMatchList_t.m_nLobbiesMatching.
        return SteamMatchmaking.GetLobbyByIndex(index);
    }

    /// <summary>
    /// Lobby key/value access comes in pairs: overloads that take a lobby ID target any lobby, and
    /// the ones without it delegate with m_Lobby.
    /// </summary>
    public void SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
    {
        SteamMatchmaking.SetLobbyData(steamIDLobby, pchKey, pchValue); // using Steamworks;
    }

    public void SetLobbyData(string pchKey, string pchValue) // Primary Lobby
    {
        SetLobbyData(m_Lobby, pchKey, pchValue);
    }

    public string GetLobbyData(CSteamID steamIDLobby, string pchKey)
    {
        return SteamMatchmaking.GetLobbyData(steamIDLobby, pchKey); // using Steamworks;
    }

    public string GetLobbyData(string pchKey) // PrimaryLobby
    {
        return GetLobbyData(m_Lobby, pchKey);
    }

    /// <summary>
    /// Steam sets member data for the local user only, which is why the getter takes a user ID and
    /// the setter does not.
    /// </summary>
    public void SetLobbyMemberData(CSteamID steamIDLobby, string pchKey, string pchValue)
    {
        SteamMatchmaking.SetLobbyMemberData(steamIDLobby, pchKey, pchValue); // using Steamworks;
    }

    public void SetLobbyMemberData(string pchKey, string pchValue) // primary lobby
    {
        SetLobbyMemberData(m_Lobby, pchKey, pchValue);
    }

    public string GetLobbyMemberData(CSteamID steamIDLobby, CSteamID steamIDUser, string pchKey)
    {
        return SteamMatchmaking.GetLobbyMemberData(steamIDLobby, steamIDUser, pchKey);
    }

    public string GetLobbyMemberData(CSteamID steamIDUser, string pchKey) // Primary Lobby
    {
        return GetLobbyMemberData(m_Lobby, steamIDUser, pchKey);
    }

    public int GetNumLobbyMembers()
    {
        return SteamMatchmaking.GetNumLobbyMembers(m_Lobby);
    }

    public int GetNumLobbyMembers(CSteamID lobbyID)
    {
        return SteamMatchmaking.GetNumLobbyMembers(lobbyID);
    }

    public Texture2D GetLobbyMemberAvatar(LobbyMember member)
    {
        // A null member yields null rather than throwing, the same result as a missing avatar.
        if (member == null)
        {
            return null;
        }

        return GetUserAvatar(member.steamID);
    }

    #region Friends

    // https://partner.steamgames.com/doc/api/ISteamFriends#GetFriendAvatar
    // Returns a medium (64x64) square avatar for the user.
    // your application will not be informed of any changes to other users' avatars – this is to reduce bandwidth for games that have the potential to have many friends.
    // If your application would like to be informed about changes to users' avatars, users must be brought on briefly to retrieve each avatar that has changed.
    public Texture2D GetUserAvatar(CSteamID steamID) // using Steamworks;
    {
        // Builds a 64x64 RGBA texture from the user's medium avatar; every failure path returns
        // null, including exceptions, which are only logged.
        try
        {
            int mediumSize = 64; // 64x64
            int handle = SteamFriends.GetMediumFriendAvatar(steamID); // using Steamworks;
            // A handle of 0 means there is no avatar, and the method returns before any texture is
            // allocated.
            if (handle == 0)
            {
                return null;
            }

            bool isSuccess = false;
            Texture2D texture = new Texture2D(mediumSize, mediumSize, TextureFormat.RGBA32, false);
            byte[] data = new byte[0];
            // A negative handle skips the copy and leaves isSuccess false, so the texture is
            // destroyed below and null is returned.
            if (handle > 0)
            {
                // RGBA uses 4 bytes per pixel, so 4 * 64 * 64 = 16384 bytes, which matches the
                // RGBA32 texture and lets LoadRawTextureData accept the buffer.
                int size = (4 * mediumSize * mediumSize);
                data = new byte[size];
                isSuccess = SteamUtils.GetImageRGBA(handle, data, size); // using Steamworks;
            }

            if (isSuccess)
            {
                texture.LoadRawTextureData(data);
                // Apply uploads the loaded pixels so the texture shows the avatar when it is used.
                texture.Apply();
                return texture;
            }
            // Destroys the unused texture so a failed read does not leave a Unity object behind.
            Object.Destroy(texture);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }

        return null;
    }

    #endregion

    #region Network

    #region Sessions

    // https://partner.steamgames.com/doc/api/ISteamNetworking#SendP2PPacket
    public bool SendDataTo(CSteamID steamIDRemote, byte[] pubData, uint cubData, EP2PSend eP2PSendType, int nChannel = 0)
    {
        // Pass-through call: cubData is the number of bytes of pubData to send, and nChannel
        // defaults to 0, so the receiving side must read that same channel.
        return SteamNetworking.SendP2PPacket(steamIDRemote, pubData, cubData, eP2PSendType, nChannel); // using Steamworks;
    }

    // https://partner.steamgames.com/doc/api/ISteamNetworking#AcceptP2PSessionWithUser
    // If we've called SendP2PPacket() on the user, this will return TRUE.
    // If the remote user is attempting to communicate with us with SendP2PPacket(), this method will also return true, and further calls to SendP2PPacket() will succeed.
    public bool AcceptP2PSessionWithUser(CSteamID steamIDRemote)
    {
        return (SteamNetworking.AcceptP2PSessionWithUser(steamIDRemote)); // using Steamworks;
    }

    // https://partner.steamgames.com/doc/api/ISteamNetworking#CloseP2PSessionWithUser
    public bool CloseP2PSessionWithUser(CSteamID steamIDRemote)
    {
        return (SteamNetworking.CloseP2PSessionWithUser(steamIDRemote)); // using Steamworks;
    }

    #endregion
    #region p2p Events

    /// <summary>
    /// Registers the lobby, favorites, join-request, P2P and socket callbacks and creates the three
    /// call-result handlers; it runs only from the constructor, and only when Steam is initialized.
    /// </summary>
    private void CreateCallbacks()
    {
        m_FavoritesListChanged = Callback<FavoritesListChanged_t>.Create(OnFavoritesListChanged);
        m_LobbyInvite = Callback<LobbyInvite_t>.Create(OnLobbyInvite);
        m_LobbyEnter = Callback<LobbyEnter_t>.Create(OnLobbyEnter);
        m_LobbyDataUpdate = Callback<LobbyDataUpdate_t>.Create(OnLobbyDataUpdate);
        m_LobbyChatUpdate = Callback<LobbyChatUpdate_t>.Create(OnLobbyChatUpdate);
        m_LobbyChatMsg = Callback<LobbyChatMsg_t>.Create(OnLobbyChatMsg);
        m_LobbyGameCreated = Callback<LobbyGameCreated_t>.Create(OnLobbyGameCreated);
        m_LobbyKicked = Callback<LobbyKicked_t>.Create(OnLobbyKicked);

        m_FavoritesListAccountsUpdated = Callback<FavoritesListAccountsUpdated_t>.Create(OnFavoritesListAccountsUpdated);
        m_GameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);

        OnLobbyEnterCallResult = CallResult<LobbyEnter_t>.Create(OnLobbyEnterResult);
        OnLobbyMatchListCallResult = CallResult<LobbyMatchList_t>.Create(OnLobbyMatchList);
        OnLobbyCreatedCallResult = CallResult<LobbyCreated_t>.Create(OnLobbyCreated);

        m_P2PSessionRequest = Callback<P2PSessionRequest_t>.Create(OnP2PSessionRequest);
        m_P2PSessionConnectFail = Callback<P2PSessionConnectFail_t>.Create(OnP2PSessionConnectFail);
        m_SocketStatusCallback_t = Callback<SocketStatusCallback_t>.Create(OnSocketStatusCallback);
    }

    // Lobby Core Createion, find, join
    private void OnFavoritesListChanged(FavoritesListChanged_t pCallback)
    {
        // Logging depends on the Debugger.MultiplayerCallbacks flag, but forwarding to the
        // receiver happens either way.
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + FavoritesListChanged_t.k_iCallback + " - FavoritesListChanged] - " + pCallback.m_nIP + " -- " + pCallback.m_nQueryPort + " -- " + pCallback.m_nConnPort + " -- " + pCallback.m_nAppID + " -- " + pCallback.m_nFlags + " -- " + pCallback.m_bAdd + " -- " + pCallback.m_unAccountId);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnFavoritesListChanged(pCallback);
        }
    }

    private void OnLobbyInvite(LobbyInvite_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + LobbyInvite_t.k_iCallback + " - LobbyInvite] - " + pCallback.m_ulSteamIDUser + " -- " + pCallback.m_ulSteamIDLobby + " -- " + pCallback.m_ulGameID);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyInvite(pCallback);
        }
    } // same thing as  OnGameLobbyJoinRequested // https://partner.steamgames.com/doc/api/ISteamFriends#GameLobbyJoinRequested_t

    private void OnLobbyEnter(LobbyEnter_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + LobbyEnter_t.k_iCallback + " - LobbyEnter] - " + pCallback.m_ulSteamIDLobby + " -- " + pCallback.m_rgfChatPermissions + " -- " + pCallback.m_bLocked + " -- " + pCallback.m_EChatRoomEnterResponse);
        }

        // The response arrives as a uint, so the success enum value is cast for the comparison;
        // any other response clears the tracked lobby.
        if (pCallback.m_EChatRoomEnterResponse == (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess) // 1
        {
            m_Lobby = (CSteamID)pCallback.m_ulSteamIDLobby;
        }
        else
        {
            m_Lobby = CSteamID.Nil;
        }

        // The receiver is notified after m_Lobby changes, so it already sees the new Lobby and
        // IsLobbyValid state, and it gets the response converted back to the enum.
        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyEnter(pCallback, (EChatRoomEnterResponse)pCallback.m_EChatRoomEnterResponse);
        }
    }

    private void OnLobbyEnterResult(LobbyEnter_t pCallback, bool bIOFailure, SteamAPICall_t apiCall)
    {
    }

    /// <summary>
    /// Forwarded without any logging.
    /// </summary>
    private void OnLobbyDataUpdate(LobbyDataUpdate_t pCallback)
    {
        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyDataUpdate(pCallback);
        }
    }

    private void OnLobbyChatUpdate(LobbyChatUpdate_t pCallback)
    {
        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyChatUpdate(pCallback);
        }
    }

    private void OnLobbyChatMsg(LobbyChatMsg_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + LobbyChatMsg_t.k_iCallback + " - LobbyChatMsg] - " + pCallback.m_ulSteamIDLobby + " -- " + pCallback.m_ulSteamIDUser + " -- " + pCallback.m_eChatEntryType + " -- " + pCallback.m_iChatID);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyChatMsg(pCallback);
        }
    }

    private void OnLobbyGameCreated(LobbyGameCreated_t pCallback)
    { //(server created theirs own lobby)
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + LobbyGameCreated_t.k_iCallback + " - LobbyGameCreated] - " + pCallback.m_ulSteamIDLobby + " -- " + pCallback.m_ulSteamIDGameServer + " -- " + pCallback.m_unIP + " -- " + pCallback.m_usPort);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyGameCreated(pCallback);
        }
    }

    /// <summary>
    /// bIOFailure is passed through so the receiver can tell a failed request apart from an empty
    /// result list.
    /// </summary>
    private void OnLobbyMatchList(LobbyMatchList_t pCallback, bool bIOFailure, SteamAPICall_t apiCall)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + LobbyMatchList_t.k_iCallback + " - LobbyMatchList] - " + pCallback.m_nLobbiesMatching);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyMatchList(pCallback, bIOFailure);
        }
    }

    private void OnLobbyKicked(LobbyKicked_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + LobbyKicked_t.k_iCallback + " - LobbyKicked] - " + pCallback.m_ulSteamIDLobby + " -- " + pCallback.m_ulSteamIDAdmin + " -- " + pCallback.m_bKickedDueToDisconnect);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyKicked(pCallback);
        }
    }
    
    private void OnLobbyCreated(LobbyCreated_t pCallback, bool bIOFailure, SteamAPICall_t apiCall)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + LobbyCreated_t.k_iCallback + " - LobbyCreated] - " + pCallback.m_eResult + " -- " + pCallback.m_ulSteamIDLobby);
        }

        // The lobby ID is stored whatever m_eResult says, and before the receiver is notified, so
        // the receiver sees Lobby set to the reported ID.
        m_Lobby = (CSteamID)pCallback.m_ulSteamIDLobby;
        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnLobbyCreated(pCallback, bIOFailure);
        }
    }

    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#LobbyDataUpdate_t
    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#LobbyChatUpdate_t
    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#LobbyChatMsg_t
    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#LobbyGameCreated_t // (server created theirs own lobby)

    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#LobbyMatchList_t
    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#LobbyKicked_t
    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#LobbyCreated_t

    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#FavoritesListChanged_t
    private void OnFavoritesListAccountsUpdated(FavoritesListAccountsUpdated_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + FavoritesListAccountsUpdated_t.k_iCallback + " - FavoritesListAccountsUpdated] - " + pCallback.m_eResult);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnFavoritesListAccountsUpdated(pCallback);
        }
    }
    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#FavoritesListAccountsUpdated_t
    private void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            // Only logs the friend and lobby IDs; joining is left to the receiver.
            Debug.Log("User " + pCallback.m_steamIDFriend + " - invite you to lobby: " + pCallback.m_steamIDLobby);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnGameLobbyJoinRequested(pCallback);
        }
    }
    // https://partner.steamgames.com/doc/api/ISteamMatchmaking#LobbyInvite_t
    #endregion

    #region p2p Session Call BAcks

    // https://partner.steamgames.com/doc/api/ISteamNetworking#P2PSessionRequest_t
    private void OnP2PSessionRequest(P2PSessionRequest_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + P2PSessionRequest_t.k_iCallback + " - P2PSessionRequest] - " + pCallback.m_steamIDRemote);
        }

        if (m_NetworkReceiver != null)
        {
            // Accepting the session is left to the receiver, for example through
            // AcceptP2PSessionWithUser.
            m_NetworkReceiver.OnP2PSessionRequest(pCallback);
        }
    }

    // https://partner.steamgames.com/doc/api/ISteamNetworking#P2PSessionConnectFail_t
    private void OnP2PSessionConnectFail(P2PSessionConnectFail_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
           
            Debug.Log("[" + P2PSessionConnectFail_t.k_iCallback + " - P2PSessionConnectFail] - " + pCallback.m_steamIDRemote
                + " -- " + pCallback.m_eP2PSessionError);
        }

        if (m_NetworkReceiver != null)
        {
            m_NetworkReceiver.OnP2PSessionConnectFail(pCallback);
        }
    }

    // Not Implemented but Follows the same fasion as p2p Session Request
    // https://partner.steamgames.com/doc/api/ISteamNetworking#P2PSessionState_t
    private void OnP2PSessionState(P2PSessionState_t pCallback)
    {
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + P2PSessionConnectFail_t.k_iCallback + " - OnP2PSessionState] - Connecting: " + pCallback.m_bConnecting + " -- ConnectionActive: " + pCallback.m_bConnectionActive);
        }
    }

    // https://partner.steamgames.com/doc/api/ISteamNetworking#SocketStatusCallback_t
    private void OnSocketStatusCallback(SocketStatusCallback_t pCallback)
    {
        // Only logs; nothing is forwarded to the receiver.
        if (Debugger.MultiplayerCallbacks)
        {
            Debug.Log("[" + SocketStatusCallback_t.k_iCallback + " - SocketStatusCallback] - " + pCallback.m_hSocket + " -- " + pCallback.m_hListenSocket + " -- " + pCallback.m_steamIDRemote + " -- " + pCallback.m_eSNetSocketState);
        }
    }

    #endregion
    #endregion
}
