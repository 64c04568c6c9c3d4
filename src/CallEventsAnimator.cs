using UnityEngine;

public class CallEventsAnimator : MonoBehaviour
{
    public Animator animator;
    public Animator animator2;

    public void CallEvents(string nameTrigger)
    {
        animator.SetTrigger(nameTrigger);
    }

    public void CallEvents2(string nameTrigger)
    {
        animator2.SetTrigger(nameTrigger);
    }
}
