using UnityEngine;

public class Box : MonoBehaviour
{
    public SpriteRenderer spriteRendererBlue;
    public SpriteRenderer spriteRendererRed;
    public SpriteRenderer spriteRendererShoe;
    public SpriteRenderer spriteRendererLast;
    public SpriteRenderer spriteRendererBest;

    public BoxType type;

    string oldNameLayer = "null";

    public void SetLayerBox(string nameLayer)
    {
        if (oldNameLayer == "null")
            oldNameLayer = spriteRendererBlue.sortingLayerName;

        spriteRendererBlue.sortingLayerName = nameLayer;
        spriteRendererRed.sortingLayerName = nameLayer;
        spriteRendererShoe.sortingLayerName = nameLayer;
    }

    public BoxType GetTypeBox()
    {
        return type;
    }

    public void HideTexts()
    {
        spriteRendererBest.enabled = false;
        spriteRendererLast.enabled = false;
    }

    public void SetBox(BoxType boxType, bool last, bool best)
    {
        type = boxType;

        if (boxType == BoxType.blue)
        {
            spriteRendererBlue.enabled = true;
            spriteRendererRed.enabled = false;
            spriteRendererShoe.enabled = false;

            spriteRendererLast.enabled = false;
            spriteRendererBest.enabled = false;

            if(last)
            {
                spriteRendererLast.enabled = true;
                spriteRendererBest.enabled = false;
            }

            if(best)
            {
                spriteRendererLast.enabled = false;
                spriteRendererBest.enabled = true;
            }
        }

        if (boxType == BoxType.red)
        {
            spriteRendererBlue.enabled = false;
            spriteRendererRed.enabled = true;
            spriteRendererShoe.enabled = false;

            if (best)
            {
                spriteRendererLast.enabled = false;
                spriteRendererBest.enabled = true;
            } else if (last)
            {
                spriteRendererLast.enabled = true;
                spriteRendererBest.enabled = false;
            }
            else
            {
                spriteRendererLast.enabled = false;
                spriteRendererBest.enabled = false;
            }
        }

        if (boxType == BoxType.redPlus)
        {
            spriteRendererBlue.enabled = false;
            spriteRendererRed.enabled = true;
            spriteRendererShoe.enabled = true;

            if (best)
            {
                spriteRendererLast.enabled = false;
                spriteRendererBest.enabled = true;
                spriteRendererShoe.enabled = false;
            } else if (last)
            {
                spriteRendererLast.enabled = true;
                spriteRendererBest.enabled = false;
                spriteRendererShoe.enabled = false;
            }
            else
            {
                spriteRendererLast.enabled = false;
                spriteRendererBest.enabled = false;
            }
        }
    }
}
