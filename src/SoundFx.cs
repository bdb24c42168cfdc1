/*
 * Plays short effects through a fixed pool of AudioSources. A request waits one frame, then takes
 * the first source not playing and loads it with the clip and volume of the matching SoundData. If
 * every source is busy, the request is dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundFx : MonoBehaviour
{
    public AudioSource[] AudioSources;
    public SoundData[] soundDatas;

    public enum SoundName
    {
        None,
        ElevatorDoor,
        Door,
        OpenScreen,
        Swoosh,
        ElevatorAmbient,
        FastTravel,
        Magic
    };

    public void PlaySoundFx(SoundName soundName)
    {
        StartCoroutine(PlayEffect(soundName));
    }


    IEnumerator PlayEffect(SoundName soundName)
    {
        yield return new WaitForSeconds(0);


        for (int i = 0; i < AudioSources.Length; i++)
        {         
            if (!AudioSources[i].isPlaying)
            {
                playSoundOnGame(soundName,i);
                break;
            }
        }
    }

    /// <summary>
    /// Only the first entry with a matching name is used. If none matches, the chosen source is
    /// left unchanged and silent.
    /// </summary>
    void playSoundOnGame(SoundName soundName,int track)
    {
        for (int i = 0; i < soundDatas.Length; i++)
        {
            if (soundDatas[i].MySound == soundName)
            {
                AudioSources[track].clip = soundDatas[i].MyClip;
                AudioSources[track].volume = soundDatas[i].Volume;
                AudioSources[track].Play();
                return;
            }
        }
    }

    /// <summary>
    /// Unlike playSoundOnGame, this keeps scanning, so with duplicate names the last match wins.
    /// Returns null when nothing matches.
    /// </summary>
    public AudioClip FindAudioClip(SoundName soundName)
    {
        AudioClip audioClip = null;
        for (int i = 0; i < soundDatas.Length; i++)
        {
            if (soundDatas[i].MySound == soundName)
            {
                audioClip = soundDatas[i].MyClip;
            }
        }

        return audioClip;
    }
}

[System.Serializable]
public class SoundData
{
    public SoundFx.SoundName MySound = SoundFx.SoundName.None;
    public bool Loop;
    public AudioClip MyClip;
    public float Volume = 1;
}
