/*
 * Turns hammer and pliers taps into feedback: BlacksmithManager classifies each blow, then this
 * class plays the matching sound, records the outcome on BlacksmithManager and plays a named
 * effect on BoxScript. Bad tap outcomes are ignored when IsOtherPlayer is true, while PlayRedBad
 * and PlayBlueBad force them directly.
 */
using UnityEngine;

public class HammerManager : MonoBehaviour {

	public PlayerManager playerManager;
	public BlacksmithManager blacksmithManager;
	public BackgroundManager backgroundManager;
	public GUIManager guiManager;
	public BoxScript boxScript;
	public AudioManager audioManager;

	public Animator animatorBum;
	public Animator animatorTrunk;

	public void Reset()
	{
		boxScript.Reset ();
	}

	/// <summary>
	/// Codes 0, 1 and 2 select the shoe bonus, good red and bad red outcomes; any other code
	/// changes only the background trigger.
	/// </summary>
	public void EventHitHammer () {
		if (blacksmithManager.CheckBlowHammer () == 0) {

			audioManager.AudioTapBonus();

			blacksmithManager.SetBlowRedShoe ();
			boxScript.PlayEffect("hit_red_shoe");
			
		} else if (blacksmithManager.CheckBlowHammer () == 1) {
			

			audioManager.AudioTapHammerAnvil();

			blacksmithManager.SetBlowRed ();
			boxScript.PlayEffect("hit_red_ok");
			
			
		} else if (blacksmithManager.CheckBlowHammer () == 2&&!blacksmithManager.IsOtherPlayer) {
			

			audioManager.AudioTapBurnout();

			blacksmithManager.SetBlowRedBad ();
			boxScript.PlayEffect("hit_red_bad");
			

			if(!S.immortality)
			{
				animatorBum.SetTrigger ("bum");
			}			
		}
		
		// Fires on every hammer tap, whatever the outcome.
		backgroundManager.SetTrigger ("hit_hammer");
	}

	public void PlayRedBad()
	{
		audioManager.AudioTapBurnout();
		
		blacksmithManager.SetBlowRedBad ();
		boxScript.PlayEffect("hit_red_bad");
		
		
		if(!S.immortality)
		{
			animatorBum.SetTrigger ("bum");
		}		

	}

	public void PlayBlueBad()
	{
		audioManager.AudioTapDiscardHeavymetal();
		
		blacksmithManager.SetBlowBlueBad ();
		boxScript.PlayEffect("hit_blue_bad");
	}

	public void EventHitPliers () {
		
		// Only codes 3 (good blue) and 4 (bad blue) react; any other code does nothing.
		if (blacksmithManager.CheckBlowPliers () == 3) {
			

			audioManager.AudioTapHammerSwing();

			blacksmithManager.SetBlowBlue ();
			boxScript.PlayEffect("hit_blue_ok");
			
			
		} else if (blacksmithManager.CheckBlowPliers () == 4&&!blacksmithManager.IsOtherPlayer) {
			

			audioManager.AudioTapDiscardHeavymetal();

			blacksmithManager.SetBlowBlueBad ();
			boxScript.PlayEffect("hit_blue_bad");
			
		}
	}
}
