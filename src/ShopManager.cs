// The shop of characters: browse them, pick one unlocked by level; new ones are flagged until the shop is seen.
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
	static ShopManager instance;
	public MyButton ShopButton;
	public GameObject newCharacterInfo;
	public BlacksmithCostumes heroCostume;
	public Text textHeroName;
	public Text textHeroState;
	public MyButton selectButton;

	static readonly string[] stateTexts = { "SELECTED", "SELECT", "NEW", "LVL{0}" };
	int currentId;
	int unlockedCount;

	public static ShopManager Instance
	{
		get
		{
			if(instance == null) {
				instance = FindObjectOfType(typeof(ShopManager)) as ShopManager;
			}
			return instance;
		}
	}

	public void InitializationShopManager()
	{
		unlockedCount = SaveManager.GetCurrentLevel();
		newCharacterInfo.SetActive(System.Array.IndexOf(S.newCharacterUnlock, 1) >= 0);
	}

	public void OnShow()
	{
		ShowHero(S.GetSelectedCharacter(0));
	}

	public void SetInformationNewCharacter(bool visible)
	{
		newCharacterInfo.SetActive(visible);

		if(!visible) {
			System.Array.Clear(S.newCharacterUnlock, 0, S.newCharacterUnlock.Length);
			GUIManager.Instance.SaveNewCharacterUnlock();
		}
	}

	void FlagNewCharacters()
	{
		S.UnlockedNewCharacter = false;

		for(int level = SaveManager.GetCurrentLevel(); unlockedCount < level; unlockedCount++) {
			S.newCharacterUnlock[unlockedCount] = 1;
		}

		GUIManager.Instance.SaveNewCharacterUnlock();
		SetInformationNewCharacter(true);
	}

	StateHeroShop GetState(int id)
	{
		if(id == S.GetSelectedCharacter(0))
			return StateHeroShop.selected;
		if(id >= SaveManager.GetCurrentLevel())
			return StateHeroShop.soon;
		return S.newCharacterUnlock[id] == 1 ? StateHeroShop.unlock : StateHeroShop.select;
	}

	void ShowHero(int id)
	{
		currentId = (id + S.characterNames.Length) % S.characterNames.Length;
		StateHeroShop state = GetState(currentId);

		heroCostume.SetCostumes(currentId);
		textHeroName.text = S.characterNames[currentId].ToUpper();
		textHeroState.text = string.Format(stateTexts[(int)state], currentId + 1);

		if(state == StateHeroShop.select || state == StateHeroShop.unlock) {
			selectButton.ButtonEnable();
		} else {
			selectButton.ButtonDisable();
		}
	}

	public void OnPrevHero()
	{
		GUIManager.Instance.PlayAudioTapButton();
		ShowHero(currentId - 1);
	}

	public void OnNextHero()
	{
		GUIManager.Instance.PlayAudioTapButton();
		ShowHero(currentId + 1);
	}

	public void OnSelectHero()
	{
		if(currentId >= SaveManager.GetCurrentLevel() || currentId == S.GetSelectedCharacter(0)) {
			return;
		}

		GUIManager.Instance.PlayAudioTapButton();
		S.SetSelectedCharacter(0, currentId);
		S.lastSelectedCharacter = currentId;
		MyPlayerPrefs.SetInt("lsc", currentId);
		GUIManager.Instance.SaveCharacterSelected();
		GUIManager.Instance.text_Name_character.text = S.characterNames[currentId].ToUpper();

		if(GUIManager.Instance.StateGame == StateGame.inMenu) {
			GUIManager.Instance.menuHero.Show();
		}

		ShowHero(currentId);
	}

	void Update()
	{
		if(S.UnlockedNewCharacter) {
			FlagNewCharacters();
		}

		if(GameManager.Instance.IsInputEnabled &&
			(GUIManager.Instance.StateMenu == StateMenu.inShop || GUIManager.Instance.StateMenu == StateMenu.inShopFromGameOver))
		{
			HandleInput();
		}
	}

	void HandleInput()
	{
		if(InputHandlerManager.Instance.BackPressed()) {
			GUIManager.Instance.HideCursor();
			GUIManager.Instance.PressButtonHead(false);
			return;
		}

		if(InputHandlerManager.Instance.MenuDirectionPressed(Direction.LEFT)) {
			OnPrevHero();
		} else if(InputHandlerManager.Instance.MenuDirectionPressed(Direction.RIGHT)) {
			OnNextHero();
		} else if(InputHandlerManager.Instance.StartPressed(PlayerID.Four)) {
			OnSelectHero();
		}
	}
}
