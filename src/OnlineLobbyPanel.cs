/*
 * Controls the online lobby popup: Show sets the menu state and online mode, resets each player
 * panel with a red avatar border and plays the show animation, while OnShow and OnHide are where
 * visibility flips. Per-player calls index playerPanel by player id, with the PlayerID.One slot
 * treated as the local player. Ready changes recolor borders only while the panel is visible, and
 * the local player becoming ready is reported to MultiplayerManager.
 */
using UnityEngine;
using Steamworks;

public class OnlineLobbyPanel : MonoBehaviour {

	public static OnlineLobbyPanel Instance;

	public OnlinePlayerPanel[] playerPanel;

	public Animator animatorLobbyPanel;

	public bool IsVisible {
		get { return isVisible; }
	}

	void Awake(){
		Instance = this;
	}

	private bool isVisible;

	public void Show(){
		GUIManager.Instance.StateMenu = StateMenu.inOnlineLobby;
		S.GameMode = GameMode.Online;
		for(int i=0; i<playerPanel.Length; i++){
			playerPanel[i].Initialize();
			AvatarsManager.Instance.SetAvatarBorderColor(i,BorderColorType.Red);
		}

		// Resetting the opposite trigger first keeps a pending hide from firing after the show.
		animatorLobbyPanel.ResetTrigger ("hide_popup");
		animatorLobbyPanel.SetTrigger ("show_popup");

		AvatarsManager.Instance.HideLobbyAvatars();
		// After all lobby avatars are hidden, only the first one is shown again.
		AvatarsManager.Instance.ShowLobbyAvatar(0);

	}

	public void OnShow(){
		MultiplayerManager.Instance.OnOnlineSelectScreenShow ();
		isVisible = true;
		for(int i=0; i < playerPanel.Length; i++){
			playerPanel[i].OnShow ();
		}
	}

	public void Hide(){
		for(int i = 0; i < playerPanel.Length; i++){
			playerPanel [i].OnHide ();
		}
		animatorLobbyPanel.ResetTrigger ("show_popup");
		animatorLobbyPanel.SetTrigger ("hide_popup");
	}

	public void OnHide(){
		isVisible = false;
		// The panel hands off to GameManager only while a connection is starting, restarting or
		// live; in any other state it is just marked hidden.
		if (MultiplayerClientState.ClientState == ClientState.Connecting ||
		    MultiplayerClientState.ClientState == ClientState.RestartingConnection || 
		    MultiplayerClientState.ClientState == ClientState.Connected || 
		    MultiplayerClientState.ClientState == ClientState.RestartingScene) {
			GameManager.Instance.OnOnlineLobbyPanelHide ();
		}
	}

	public void OnMemberLeft(int playerId){
		ResetPlayerCharID(playerId);
		// A departing member's slot loses its character and goes back to not ready, which turns
		// its border red while the panel is visible.
		SetReadyState ((PlayerID)playerId, false);
	}

	public void SetReadyState(PlayerID playerId, bool state) {
		int pId = (int)playerId;
		playerPanel [pId].SetReadyState (state);
		if (IsVisible) {
			AvatarsManager.Instance.SetAvatarBorderColor(pId, state ? BorderColorType.Green : BorderColorType.Red);
		}
		if (playerId == PlayerID.One && state) {
			MultiplayerManager.Instance.OnLocalPlayerReady();
		}
	}

	public bool IsLocalPlayerReady() {
		return playerPanel [(int)PlayerID.One].IsReady;
	}

	public bool IsPlayerReady(int playerId) {
		return playerPanel [playerId].IsReady;
	}

	public void SetPlayNowState(bool state){
		// Once play-now is set it stays set, and later calls are ignored.
		if(playerPanel[(int)PlayerID.One].IsPlayNow){
			return;
		}
		playerPanel [(int)PlayerID.One].SetPlayNowState(state);
	}

	public void SetPlayNowEnabledState(bool state){
		playerPanel [(int)PlayerID.One].SetPlayNowEnabledState(state);
	}

	public void UpdatePlayerCharID(int playerId, int charId){
		playerPanel[playerId].UpdateBlacksmith(charId);
	}

	public void ResetPlayerCharID(int playerId){
		playerPanel[playerId].HideCurrentBlacksmith();
	}

	public void OnPlayNow(){
		// The control is disabled before the request goes to MultiplayerManager.
		SetPlayNowEnabledState (false);
		MultiplayerManager.Instance.OnPlayNow ();
	}

	public void OnBack() {
		GUIManager.Instance.PlayAudioTapButton ();
		// Leaves the lobby and disables input before returning to the menu, then starts the hide
		// animation.
		MultiplayerManager.Instance.LeaveLobby (true);
		GameManager.Instance.DisableInput ();
		GUIManager.Instance.ShowMenu (true);
		Hide ();
	}

	public void PlaySound(int playerId, AudioClip clip){
		playerPanel [playerId].PlaySound (clip);
	}
}
