/*
 * Shows a rank and skill change popup for three seconds. Game input stays disabled until HideNow
 * runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RankChangePanel : MonoBehaviour
{
	public GameObject parentObj;
	public Color redColor;
	public Color greenColor;
	public Text rankText;
	public Text skillText;

    private bool isVisible;

    public bool IsVisible { get { return isVisible; } }

	public void Show(int rankChange, int skillChange)
	{
        isVisible = true;
		parentObj.SetActive(true);
		UpdateRankChange(rankChange);
		
		// Zero counts as a gain and shows "+0" in green. Negative values already carry their own
		// minus sign.
		if (skillChange >= 0)
		{
			skillText.text = string.Format("+{0}", skillChange);
			skillText.color = greenColor;
            
		}
		else
		{
			skillText.text = string.Format("{0}", skillChange);
			skillText.color = redColor;
        }

        GameManager.Instance.DisableInput();

        // Stopping first restarts the three-second timer, so a repeated Show extends the display
        // instead of hiding early.
        StopCoroutine("Hide");
        StartCoroutine("Hide");
	}

    public void UpdateRankChange(int rankChange)
    {
        // The rank change appears only once at least five multiplayer plays are saved; before that
        // the label reads "NOT YET".
        if (SaveManager.GetULongValue(ULongKeys.TotalMultiPlays) >= 5)
        {
            if (rankChange >= 0)
            {
                // For example, 3 shows "↑3" in green, -2 shows "↓2" in red, and 0 shows "-" in
                // green.
                if (rankChange == 0)
                {
                    rankText.text = "-";
                }
                else
                {
                    rankText.text = string.Format("↑{0}", rankChange);
                }

                rankText.color = greenColor;
            }
            else
            {
                rankText.text = string.Format("↓{0}", Mathf.Abs(rankChange));
                rankText.color = redColor;
            }
        }
        else
        {
            rankText.text = "NOT YET";
            rankText.color = redColor;
        }
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(3.0f);
        HideNow();
    }

    public void HideNow()
    {       
        // HideNow is also public, so input is re-enabled whether the timer ran out or the panel
        // was closed early.
        GameManager.Instance.EnableInput();
        isVisible = false;
        parentObj.SetActive(false);
    }

}
