/*
 * Runs a two-step in-game tutorial: a hammer hit on box index 0, then a pliers catch on box index
 * 1. StartTutorial prepares the scene. The Step methods move the box and blacksmith renderers onto
 * the tutorial sorting layer. The WaitFor methods arm a flag, so the matching Button method
 * performs the real action once and restores the layers. Finishing the catch, or pressing ButtonX,
 * hides the tutorial through a short coroutine; it sets hideAll so later Step calls do nothing,
 * then hands control back to GameManager.
 */
using UnityEngine;
using System.Collections;

public class TutorialManager : MonoBehaviour
{
    public BlacksmithManager blacksmithManager; //kowal
    public CountdownManager countdownManager; // odliczenie
    public GUIManager guiManager;
    public MoveBox moveBox; // przenoszenie

    public Animator animatorPanelTutorial1;
    public Animator animatorPanelTutorial2;

    public SpriteRenderer spriteKoloTutorial;

    public SpriteRenderer[] hitBlacksmith;
    public SpriteRenderer[] catchBlacksmithL30;
    public SpriteRenderer[] catchBlacksmithL40;

    public GameObject[] panelToolsPliers;
    public GameObject[] panelToolsHammer;

    /// <summary>
    /// Armed by the WaitFor methods and cleared by the matching Button method, so each press acts
    /// at most once per arming.
    /// </summary>
    bool clickButtonHit = false;
    bool clickButtonCatch = false;
    /// <summary>
    /// Set when the tutorial is hidden and cleared only by StartTutorial; while it is true, the
    /// Step methods leave all layers unchanged.
    /// </summary>
    bool hideAll = false;

    /// <summary>
    /// Sorting layer names. Renderers move to layerTutorial to stand out and are returned to the
    /// two normal layers afterwards.
    /// </summary>
    string layerBlacksmithNormal = "Blacksmith_(30)";
    string layerBoxNormal = "Box_(40)";
    string layerTutorial = "Tutorial_(110)";

    public void StartTutorial()
    {
        AudioManager.Instance.FadeOutMusicVolume();

        // Counts down the remaining tutorial showings: the first run reads the default 3 and
        // stores 2. The value is not saved to disk here.
        int tutorialCount = SaveManager.GetIntValue(IntKeys.TutorialCount, 3) - 1;
        SaveManager.SetIntValue(IntKeys.TutorialCount, tutorialCount);

        countdownManager.CheckTools();
        CheckTools();
        hideAll = false;
        moveBox.RestartStage(true);

        animatorPanelTutorial1.SetTrigger("show_panel");
        animatorPanelTutorial2.SetTrigger("show_panel");
    }

    public void SetToolsActive(int id)
    {
        // The index 0 objects show when no joystick is present and the index 1 objects when one
        // is; both arrays need at least two elements.
        panelToolsPliers[0].gameObject.SetActive(id == 0);
        panelToolsHammer[0].gameObject.SetActive(id == 0);
        panelToolsPliers[1].gameObject.SetActive(id == 1);
        panelToolsHammer[1].gameObject.SetActive(id == 1);
    }

    public void CheckTools()
    {
        int inputDeviceCount = TeamUtility.IO.InputAdapter.Instance.JoystickCount;
        if (inputDeviceCount >= 1)
        {
            SetToolsActive(1);
        }
        else
        {
            SetToolsActive(0);
        }
    }

    public void Step1ShowBox1()
    {
        if (!hideAll)
        {
            moveBox.SetLayerFirstBox(0, layerTutorial);
            spriteKoloTutorial.enabled = true;
        }
    }

    public void Step2ShowBlacksmithHammer()
    {
        for (int i = 0; i < hitBlacksmith.Length; i++)
        {
            if (!hideAll)
            {
                hitBlacksmith[i].sortingLayerName = layerTutorial;
            }
        }
    }

    public void Step4ShowBox2()
    {
        if (!hideAll)
        {
            moveBox.SetLayerFirstBox(1, layerTutorial);
            spriteKoloTutorial.enabled = true;
        }
    }

    public void Step5ShowBlacksmithPliers()
    {
        for (int i = 0; i < catchBlacksmithL30.Length; i++)
        {
            if (!hideAll)
            {
                catchBlacksmithL30[i].sortingLayerName = layerTutorial;
            }
        }

        for (int i = 0; i < catchBlacksmithL40.Length; i++)
        {
            if (!hideAll)
            {
                catchBlacksmithL40[i].sortingLayerName = layerTutorial;
            }
        }
    }

    public bool IsWaitingForHit
    {
        get
        {
            return clickButtonHit;
        }
    }

    public bool IsWaitingForCatch
    {
        get
        {
            return clickButtonCatch;
        }
    }

    /// <summary>
    /// Arms the hit button and switches the GUI to the tutorial state; the catch counterpart below
    /// leaves the GUI state unchanged.
    /// </summary>
    public void WaitForClickButtonHit()
    {
        clickButtonHit = true;

        guiManager.StateGame = StateGame.inGameTutorial;
    }

    /// <summary>
    /// Performs the hammer press only when armed, then plays the click animation and returns box 0,
    /// the marker sprite and the hammer renderers to their normal layers.
    /// </summary>
    public void ButtonHit()
    {
        if (clickButtonHit)
        {
            clickButtonHit = false;

            blacksmithManager.PressButtonLeftHammer();

            animatorPanelTutorial2.SetTrigger("click_hit");

            moveBox.SetLayerFirstBox(0, layerBoxNormal);
            spriteKoloTutorial.enabled = false;

            for (int i = 0; i < hitBlacksmith.Length; i++)
            {
                hitBlacksmith[i].sortingLayerName = layerBlacksmithNormal;
            }
        }
    }

    public void WaitForClickButtonCatch()
    {
        clickButtonCatch = true;
    }

    /// <summary>
    /// Works like ButtonHit for the pliers, but also hides the first panel and starts hiding the
    /// tutorial. The L40 renderers return to the box layer, not the blacksmith layer.
    /// </summary>
    public void ButtonCatch()
    {
        if (clickButtonCatch)
        {
            clickButtonCatch = false;

            blacksmithManager.PressButtonRightPliers();

            animatorPanelTutorial2.SetTrigger("click_catch");
            animatorPanelTutorial1.SetTrigger("hide_panel");

            moveBox.SetLayerFirstBox(1, layerBoxNormal);
            spriteKoloTutorial.enabled = false;

            for (int i = 0; i < catchBlacksmithL30.Length; i++)
            {
                catchBlacksmithL30[i].sortingLayerName = layerBlacksmithNormal;
            }

            for (int i = 0; i < catchBlacksmithL40.Length; i++)
            {
                catchBlacksmithL40[i].sortingLayerName = layerBoxNormal;
            }

            StartCoroutine(IEHideTutorial());
        }
    }

    /// <summary>
    /// Skips the tutorial: sets the intro GUI state, plays the closing animations and hides
    /// everything without pressing a tool. TutorialIsHidden then switches the state to inGameGamer
    /// 0.1 s later.
    /// </summary>
    public void ButtonX()
    {
        guiManager.StateGame = StateGame.inGameIntro;

        animatorPanelTutorial2.SetTrigger("click_catch");
        animatorPanelTutorial1.SetTrigger("hide_panel");

        StartCoroutine(IEHideTutorial());
    }

    /// <summary>
    /// Fades the music back in, waits 0.1 seconds of scaled time, then finishes hiding.
    /// </summary>
    IEnumerator IEHideTutorial()
    {
        AudioManager.Instance.FadeInMusicVolume();
        yield return new WaitForSeconds(0.1f);
        TutorialIsHidden();
    }

    /// <summary>
    /// Restores every renderer and both boxes to their normal layers however far the tutorial got,
    /// sets the gamer GUI state and notifies GameManager. hideAll is set first, so a Step call
    /// arriving later changes nothing.
    /// </summary>
    public void TutorialIsHidden()
    {
        hideAll = true;

        moveBox.SetLayerFirstBox(0, layerBoxNormal);
        spriteKoloTutorial.enabled = false;

        for (int i = 0; i < hitBlacksmith.Length; i++)
        {
            hitBlacksmith[i].sortingLayerName = layerBlacksmithNormal;
        }

        moveBox.SetLayerFirstBox(1, layerBoxNormal);
        for (int i = 0; i < catchBlacksmithL30.Length; i++)
        {
            catchBlacksmithL30[i].sortingLayerName = layerBlacksmithNormal;
        }

        for (int i = 0; i < catchBlacksmithL40.Length; i++)
        {
            catchBlacksmithL40[i].sortingLayerName = layerBoxNormal;
        }

        guiManager.StateGame = StateGame.inGameGamer;

        GameManager.Instance.OnTutorialEnded();
    }
}
