/*
 * Turns keyboard, mouse and gamepad input into menu navigation and two-button minigame actions,
 * through one instance that is found or created on demand. Direction checks compare the
 * "Horizontal" and "Vertical" axes against 0.8 for each player. The menu variants add a cooldown
 * per direction and per player, stored in two 4 by 4 arrays. LateUpdate clears that cooldown on
 * release or after menuColdown seconds, so a held stick repeats. HandleInput submits, or moves the
 * selection along Unity UI navigation links from its own tracked selection. ClearBlacksmithInput
 * must run before UpdateBlacksmithInputs or the Pressed methods, and each minigame button fires
 * once per push.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class InputHandlerManager : MonoBehaviour
{
    private static InputHandlerManager instance = null;

    /// <summary>
    /// Seconds a held direction stays blocked before it can fire another menu move.
    /// </summary>
    public float menuColdown = 0.25f;

    public MyButton pauseButton;

    /// <summary>
    /// The selection is tracked here rather than read back from the EventSystem.
    /// SetSelectedGameObject keeps it in step, and HandleInput navigates from it.
    /// </summary>
    Selectable lastSelected = null;
    /// <summary>
    /// Indexed [direction, player]. An entry is true while that player's direction is blocked from
    /// firing another menu move.
    /// </summary>
    private bool[,] axisColdown = new bool[4, 4];

    /// <summary>
    /// Seconds each blocked direction has been held, indexed like axisColdown and compared with
    /// menuColdown.
    /// </summary>
    private float[,] currAxisTime = new float[4, 4];

    /// <summary>
    /// For each player, two flags for left and right. Each is true only on the update where that
    /// direction was first pushed.
    /// </summary>
    private Dictionary<PlayerID, bool[]> blacksmithInput;
    /// <summary>
    /// For each player, whether each direction was already held at the previous update. This keeps
    /// blacksmithInput true for a single update per push.
    /// </summary>
    private Dictionary<PlayerID, bool[]> blacksmithInputCooldown;

    /// <summary>
    /// Singleton
    /// </summary>
    static public InputHandlerManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Reuses a component already in the scene, or creates an object to host a new one,
                // so this never returns null.
                instance = FindObjectOfType(typeof(InputHandlerManager)) as InputHandlerManager;

                if (instance == null)
                {
                    GameObject go = new GameObject("InputHandlerManager");
                    instance = go.AddComponent<InputHandlerManager>();
                }
            }

            return instance;
        }
    }

    private void Awake()
    {
        ClearBlacksmithInput();
    }

    private void LateUpdate()
    {
        // Runs once per frame after Update. It releases cooldowns for directions that were let go
        // or held past menuColdown.
        UpdateAxisColdown();
    }

    public Selectable LastSelected
    {
        get { return lastSelected; }
    }

    public void SetSelectedGameObject(Selectable selected)
    {
        if (EventSystem.current != null)
        {
            // A null selection clears the EventSystem selection and lastSelected, without sending
            // OnDeselect to the previous control.
            if (selected == null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
            else
            {
                // The previous control gets OnDeselect and the new one gets OnSelect explicitly,
                // so highlight states change even when the same object is selected again.
                if(lastSelected != null)
                {                    
                    lastSelected.OnDeselect(new BaseEventData(EventSystem.current));
                }
                EventSystem.current.SetSelectedGameObject(selected.gameObject);
                selected.OnSelect(new BaseEventData(EventSystem.current));                
            }
            // Updated only when an EventSystem exists. Without one, this call changes nothing.
            lastSelected = selected;
        }
    }

    public void OnSelectableEnter(Selectable selected)
    {
        SetSelectedGameObject(selected);
    }

    public void OnSelectableExit(Selectable selected)
    {
        
    }

    public void HandleInput()
    {
        // While the game is paused, submit and navigation are not handled here.
        if (GUIManager.Instance.StateGame == StateGame.isPause)
        {
            return;
        }

        bool starting = false;

        // With a gamepad connected, Submit from player One or Four counts. With none, only player
        // Four's Submit is read.
        if (TeamUtility.IO.InputAdapter.Instance.JoystickCount > 0)
        {
            starting = StartPressed(PlayerID.Four) || StartPressed(PlayerID.One);
        }
        else
        {
            starting = StartPressed(PlayerID.Four);
        }

        if (starting)
        {
            //move cursor somewhere else IF the cursor is being used/shown
            GUIManager.Instance.HideCursor();

            if (EventSystem.current != null)
            {
                // Submit goes to the tracked selection first and falls back to whatever the
                // EventSystem has selected.
                if (lastSelected != null)
                {                    
                    ExecuteEvents.Execute(lastSelected.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                }
                else if (EventSystem.current.currentSelectedGameObject != null)
                {                    
                    ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                }
            }
        }
        else
        {
            // Navigation needs a tracked selection to start from. With none, direction input is
            // ignored.
            if (lastSelected != null)
            {
                bool[] pressed = new bool[4];
                bool found = false;
                for (int i = 0; i < pressed.Length; i++)
                {
                    // All four directions are read before any move. A direction that fires here
                    // also starts its cooldown, so a held stick moves once per menuColdown.
                    pressed[i] = MenuDirectionPressed((Direction)i);
                    if (pressed[i])
                    {
                        found = true;
                    }
                }

                if (found)
                {
                    for (int i = 0; i < pressed.Length; i++)
                    {                        
                        if (pressed[i])
                        {
                            // Navigation is read again for each pressed direction. Pressing left
                            // and up in the same frame moves left, then up from the newly selected
                            // control.
                            Navigation nav = lastSelected.navigation;

                            switch ((Direction)i)
                            {
                                case Direction.LEFT:
                                    // A missing or non-interactable neighbour reselects the
                                    // current control, which repeats its OnDeselect and OnSelect
                                    // calls.
                                    if (nav.selectOnLeft != null)
                                    {
                                        if (nav.selectOnLeft.IsInteractable())
                                        {                                            
                                            GUIManager.Instance.HideCursor();
                                            SetSelectedGameObject(nav.selectOnLeft);
                                        }
                                        else 
                                        {
                                            SetSelectedGameObject(lastSelected);
                                        }
                                    }
                                    else
                                    {
                                        SetSelectedGameObject(lastSelected);
                                    }
                                    break;

                                case Direction.RIGHT:
                                    if (nav.selectOnRight != null)
                                    {
                                        if (nav.selectOnRight.IsInteractable())
                                        {                                            
                                            GUIManager.Instance.HideCursor();
                                            SetSelectedGameObject(nav.selectOnRight);
                                        }
                                        else
                                        {
                                            SetSelectedGameObject(lastSelected);
                                        }
                                    }
                                    else
                                    {
                                        SetSelectedGameObject(lastSelected);
                                    }
                                    break;

                                case Direction.UP:
                                    if (nav.selectOnUp != null)
                                    {
                                        if (nav.selectOnUp.IsInteractable())
                                        {                                            
                                            GUIManager.Instance.HideCursor();
                                            SetSelectedGameObject(nav.selectOnUp);
                                        }
                                        else
                                        {
                                            SetSelectedGameObject(lastSelected);
                                        }
                                    }
                                    else
                                    {
                                        SetSelectedGameObject(lastSelected);
                                    }
                                    break;

                                case Direction.DOWN:
                                    if (nav.selectOnDown != null)
                                    {
                                        if (nav.selectOnDown.IsInteractable())
                                        {                                            
                                            GUIManager.Instance.HideCursor();
                                            SetSelectedGameObject(nav.selectOnDown);
                                        }
                                        else
                                        {
                                            SetSelectedGameObject(lastSelected);
                                        }
                                    }
                                    else
                                    {
                                        SetSelectedGameObject(lastSelected);
                                    }
                                    break;
                            }                            
                        }
                    }
                }                
            }
        }
    }

    private void UpdateAxisColdown()
    {
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                // For each blocked direction j of player i, releasing clears the block at once.
                // Holding adds the frame time until menuColdown is reached. With menuColdown 0.25
                // and a held stick, a move fires, the block clears after about 0.25 s, and the
                // next menu check fires again.
                if (axisColdown[j, i])
                {
                    if (!DirectionPressed((Direction)j, (PlayerID)i))
                    {
                        ResetAxisColdown((Direction)j, (PlayerID)i);
                    }
                    else
                    {
                        currAxisTime[j, i] += Time.deltaTime;
                        if (currAxisTime[j, i] >= menuColdown)
                        {
                            ResetAxisColdown((Direction)j, (PlayerID)i);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Blocks the direction for that player and restarts its hold timer at zero.
    /// </summary>
    private void SetAxisOnColdown(Direction dir, PlayerID playerId)
    {
        int d = (int)dir;
        int i = (int)playerId;
        axisColdown[d, i] = true;
        currAxisTime[d, i] = 0.0f;
    }

    public void ResetAxisColdown(Direction dir, PlayerID playerId)
    {
        int d = (int)dir;
        int i = (int)playerId;
        axisColdown[d, i] = false;
        currAxisTime[d, i] = 0.0f;
    }

	/// <summary>
	/// Clears every block, so the next menu check fires at once for any held direction.
	/// </summary>
	public void ResetAllAxisColdowns()
	{
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				axisColdown[j, i] = false;
				currAxisTime[j, i] = 0.0f;
			}
		}
	}

    /// <summary>
    /// Checks players One, Two and Four together, with no cooldown. A value outside the four cases
    /// returns false.
    /// </summary>
    public bool DirectionPressed(Direction dir)
    {
        switch (dir)
        {
            case Direction.LEFT:
                return LeftPressed();

            case Direction.RIGHT:
                return RightPressed();

            case Direction.UP:
                return UpPressed();

            case Direction.DOWN:
                return DownPressed();
        }

        return false;
    }

    public bool DirectionPressed(Direction dir, PlayerID playerId)
    {
        switch (dir)
        {
            case Direction.LEFT:
                return LeftPressed(playerId);

            case Direction.RIGHT:
                return RightPressed(playerId);

            case Direction.UP:
                return UpPressed(playerId);

            case Direction.DOWN:
                return DownPressed(playerId);
        }

        return false;
    }

    //Accounts for axis cooldown on navStar
    public bool MenuDirectionPressed(Direction dir)
    {
        // Fires only if no player slot has this direction blocked, including player Three, which this
        // method does not set. A hit blocks the direction for One, Two and Four together. If only
        // player One holds right, Two and Four lose their block at the next LateUpdate. One's
        // block stays until release or menuColdown, and this keeps the check false until then.
        if (!axisColdown[(int)dir, (int)PlayerID.One] && !axisColdown[(int)dir, (int)PlayerID.Two] && !axisColdown[(int)dir, (int)PlayerID.Three] && !axisColdown[(int)dir, (int)PlayerID.Four])
        {
            bool result = DirectionPressed(dir);
            if (result)
            {
                SetAxisOnColdown(dir, PlayerID.One);
                SetAxisOnColdown(dir, PlayerID.Two);
                SetAxisOnColdown(dir, PlayerID.Four);
            }
            return result;            
        }
        else
        {                        
            return false;
        }
    }

    //Accounts for axis cooldown on navStar
    public bool MenuDirectionPressed(Direction dir, PlayerID playerId)
    {
        // Checks and sets only this player's block.
        if (!axisColdown[(int)dir, (int)playerId])
        {
            bool result = DirectionPressed(dir, playerId);
            if (result)
            {
                SetAxisOnColdown(dir, playerId);
            }
            return result;
        }
        else
        {            
            return false;
        }
    }

    public bool StartPressed(PlayerID playerId)
    {       
        // True on the frame the Submit button is released, not when it goes down.
        return TeamUtility.IO.InputManager.GetButtonUp("Submit", playerId);
    }

    public bool StartPressed()
    {
        // Player Three's slot is not polled by these combined checks.
        return StartPressed(PlayerID.One) || StartPressed(PlayerID.Two) || StartPressed(PlayerID.Four);
    }

    public bool BackPressed(PlayerID playerId)
    {
        return TeamUtility.IO.InputManager.GetButtonUp("Cancel", playerId);
    }

    public bool BackPressed()
    {
        return BackPressed(PlayerID.One) || BackPressed(PlayerID.Two) || BackPressed(PlayerID.Four);
    }

    /// <summary>
    /// Replaces both tables with fresh all-false entries for players One, Two and Four only. The
    /// minigame methods index these tables by player, so this must run first.
    /// </summary>
    public void ClearBlacksmithInput()
    {
        blacksmithInput = new Dictionary<PlayerID, bool[]>();
        blacksmithInput.Add(PlayerID.One, new bool[2]);
        blacksmithInput.Add(PlayerID.Two, new bool[2]);
        blacksmithInput.Add(PlayerID.Four, new bool[2]);

        blacksmithInputCooldown = new Dictionary<PlayerID, bool[]>();
        blacksmithInputCooldown.Add(PlayerID.One, new bool[2]);
        blacksmithInputCooldown.Add(PlayerID.Two, new bool[2]);
        blacksmithInputCooldown.Add(PlayerID.Four, new bool[2]);
    }

    public void UpdateBlacksmithInputs(PlayerID playerId)
    {
        for (int i = 0; i < 2; i++)
        {
            // The assignment stores the raw direction state and tests it in the same step. With
            // left held over three updates: on the first, the cooldown is false, so the input
            // stays true and the cooldown is set. On the second and third, the cooldown forces the
            // input false. On release both become false, so the next push fires again.
            if (blacksmithInput[playerId][i] = HorizontalInput(playerId, i))
            {
                if (blacksmithInputCooldown[playerId][i])
                {
                    blacksmithInput[playerId][i] = false;
                }
                else
                {
                    blacksmithInputCooldown[playerId][i] = true;
                }
            }
            else
            {
                blacksmithInputCooldown[playerId][i] = false;
            }
        }
    }

    private bool HorizontalInput(PlayerID playerId, int i)
    {
        // Index 0 is left and 1 is right, matching the two slots of each table.
        if(i == 0)
        {
            return LeftPressed(playerId);
        }
        return RightPressed(playerId);
    }

    public bool PressedLeftHammer(PlayerID playerId)
    {
        bool temp = false;
        // A gamepad button also counts when more gamepads are connected than the player's index.
        // Only player One (Joystick1) and player Two (Joystick2) map to button 2.
        if(TeamUtility.IO.InputAdapter.Instance.JoystickCount > (int)playerId)
        {
            if (playerId == PlayerID.One)
            {
                temp = Input.GetKeyDown(KeyCode.Joystick1Button2);
            }
            else if (playerId == PlayerID.Two)
            {
                temp = Input.GetKeyDown(KeyCode.Joystick2Button2);
            }
        }

        // True for the left push recorded by UpdateBlacksmithInputs, or for that gamepad button
        // pressed this frame.
        return blacksmithInput[playerId][0] || temp;
    }

    public bool PressedLeftHammer()
    {
        // Any of the three players counts, as does a left mouse click that is not over the pause
        // button.
        return PressedLeftHammer(PlayerID.One) || PressedLeftHammer(PlayerID.Two) || PressedLeftHammer(PlayerID.Four) || (Input.GetMouseButtonDown(0) && !pauseButton.IsMouseOver());
    }

    public bool PressedRightPliers(PlayerID playerId)
    {
        bool temp = false;
        // Same scheme as the left hammer, using button 0 on the first two gamepads.
        if (TeamUtility.IO.InputAdapter.Instance.JoystickCount > (int)playerId)
        {
            if (playerId == PlayerID.One)
            {
                temp = Input.GetKeyDown(KeyCode.Joystick1Button0);
            }
            else if (playerId == PlayerID.Two)
            {
                temp = Input.GetKeyDown(KeyCode.Joystick2Button0);
            }
        }

        return blacksmithInput[playerId][1] || temp;
    }

    public bool PressedRightPliers()
    {
        // A right mouse click that is not over the pause button also counts.
        return PressedRightPliers(PlayerID.One) || PressedRightPliers(PlayerID.Two) || PressedRightPliers(PlayerID.Four) || (Input.GetMouseButtonDown(1) && !pauseButton.IsMouseOver());
    }

    public bool LeftPressed(PlayerID playerId)
    {
        // Only a near-full push counts: the axis must be below -0.8, so small stick drift is
        // ignored.
        return TeamUtility.IO.InputManager.GetAxis("Horizontal", playerId) < -0.8f;
    }

    public bool LeftPressed()
    {
        // True if player One, Two or Four pushes left.
        return LeftPressed(PlayerID.One) || LeftPressed(PlayerID.Two) || LeftPressed(PlayerID.Four);
    }

    public bool RightPressed(PlayerID playerId)
    {
        // Right needs the horizontal axis above 0.8.
        return TeamUtility.IO.InputManager.GetAxis("Horizontal", playerId) > 0.8f;
    }

    public bool RightPressed()
    {
        return RightPressed(PlayerID.One) || RightPressed(PlayerID.Two) || RightPressed(PlayerID.Four);
    }

    public bool UpPressed(PlayerID playerId)
    {
        // Up needs the vertical axis above 0.8.
        return TeamUtility.IO.InputManager.GetAxis("Vertical", playerId) > 0.8f;
    }

    public bool UpPressed()
    {
        return UpPressed(PlayerID.One) || UpPressed(PlayerID.Two) || UpPressed(PlayerID.Four);
    }

    public bool DownPressed(PlayerID playerId)
    {
        // Down needs the vertical axis below -0.8.
        return TeamUtility.IO.InputManager.GetAxis("Vertical", playerId) < -0.8f;
    }

    public bool DownPressed()
    {
        return DownPressed(PlayerID.One) || DownPressed(PlayerID.Two) || DownPressed(PlayerID.Four);
    }
}
