// The online client's state, shared by the multiplayer classes.
public static class MultiplayerClientState
{
	public static ClientState ClientState;

	public static bool IsPlaying
	{
		get { return ClientState == ClientState.Playing || ClientState == ClientState.Died; }
	}
}
