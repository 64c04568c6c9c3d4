/*
 * Holds a BlacksmithManager reference. Its Hit method only writes a debug log line.
 */
using UnityEngine;
using TeamUtility.IO;

public class GetEventR : MonoBehaviour 
{
	public BlacksmithManager hh;

	public void Hit()
	{
		Debug.Log(" !!!!!!");
	}
}
