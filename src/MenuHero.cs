// The main menu's blacksmith, in the selected character's costume; Play makes him strike.
using UnityEngine;
using System.Collections;

public class MenuHero : MonoBehaviour
{
	public Animator animatorBlacksmith;
	public BlacksmithCostumes blacksmithCostumes;

	public void Show()
	{
		animatorBlacksmith.gameObject.SetActive(true);
		blacksmithCostumes.SetCostumes(S.GetSelectedCharacter(0));
		animatorBlacksmith.ResetTrigger("l_hit");
		animatorBlacksmith.SetTrigger("start");
	}

	public void Hide()
	{
		animatorBlacksmith.gameObject.SetActive(false);
	}

	public void HitHero()
	{
		animatorBlacksmith.SetTrigger("l_hit");
		StartCoroutine(IETriggerHammer());
	}

	IEnumerator IETriggerHammer()
	{
		yield return new WaitForSeconds(0.1f);
		AudioManager.Instance.AudioTapHammerAnvil();
	}
}
