/*
 * Acts as the scene-wide audio controller. Awake publishes the component through the static
 * instance, fills a name-to-clip dictionary from UIResourceManager, finds the music and sound
 * AudioSource children and sets their volumes from the archived on/off flags. Music and effects
 * are then looked up in that dictionary by enum or string name. Update clears the last-played
 * effect every half second, so repeated requests for one effect are collapsed. Speaker-routing
 * events mute both sources and unmute them two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    private AudioSource musicAudioSource;
    private AudioSource soundAudioSource;
    /// <summary>
    /// Keyed by AudioClip.name. Lookups use enum member names, so each MusicType and SoundType name
    /// used must match a loaded clip or the lookup throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, AudioClip> allAudioClip = new Dictionary<string, AudioClip>();
    public List<AudioClip> clipList;
    private const float m_maxVolume = 0.5f;
    /// <summary>
    /// Guards LoadAllAudioClip so clips are added only once; a second pass would throw on the
    /// duplicate keys.
    /// </summary>
    private bool isLoad = true;

    private float currentACTime = 0;
    private AudioClip currnetAC;
    public float targetMusicVolume = 0.1f;
    public bool isMusicMute = false;
    public bool isSoundMute = false;
    public void MusicVolume()
    {
        // A stored flag of 0 means off and gives volume 0; any other value gives the fixed 0.5
        // maximum.
        float targetVolume =
            (ArchiveData.GetInstance().GetMusicTypeIsOn("MuSicTypeIsOn") == 0) ? 0 : m_maxVolume;
        musicAudioSource.volume = targetVolume;
    }
    public void SoundVolume()
    {
        float targetVolume =
            (ArchiveData.GetInstance().GetMusicTypeIsOn("SoundTypeIsOn") == 0) ? 0 : m_maxVolume;
        soundAudioSource.volume = targetVolume;
    }

    void Awake()
    {
        instance = this;
        // Clips are loaded before the sources are found, and the sources must exist before
        // MusicVolume and SoundVolume write their volumes.
        LoadAllAudioClip();
        musicAudioSource = transform.Find("AudioSource_Music").GetComponent<AudioSource>();
        soundAudioSource = transform.Find("AudioSource_Sound").GetComponent<AudioSource>();
        MusicVolume();
        SoundVolume();

        iPhoneSpeaker.Instance.OnBeforeForceToSpeaker += () =>
        {
            AudioManager.instance.RefusedVolume();
        };
        //系统播放完声音之后我们得修改当前声音
        iPhoneSpeaker.Instance.OnAfterForceToSpeaker += () =>
        {

            // Invoke calls the method by name after 2 seconds, so renaming ResumeVolume would stop
            // the unmute from running.
            AudioManager.instance.Invoke("ResumeVolume", 2);
        };
        // Throws KeyNotFoundException from Awake if no clip named Gaming_Desert was loaded.
        Debug.Log(GetMusinAudioClip(MusicType.Gaming_Desert).name);
    }

    void LoadAllAudioClip()
    {
        if (isLoad)
        {
            clipList = UIResourceManager.GetInstance().GetAllAudioClip();
            foreach (AudioClip item in clipList)
            {
                // Dictionary.Add throws if two loaded clips share a name.
                allAudioClip.Add(item.name, item);
            }
            isLoad = false;
        }
    }

    public void PauseBackgroundMusic()
    {
        musicAudioSource.Pause();
    }

    AudioClip GetMusinAudioClip(MusicType musicType)
    {
        return allAudioClip[musicType.ToString()];
    }

    AudioClip GetSoundAudioClip(SoundType soundType)
    {
        return allAudioClip[soundType.ToString()];
    }
    AudioClip GetSoundAudioClip(string soundType)
    {
        return allAudioClip[soundType];
    }

    /// <summary>
    /// Returns early when the requested clip is already playing, so repeated calls do not restart
    /// the track.
    /// </summary>
    public void PlayBackGroundMusic(MusicType musicType, bool loop = true)
    {
        //
        if (musicAudioSource.clip == GetMusinAudioClip(musicType) && musicAudioSource.isPlaying)
        {
            return;
        }

        musicAudioSource.clip = GetMusinAudioClip(musicType);
        musicAudioSource.Play();
        musicAudioSource.loop = loop;
    }

    public void StopPlayGameingMusic()
    {
        musicAudioSource.Stop();
        musicAudioSource.loop = false;
    }

    public void PlayEffect(SoundType soundType)
    {
        // The clip lookup runs before the volume check, so an unknown name throws even while
        // effects are off.
        AudioClip soundClip = GetSoundAudioClip(soundType);

        // Volume 0 means effects are switched off in the archive. The mute flag set by
        // RefusedVolume is a separate property and does not stop this call.
        if (soundAudioSource.volume == 0)
        {
            return;
        }
        // A second request for the same clip name is dropped until Update clears currnetAC. The
        // reset happens at fixed half-second ticks, not per play: a clip played 0.45 s into a
        // window can play again 0.05 s later.
        if (currnetAC != null && soundClip != null && currnetAC.name.Equals(soundClip.name))
        {
            return;
        }
        soundAudioSource.PlayOneShot(soundClip, soundAudioSource.volume);
        currnetAC = soundClip;
    }
    public void PlayEffect(string soundType)
    {
        AudioClip soundClip = GetSoundAudioClip(soundType);

        if (soundAudioSource.volume == 0)
        {
            return;
        }
        if (currnetAC != null && soundClip != null && currnetAC.name.Equals(soundClip.name))
        {
            return;
        }
        soundAudioSource.PlayOneShot(soundClip, soundAudioSource.volume);
        currnetAC = soundClip;
    }

    public void PlayGameSoundAudio(PropType type, int playerId, bool openBox = false)
    {
        // banana, Bomb and Cobweb share one choice: openBox picks the box-opening effect,
        // otherwise the prop-use effect. Prop types with no case play nothing.
        switch (type)
        {
            case PropType.banana:
            case PropType.Bomb:
            case PropType.Cobweb:
                if (!openBox)
                {
                    instance.PlayEffect(SoundType.Sound_OutProp);
                }
                else
                {
                    instance.PlayEffect(SoundType.Sound_OpenBox);
                }
                break;
            case PropType.LifeforcePotion:
                instance.PlayEffect(SoundType.Sound_EatHp);
                break;
            case PropType.PoisonPotion:
                instance.PlayEffect(SoundType.Sound_HighlyToxic);
                break;
            case PropType.EnergyPotion:
                instance.PlayEffect(SoundType.Sound_EatEnergy);
                break;
            case PropType.SlowPotion:
                instance.PlayEffect(SoundType.Sound_SlowReagent);
                break;
            case PropType.SpeedUp:
                instance.PlayEffect(SoundType.Sound_SpeedUpBall);
                break;
        }
    }

    public void SetMusicAndSoundVolume()
    {
        // Only records the archived flags; source volumes change only through MusicVolume and
        // SoundVolume.
        isMusicMute = (ArchiveData.GetInstance().GetMusicTypeIsOn("MuSicTypeIsOn") == 0);
        isSoundMute = (ArchiveData.GetInstance().GetMusicTypeIsOn("SoundTypeIsOn") == 0);
    }

    public void ReduceVolume()
    {
        musicAudioSource.mute = true;
        soundAudioSource.mute = true;
    }
    public void RefusedVolume()
    {
        musicAudioSource.mute = true;
        soundAudioSource.mute = true;
    }
    public void ResumeVolume()
    {
        musicAudioSource.mute = false;
        soundAudioSource.mute = false;
    }
    void Update()
    {
        currentACTime += Time.deltaTime;
        // Accumulates frame time and clears currnetAC once 0.5 s has passed, which opens the next
        // dedup window for PlayEffect.
        if (currentACTime >= 0.5)
        {
            currnetAC = null;
            currentACTime = 0;
        }
    }
}
