// The player's files in Steam Cloud, through Steam remote storage.
using Steamworks;

public class SteamCloud
{
	public bool IsFileExists(string filePath)
	{
		return SteamRemoteStorage.FileExists(filePath);
	}

	public bool ReadFile(string filePath, out byte[] data)
	{
		int size = SteamRemoteStorage.GetFileSize(filePath);
		data = new byte[size];
		return size > 0 && SteamRemoteStorage.FileRead(filePath, data, size) == size;
	}

	public bool WriteFile(string filePath, byte[] data)
	{
		return SteamRemoteStorage.FileWrite(filePath, data, data.Length);
	}

	public void DeleteFile(string filePath)
	{
		SteamRemoteStorage.FileDelete(filePath);
	}

	public void MoveFile(string srcFilePath, string dstFilePath)
	{
		CopyFile(srcFilePath, dstFilePath);
		DeleteFile(srcFilePath);
	}

	public void CopyFile(string srcFilePath, string dstFilePath)
	{
		byte[] data;
		if (ReadFile(srcFilePath, out data))
		{
			WriteFile(dstFilePath, data);
		}
	}
}
