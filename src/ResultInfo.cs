/*
 * Forwards Show, Hide and Reset to the Intro, Outro and Reset triggers of an optional Animator.
 * OnIntroEnd invokes the IntroEnd callback when one is set.
 */
using UnityEngine;
using System;

public class ResultInfo : MonoBehaviour {

    public Animator anim;
    public Action IntroEnd;

    public void Show()
    {
        if (anim != null)
        {
            anim.SetTrigger("Intro");
        }
    }

    public void Hide()
    {
        if (anim != null)
        {
            anim.SetTrigger("Outro");
        }
    }

    public void Reset()
    {
        if (anim != null)
        {
            anim.SetTrigger("Reset");
        }
    }

    public void OnIntroEnd()
    {
        if (IntroEnd != null)
        {
            IntroEnd();
        }
    }
}
