using UnityEngine;

public class BumManager : MonoBehaviour
{
    public PlayerManager playerManager;
    public SpriteRenderer[] greyscaleRenderer;
    public SpriteRenderer[] onRenderer;
    public SpriteRenderer[] offRenderer;

    public Shader shaderGreyscale;

    Color normalizeColor;

    Color gray = new Color(0.63f, 0.63f, 0.63f, 1);

    public void SetImage(float normalizeEffect)
    {
        if (normalizeEffect > 1)
            normalizeEffect = 1;

        if (normalizeEffect < 0)
            normalizeEffect = 0;

        normalizeColor = Color.Lerp(Color.white, gray, normalizeEffect);

        for (int i = 0; i < greyscaleRenderer.Length; i++)
        {
            greyscaleRenderer[i].material.SetFloat("_EffectAmount", normalizeEffect);
            greyscaleRenderer[i].material.color = normalizeColor;
        }
    }

    void Start()
    {
        for (int i = 0; i < greyscaleRenderer.Length; i++)
        {
            greyscaleRenderer[i].material.SetFloat("_EffectAmount", 0);
            greyscaleRenderer[i].material.color = Color.white;
        }

        for (int i = 0; i < onRenderer.Length; i++)
        {
            onRenderer[i].enabled = false;
        }

        for (int i = 0; i < offRenderer.Length; i++)
        {
            offRenderer[i].enabled = true;
        }
    }

    public void SetNormalImage()
    {
        for (int i = 0; i < onRenderer.Length; i++)
        {
            onRenderer[i].enabled = false;
        }

        for (int i = 0; i < offRenderer.Length; i++)
        {
            offRenderer[i].enabled = true;
        }
    }

    public void SetBumImage()
    {
        for (int i = 0; i < onRenderer.Length; i++)
        {
            onRenderer[i].enabled = true;
        }

        for (int i = 0; i < offRenderer.Length; i++)
        {
            offRenderer[i].enabled = false;
        }
    }
}
