/*
 * Plays a one-shot celebration. It enables a particle effect and, when a scene light is set, dips
 * that light along intensityCurve, holds for two seconds, brings it back, and then invokes an
 * optional callback. Play is ignored while a celebration is running. The audio source's volume
 * follows GameSettings.SFXVolumeChanged for the object's lifetime.
 */
using UnityEngine;
using System.Collections;

public class LiberationCelebration : MonoBehaviour {

    public Light sceneLight;
    public ParticleSystem Effect;
    public AudioSource sfx;
    private bool playing;
    public AnimationCurve intensityCurve = AnimationCurve.Linear(0, 1, 1, 2);
    public float lightFadeInSpeed = 2;
    public float lightFadeOutSpeed = 2;

    public void Awake()
    {
        GameSettings.SFXVolumeChanged += OnSFXVolumeChange;
    }

    public void OnDestroy()
    {
        GameSettings.SFXVolumeChanged -= OnSFXVolumeChange;
    }

    public void Play()
    {
        Play(null);

    }

    public void Play(System.Action callback)
    {
        if (!playing)
        {
            StartCoroutine(PlayCoroutine(callback));
        }
    }


    IEnumerator PlayCoroutine(System.Action callback)
    {
        playing = true;
        Effect.gameObject.SetActive(true);
        if (sceneLight != null)
        {
            float i = 1;
            // The curve is sampled from 1 down to 0, which takes about half a second at speed 2.
            // With the default curve, intensity goes from 2 to 1 here and back to 2 in the later
            // loop.
            while (i >= 0)
            {
                sceneLight.intensity = intensityCurve.Evaluate(i);
                i -= Time.deltaTime * lightFadeInSpeed;
                yield return null;
            }
            sceneLight.intensity = intensityCurve.Evaluate(0f);

            yield return new WaitForSeconds(2);


            i = 0;
            while (i <= 1)
            {
                sceneLight.intensity = intensityCurve.Evaluate(i);
                i += Time.deltaTime * lightFadeOutSpeed;
                yield return null;
            }
            sceneLight.intensity = intensityCurve.Evaluate(1);
        }

        yield return null;
        // The flag is cleared before the callback, so the callback may start another Play.
        playing = false;
        if (callback != null)
        {
            callback();
        }
    }

    public void OnSFXVolumeChange(float value)
    {
        sfx.volume = value;
    }
}
