/*
 * Panel for an online player slot. Reset returns it to the default image, dashes and the name
 * "EMPTY". A positive rank is shown as a number; otherwise the rank text is hidden and notYetText
 * shown.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class OnlineAvatarPanel : AvatarPanel
{
	public GameObject notYetText;
	public Transform avatarTransform;

	public override void Reset ()
	{
        ResetAvatar ();
        ResetRank ();
        ResetSkill ();
        RefreshName ("EMPTY");
	}

    public override void RefreshName(string shortName)
    {
        // Uses the same 14-character cut with "..." as the menu panel.
        if (shortName.Length > 14)
        {
            shortName = shortName.Substring(0, 14);
            shortName = string.Format("{0}...", shortName);
        }
        avatarName.text = shortName;
    }

    public override void RefreshRank(int rank)
    {
        if(rank > 0)
        {
            notYetText.SetActive(false);
            avatarRank.gameObject.SetActive(true);
            avatarRank.text = (rank > 0 ? rank.ToString() : "---");
        }
        else
        {
            notYetText.SetActive(true);
            avatarRank.gameObject.SetActive(false);
        }
        
    }
}
