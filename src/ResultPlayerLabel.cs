/*
 * Fills one player's row on a result screen: wins as cups, points as text, an avatar and a
 * background tint. PrepareData shows either the local or the online avatar. SetReadyState records
 * readiness and colors the online avatar's border to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultPlayerLabel : MonoBehaviour 
{
	public PlayerWinsCounter playerWinsCounter;
	public LocalPlayerAvatar localPlayerAvatar;
	public OnlinePlayerAvatar onlinePlayerAvatar;
	public Image bkgImage;
	public Text scoreLabel;

	/// <summary>
	/// Indexed by BkgColor and filled in Awake, so PrepareData must run after Awake.
	/// </summary>
	private Color[] colors;

    private int playerID;
    public int GetPlayerID    { get { return playerID;      } }

    private bool isReady;
    public bool IsReady       { get { return isReady;       } }

	private enum BkgColor           { Normal, Local }

    void Awake()
    {
        colors = new Color[2];
        colors[(int)BkgColor.Normal] = new Color(0.425f, 0.53f, 0.588f);
        colors[(int)BkgColor.Local]  = new Color(0.462f, 0.425f, 0.588f);
    }

	public void PrepareData(PlayerID playerId, bool isLocal)
	{
        playerID = (int)playerId;
        playerWinsCounter.SetWinCount(GameManager.Instance.GetPlayerWins(playerID));

        // Every prepared row starts as not ready, with the red border color.
        SetReadyState(false);

		if(isLocal)
		{
			bkgImage.color = colors[(int)BkgColor.Normal];
			localPlayerAvatar.gameObject.SetActive(true);
			onlinePlayerAvatar.gameObject.SetActive(false);
			scoreLabel.text = GameManager.Instance.GetPlayerPoints(playerID).ToString();
			localPlayerAvatar.OnShow(S.GetSelectedCharacter(playerID), playerID);
		}
		else
		{
			// In online rows only player One gets the Local tint. In local matches every row uses
			// Normal.
			if(playerId == PlayerID.One)
				bkgImage.color = colors[(int)BkgColor.Local];
			else
				bkgImage.color = colors[(int)BkgColor.Normal];

			localPlayerAvatar.gameObject.SetActive(false);
			onlinePlayerAvatar.gameObject.SetActive(true);
			scoreLabel.text = GameManager.Instance.GetPlayerPoints(playerID).ToString();
			onlinePlayerAvatar.OnShow(playerId);
		}
	}

	public void SetReadyState(bool state)
    {
        isReady = state;
		// The BorderColorType value selects an entry of the shared border color array: green when
		// ready, red when not.
		int colorId = (int)(state ? BorderColorType.Green : BorderColorType.Red);
		onlinePlayerAvatar.SetBorderColor(AvatarsManager.Instance.borderColor[colorId]);
    }
}
