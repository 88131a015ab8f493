using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class SoundManager : MonoBehaviour {

    public AudioSource efxSource;                   //Drag a reference to the audio source which will play the sound effects.
    public AudioSource musicSource;
    public AudioClip musicClip;
    public float lowPitchRange = .95f;              //The lowest a sound effect will be randomly pitched.
    public float highPitchRange = 1.05f;

    public static SoundManager instance = null;

    /// <summary>
    /// Keeps the first instance across scene loads and destroys later duplicates.
    /// </summary>
    void Awake () {
        //Check if instance already exists
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;
        }

        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of a SoundManager.
            Destroy(gameObject);
        }

        //Set SoundManager to DontDestroyOnLoad so that it won't be destroyed when reloading our scene.
        DontDestroyOnLoad(gameObject);
        // Plays through instance so a duplicate being destroyed still leaves the surviving
        // manager's music on; this depends on GameManager already existing.
        instance.PlayMusic();
    }

    public void PlayMusic()
    {
        if (GameManager.instance.settingsManager.MusicOn)
        {
            musicSource.clip = musicClip;
            musicSource.Play();
        }
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void PlaySingle(AudioClip clip)
    {
        if (!GameManager.instance.settingsManager.SfxOn)
        {
            return;
        }

        efxSource.clip = clip;
        efxSource.pitch = 1;
        efxSource.Play();      
    }

    public void RandomizeSfx (params AudioClip[] clips)
    {
        if (!GameManager.instance.settingsManager.SfxOn)
        {
            return;
        }

        // With a single clip the random pick is skipped; int Range excludes the upper bound, so
        // every index is valid.
        int randomIndex = clips.Length == 1 ? 0 : Random.Range(0, clips.Length);
        float randomPitch = Random.Range(lowPitchRange, highPitchRange);      

        efxSource.pitch = randomPitch;
        efxSource.clip = clips[randomIndex];
        efxSource.Play();
    }
}
