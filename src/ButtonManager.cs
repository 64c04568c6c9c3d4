using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ButtonManager : MonoBehaviour
{
    public Button ResetPrefsButton;

    void Start()
    {
        ResetPrefsButton = GetComponent<Button>();
    }

    public void ResetPrefsClicked()
    { 
        Debug.Log("Player Prefs Reset!");
        StartCoroutine(SetInteractable());
    }

    IEnumerator SetInteractable()
    {
        ResetPrefsButton.interactable = false;
        yield return new WaitForSeconds(1f);
        ResetPrefsButton.interactable = true;
    }
}
