// Stand-in of the Steamworks API: the user, friends (persona name, no avatars, overlay printed) and utils.
using System;

namespace Steamworks
{
	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return new CSteamID(StandIn.Me); }
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return StandIn.Name; }

		public static int GetMediumFriendAvatar(CSteamID steamIDFriend) { return 0; }

		public static void ActivateGameOverlay(string pchDialog)
		{
			Console.WriteLine("[Steam overlay] " + pchDialog);
			if (pchDialog == "Achievements")
				foreach (var a in SteamUserStats.Achievements)
					Console.WriteLine("  " + a.Key + ": " + (a.Value ? "unlocked" : "locked"));
		}

		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
			Console.WriteLine("[Steam overlay] web page " + pchURL);
		}

		public static void ActivateGameOverlayInviteDialog(CSteamID steamIDLobby)
		{
			Console.WriteLine("[Steam overlay] invite friends to lobby " + steamIDLobby + " (they start the game with +connect_lobby " + steamIDLobby + ")");
		}
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return new AppId_t(1); }

		public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize) { return false; }
	}
}
