// Stand-in of the Steamworks API: remote storage, the player's own files under <dir>/users/<id>/remote.
using System;
using System.IO;

namespace Steamworks
{
	public static class SteamRemoteStorage
	{
		static string PathOf(string file) { return Path.Combine(StandIn.UserDir(StandIn.Me), "remote", file); }

		public static bool FileExists(string pchFile) { return File.Exists(PathOf(pchFile)); }

		public static int GetFileSize(string pchFile)
		{
			FileInfo info = new FileInfo(PathOf(pchFile));
			return info.Exists ? (int)info.Length : 0;
		}

		public static int FileRead(string pchFile, byte[] pvData, int cubDataToRead)
		{
			byte[] data = StandIn.ReadBytes(PathOf(pchFile));
			if (data == null)
				return 0;
			int n = Math.Min(data.Length, cubDataToRead);
			Array.Copy(data, pvData, n);
			return n;
		}

		public static bool FileWrite(string pchFile, byte[] pvData, int cubData)
		{
			byte[] data = new byte[cubData];
			Array.Copy(pvData, data, cubData);
			StandIn.Write(PathOf(pchFile), data);
			return true;
		}

		public static bool FileDelete(string pchFile)
		{
			if (!FileExists(pchFile))
				return false;
			StandIn.Delete(PathOf(pchFile));
			return true;
		}
	}
}
