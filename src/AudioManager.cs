using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Background music on the AudioSource of the persistent object and one-shot tones, both only
/// while sound is on.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    private AudioSource audioSource;
    private Dictionary<ToneType, AudioClip> clips = new Dictionary<ToneType, AudioClip>();

    void Awake()
    {
        Instance = this;
        audioSource = GetComponent<AudioSource>();
        audioSource.clip = Resources.Load<AudioClip>("sound/bg_music");
        audioSource.loop = true;
    }

    /// <summary>
    /// On by default and kept in PlayerPrefs; turning it off stops the music, on starts it again.
    /// </summary>
    public bool SoundStatus
    {
        get
        {
            return PlayerPrefs.GetInt(Utility.SoundStatusKey, 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(Utility.SoundStatusKey, value ? 1 : 0);
            PlayerPrefs.Save();
            if (value)
            {
                PlayBgMusic();
            }
            else
            {
                StopBgMusic();
            }
        }
    }

    public void PlayTone(ToneType tone)
    {
        if (!SoundStatus)
        {
            return;
        }
        AudioClip clip;
        if (!clips.TryGetValue(tone, out clip))
        {
            clip = Resources.Load<AudioClip>("sound/" + tone);
            clips[tone] = clip;
        }
        audioSource.PlayOneShot(clip);
    }

    public void PlayBgMusic()
    {
        if (SoundStatus && !audioSource.isPlaying)
        {
            audioSource.Play();
        }
    }

    public void StopBgMusic()
    {
        audioSource.Stop();
    }

    public void ResetBgMusic()
    {
        audioSource.time = 0;
    }
}
