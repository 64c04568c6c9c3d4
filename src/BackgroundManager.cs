// One player's background: the level's picture (one per level, the selected character's at the start) and its animator.
using UnityEngine;

public class BackgroundManager : MonoBehaviour
{
    public PlayerManager playerManager;
    public Animator animatorBackground;
    public SpriteRenderer[] backgrounds;

    public void SetTrigger(string name)
    {
        animatorBackground.SetTrigger(name);
    }

    public void SetStartBackground()
    {
        SetBackground(S.GetSelectedCharacter((int)playerManager.playerID));
    }

    public void SetBackground(int level)
    {
        for (int i = 0; i < backgrounds.Length; i++)
            backgrounds[i].enabled = i == level;
    }

    public void ClearBackgroundManager()
    {
        animatorBackground.ResetTrigger("hit_hammer");
        SetBackground(-1);
    }
}
