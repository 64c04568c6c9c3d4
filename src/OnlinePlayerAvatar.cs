/*
 * Shows one lobby slot's player name and avatar picture, both looked up by the slot's index
 * through LobbyMembersManager. RefreshName writes "EMPTY" when no member holds the slot.
 * RefreshTexture builds a sprite from the member's avatar, or from avatarDefaultTex when there is
 * none.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlinePlayerAvatar : MonoBehaviour
{
    public Image avatarImage;
    public Text avatarName;
    public Texture2D avatarDefaultTex;
    public Image borderImage;

    public void OnShow(PlayerID playerId = PlayerID.One)
    {
        RefreshName(playerId);
        RefreshTexture(playerId);
    }

    public void RefreshName(PlayerID playerId)
    {
        var member = LobbyMembersManager.GetLobbyMemberById((int)playerId);
        string name = string.Empty;

        if (member != null)
        {
            name = member.name;

            // Names of 14 or more characters keep their first 14 and get "...", so a 20-character
            // name shows as 17 characters; a name of exactly 14 also gets the dots.
            if (name.Length >= 14)
            {
                name = name.Substring(0, 14);
                name = string.Format("{0}...", name);
            }
        }
        else
        {
            name = "EMPTY";
        }

        avatarName.text = name;
    }

    public void RefreshTexture(PlayerID playerId)
    {
        var tex = LobbyMembersManager.GetPlayerAvatar((int)playerId);
        SetAvatarTexture(tex);
    }

    public void SetAvatarTexture(Texture2D tex)
    {
        if (tex != null)
        {
            // The sprite covers the whole texture, with its pivot at the centre and 100 pixels per
            // unit.
            avatarImage.sprite = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100.0f);
        }
        else
        {
            avatarImage.sprite = Sprite.Create(avatarDefaultTex, new Rect(0.0f, 0.0f, avatarDefaultTex.width, avatarDefaultTex.height), new Vector2(0.5f, 0.5f), 100.0f);
        }
    }

    public void ResetAvatar()
    {
        avatarImage.material.mainTexture = avatarDefaultTex;
    }

    public void SetBorderColor(Color color)
    {
        // The border is optional; with no border image assigned the call does nothing.
        if (borderImage != null)
        {
            borderImage.color = color;
        }
    }
}
