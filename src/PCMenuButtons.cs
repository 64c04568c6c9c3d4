/*
 * Drives the main menu from keyboard or gamepad. Each frame the game must be in the menu with
 * input enabled, in the main state, with the status bar hidden. Direction presses then follow the
 * Unity UI navigation links of the last selected control, and start sends it a click. Setting
 * CurrentButton selects the MenuButtons entry at the enum value's index. Enabling the object
 * focuses the first button once input is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PCMenuButtons : MonoBehaviour
{
    /// <summary>
    /// Values index MenuButtons, so the list must be ordered to match, from One at 0 through Back
    /// at 5.
    /// </summary>
    public enum HighlightedButtons
    {
        One,
        Two,
        Three,
        Settings,
        Shop,
        Back
    }
    public GameObject OtherMenu;

    public SplitscreenPanel splitscreenPanel;

    private InputHandlerManager inputManager;
    private Selectable lastSelected;

    public System.Collections.Generic.List<Button> MenuButtons = new System.Collections.Generic.List<Button>();
    private HighlightedButtons currentButton;

    public HighlightedButtons CurrentButton
    {
        get
        {
            return currentButton;
        }
        set
        {
            // Selection happens before the field is stored, so an index outside MenuButtons throws
            // and leaves the stored value unchanged.
            inputManager.SetSelectedGameObject(MenuButtons[(int)value]);
            currentButton = value;
        }
    }

    #region Unity messages
    void Start()
    {
        inputManager = InputHandlerManager.Instance;
    }

    void Update()
    {
        // If any of these four checks fails, menu input is ignored for this frame.
        if (GUIManager.Instance.StateGame != StateGame.inMenu ||
            !GameManager.Instance.IsInputEnabled ||
            GUIManager.Instance.StateMenu != StateMenu.inMain ||
            StatusBarPanel.Instance.IsVisible())
            return;

        MainMenuButtonsSwitch();

        if (inputManager.BackPressed())
        {
            switch (GUIManager.Instance.StateMenu)
            {
                case StateMenu.inSettings:
                    GUIManager.Instance.PressButtonSettings(false);
                    inputManager.SetSelectedGameObject(MenuButtons[(int)HighlightedButtons.Settings]);
                    break;
                case StateMenu.inShop:
                    GUIManager.Instance.PressButtonHead(false);
                    inputManager.SetSelectedGameObject(MenuButtons[(int)HighlightedButtons.Shop]);
                    break;
                case StateMenu.inShopFromGameOver:
                    GUIManager.Instance.PressButtonHead(false);
                    break;
                case StateMenu.inSplitscreen:
                    CurrentButton = HighlightedButtons.One;
                    break;
            }

            // Back while the multiplayer panel is open switches to the other menu and then selects
            // the first button.
            if (GUIManager.Instance.PanelMenu == Menus.Multi)
            {
                OnChangeMenuPressed();
                CurrentButton = HighlightedButtons.One;
            }
        }
    }
    #endregion

    private void MainMenuButtonsSwitch()
    {
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);


        // The last selected control is read once, before any move; a null navigation link goes
        // nowhere because SetSelectable ignores null.
        lastSelected = inputManager.LastSelected;

        // Each direction is checked on its own, so several can fire in one frame, each starting
        // from the same lastSelected.
        if (inputManager.MenuDirectionPressed(Direction.DOWN))
        {
            SetSelectable(lastSelected.navigation.selectOnDown);
        }

        if (inputManager.MenuDirectionPressed(Direction.UP))
        {
            SetSelectable(lastSelected.navigation.selectOnUp);
        }

        if (inputManager.MenuDirectionPressed(Direction.LEFT))
        {
            SetSelectable(lastSelected.navigation.selectOnLeft);
        }
        
        if (inputManager.MenuDirectionPressed(Direction.RIGHT))
        {
            SetSelectable(lastSelected.navigation.selectOnRight);
        }

        bool startPressed = false;

        // With a joystick connected, start from PlayerID.Four or PlayerID.One counts; otherwise
        // only PlayerID.Four is read.
        if(TeamUtility.IO.InputAdapter.Instance.JoystickCount > 0)
        {
            startPressed = inputManager.StartPressed(PlayerID.Four) || inputManager.StartPressed(PlayerID.One);
        }
        else
        {
            startPressed = inputManager.StartPressed(PlayerID.Four);
        }
        
        if (startPressed)
        {
            // Start acts as a pointer click on the control selected at the beginning of this
            // frame, not on one reached by a move above.
            ExecuteEvents.Execute (lastSelected.gameObject, pointerEventData, ExecuteEvents.pointerClickHandler);
		}

    }

    private void SetSelectable(Selectable button)
    {
        if (button != null)
            inputManager.SetSelectedGameObject(button);
    }

    public void OnChangeMenuPressed()
    {
        GUIManager.Instance.PlayAudioTapButton();
        gameObject.SetActive(false);
        OtherMenu.SetActive(true);

        // Toggles PanelMenu between Main and Multi; any other value becomes Main.
        if (GUIManager.Instance.PanelMenu == Menus.Main)
        {
            GUIManager.Instance.PanelMenu = Menus.Multi;
        }
        else
        {
            GUIManager.Instance.PanelMenu = Menus.Main;
        }
    }
    
    public void SetThisActive()
    {
        gameObject.SetActive(true);
        OtherMenu.SetActive(false);
    }

    public void OnEnable()
    {
        StartCoroutine(FocusOnButton());
    }

    IEnumerator FocusOnButton()
    {
        // Waits one frame and then until input is enabled, so the first button is selected only
        // when the menu can respond.
        yield return null;
        yield return new WaitUntil(() =>
        {
            return GameManager.Instance.IsInputEnabled;
        });
        CurrentButton = HighlightedButtons.One;
    }

    public void OnSplitscreenPressed()
    {
        GUIManager.Instance.PlayAudioTapButton();
        splitscreenPanel.Show();
    }
}
