using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using server;
using UnityEngine.Networking;

public class AudioManager : SingletonMonoBehaviour<AudioManager> {
    //audioSource SFX
    AudioSource sfxSource;
    //audioSource BGM
    public AudioSource bgmSource;

    /// <summary>
    /// First time BGM audioSource gameObject is enabled
    /// </summary>
    bool isFirstTime = false;
    /// <summary>
    /// Means the audiosource is fading out
    /// </summary>
    bool isInFadingProgress = false;

    /// <summary>
    /// How much double audio source will fade per waitForSeconds 
    /// </summary>
    const float fadeModifier = 0.1f;
    /// <summary>
    /// Called when fade is finished
    /// </summary>
    Action onFadeFinish;
    /// <summary>
    /// List of all background music audio clip
    /// </summary>
    public AudioClip[] bgmAudioClip;

    /// <summary>
    /// Max volume of BGM
    /// </summary>
    const float maxBgmVol = 0.7f;

    /// <summary>
    /// Because sfx suddently become mute if we dont replay sfx for a while, this is the Count
    /// </summary>
    int sfxCounterWorkaround = 0;
    /// <summary>
    /// Max variable to call sfx, if more than that put setActive false and true 
    /// </summary>
    const int maxSfxCounterWorkaround = 30;

    /// <summary>
    /// Path to get sfx menu from resource folder
    /// </summary>
    const string sfxMenuPath = "Audio/SFXMenu/";
    /// <summary>
    /// Path to get sfx skill from resource folder
    /// </summary>
    const string sfxSkillPath = "Audio/SFXSkill/";
    /// <summary>
    /// Path to get sfx hit from resource folder
    /// </summary>
    const string sfxHitPath = "Audio/Hit/";

    float bgmCurrVolume;
    float sfxCurrVolume;
    
    Dictionary<SFX, AudioClip> loadedSfx = new Dictionary<SFX,AudioClip>();
    Dictionary<SFX, AudioClip> loadedHit = new Dictionary<SFX,AudioClip>();
    Dictionary<string, AudioClip> loadedSkillSfx = new Dictionary<string,AudioClip>();
    Dictionary<BGM, AudioClip> loadedBgm = new Dictionary<BGM, AudioClip>();
    Dictionary<SFX, float> SFXVolume = new Dictionary<SFX, float>{
        { SFX.back_button, 1f },
        { SFX.button, 1f },
        { SFX.buy_coin, 1f },
        { SFX.enemy_strike, 1f },
        { SFX.gameplay, 1f },
        { SFX.hero_strike, 1f },
        { SFX.lose_gyro, 1f },
        { SFX.menu, 1f },
        { SFX.menu_button, 1f },
        { SFX.negative_button, 1f },
        { SFX.play_button, 1f },
        { SFX.upgrade, 1f },
        { SFX.upgrade_gyro, 1f },
        { SFX.win_gyro, 1f },
        { SFX.hit_1, 1f },
        { SFX.hit_2, 1f },
        { SFX.hit_3, 1f },
        { SFX.evolve_gyro, 1f },
        { SFX.convert_gyro, 1f },
    };

    //Add More if we need more volume specific sfx

   
    /// <summary>
    /// Init sourceAudio gameobject and set vol
    /// </summary>
    /// <param name="isSFXEnabled">Checked if it was disabled</param>
    /// <param name="isBGMEnabled">Checked if it was disabled</param>
    public void Init(bool isSFXEnabled, bool isBGMEnabled){
        DontDestroyOnLoad (this);
        if (sfxSource == null){
            sfxSource = gameObject.AddComponent<AudioSource>();
        }
        if (bgmSource == null){
            bgmSource = gameObject.AddComponent<AudioSource>();
            bgmSource.loop = true;
        }

        ChangeBGMVolume(PlayerPrefs.GetFloat("bgmSaved", maxBgmVol));
        ChangeSFXVolume(PlayerPrefs.GetFloat("sfxSaved", 0.9f));
        sfxSource.mute = !isSFXEnabled;
        bgmSource.mute = !isBGMEnabled;
        isFirstTime = true;
    }

    /// <summary>
    /// Change Music volume
    /// </summary>
    /// <param name="val">Volume value ex 0.5f</param>
    public void ChangeBGMVolume(float val){
        bgmCurrVolume = val;
        bgmSource.volume = val;
        SLogger.D ("BGMVol : " + val);
    }

    /// <summary>
    /// Change SFX volume, ingat ini beda dengan BGM ya
    /// </summary>
    /// <param name="val">Volume value ex 0.5f </param>
    public void ChangeSFXVolume(float val){
        sfxCurrVolume = val;
        sfxSource.volume = val;
        SLogger.D ("SFXVol : " + val);
    }

    public void SetBGMBattle(UiPveStageSelection.SelectRank rank){
        if (rank == UiPveStageSelection.SelectRank.kilo) {
            ChangeBGMClip(BGM.BGMKilo);
        } else if (rank == UiPveStageSelection.SelectRank.mega) {
            ChangeBGMClip(BGM.BGMMega);
        } else if (rank == UiPveStageSelection.SelectRank.giga) {
            ChangeBGMClip(BGM.BGMGigaLoop);
        }
    }

    /// <summary>
    /// Fade out and in the new BGM so it won't choking, maybe.
    /// </summary>
    /// <param name="bgmSound">New BGM SoundType.</param>
    public void ChangeBGMClip(BGM bgmSound){
        if (isInFadingProgress) {
            PrepareToFade(bgmSound);
        } else {
            StartCoroutine(FadeOutIn(bgmSource, bgmSound));
        }

        if (isFirstTime) {
            isFirstTime = false;
            bgmSource.clip = GetBGMClip(bgmSound);
            bgmSource.Play();
        }
    }

    public void PauseBGM()
    {
        bgmSource.Pause();
    }
    public void ResumeBGM()
    {
        bgmSource.UnPause();
    }

    void PrepareToFade(BGM bgm){
        //run the fade again once the current one is done
        onFadeFinish = delegate {        
            StartCoroutine(FadeOutIn(bgmSource, bgm));
        };
    }

    IEnumerator FadeOutIn(AudioSource audioSourceParam, BGM bgmSoundParam){
        if (isFirstTime) {
            yield return null;
        } else {
            isInFadingProgress = true; 

            while (audioSourceParam.volume > 0f) {
                audioSourceParam.volume -= fadeModifier;
                yield return new WaitForSeconds(fadeModifier);
            }

            audioSourceParam.volume = 0f;

            //this clip change while volume off
            bgmSource.clip = GetBGMClip(bgmSoundParam);
            audioSourceParam.volume = 0f;

            if (!audioSourceParam.isPlaying)
                audioSourceParam.Play();

            float currVolume = 0;
            if (audioSourceParam == sfxSource) {
                currVolume = sfxCurrVolume;
			}
			else if (audioSourceParam == bgmSource) {
                currVolume = bgmCurrVolume;
            }

            while (audioSourceParam.volume < currVolume) {
                audioSourceParam.volume += fadeModifier;
                yield return new WaitForSeconds(fadeModifier);
            }

            audioSourceParam.volume = currVolume;
            isInFadingProgress = false;
            if (onFadeFinish != null) {
                onFadeFinish();
                onFadeFinish = null;
            }
        }
    }

    public void PlaySFX(SFX sfx)
    {
        if (sfx == SFX.convert_gyro || sfx == SFX.evolve_gyro) {
            this.ChangeBGMClip (BGM.None);
        }
        AudioClip audio = GetSFXClip (sfx);
        if (audio != null) {
            if(sfxCounterWorkaround > maxSfxCounterWorkaround){
                sfxCounterWorkaround = 0;
                sfxSource.enabled = false;
                sfxSource.enabled = true;
                sfxSource.PlayOneShot (audio,SFXVolume[sfx]);
            }else{
                sfxSource.PlayOneShot (audio,SFXVolume[sfx]);
                sfxCounterWorkaround++;
            }
        }

    }

    public void PlayHit(SFX sfx)
    {
        AudioClip audio = GetHitClip (sfx);
        if (audio != null) {
            if(sfxCounterWorkaround > maxSfxCounterWorkaround){
                sfxCounterWorkaround = 0;
                sfxSource.enabled = false;
                sfxSource.enabled = true;
                sfxSource.PlayOneShot (audio,SFXVolume[sfx]);
            }else{
                sfxSource.PlayOneShot (audio,SFXVolume[sfx]);
                sfxCounterWorkaround++;
            }
        }
    }

    AudioClip GetBGMClip(BGM bgmSound){
        AudioClip myClip = null;
        if (!loadedBgm.TryGetValue (bgmSound, out myClip)) {
            for (int i = 0; i < bgmAudioClip.Length; i++) {
                if (bgmAudioClip [i].name == bgmSound.ToString ()) {
                    myClip = bgmAudioClip [i];
                    break;
                }
            }
            loadedBgm.Add (bgmSound, myClip);
        }
        return myClip;
    }

    AudioClip GetSFXClip(SFX sfx)
    {
        AudioClip audio = null;

        if(!loadedSfx.TryGetValue(sfx, out audio))
        {
            audio = Resources.Load(sfxMenuPath + sfx) as AudioClip;

            loadedSfx.Add(sfx, audio);
        }

        return audio;
    }

    AudioClip GetHitClip(SFX sfx)
    {
        AudioClip audio = null;

        if(!loadedHit.TryGetValue(sfx, out audio))
        {
            audio = Resources.Load(sfxHitPath + sfx) as AudioClip;

            loadedHit.Add(sfx, audio);
        }

        return audio;
    }

    //-----------------Externals---------------------

    /// <summary>
    /// Is SFX currently enabled?
    /// </summary>
    /// <returns> True or false should be self explanatory. </returns>
    public bool SFXEnabled
    {
        get { return !sfxSource.mute; }
        set { sfxSource.mute = !value; }
    }

    /// <summary>
    /// Is BGM currently enabled?
    /// </summary>
    /// <returns> True or false should be self explanatory. </returns>
    public bool BGMEnabled
    {
        get { return !bgmSource.mute; }
        set { bgmSource.mute = !value; }
    }

    public IEnumerator _LoadSkillSfx(string[] vfxIDs){
        ResourceRequest rr = null;

        for (int i = 0; i < vfxIDs.Length; i++) {
            if (loadedSkillSfx.ContainsKey (vfxIDs [i])) {
                continue;
            }
            rr = Resources.LoadAsync (sfxSkillPath + X_Client.Instance.DatabaseManager.vfxs.GetSfxByID (vfxIDs [i]));
            while (!rr.isDone) {
                yield return new WaitForFixedUpdate ();
            }
            AudioClip skillSfx = rr.asset as AudioClip;
            loadedSkillSfx.Add (vfxIDs[i], skillSfx);
        }
    }
    public AudioClip GetSkillSFXClip(string vfxID){
        AudioClip v = null;
        if (loadedSkillSfx.ContainsKey (vfxID)) {
            v = loadedSkillSfx [vfxID];
        }
        return v;
    }
    public void PlaySkillSFX(string vfxID){
        AudioClip clip = GetSkillSFXClip (vfxID);
        if (clip != null) {
            if(sfxCounterWorkaround > maxSfxCounterWorkaround){
                sfxCounterWorkaround = 0;
                sfxSource.enabled = false;
                sfxSource.enabled = true;
                sfxSource.PlayOneShot (clip);
            }else{
                sfxSource.PlayOneShot (clip);
                sfxCounterWorkaround++;
            }
        }
    }
}
