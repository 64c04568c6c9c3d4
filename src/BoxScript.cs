using UnityEngine;

public class BoxScript : MonoBehaviour
{
    public Animator[] animator;
    private int index = 0;

    public void Reset()
    {

    }

    public void PlayEffect(string name_anim)
    {
        animator[index].SetTrigger(name_anim);
        index++;

        if (index > animator.Length - 1)
            index = 0;
    }
}
