/*
 * Base class for menu screens. They show, hide and reset through Animator triggers when an
 * Animator is present, and by switching the object on or off when there is none. The four Action
 * fields are hooks for listeners; this class raises only OutroEnd, on a hide without transition.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class GameUI : MonoBehaviour
{
    public string uiName = string.Empty;
    public Action IntroBegin;
    public Action IntroEnd;
    public Action OutroBegin;
    public Action OutroEnd;
    public Animator anim;

    protected MenuManager MenuMan
    {
        get { return MenuManager.Instance; }
    }

    public virtual void Show(bool transition = true)
    {
        // The Animator is looked up on the first Show. Hide and Reset use whatever that lookup
        // found.
        if (anim == null) anim = GetComponent<Animator>();
        if (anim != null)
        {
            // Without a transition the Loop trigger is set, which skips the intro.
            anim.SetTrigger(transition ? "Intro" : "Loop");
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    public virtual void Hide(bool transition = true)
    {
        if (anim != null)
        {
            if (transition)
            {
                anim.SetTrigger("Outro");
            }
            else
            {
                Reset();
                CommonFunctions.InvokeAction(OutroEnd);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public virtual void Reset()
    {
        if (anim != null)
        {
            anim.SetTrigger("Reset");
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
