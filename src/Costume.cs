/*
 * Serializable set of Sprite slots, one per blacksmith body part, plus a name; the slots have the
 * same names as the string fields in CostumePath.
 */
using UnityEngine;

[System.Serializable]
public class Costume {

	public string name;

	public Sprite torso;

	public Sprite head;
	public Sprite nose;
	public Sprite mouthNormal;
	public Sprite mouthExplosion;
	public Sprite mustache;

	public Sprite eye;
	public Sprite eyeLeft;
	public Sprite eyeRight;
	public Sprite eyeCenter;

	public Sprite eyebrowLeft;
	public Sprite eyebrowRight;
	public Sprite eyebrowCenter;

	public Sprite pupil;

	public Sprite handLeft;
	public Sprite handRight;

	public Sprite gloveLeft;
	public Sprite gloveRight;

	public Sprite pliers1;
	public Sprite pliers2;
	public Sprite hammer;

	public Sprite gadgetLeft;
	public Sprite gadgetRight;
}
