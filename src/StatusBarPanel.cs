/*
 * Shows a status bar with a message, optional animated dots, a progress value and an optional back
 * button, through one instance found in the scene. Each UpdateMessage call shows the bar and
 * focuses the back button only on its first showing. It also blocks input until the next frame.
 * While the bar is visible, LateUpdate sends the back action to the multiplayer manager and all
 * other input to InputHandlerManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StatusBarPanel : MonoBehaviour
{
    static private StatusBarPanel instance = null;

    public GameObject parentObj;
    public MultiplayerStatusBar statusBar;
    public MyButton backButton;

    private bool isVisible;
    private bool inputEnabled;

    /// <summary>
    /// Singleton
    /// </summary>
    static public StatusBarPanel Instance
    {
        get
        {
            if (instance == null)
            {
                // Searches the scene on first use and throws if there is no panel, so one must
                // already be placed before anything reads Instance.
                instance = FindObjectOfType(typeof(StatusBarPanel)) as StatusBarPanel;

                if (instance == null)
                {
                    throw new UnityException("StatusBarPanel not found");
                }
            }
            return instance;
        }
    }

    public void UpdateMessage(string message, bool showDots, bool buttonActive)
    {
        parentObj.SetActive(true);

        statusBar.UpdateStatusMessage(message, showDots);

        if (buttonActive)
        {
            backButton.gameObject.SetActive(true);
            backButton.ButtonEnable();
        }
        else
        {
            backButton.gameObject.SetActive(false);
        }

        // Focus moves to the back button only when the bar goes from hidden to shown, so later
        // message updates leave the current selection alone.
        if (!isVisible)
        {
            InputHandlerManager.Instance.SetSelectedGameObject(backButton);
        }

        isVisible = true;

        inputEnabled = false;
        // Stopping and starting the coroutine by name makes a new message restart the one-frame
        // wait rather than run a second copy.
        StopCoroutine("Delay");
        StartCoroutine("Delay");
    }

    IEnumerator Delay()
    {
        yield return null;

        inputEnabled = true;
    }

    public void UpdateProgressValue(float value)
    {
        statusBar.UpdateProgressValue(value);
    }

    public void Hide()
    {
        isVisible = false;
        parentObj.SetActive(false);
    }

    public void OnBackButton()
    {
        GUIManager.Instance.PlayAudioTapButton();

        MultiplayerManager.Instance.OnStatusButton();
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    public void LateUpdate()
    {
        // Input is read only once a frame has passed since the last message, and only while the
        // back button is shown.
        if (isVisible && inputEnabled && backButton.gameObject.activeSelf)
        {
            HandleInput();
        }
    }

    public void HandleInput()
    {
        if (!GameManager.Instance.IsInputEnabled)
        {
            return;
        }

        // Back takes priority. Submit and direction input go to the shared handler only when back
        // was not pressed this frame.
        if (InputHandlerManager.Instance.BackPressed())
        {
            OnBackButton();
        }
        else
        {
            InputHandlerManager.Instance.HandleInput();
        }
    }
}
