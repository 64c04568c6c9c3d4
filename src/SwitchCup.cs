/*
 * Shows or hides a cup image, starting hidden. Showing it replays its animation from the start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchCup : MonoBehaviour
{
    public GameObject cupImage;
    public Animator cupAnimator;
    
    void Start()
    {
        SetState(false);
    }

    public void SetState(bool state)
    {
        if (state)
        {
            cupImage.SetActive(true);
            // Playing layer 0 at normalized time 0 restarts the clip even if it is already
            // running.
            cupAnimator.Play("cupShop", 0, 0f);
        }
        else
        {
            cupImage.SetActive(false);
        }        
    }
}
