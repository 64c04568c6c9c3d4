/*
 * Serializable set of SpriteRenderer references, one per body part, using the same slot names as
 * Costume and CostumePath so that sprites and renderers line up field by field.
 */
using UnityEngine;

[System.Serializable]
public class GroupSprite{
	
	public string name;

	public SpriteRenderer torso;

	public SpriteRenderer head;
	public SpriteRenderer nose;
	public SpriteRenderer mouthNormal;
	public SpriteRenderer mouthExplosion;
	public SpriteRenderer mustache;

	public SpriteRenderer eye;
	public SpriteRenderer eyeLeft;
	public SpriteRenderer eyeRight;	
	public SpriteRenderer eyeCenter;

	public SpriteRenderer eyebrowLeft;
	public SpriteRenderer eyebrowRight;
	public SpriteRenderer eyebrowCenter;

	public SpriteRenderer pupil;

	public SpriteRenderer handLeft;
	public SpriteRenderer handRight;

	public SpriteRenderer gloveLeft;
	public SpriteRenderer gloveRight;

	public SpriteRenderer pliers1;
	public SpriteRenderer pliers2;
	public SpriteRenderer hammer;

	public SpriteRenderer gadgetLeft;
	public SpriteRenderer gadgetRight;
}
