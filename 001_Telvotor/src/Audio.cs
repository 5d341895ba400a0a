/*
 * Plays sounds by instantiating a prefab that carries an AudioSourceManager. One-shot effects go
 * into sounds and destroy themselves when their clip ends, and there is at most one looped effect.
 * Background music cross-fades: the new track rises from silence to 0.6 in Update while the last
 * entry of toDestroy fades out and is destroyed. Mute preferences load in Start, and
 * currentBackgroundMusic must be set in the scene beforehand.
 */
using System.Collections.Generic;
using UnityEngine;

public class Audio : MonoBehaviour
{
    public static Audio instance;
    public Object source;
    public List<AudioSourceManager> sounds = new List<AudioSourceManager>();
    public List<AudioSourceManager> toDestroy = new List<AudioSourceManager>();
    public bool fxMuted;
    public bool backgroundMuted;
    public AudioSourceManager loopedSound;
    public AudioSourceManager currentBackgroundMusic;
    public AudioSourceManager nextBackgroundMusic;
    bool crossFadeInProcess = false;

    public void PlayClip(AudioClip clip, bool loop = false, bool isBackground = false)
    {
        AudioSourceManager sound = (Instantiate(source, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<AudioSourceManager>();
        sound.source.volume = 0;
        sound.source.clip = clip;
        sound.source.loop = loop;
        if (isBackground)
        {
            sound.source.mute = backgroundMuted;


            // Keeps only the oldest fading track, so everything after index 0, including the track
            // just replaced, is destroyed at once. E.g. with A still fading and B playing, a new C
            // gives [A, B]; B is then destroyed and A keeps fading.
            toDestroy.Add(currentBackgroundMusic);
            currentBackgroundMusic = sound;
            for (int i = toDestroy.Count - 1; i >= 1; i--)
            {
                toDestroy[i].DestroyMe();
                toDestroy.RemoveAt(i);

            }
        }
        else
        {
            sound.source.mute = fxMuted;
            sound.source.volume = 1;
            if (!loop)
            {
                sounds.Add(sound);
                sound.DestroyWhenClipFinished();
            }
            else
            {
                if (loopedSound != null)
                    Destroy(loopedSound.gameObject);
                loopedSound = sound;
            }
        }
        sound.source.Play();
    }
    /// <summary>
    /// The flag is used as "muted" and applied without saving it to the stored preferences; what
    /// the player muted stays muted.
    /// </summary>
    public void MuteSounds(bool muted)
    {
        Debug.LogWarning("mute sound" + muted);
        FxEnabled(muted || fxMuted, false);
        BackgroundEnabled(muted || backgroundMuted, false);
    }
    void Start()
    {
        instance = this;
        fxMuted = ZPlayerPrefs.GetInt("FxAudio_Mute") == 1;
        backgroundMuted = ZPlayerPrefs.GetInt("BackgroundAudio_Mute") == 1;
        currentBackgroundMusic.source.mute = backgroundMuted;

    }
    /// <summary>
    /// set decides whether the flag is remembered; only sources alive now are muted, and later
    /// sounds read the remembered flag in PlayClip.
    /// </summary>
    public void FxEnabled(bool muted, bool set = true)
    {
        if (set)
        {
            fxMuted = muted;
        }
        foreach (AudioSourceManager s in sounds)
        {
            s.source.mute = muted;
        }
        if (loopedSound != null)
        {
            loopedSound.source.mute = muted;
        }
    }
    public void BackgroundEnabled(bool muted, bool set = true)
    {
        if (set)
        {
            backgroundMuted = muted;
        }
        // Only the current track is muted; tracks still fading in toDestroy are not.
        currentBackgroundMusic.source.mute = muted;
    }
    void Update()
    {
        // Fades in at 0.8 per second, so from 0 it reaches 0.6 in about 0.75 s; a step past 0.6 is
        // snapped back on the next frame.
        if (currentBackgroundMusic.source.volume != 0.6f)
        {
            currentBackgroundMusic.source.volume = currentBackgroundMusic.source.volume >= 0.6f ? 0.6f : currentBackgroundMusic.source.volume + Time.deltaTime * 0.8f;
        }
        if (toDestroy.Count > 0)
        {
            // Only the newest fading track loses volume, at 1 per second, so a track at 0.6 is
            // gone after 0.6 s.
            toDestroy[toDestroy.Count - 1].source.volume -= Time.deltaTime;
            if (toDestroy[toDestroy.Count - 1].source.volume <= 0)
            {
                toDestroy[toDestroy.Count - 1].DestroyMe();
                toDestroy.RemoveAt(toDestroy.Count - 1);
            }
        }
    }
}
