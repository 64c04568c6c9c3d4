/*
 * Fills a local player's slot with an avatar sprite from GameManager, a one-based label and a
 * color chosen by player index.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalPlayerAvatar : MonoBehaviour
{

	public Image avatarImage;
	public Text playerNameText;
	public Image avatarBorderImage;
	public Color[] nameColors;

	public void OnShow(int id, int playerId)
	{
		avatarImage.sprite = GameManager.Instance.GetAvatarSprite(id);
		if (playerNameText != null) {
			playerNameText.text = string.Format ("PLAYER {0}", playerId + 1);
			// playerId indexes nameColors directly, so player 2 needs at least three colors.
			playerNameText.color = nameColors [playerId];
			if (avatarBorderImage != null)
				avatarBorderImage.color = nameColors [playerId];
		}
	}

}
