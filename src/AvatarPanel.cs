/*
 * Base panel showing one player's avatar image, name, skill, rank and border color, and showing or
 * hiding the whole panel through avatarParent. Skill and rank appear as numbers, or as a dash when
 * they are not positive. The name and rank methods are virtual so the derived panels can replace
 * them.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class AvatarPanel : MonoBehaviour
{
	public GameObject avatarParent;
	public Image avatarRenderer;
	public Text avatarName;
	public Text avatarSkill;
	public Text avatarRank;
	public Image borderSprite;
	public Texture2D avatarDefaultTex;

	protected virtual void Awake ()
    {
	}

	public void SetBorderSpriteColor (Color color)
	{
		if (borderSprite != null)
			borderSprite.color = color;
	}

    public virtual void Reset()
    {
    }
	public void SetAvatarTexture (Texture2D tex)
	{
		if (tex != null) {
			// Wraps the whole texture in a sprite with a centered pivot and 100 pixels per unit;
			// each call creates a new sprite.
			avatarRenderer.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f), 100f);
		} else {
			// A null texture falls back to avatarDefaultTex, which is how ResetAvatar restores the
			// placeholder.
			avatarRenderer.sprite = Sprite.Create (avatarDefaultTex, new Rect (0, 0, avatarDefaultTex.width, avatarDefaultTex.height), new Vector2 (0.5f, 0.5f), 100f);
		}
	}

	public Texture GetPlayerAvatarTexture ()
	{
		// Reads the texture of the renderer's material, not of the sprite assigned above.
		return avatarRenderer.material.mainTexture;
	}

	public void ResetAvatar ()
	{
		SetAvatarTexture (null);
	}

	public virtual void RefreshRank (int rank)
	{
		// Zero or negative ranks show as "-"; for example 0 gives "-" and 12 gives "12".
		avatarRank.text = (rank > 0 ? rank.ToString () : "-");
	}

	public void RefreshSkill (int skill)
	{
		avatarSkill.text = (skill > 0 ? skill.ToString () : "-");
	}

	public void ResetSkill ()
	{
		avatarSkill.text = "-";
	}

	public void ResetRank ()
	{
		avatarRank.text = "-";
	}

	public virtual void RefreshName (string fullName)
    {
        
	}

    public virtual void RefreshName()
    {

    }

	public void Hide ()
	{
		avatarParent.SetActive (false);
	}

	public void Show ()
	{
		avatarParent.SetActive (true);
	}
}
