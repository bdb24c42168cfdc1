/*
 * Binds three UI sliders to exposed AudioMixer parameters and saves them in PlayerPrefs. Start
 * restores each saved value into both the mixer and its slider. Each change handler copies its
 * slider value to the mixer and PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SoundMixer : MonoBehaviour
{
    public SoundFx SoundFx;
    public AudioMixer soundMixer;
    public Slider master;
    public Slider music;
    public Slider soundFx;

    public float masterVolume = 0;
    public float musicVolume = 0;
    public float soundFxVolume = 0;

    /// <summary>
    /// Blocks the sound-effect preview while values are set by code, and throttles it during slider
    /// drags.
    /// </summary>
    bool wait;

    void Start()
    {
        // wait is true during loading, so a slider change event fired by setting a value below
        // plays no preview.
        wait = true;
        if (PlayerPrefs.HasKey("MasterSound"))
        {
            masterVolume = PlayerPrefs.GetFloat("MasterSound", masterVolume);
             
            soundMixer.SetFloat("master", masterVolume);
            master.value = masterVolume;
        }

        if (PlayerPrefs.HasKey("musicSound"))
        {
            musicVolume = PlayerPrefs.GetFloat("musicSound", musicVolume);
            soundMixer.SetFloat("music", musicVolume);
            music.value = musicVolume;
        }

        if (PlayerPrefs.HasKey("soundFxsound"))
        {
            soundFxVolume = PlayerPrefs.GetFloat("soundFxsound", soundFxVolume);
            soundMixer.SetFloat("soundFx", soundFxVolume);
            soundFx.value = soundFxVolume;
        }
        wait = false;
    }
    /// <summary>
    /// Sets all three sliders to 0 and applies each one through its change handler, so the mixer
    /// and PlayerPrefs receive the zeros too.
    /// </summary>
    public void ResetLevels()
    {
        wait = true;
        master.value = 0;
        OnMasterChange();

        music.value = 0;
        OnMusicChange();

        soundFx.value = 0;
        OnSounfxChange();
        wait = false;
    }
    public void OnMasterChange()
    {
        masterVolume = master.value;
        soundMixer.SetFloat("master", masterVolume);

        PlayerPrefs.SetFloat("MasterSound", masterVolume);
    }

    public void OnMusicChange()
    {
        musicVolume = music.value;
        soundMixer.SetFloat("music", musicVolume);

        PlayerPrefs.SetFloat("musicSound", musicVolume);
    }

    public void OnSounfxChange()
    {
        soundFxVolume = soundFx.value;
        soundMixer.SetFloat("soundFx", soundFxVolume);

        PlayerPrefs.SetFloat("soundFxsound", soundFxVolume);

        // The preview plays only when wait is false. wait then stays true for one second through
        // playOnce, so dragging the slider plays at most one preview per second.
        if (!wait)
        {
            SoundFx.PlaySoundFx(global::SoundFx.SoundName.Magic);
            StartCoroutine(playOnce());
            wait = true;
        }
    }

    IEnumerator playOnce()
    {
        yield return new WaitForSeconds(1f);
        wait = false;
    }

}
