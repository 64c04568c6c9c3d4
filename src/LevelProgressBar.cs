/*
 * Animates the end-of-game experience bar toward the player's new level progress and shows the
 * next avatar to unlock. PrepareProgressBar sets the starting fill, icon and label; Show then
 * saves the earned experience at once and lets Update move the fill forward each frame. Skip jumps
 * straight to the saved result. The total is written before the animation starts, so the level
 * reads from SaveManager always give the final value.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelProgressBar : MonoBehaviour
{
    public Image progressBar;
    public Image nextItemImage;
    public Text nextLevelText;

    /// <summary>
    /// True while Update is moving the bar; Skip, the end of the animation or reaching max level
    /// clear it.
    /// </summary>
    bool isCounting = false;
    float startExp;
    float endExp;
    float currExp;

    float expSpeed = 40;

    public void Show(float exp)
    {
        // At max level nothing animates and no experience is added.
        int currentLevel = SaveManager.GetCurrentLevel();

        if (currentLevel < SaveManager.MaxLevel)
        {
            AnimateProgressBar(exp);
        }
    }

    public void PrepareProgressBar()
    {
        isCounting = false;

        int currentLevel = SaveManager.GetCurrentLevel();
        if (currentLevel < SaveManager.MaxLevel)
        {
            progressBar.fillAmount = SaveManager.GetLevelProgress();

            //Set next level icon
            nextItemImage.sprite = GameManager.Instance.GetAvatarSprite(currentLevel);

            nextLevelText.text = string.Format("LVL{0}", (currentLevel + 1));
        }
        else
        {
            //Level max!
            nextItemImage.gameObject.SetActive(false);
            progressBar.fillAmount = 1f;
            nextLevelText.text = "MAX";
        }
    }

    private void AnimateProgressBar(float exp)
    {
        isCounting = true;

        //Get previous exp
        startExp = SaveManager.GetFloatValue(FloatKeys.Exp, 0f);
        endExp = startExp + exp;

        // This gives twice the earned amount per second, so the animation lasts about half a
        // second whatever is earned. Example: 25 exp gives speed 50, and 25 / 50 = 0.5 s.
        expSpeed = 50 * ((endExp - startExp) / 25f);
        //Convert to percent
        progressBar.fillAmount = SaveManager.GetLevelProgress();

        //get exp (0-100)
        currExp = progressBar.fillAmount * 100;

        int preLevel = SaveManager.GetCurrentLevel();

        //Add to total exp
        float totalExp = SaveManager.GetFloatValue(FloatKeys.Exp, 0f);
        // The new total is saved before any animation, so leaving the screen early does not lose
        // the experience.
        SaveManager.SetFloatValue(FloatKeys.Exp, totalExp + exp);

        int playerLevel = SaveManager.GetCurrentLevel();

        // A level-up marks a new character as unlocked.
        if (playerLevel > preLevel)
        {
            //Get New character
            S.UnlockedNewCharacter = true;
        }

        //Unlock new title
        AchievementsManager.CheckLevelAchievements();
    }

    public void Skip()
    {
        if (isCounting)
        {
            isCounting = false;

            progressBar.fillAmount = SaveManager.GetLevelProgress();

            int currentLevel = SaveManager.GetCurrentLevel();

            if (currentLevel < SaveManager.MaxLevel)
            {
                //Set next level icon
                nextItemImage.sprite = GameManager.Instance.GetAvatarSprite(currentLevel);

                nextLevelText.text = string.Format("LVL{0}", (currentLevel + 1));
            }
            else
            {
                //Level max!
                nextItemImage.gameObject.SetActive(false);
                progressBar.fillAmount = 1f;
                nextLevelText.text = "MAX";
            }
        }
    }

    void Update()
    {
        if (isCounting)
        {
            float add = Time.deltaTime * expSpeed;

            currExp += add;
            // Both values move by the same step: startExp measures how far the animation has gone
            // toward endExp, and currExp sets the fill.
            startExp += add;

            if (startExp >= endExp)
            {

                // When the animation ends, the fill snaps to the saved progress, which corrects
                // any step that went past the target.
                progressBar.fillAmount = SaveManager.GetLevelProgress();
                isCounting = false;
            }
            else
            {
                //Convert currexp to progress bar fill
                progressBar.fillAmount = currExp / 100f;

                //Increase Level
                if (currExp > 100)
                {
                    // The bar wraps to the next level and keeps any overflow above 100.
                    currExp -= 100;

                    int currentLevel = SaveManager.GetCurrentLevel();

                    if (currentLevel < SaveManager.MaxLevel)
                    {
                        //Set next level icon
                        nextItemImage.sprite = GameManager.Instance.GetAvatarSprite(currentLevel);

                        nextLevelText.text = string.Format("LVL{0}", (currentLevel + 1));
                    }
                    else
                    {
                        //Level max!
                        nextItemImage.gameObject.SetActive(false);
                        // At max level the animation stops and the bar stays where it is.
                        isCounting = false;
                        nextLevelText.text = "MAX";
                    }
                }
            }
        }
    }
}
