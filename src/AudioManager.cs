/*
 * Plays named clips from the sounds table through three sources. Looping clips go to the music
 * source, other clips play as one-shots on the effect source, and disaster clips use a separate
 * source at half the effect volume. Volumes are saved as 0–100 and divided down to Unity's 0–1
 * range.
 */
using UnityEngine.Audio;
using System;
using UnityEngine;

[Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public bool loop;
}

public class AudioManager : SA.Common.Pattern.Singleton<AudioManager>
{
    [SerializeField] Sound[] sounds;
    [SerializeField] AudioSource musicSource;
    [SerializeField] AudioSource effectSource;
    [SerializeField] AudioSource disasterSource;


    void Awake()
    {
        // A saved EFFECT of 80 gives 0.8 for effects and 0.4 for disasters; missing keys default
        // to full volume.
        musicSource.volume = ZPlayerPrefs.GetFloat("MUSIC", 100f, isDecrypt: true) / 100f;
        effectSource.volume = ZPlayerPrefs.GetFloat("EFFECT", 100f, isDecrypt: true) / 100f;
        disasterSource.volume = ZPlayerPrefs.GetFloat("EFFECT", 100f, isDecrypt: true) / 200f;
    }

    public void changeMusicVolume(float num)
    {
        musicSource.volume = num / 100f;
    }

    public void changeEffectVolume(float num)
    {
        effectSource.volume = num / 100f;
        disasterSource.volume = num/(100f*2f); // 재해는 상대적으로 0.5배 낮출것
    }
    public void playSound(string name)
    { 
        // Searches the table in order; the first matching name wins and an unknown name plays
        // nothing.
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name.CompareTo(name) == 0)
            {
                setSoundType(sounds[i]);
                break;
            }
        }
    }
    public void playDisaster(string name)
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name.CompareTo(name) == 0)
            {
                setDisasterType(sounds[i]);
                break;
            }
        }
    }
    public void stopDisaster()
    {
        if (disasterSource.isPlaying) disasterSource.Stop();
    }
    void setDisasterType(Sound sound)
    {
        disasterSource.clip = sound.clip;
        disasterSource.loop = sound.loop;
        disasterSource.Play();
    }
    public void stopSound()
    {
        musicSource.Stop();
    }

    void setSoundType(Sound sound)
    {
        // A looping sound replaces the current music, while one-shots overlap instead of cutting
        // each other off.
        if (sound.loop)
        {
            musicSource.clip = sound.clip;
            musicSource.Play();
        }
        else
        {
            effectSource.clip = sound.clip;
            effectSource.PlayOneShot(sound.clip);
        }
    }
}
