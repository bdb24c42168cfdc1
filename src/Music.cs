/*
 * Plays one background track at a time from a table of clips keyed by MusicNames, fading through
 * the global AudioListener volume. SwitchToMusic starts a track directly when nothing is playing.
 * Otherwise it fades out, swaps the clip and fades back in. Requests are ignored while muted or
 * when DisableAllMusic is set. OnOffMusic toggles muting along with the button text and sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Music : MonoBehaviour
{
    public AudioSource audioSource;
    public MusicData[] MusicDatas;
    public enum MusicNames
    {
        None,
        MainHall,
        Bar,
        Mission
    };
    [Space(10)]
    public MusicNames IsPlayingNow;
    public bool DisableAllMusic = true;
    public bool OnMusic = true;
    public Text AudioText;
    public Image squere;
    public Sprite on;
    public Sprite off;
    void Start()
    {
        if(!DisableAllMusic)
        PlayMusic(IsPlayingNow);
    }

    public void SwitchToMusic(MusicNames musicNames)
    {
        if(OnMusic == true && DisableAllMusic == false) {
            if (IsPlayingNow == MusicNames.None)
            {
                PlayMusic(musicNames);
                IsPlayingNow = musicNames;
            }
            else
            {
                if (IsPlayingNow != musicNames)
                {
                    // Stopping all coroutines cancels any fade still running, so two fades never
                    // compete for the volume. IsPlayingNow changes at once, although the clip
                    // changes only after the fade-out ends.
                    StopAllCoroutines();
                    StartCoroutine(FadeOutSwithMusic(musicNames));
                    IsPlayingNow = musicNames;
                }
            }
        }
    }

    private void PlayMusic(MusicNames musicNames)
    {
        if (!DisableAllMusic)
        {
            for (int i = 0; i < MusicDatas.Length; i++)
            {
                if (MusicDatas[i].MyName == musicNames)
                {
                    audioSource.clip = MusicDatas[i].MyClip;
                    audioSource.Play();
                    audioSource.loop = MusicDatas[i].loop;
                    // AudioListener.volume is global, so each fade also affects every other sound,
                    // including SoundFx. With several entries of the same name, each is played in
                    // turn and the last one stays on the source.
                    AudioListener.volume = 0;
                    StartCoroutine(FadeIn());
                }
            }
        }
    }

    IEnumerator FadeOutSwithMusic(MusicNames musicNames)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            if (AudioListener.volume > 0f)
            {
                AudioListener.volume -= 0.05f;
            }
            else
            {
                break;
            }
        }
        AudioListener.volume = 0f;
        PlayMusic(musicNames);
    }

    /// <summary>
    /// Raises the volume by 0.05 every 0.05 seconds, about one second from 0 to 1. Muting midway
    /// ends the loop, and the last line snaps the volume to 1 or 0.
    /// </summary>
    IEnumerator FadeIn()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.05f);
            if (AudioListener.volume < 1f && OnMusic)
            {
                AudioListener.volume += 0.05f;
            }
            else
            {
                break;
            }
        }
        AudioListener.volume = OnMusic ? 1 : 0;
    }

    /// <summary>
    /// Muting only sets the global volume, so the clip keeps playing. While muted, SwitchToMusic
    /// ignores requests.
    /// </summary>
    public void OnOffMusic()
    {
         if (OnMusic == true)
        {
            AudioListener.volume = 0;
            AudioText.text = "Play Sound";
            squere.sprite = off;
        }
        else
        {
            AudioListener.volume = 1;
            AudioText.text = "Mute";
            squere.sprite = on;
        }
        OnMusic = !OnMusic;
    }
}

[System.Serializable]
public class MusicData
{
    public Music.MusicNames MyName = Music.MusicNames.None;
    public AudioClip MyClip;
    public bool loop;
}
