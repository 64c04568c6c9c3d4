/*
 * Editor helper that tiles a horizontally scaled sprite into separate, unscaled child copies and
 * then hides its own renderer. Ticking generuj in the inspector makes the next Update clear the
 * flag and call Awakex once; Update also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteRenderer))]
public class RepeatSpriteBoundary : MonoBehaviour {

    public bool addScaleOffset;
    public bool generuj = false;

    private SpriteRenderer sprite;
    private Vector2 spriteSize;

    [ExecuteInEditMode]
    void Update ()
    {
        if (generuj)
        {
            generuj = false;
            Awakex();
        }
	}
	
	void Awakex ()
    {
        sprite = GetComponent<SpriteRenderer>();
        // Dividing the world bounds by local scale gives the unscaled sprite size, which is used
        // as the spacing between copies.
        spriteSize = new Vector2(sprite.bounds.size.x / transform.localScale.x,sprite.bounds.size.y / transform.localScale.y);

        GameObject boundary = new GameObject();

        SpriteRenderer arrayComponents = boundary.AddComponent<SpriteRenderer>();
        boundary.name = gameObject.name.ToString() + "_(0)";
        boundary.transform.position = transform.position;
        arrayComponents.sprite = sprite.sprite;
        if (addScaleOffset)
        {
            // Applied to the base copy before any cloning, so every clone inherits the slightly
            // enlarged scale.
            arrayComponents.transform.localScale = arrayComponents.transform.localScale * 1.005f;
        }
        GameObject newObject;
        // Creates (int)scale.x copies in total, counting the base. Example: a scale x of 3.7 gives
        // copies at offsets of 0, 1 and 2 sprite widths.
        for (int i = 1; i < (int)transform.localScale.x; i += 1)
        {
            newObject = (GameObject)Instantiate(boundary);
            newObject.name = gameObject.name.ToString() + "_(" + i.ToString() + ")";
            newObject.transform.position = transform.position + new Vector3(spriteSize.x, 0, 0) * i;
            newObject.transform.parent = transform;
        }
        boundary.transform.parent = transform;
        sprite.enabled = false;
    }
}
