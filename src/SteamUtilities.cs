/*
 * Tracks whether the Steam overlay is open. When Steam is initialized at construction, it stores
 * the app's game ID and registers a callback that sets IsOverlayActive as Steam reports the
 * overlay opening or closing.
 */
using Steamworks;
using UnityEngine;

public class SteamUtilities
{
    protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    private CGameID m_GameID;
    public bool IsOverlayActive { get { return isOverlayActive; } }

    /// <summary>
    /// Stays false if Steam was not initialized, because no callback is then registered to change
    /// it.
    /// </summary>
    private bool isOverlayActive = false;

    public SteamUtilities()
    {
        // https://partner.steamgames.com/doc/api/ISteamUtils#GetAppID

        if (SteamManager.Initialized)
        {
            CreateCallbacks();
        }
    }

    private void CreateCallbacks()
    {
        m_GameID = new CGameID(SteamUtils.GetAppID());
        m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
    }

    // https://partner.steamgames.com/doc/api/ISteamUtils#GameOverlayActivated_t
    // OnGameOverlayActivated
    // https://partner.steamgames.com/doc/api/ISteamFriends#GameOverlayActivated_t
    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        // m_bActive is a byte flag: any nonzero value means the overlay opened, and 0 means it
        // closed; logging depends on the Debugger.Platform flag.
        if (pCallback.m_bActive != 0)
        {
            isOverlayActive = true;

            if (Debugger.Platform)
            {
                Debug.Log("Steam Overlay has been activated");
            }
        }
        else
        {
            isOverlayActive = false;

            if (Debugger.Platform)
            {
                Debug.Log("Steam Overlay has been closed");
            }
        }
    }
}
