/*
 * Turns on the first count cup switches and turns the rest off; larger counts light every cup.
 */
using UnityEngine;

public class PlayerWinsCounter : MonoBehaviour 
{
	public SwitchCup[] cupSwitchers;

	public void SetWinCount(int count)
	{
		for(int i = 0; i < cupSwitchers.Length; ++i)
		{
			if(i < count)
				cupSwitchers[i].SetState(true);
			else
				cupSwitchers[i].SetState(false);
		}
	}
}
