/*
 * Runs per-opponent coroutines: WaitForData polls the lobby member once a frame until it validates
 * or 15 real-time seconds pass, then reports to PresentationManager, and OpponentPresentation
 * waits one frame before reporting that it has ended. isPlaying is set while either coroutine
 * runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Steamworks;

public class PresentationPanel : MonoBehaviour {

	public Text rankText;
	public Text winsText;
	public Text bestText;

	private ulong steamId;

	public bool IsPlaying {
		get { return isPlaying; }
	}

	private bool isPlaying;

	public void UpdateInfo(int rank, int wins, int best){
	}

	public void WaitForOpponentData(ulong steamId){
		this.steamId = steamId;
		// Starting the coroutine by string name is what lets StopCoroutine with the same name
		// cancel it.
		StartCoroutine ("WaitForData");
	}
	public void StopWaitingForOpponentData(){
		StopCoroutine ("WaitForData");
		isPlaying = false;
	}

	IEnumerator WaitForData(){
		CSteamID _steamID = new CSteamID (steamId);
		isPlaying = true;
		float startTime = Time.realtimeSinceStartup;
		bool exit = false;
		do {
			exit = LobbyMembersManager.RefreshAndValidateLobbyMember(_steamID);
			float currTime = Time.realtimeSinceStartup - startTime;
			if(currTime > 15){
				Debug.LogWarning("TimeOut! Failed to refresh lobby member!");
				PresentationManager.Instance.OnOpponentDataReceived(steamId);
				break;
			}
			if (!exit) {
				yield return null;
			}
		} while(!exit);
		
		isPlaying = false;
		PresentationManager.Instance.OnOpponentDataReceived (steamId);
	}

	public void StartPresentation(ulong steamId){
		this.steamId = steamId;
		StartCoroutine ("OpponentPresentation");
	}

	public void StopPresentation(){
		isPlaying = false;
	}

	IEnumerator OpponentPresentation(){
		isPlaying = true;
		yield return null;
		isPlaying = false;
		PresentationManager.Instance.OnPresentationEnded (steamId);
		StopPresentation ();
	}

}
