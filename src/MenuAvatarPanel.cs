/*
 * Shows the signed-in Steam user's name, medium avatar, skill and rank in the menu. Skill and rank
 * are shown first from values saved through SaveManager, then from leaderboard results. A
 * coroutine waits until the platform reports leaderboards found, then registers an upload callback
 * and requests leaderboard entries. Both callbacks keep the saved value when a result carries
 * zero, save positive values and refresh the texts. The rank is shown only after five multiplayer
 * games.
 */
using System;
using Steamworks;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuAvatarPanel : AvatarPanel
{
    /// <summary>
    /// Raised after an accepted skill upload with the rank shown and the comparison of new to
    /// previous global rank: negative, zero or positive.
    /// </summary>
    public event OnRankUpdated onRankUpdated;
	public GameObject notYetText;
	public Transform bkgTransform;

	public void Initialize ()
	{
		SetUpAvatar ();
		StartCoroutine (PrepareCallbacks ());
	}

	public void SetUpAvatar ()
	{
		RefreshName ();
		RefreshTexture ();
		RefreshSkill (SaveManager.GetIntValue (IntKeys.LastSkill, 0));
		RefreshRank (SaveManager.GetIntValue (IntKeys.LastRank, 0));
		StartCoroutine (PrepareCallbacks ());
	}

	IEnumerator PrepareCallbacks ()
	{
		// Polls every tenth of a second, so the callback is registered and entries requested only
		// once leaderboards are found.
		while (!Platform.Current.LeaderboardsFound)
			yield return new WaitForSeconds (0.1f);
		Platform.Current.SetLeaderboardUploadedCallback (OnLeaderboardUploaded);
		DownloadLeaderboards ();
	}

	public override void RefreshName ()
	{
		string fullName = SteamFriends.GetPersonaName ();
		// Names over 14 characters are cut to 14 and get "..." appended, so a 20-character name
		// becomes 17 characters.
		if (fullName.Length > 14) {
			fullName = fullName.Substring (0, 14);
			fullName = string.Format ("{0}...", fullName);
		}
		avatarName.text = fullName;
	}

	public void RefreshTexture ()
	{
		Texture2D avatar = GetAvatar (SteamUser.GetSteamID ());
		SetAvatarTexture (avatar);
	}

	public Texture2D GetAvatar (CSteamID steamID)
	{
		try {
			int size = 64;
			int imageID = SteamFriends.GetMediumFriendAvatar (steamID);

			bool isValid = false;

			Texture2D avatar = new Texture2D (size, size, TextureFormat.RGBA32, false);

			byte[] image = new byte[0];

			if (imageID > 0) {
				// RGBA32 uses four bytes per pixel, so a 64 by 64 avatar needs 16384 bytes.
				int byteLength = 4 * size * size;
				image = new byte[byteLength];

				// An image id of zero or less, or a failed copy, leaves isValid false; the texture
				// is then destroyed and null returned, and SetAvatarTexture shows the default
				// image.
				isValid = SteamUtils.GetImageRGBA (imageID, image, byteLength);
			}


			if (isValid) {
				avatar.LoadRawTextureData (image);
				avatar.Apply ();
				return avatar;
			}
			Destroy (avatar);
			return null;

		} catch (Exception e) {
			// Exceptions are only logged, and the method returns null.
			Debug.Log (e.Message);
		}

		return null;
	}

	public override void RefreshRank (int rank)
	{
		// Below five multiplayer games the rank text is hidden and notYetText shown, whatever rank
		// is passed.
		if (SaveManager.GetULongValue (ULongKeys.TotalMultiPlays, 0) >= 5) {
			notYetText.SetActive (false);
			avatarRank.gameObject.SetActive (true);
			avatarRank.text = (rank > 0 ? rank.ToString () : "---");
		} else {
			notYetText.SetActive (true);
			avatarRank.gameObject.SetActive (false);
		}
	}

	public void DownloadLeaderboards ()
	{
		RefreshSkill (SaveManager.GetIntValue (IntKeys.LastSkill, 0));
		RefreshRank (SaveManager.GetIntValue (IntKeys.LastRank, 0));

		if (SaveManager.GetULongValue (ULongKeys.TotalMultiPlays, 0) >= 5)
        {
            // Passes 0, 0 and false with OnLeaderboardDownloaded as the callback, which picks the
            // current user's entry out of the results.
            Platform.Current.DownloadLeaderboardEntries (LeaderboardID.Skill, 0, 0, false, OnLeaderboardDownloaded);
        }
	}

	private void OnLeaderboardUploaded (LeaderboardID leaderboardID, LeaderboardScoreUploaded_t leaderboard)
	{
		int lastRank = SaveManager.GetIntValue (IntKeys.LastRank, 0);
		int lastSkill = SaveManager.GetIntValue (IntKeys.LastSkill, 0);
		// Only successful skill uploads count. A negative saved rank accepts any such upload,
		// while a saved rank of zero or more also needs the score to have changed.
		if (leaderboardID == LeaderboardID.Skill && leaderboard.m_bSuccess != 0 && (lastRank < 0 || (lastRank >= 0 && leaderboard.m_bScoreChanged != 0))) {
			int comparingRank = leaderboard.m_nGlobalRankNew.CompareTo (leaderboard.m_nGlobalRankPrevious);
			// A zero score keeps the saved skill; for example score 0 with saved skill 1500 shows
			// 1500.
			int skill = leaderboard.m_nScore == 0 ? lastSkill : leaderboard.m_nScore;
			RefreshSkill (skill);
			if (skill > 0)
				SaveManager.SetIntValue (IntKeys.LastSkill, skill);

			// A zero new rank keeps the saved rank, and only a positive rank is written back.
			int rank = leaderboard.m_nGlobalRankNew == 0 ? lastRank : leaderboard.m_nGlobalRankNew;
			RefreshRank (rank);
			if (rank > 0)
				SaveManager.SetIntValue (IntKeys.LastRank, rank);

			PlayerPrefs.Save ();

			// Listeners get the rank actually displayed, which may be the saved one, together with
			// the comparison computed from the raw result.
			if (onRankUpdated != null)
				onRankUpdated(rank, comparingRank);
            MultiplayerManager.Instance.UpdateRankAndSkill();
        }
	}

	protected void OnLeaderboardDownloaded (List<LeaderboardEntry_t> entries)
	{
		int lastRank = SaveManager.GetIntValue (IntKeys.LastRank, 0);
		int lastSkill = SaveManager.GetIntValue (IntKeys.LastSkill, 0);
		foreach (LeaderboardEntry_t leaderboardEntry in entries) {
			// Entries are matched to the current user by 64-bit Steam id. A matching entry updates
			// the display and saved values the same way as the upload callback, but raises no
			// event.
			if (leaderboardEntry.m_steamIDUser.m_SteamID == SteamUser.GetSteamID ().m_SteamID) {
				int skill = leaderboardEntry.m_nScore == 0 ? lastSkill : leaderboardEntry.m_nScore;
				RefreshSkill (skill);
				if (skill > 0)
					SaveManager.SetIntValue (IntKeys.LastSkill, skill);

				int rank = leaderboardEntry.m_nGlobalRank == 0 ? lastRank : leaderboardEntry.m_nGlobalRank;
				RefreshRank (rank);
				if (rank > 0)
					SaveManager.SetIntValue (IntKeys.LastRank, rank);
			}
		}
	}
}
