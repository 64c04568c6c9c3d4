/*
 * Drives a status bar made of a text label, a fill-based progress image and a dots indicator that
 * ShowDots places just past the end of the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerStatusBar : MonoBehaviour {

	public Text statusMsg;
	public StatusDots statusDots;
	public Image progressBar;

	void Awake(){
	}

	public void UpdateStatusMessage(string msg, bool showDots){
		// Null or empty text clears the label without changing whether it is active.
		if(string.IsNullOrEmpty(msg)){
			if(statusMsg != null){
				statusMsg.text = string.Empty;
			}
		} else if(statusMsg != null){
			if(!statusMsg.gameObject.activeSelf){
				statusMsg.gameObject.SetActive(true);
			}
			statusMsg.text = msg;
			if(showDots) {
				HideDots();
			} else {
				HideDots();
			}
		}
	}

	public void UpdateProgressValue(float value){
		// Unity clamps fillAmount to the 0 to 1 range.
		progressBar.fillAmount = value;
	}

	public void ShowDots(){
		// Empty text has no width to anchor the dots, so they are hidden instead.
		if(statusMsg.text.Length == 0) {
			HideDots();
			return;
		}
		Vector3 pos = statusMsg.transform.position;
		float msgWidth = 0.0f;
		Font theFont = statusMsg.font;
		CharacterInfo charSize = new CharacterInfo();
		char[] allChars = statusMsg.text.ToCharArray();
		// Adds up each glyph's advance at the label's font size to estimate the text width; three
		// glyphs of advance 10 give 30.
		for(int i = 0; i < allChars.Length; ++i) {
			theFont.GetCharacterInfo(allChars[i],out charSize,statusMsg.fontSize);
			msgWidth += charSize.advance;
		}
		// Half the width plus a small gap lands past the right edge of text centred on the
		// transform; a width of 30 gives an offset of 15.02.
		pos.x +=  msgWidth*0.5f + 0.02f;
		statusDots.transform.position = pos;
		statusDots.gameObject.SetActive(true);
	}

	public void HideDots(){
		statusDots.gameObject.SetActive(false);
	}
}
