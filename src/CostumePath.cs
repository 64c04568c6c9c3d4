/*
 * Serializable set of strings with one field for each Sprite slot in Costume, matching those slot
 * names, but with no name field.
 */
using UnityEngine;

[System.Serializable]
public class CostumePath {
	
	public string torso;

	public string head;
	public string nose;
	public string mouthNormal;
	public string mouthExplosion;
	public string mustache;

	public string eye;
	public string eyeLeft;
	public string eyeRight;
	public string eyeCenter;

	public string eyebrowLeft;
	public string eyebrowRight;
	public string eyebrowCenter;

	public string pupil;

	public string handLeft;
	public string handRight;

	public string gloveLeft;
	public string gloveRight;

	public string pliers1;
	public string pliers2;
	public string hammer;

	public string gadgetLeft;
	public string gadgetRight;
}
