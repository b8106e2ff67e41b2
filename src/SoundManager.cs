/*
 * Plays effects on one AudioSource and music on another, looking up clips by SoundEnum in lists
 * filled in the inspector. It also keeps a mute setting for each source in PlayerPrefs, with menu
 * button sprites to match. Awake stores the instance in the static Manager and applies the saved
 * mute state. A music switch fades out, swaps the clip, then fades back in through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loop and Volume are applied only on the environment path. Background clips use MusicVolume
/// through the fade instead.
/// </summary>
[System.Serializable]
public class SoundClass
{
    public SoundEnum Name;
    public AudioClip Sound;
    public bool Loop;
    public float Volume = 1;
}
public class SoundManager : MonoBehaviour
{
    public static SoundManager Manager;
    public Sprite MuteMusicSprite, MuteSoundSprite, MusicSprite, SoundSprite;

    public Image MusicBtnMenu;
    public string MusicName,MusicalName;
    public Image SoundBtnMenu;

    public AudioSource EnvSound;
    public List<SoundClass> EnvironmentSounds = new List<SoundClass>();

    public AudioSource BackSound;
    public List<SoundClass> BackgroundSounds = new List<SoundClass>();
    /// <summary>
    /// Built once in Awake from TimerSmoothVolume, so changing TimerSmoothVolume later does not
    /// change the fade step delay.
    /// </summary>
    WaitForSeconds Timer;
    public float MusicVolume;
    public float TimerSmoothVolume = 0.1f;
    public bool SoundCurrentMuteState, MusicCurrentMuteState;

    void Awake()
    {
        Manager = this;
        LoadSoundSettings(PrefsEnum.Sound);
        LoadSoundSettings(PrefsEnum.Music);
        Timer = new WaitForSeconds(TimerSmoothVolume);
    }
    /// <summary>
    /// The first entry with a matching name wins. If no entry matches, the environment source
    /// replays whatever clip it last held, and on the background path no fade starts.
    /// </summary>
    public void PlaySound(SoundEnum name, bool envSound = true)
    {
        List<SoundClass> sounds;
        AudioSource source;
        if (envSound)
        {
            sounds = EnvironmentSounds;
            source = EnvSound;
            foreach (var _sound in sounds)
            {

                if (_sound.Name == name)
                {
                    source.clip = _sound.Sound;
                    source.loop = _sound.Loop;
                    source.volume = _sound.Volume;

                    break;
                }
            }
            source.Play();

        }
        else
        {
            sounds = BackgroundSounds;
            source = BackSound;
            foreach (var _sound in sounds)
            {
                if (_sound.Name == name)
                {
                    StartCoroutine(VolumeSmoothChange(source, _sound.Sound));
                    break;
                }
            }
        }

    }
    /// <summary>
    /// Changes volume by 0.1 per Timer wait. With MusicVolume 0.5 it steps down until the value
    /// drops below zero, about -0.1, then switches the clip. It then steps up until the value
    /// passes 0.5, ending near 0.6.
    /// </summary>
    IEnumerator VolumeSmoothChange(AudioSource MusicSource, AudioClip NewMusic)
    {
        float volumefix = MusicVolume;
        while (volumefix >= 0)
        {
            volumefix -= 0.1f;
            MusicSource.volume = volumefix;
            yield return Timer;
        }
        yield return Timer;
        MusicSource.clip = NewMusic;
        MusicSource.Play();
        while (volumefix <= MusicVolume)
        {
            volumefix += 0.1f;
            MusicSource.volume = volumefix;
            yield return Timer;
        }
    }
    /// <summary>
    /// Stores 1 for unmuted and 0 for muted, which is the convention LoadSoundSettings reads. The
    /// button sprite is changed along with the source's mute flag.
    /// </summary>
    public void SetMute(PrefsEnum soundType, bool mute = true)
    {
        Image TbtnImage;
        Sprite DefaultSprite;
        int value = 0;
        if (soundType == PrefsEnum.Music)
        {
            BackSound.mute = mute;
            TbtnImage = MusicBtnMenu;
            DefaultSprite = MusicSprite;
            MusicCurrentMuteState = mute;


        }
        else
        {
            EnvSound.mute = mute;
            TbtnImage = SoundBtnMenu;
            DefaultSprite = SoundSprite;
            SoundCurrentMuteState = mute;


        }
        if (mute)
        {
            if (soundType == PrefsEnum.Music)
            {
                TbtnImage.sprite = MuteMusicSprite;
            }
            else
            {
                TbtnImage.sprite = MuteSoundSprite;
            }
        }
        else
        {
            TbtnImage.sprite = DefaultSprite;
            value = 1;
        }
        PlayerPrefsEnum.SetInt(soundType, value);
    }
    /// <summary>
    /// A missing key is written as 1, meaning unmuted. Any other stored value calls SetMute, which
    /// writes the key back as 0.
    /// </summary>
    void LoadSoundSettings(PrefsEnum soundType)
    {
        int _value = 1;
        if (PlayerPrefsEnum.HasKey(soundType))
        {
            _value = PlayerPrefsEnum.GetInt(soundType);
        }
        else
        {
            PlayerPrefsEnum.SetInt(soundType, 1);
        }
        if (_value != 1)
        {
            SetMute(soundType, true);
        }
    }
}
