/*
 * Plays a slide-in, hold, slide-out animation on a UI element's anchored position. It moves from
 * StartPosition to HoldPosition, waits HoldTime, then moves on to EndPosition, with both legs
 * eased by interpolationCurve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HudSlider : TBehaviour {
    
    RectTransform trans;

    /// <summary>
    /// Each leg advances t by deltaTime times speed until t passes 1, so a speed of 15 gives a leg
    /// of about 1/15 s.
    /// </summary>
    public float speed = 15f;
    public float StartDelay = 0.25f;
    public float HoldTime = 1.5f;

    public Vector2 StartPosition = new Vector2(0f, 0f);
    public Vector2 HoldPosition = new Vector2(0f, 0f);
    public Vector2 EndPosition = new Vector2(0f, 0f);

    public AnimationCurve interpolationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);



    protected virtual void Awake()
    {
        trans = GetComponent<RectTransform>();
    }
    public virtual void Show()
    {
        // Stops any running animation, so each Show call restarts from StartPosition.
        StopAllCoroutines();
        StartCoroutine("ShowHud");
    }

    protected virtual IEnumerator ShowHud()
    {
        yield return new WaitForSeconds(StartDelay);

        float t = 0;

        Vector2 distance = HoldPosition - StartPosition;

        while (t <= 1.0f)
        {
            trans.anchoredPosition = StartPosition + distance * interpolationCurve.Evaluate(t);
            t += Time.deltaTime * speed;
            yield return null;
        }

        // t overshoots 1 on the last frame, so the position is snapped to the exact target.
        trans.anchoredPosition = HoldPosition;

        yield return new WaitForSeconds(HoldTime);

        t = 0;

        distance = EndPosition - HoldPosition;

        while (t <= 1.0f)
        {
            trans.anchoredPosition = HoldPosition + distance * interpolationCurve.Evaluate(t);
            t += Time.deltaTime * speed;
            yield return null;
        }

        trans.anchoredPosition = EndPosition;

    
}
}
