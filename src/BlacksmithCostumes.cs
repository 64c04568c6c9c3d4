// Dresses a blacksmith's sprite renderers with a character's sprites, loaded by the paths in BlacksmithCostumesBank.
using UnityEngine;

public class BlacksmithCostumes : MonoBehaviour
{
	public GroupSprite groupSprite;

	public void SetCostumes(int index)
	{
		CostumePath p = BlacksmithCostumesBank.Instance.costumesString[index];
		GroupSprite g = groupSprite;

		Set(g.torso, p.torso);
		Set(g.head, p.head);
		Set(g.nose, p.nose);
		Set(g.mouthNormal, p.mouthNormal);
		Set(g.mouthExplosion, p.mouthExplosion);
		Set(g.mustache, p.mustache);
		Set(g.eye, p.eye);
		Set(g.eyeLeft, p.eyeLeft);
		Set(g.eyeRight, p.eyeRight);
		Set(g.eyeCenter, p.eyeCenter);
		Set(g.eyebrowLeft, p.eyebrowLeft);
		Set(g.eyebrowRight, p.eyebrowRight);
		Set(g.eyebrowCenter, p.eyebrowCenter);
		Set(g.pupil, p.pupil);
		Set(g.handLeft, p.handLeft);
		Set(g.handRight, p.handRight);
		Set(g.gloveLeft, p.gloveLeft);
		Set(g.gloveRight, p.gloveRight);
		Set(g.pliers1, p.pliers1);
		Set(g.pliers2, p.pliers2);
		Set(g.hammer, p.hammer);
		Set(g.gadgetLeft, p.gadgetLeft);
		Set(g.gadgetRight, p.gadgetRight);
	}

	// A part the rig lacks is left out; a part the character lacks (no path) shows nothing.
	void Set(SpriteRenderer renderer, string path)
	{
		if (renderer != null)
			renderer.sprite = string.IsNullOrEmpty(path) ? null : Resources.Load<Sprite>(path);
	}
}
