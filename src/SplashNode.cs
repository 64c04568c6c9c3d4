/*
 * Plays one splash step, using either a legacy Animation clip or an Animator state, and reports to
 * its SplashScene when done. Init links the scene and hides the node, and Start restarts it from
 * the beginning. Skip jumps the Animation clip to its end, either at once or, if the skip arrived
 * in the first 0.1667 seconds, through Update while the clip plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashNode : MonoBehaviour
{
    private SplashScene scene;
    public Animation nodeAnimation;
    public Animator nodeAnimator;
    private bool hideLogo;
    private bool wasSkipped;
    public bool canSkip = true;

	public void Init(SplashScene scene)
	{
		this.scene = scene;
		Hide();
	}

	public void Start()
	{       
        wasSkipped = false;
        hideLogo = false;
		gameObject.SetActive(true);

        if (nodeAnimation != null)
        {
            nodeAnimation.Play(nodeAnimation.clip.name);
            // Setting time to 0 and sampling shows the first frame right away.
            nodeAnimation[nodeAnimation.clip.name].time = 0;
            nodeAnimation.Sample();
        }

        if (nodeAnimator != null)
        {
            nodeAnimator.Stop();
            nodeAnimator.Play("splash", 0, 0f);

            // The Animator path has no finish event here, so completion is reported after a fixed
            // 0.1667 seconds.
            StartCoroutine("FakeFinished");
        }
	}

    IEnumerator FakeFinished()
    {
        yield return new WaitForSeconds(0.1667f);
        OnFinished();
    }

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnFinished()
	{
		if (scene != null)
		{
			scene.OnNodeFinished(this);
		}
	}

	public void Skip()
    {
        // Only the first skip counts, and no skip counts when canSkip is false.
        if (wasSkipped || !canSkip)
            return;

        // Если началась анимация логотипов, то скипаем её
        if (nodeAnimation != null)
        {
            // Before 0.1667 s the rewind is deferred to Update. Between 0.1667 s and 1 s it
            // happens now. At exactly 0.1667 s, or at 1 s or later, nothing changes.
            if (nodeAnimation[nodeAnimation.clip.name].time < 0.1667f)
            {
                hideLogo = true;
            }

            if (nodeAnimation[nodeAnimation.clip.name].time > 0.1667f && nodeAnimation[nodeAnimation.clip.name].time < 1.0f)
            {
                RewindToEnd();
            }
        }

		wasSkipped = true;
	}

	private void RewindToEnd()
	{
        if (nodeAnimation != null)
        {
            // The end is taken as 1 second into the clip. Clearing hideLogo stops Update from
            // rewinding again.
            nodeAnimation[nodeAnimation.clip.name].time = 1;
            nodeAnimation.Sample();
        }

        hideLogo = false;
	}


    void Update()
    {
        if (nodeAnimation != null && nodeAnimation.isPlaying && hideLogo)
        {
            RewindToEnd();
        }
    }

	/// <summary>
	/// Returns 0 when there is no Animation.
	/// </summary>
	public float NormalizedTime { 
		get { 
            if (nodeAnimation != null)
            {
                return nodeAnimation[nodeAnimation.clip.name].normalizedTime;
            }
			return 0.0f; 
		}
	}

}
