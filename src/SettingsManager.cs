// The settings popup: music and sound volume (saved as "vm" and "vs", read by the AudioManager from S) and the confirmation of a stats reset.
using UnityEngine;
using UnityEngine.UI;

public class SettingsManager : MonoBehaviour
{
	public Text textVolumeMusic;
	public Text textVolumeSound;
	public MyButton firstButton;
	public MyButton resetButton;
	public MyButton cancelButton;
	public Animator animatorApplyPanel;

	bool isApplyVisible;

	public void InitializeSettings()
	{
		ShowVolumes();
	}

	public void SelectButton()
	{
		InputHandlerManager.Instance.SetSelectedGameObject(firstButton);
	}

	public void OnMusicUp() { SetVolumes(S.volumeMusic + 0.1f, S.volumeSound); }
	public void OnMusicDown() { SetVolumes(S.volumeMusic - 0.1f, S.volumeSound); }
	public void OnSoundUp() { SetVolumes(S.volumeMusic, S.volumeSound + 0.1f); }
	public void OnSoundDown() { SetVolumes(S.volumeMusic, S.volumeSound - 0.1f); }

	void SetVolumes(float music, float sound)
	{
		S.volumeMusic = Mathf.Clamp(Mathf.RoundToInt(music * 10f) / 10f, 0f, 1f);
		S.volumeSound = Mathf.Clamp(Mathf.RoundToInt(sound * 10f) / 10f, 0f, 1f);
		MyPlayerPrefs.SetFloat("vm", S.volumeMusic);
		MyPlayerPrefs.SetFloat("vs", S.volumeSound);
		ShowVolumes();
		GUIManager.Instance.PlayAudioTapButton();
	}

	void ShowVolumes()
	{
		textVolumeMusic.text = Mathf.RoundToInt(S.volumeMusic * 100f) + "%";
		textVolumeSound.text = Mathf.RoundToInt(S.volumeSound * 100f) + "%";
	}

	public void ShowApplyPanel()
	{
		GUIManager.Instance.PlayAudioTapButton();
		isApplyVisible = true;
		animatorApplyPanel.ResetTrigger("hide_popup");
		animatorApplyPanel.SetTrigger("show_popup");
		InputHandlerManager.Instance.SetSelectedGameObject(cancelButton);
	}

	public void HideApplyPanel()
	{
		if(!isApplyVisible) {
			return;
		}

		isApplyVisible = false;
		GUIManager.Instance.PlayAudioTapButton();
		animatorApplyPanel.ResetTrigger("show_popup");
		animatorApplyPanel.SetTrigger("hide_popup");
		InputHandlerManager.Instance.SetSelectedGameObject(resetButton);
	}

	public void OnApply()
	{
		SaveManager.ResetStats();
		HideApplyPanel();
	}

	void Update()
	{
		if(GameManager.Instance.IsInputEnabled && GUIManager.Instance.StateMenu == StateMenu.inSettings) {
			HandleInput();
		}
	}

	void HandleInput()
	{
		if(InputHandlerManager.Instance.BackPressed()) {
			GUIManager.Instance.HideCursor();

			if(isApplyVisible) {
				HideApplyPanel();
			} else {
				GUIManager.Instance.PressButtonSettings(false);
			}
			return;
		}

		InputHandlerManager.Instance.HandleInput();
	}
}
