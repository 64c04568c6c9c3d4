// The online players' avatar panels (picture, name, skill, rank, border), one per player id, in the lobby and in game.
using UnityEngine;

public class AvatarsManager : MonoBehaviour
{
	private static AvatarsManager instance;

	public OnlineAvatarPanel[] avatars;

	// One per BorderColorType: Red (not ready), Green (ready), Gray.
	public Color[] borderColor = { new Color(0.8f, 0.2f, 0.2f), new Color(0.3f, 0.75f, 0.3f), new Color(0.5f, 0.5f, 0.5f) };

	public static AvatarsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof (AvatarsManager)) as AvatarsManager;
				if (instance == null)
				{
					throw new UnityException("AvatarsManager not found");
				}
			}
			return instance;
		}
	}

	public void SetAvatarBorderColor(int playerId, BorderColorType type)
	{
		avatars[playerId].SetBorderSpriteColor(borderColor[(int) type]);
	}

	public void UpdateAvatarTexture(int playerId, Texture2D tex)
	{
		avatars[playerId].SetAvatarTexture(tex);
	}

	public void UpdateAvatarRank(int playerId, int rank)
	{
		avatars[playerId].RefreshRank(rank);
	}

	// Shows the panel with the data of the member holding this id.
	public void ShowAvatar(int playerId)
	{
		var member = LobbyMembersManager.GetLobbyMemberById(playerId);
		if (member == null)
		{
			HideLobbyAvatar(playerId);
			return;
		}

		var panel = avatars[playerId];
		panel.Show();
		panel.RefreshName(member.name);
		panel.RefreshSkill(member.skill);
		panel.RefreshRank(member.rank);
		panel.SetAvatarTexture(LobbyMembersManager.GetPlayerAvatar(playerId));
	}

	public void HideAvatar(int playerId)
	{
		avatars[playerId].Hide();
	}

	public void HideAvatars()
	{
		for (int i = 0; i < avatars.Length; i++)
		{
			HideAvatar(i);
		}
	}

	public void ShowLobbyAvatar(int playerId)
	{
		ShowAvatar(playerId);
	}

	// In the lobby a slot without a player stays visible as "EMPTY".
	public void HideLobbyAvatar(int playerId)
	{
		var panel = avatars[playerId];
		panel.Show();
		panel.Reset();
		panel.SetAvatarTexture(null);
	}

	public void HideLobbyAvatars()
	{
		for (int i = 0; i < avatars.Length; i++)
		{
			HideLobbyAvatar(i);
		}
	}
}
