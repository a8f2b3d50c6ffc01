/*
 * Plays named sound effects through a single AudioSource. Clips are looked up in a dictionary
 * built from the inspector list in Awake, and the source follows SFXVolume changes through the
 * GameSettings event.
 */
using UnityEngine;
using System.Collections.Generic;

public class SFXPlayer : MonoBehaviour
{
    AudioSource audioSource;

    public List<AudioClipItem> clips = new List<AudioClipItem>();
    private Dictionary<string, AudioClip> clipsDic = new Dictionary<string, AudioClip>();

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();

        foreach (var item in clips)
        {
            // Dictionary.Add throws on a repeated Name, so each clip entry needs a unique name.
            clipsDic.Add(item.Name, item.clip);
        }

        GameSettings.SFXVolumeChanged += OnSFXVolumeChanged;
    }

    void OnDestroy()
    {
        GameSettings.SFXVolumeChanged -= OnSFXVolumeChanged;
    }

    public void Play(string clipName, float delay = 0.0f, float pitch = 1.0f)
    {
        // Unknown names are ignored; a new clip replaces whatever the source is playing.
        if (audioSource != null && clipsDic.ContainsKey(clipName))
        {
            audioSource.clip = clipsDic[clipName];
            audioSource.pitch = pitch;

            if (delay > 0.0f)
            {
                audioSource.PlayDelayed(delay);
            }
            else
            {
                audioSource.Play();
            }
        }
    }

    public void OnSFXVolumeChanged(float value)
    {
        audioSource.volume = value;
    }
}

[System.Serializable]
public class AudioClipItem
{
    public string Name;
    public AudioClip clip;
}
