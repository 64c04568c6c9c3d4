/*
 * Drives one slot of the online lobby: the character preview, the ready text and the Ready,
 * PlayNow, Exit and arrow buttons. Only the PlayerID.One panel sets up its buttons, reads input in
 * Update and saves the character choice; the other slots only reset their ready text and hide the
 * preview. The chosen character cycles from 0 to SaveManager.GetCurrentLevel() minus 1 and is
 * saved through S.SetSelectedCharacter(0, ...). OnReady reports to OnlineLobbyPanel and swaps
 * Ready for a disabled PlayNow. Exit's down navigation always points at whichever of Ready or
 * PlayNow is shown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class OnlinePlayerPanel : MonoBehaviour
{
    /// <summary>
    /// Each value is also an index into buttons, so the inspector array must follow this order:
    /// Ready 0, PlayNow 1, Exit 2, ArrowLeft 3, ArrowRight 4.
    /// </summary>
    public enum ButtonType
    {
        Ready,
        PlayNow,
        Exit,
        ArrowLeft,
        ArrowRight
    }

    public PlayerID playerId;

    /// <summary>
    /// Several methods index this array directly by ButtonType, so it needs all five entries; only
    /// ChangeButtonState and ChangeButtonEnabledState check its length.
    /// </summary>
    public MyButton[] buttons;

    public Text readyText;
    public GameObject blacksmithObj;
    public BlacksmithCostumes blacksmithCostume;

    Animator animatorBlacksmith;

    /// <summary>
    /// -1 means no character has been chosen yet; Initialize resets it to -1.
    /// </summary>
    int currentId;
    bool isReady;
    bool isPlayNow;
    /// <summary>
    /// One cached wait object is reused by every hammer coroutine instead of making a new one for
    /// each.
    /// </summary>
    WaitForSeconds wfs1_10 = new WaitForSeconds(0.1f);

    public int CurrentID
    {
        get
        {
            return currentId;
        }
    }

    void Awake()
    {
        animatorBlacksmith = blacksmithObj.GetComponent<Animator>();
    }

    public void PlaySound(AudioClip clip)
    {
        AudioManager.Instance.PlayAudio(clip);
    }

    public void Initialize()
    {
        // reset blacksmith
        currentId = -1;

        // The preview is hidden for every slot here; only the local branch below shows it again,
        // through UpdateBlacksmith.
        HideCurrentBlacksmith();

        // enable\disable part of panel for client\host
        if (playerId > PlayerID.One)
        {
            readyText.text = "NOT READY";
            HideCurrentBlacksmith();
        }
        else
        {
            readyText.text = "NOT READY";
            ChangeButtonState(ButtonType.Ready, true);
            ChangeButtonState(ButtonType.PlayNow, false);
            ChangeButtonState(ButtonType.Exit, true);
            ChangeButtonState(ButtonType.ArrowLeft, true);
            ChangeButtonState(ButtonType.ArrowRight, true);

            ChangeButtonEnabledState(ButtonType.ArrowLeft, true);
            ChangeButtonEnabledState(ButtonType.ArrowRight, true);

            // PlayNow starts hidden, so pressing down from Exit goes to Ready.
            var nav = buttons[(int)ButtonType.Exit].navigation;
            nav.selectOnDown = buttons[(int)ButtonType.Ready];
            buttons[(int)ButtonType.Exit].navigation = nav;

            // check unlock blacksmiths
            if (SaveManager.GetCurrentLevel() > 1)
            {
                buttons[(int)ButtonType.ArrowLeft].ButtonEnable();
                buttons[(int)ButtonType.ArrowRight].ButtonEnable();
            }
            else
            {
                buttons[(int)ButtonType.ArrowLeft].ButtonDisable();
                buttons[(int)ButtonType.ArrowRight].ButtonDisable();
            }

            // show last blacksmith
            if (playerId == PlayerID.One)
            {
                // Restores the character last saved under index 0.
                currentId = S.GetSelectedCharacter(0);
            }

            UpdateBlacksmith(currentId);
        }
    }

    public void OnShow()
    {
        if (playerId == PlayerID.One)
        {
            InputHandlerManager.Instance.SetSelectedGameObject(buttons[(int)ButtonType.Ready]);
        }
    }

    public void OnHide()
    {
        isReady = false;
    }

    public void ChangeButtonState(ButtonType type, bool state)
    {
        var index = (int)type;

        if (buttons != null && buttons.Length > index)
        {
            buttons[index].gameObject.SetActive(state);
        }
    }

    public void ChangeButtonEnabledState(ButtonType type, bool state)
    {
        var index = (int)type;

        if (buttons != null && buttons.Length > index)
        {
            if (!state)
            {
                buttons[index].ButtonDisable();
            }
            else
            {
                buttons[index].ButtonEnable();
            }
        }
    }

    public void UpdateBlacksmith(int id)
    {
        blacksmithObj.SetActive(true);
        blacksmithCostume.SetCostumes(id);
    }

    public void HideCurrentBlacksmith()
    {
        blacksmithObj.SetActive(false);
    }

    public void PlayAnimation()
    {
        animatorBlacksmith.ResetTrigger("l_hit");
        animatorBlacksmith.ResetTrigger("r_hit");
        animatorBlacksmith.SetTrigger("start");
    }

    public void OnNextBlacksmith()
    {
        // Wraps around. With GetCurrentLevel() at 3, going forward from 2 gives 3, which is 3 or
        // more, so it becomes 0.
        currentId++;

        if (currentId >= SaveManager.GetCurrentLevel())
        {
            currentId = 0;
        }

        // The choice is saved right away, always under index 0.
        S.SetSelectedCharacter(0, currentId);
        blacksmithCostume.SetCostumes(currentId);
    }

    public void OnPrevBlacksmith()
    {
        currentId--;

        if (currentId < 0)
        {
            // Going back from 0 wraps to the last unlocked character, 2 when GetCurrentLevel() is
            // 3.
            currentId = SaveManager.GetCurrentLevel() - 1;
        }

        S.SetSelectedCharacter(0, currentId);
        blacksmithCostume.SetCostumes(currentId);
    }

    public bool IsReady
    {
        get
        {
            return isReady;
        }
    }

    public void SetReadyState(bool state)
    {
        isReady = state;

        if (state)
        {
            readyText.text = "READY";
        }
        else
        {
            readyText.text = "NOT READY";
        }
    }

    public bool IsPlayNow
    {
        get
        {
            return isPlayNow;
        }
    }


    public void SetPlayNowState(bool state)
    {
        isPlayNow = state;
        ChangeButtonState(ButtonType.PlayNow, state);

        // Navigation is a struct, so it is changed on a copy and must be assigned back to take
        // effect.
        var nav = buttons[(int)ButtonType.Exit].navigation;

        if (state)
        {
            nav.selectOnDown = buttons[(int)ButtonType.PlayNow];
        }
        else
        {
            nav.selectOnDown = buttons[(int)ButtonType.Ready];
        }

        buttons[(int)ButtonType.Exit].navigation = nav;
    }

    public void SetPlayNowEnabledState(bool state)
    {
        // When PlayNow was the last selected control, it is selected again before its enabled
        // state changes.
        if (InputHandlerManager.Instance.LastSelected == buttons[(int)ButtonType.PlayNow])
        {
            InputHandlerManager.Instance.SetSelectedGameObject(buttons[(int)ButtonType.PlayNow]);
        }

        ChangeButtonEnabledState(ButtonType.PlayNow, state);
    }


    IEnumerator IETriggerHammer()
    {
        // The anvil sound plays 0.1 s after the hit animation is triggered.
        yield return wfs1_10;
        AudioManager.Instance.AudioTapHammerAnvil();
    }

    public void OnReady()
    {
        StartCoroutine(IETriggerHammer());

        animatorBlacksmith.SetTrigger("l_hit");

        // The lobby is told first. The arrows are then locked so the character can't change, and
        // PlayNow appears disabled until SetPlayNowEnabledState enables it.
        OnlineLobbyPanel.Instance.SetReadyState(playerId, true);
        
        ChangeButtonEnabledState(ButtonType.ArrowLeft, false);
        ChangeButtonEnabledState(ButtonType.ArrowRight, false);
        ChangeButtonState(ButtonType.Ready, false);
        ChangeButtonState(ButtonType.PlayNow, true);
        ChangeButtonEnabledState(ButtonType.PlayNow, false);

        var nav = buttons[(int)ButtonType.Exit].navigation;
        nav.selectOnDown = buttons[(int)ButtonType.PlayNow];
        buttons[(int)ButtonType.Exit].navigation = nav;

        // Focus moves to Exit, because the Ready button that had focus is now hidden.
        InputHandlerManager.Instance.SetSelectedGameObject(buttons[(int)ButtonType.Exit]);
    }

    public void OnPlayNow()
    {
        OnlineLobbyPanel.Instance.OnPlayNow();
    }

    public void OnBack()
    {
        OnlineLobbyPanel.Instance.OnBack();
    }

    void Update()
    {
        // Only the local slot reads input, and only while the game has input enabled.
        if (playerId == PlayerID.One && GameManager.Instance.IsInputEnabled)
        {
            HandleInput();
        }
    }

    protected void HandleInput()
    {
        // Back leaves the lobby, and the return skips all other input this frame.
        if (InputHandlerManager.Instance.BackPressed())
        {
            GUIManager.Instance.HideCursor();
            OnBack();
            return;
        }

        // The arrow keys change the character only before the player is ready and when more than
        // one character is unlocked.
        if (!isReady && SaveManager.GetCurrentLevel() > 1)
        {
            HandleArrowKeys();
        }

        InputHandlerManager.Instance.HandleInput();
    }

    protected void HandleArrowKeys()
    {
        // Left is checked first, so at most one change happens per frame.
        if ((InputHandlerManager.Instance.MenuDirectionPressed(Direction.LEFT)))
        {
            OnPrevBlacksmith();
            return;
        }

        if ((InputHandlerManager.Instance.MenuDirectionPressed(Direction.RIGHT)))
        {
            OnNextBlacksmith();
            return;
        }
    }
}
