// Shows the lobby kick timer's remaining seconds in a Text.
using UnityEngine;
using UnityEngine.UI;

public class LobbyTimerText : MonoBehaviour
{
	public Text timerText;

	public void StartTimer(float seconds)
	{
		timerText.gameObject.SetActive(true);
		UpdateTimer(seconds);
	}

	public void StopTimer()
	{
		timerText.gameObject.SetActive(false);
	}

	public void UpdateTimer(float seconds)
	{
		string text = Mathf.RoundToInt(seconds).ToString();
		if (timerText.text != text)
		{
			timerText.text = text;
		}
	}
}
