/*
 * Plays audio through two sources reached via Ins, which Awake sets. Sound layers one-shot clips
 * over each other, while Music holds a single clip whose volume and looping each PlayMusic call
 * sets.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController Ins;

    public AudioSource Sound;
    public AudioSource Music;

    public List<AudioClip> Bg;
    public List<AudioClip> LstSoundWeapon;

    public AudioClip boom, uiclickui, uiupgrade, uibuy, drop, drum, uisucess;
    public AudioClip IntroBg, uitransition1, uitransition2, Explosion, Edrop, E2dro, Pldrop, Bossapear;
    public AudioClip uiclicksence;
    public AudioClip ichp, icbull, icpow, iccoin, icsoul, icmapw, icmaterial, pldie;

    private void Awake()
    {
        Ins = this;
    }

    public void PlaySound(AudioClip clip)
    {
        Sound.PlayOneShot(clip);
    }

    public void PlaySound(AudioClip clip, float volume)
    {
        Sound.PlayOneShot(clip, volume);
    }

    public void PlayMusic(AudioClip clip, float volume, bool loop)
    {
        Music.clip = clip;
        Music.volume = volume;
        Music.loop = loop;
        // Play restarts the clip from its beginning even when the same clip is already playing.
        Music.Play();
    }
}
