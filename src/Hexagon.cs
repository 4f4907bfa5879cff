/*
 * Animation-event handlers that tell the shared Transition a fade finished, but only when the
 * current layer-0 animator state carries the matching tag.
 */
using UnityEngine;

public class Hexagon : MonoBehaviour
{
    public Transition t;
    public void _End_FadeOUT_Animation()
    {
        if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("FadeOUT"))
        {
            t.EndAnimation();
        }
    }
    public void _End_FadeIN_Animation()
    {
        if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsTag("FadeIN"))
        {
            t.EndAnimation();
        }
    }
}
