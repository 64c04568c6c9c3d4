/*
 * Exposes an empty public Hit method beside a BlacksmithManager reference.
 */
using UnityEngine;
using TeamUtility.IO;

public class GetEventL : MonoBehaviour 
{
	public BlacksmithManager hh;

	public void Hit()
	{
	}
}
