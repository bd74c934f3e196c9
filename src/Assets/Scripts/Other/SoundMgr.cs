/*
 * Keeps one looping AudioSource for BGM and one AudioSource per sound effect on a single object
 * that survives scene loads. Volumes start from SoundSettingWindow and are reapplied to the
 * sources when changed. Changing or stopping BGM first fades the track out in Update, then
 * SwitchBgm stops it and starts the queued clip, if any, at full volume.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 音の再生管理
/// BGM用とSE用の AudioSource を持ち、音量設定（ユーザ値に保存されたもの）を反映する
/// シーンをまたいで残る
/// </summary>
public class SoundMgr : MonoBehaviour
{
    private static SoundMgr _instance;

    /// <summary>
    /// インスタンス（無ければ作る）
    /// </summary>
    public static SoundMgr Instance
    {
        get
        {
            // AddComponent runs Awake at once on the new active object, and Awake sets _instance,
            // so the value returned below is already set.
            if (_instance == null)
            {
                GameObject obj = new GameObject("SoundMgr");
                DontDestroyOnLoad(obj);
                obj.AddComponent<SoundMgr>();
            }
            return _instance;
        }
    }

    private float _bgmVolume = 1f;
    private float _seVolume = 1f;

    /// <summary>
    /// BGMの再生元
    /// </summary>
    private AudioSource _bgmSource;

    /// <summary>
    /// SEの再生元
    /// </summary>
    private List<AudioSource> _seSources = new List<AudioSource>();

    /// <summary>
    /// BGMのフェード（1:通常の音量 0:無音）
    /// </summary>
    private float _bgmFade = 1f;
    /// <summary>
    /// Fade lost per second; zero or below means no fade is running and Update does nothing.
    /// </summary>
    private float _bgmFadeSpeed;

    /// <summary>
    /// フェードアウト後に流すBGM（null ならフェードアウト後に止める）
    /// </summary>
    private AudioClip _nextBgm;

    void Awake()
    {
        _instance = this;
        _bgmSource = gameObject.AddComponent<AudioSource>();
        _bgmSource.loop = true;
        _bgmVolume = SoundSettingWindow.GetCurrentBgmVolume();
        _seVolume = SoundSettingWindow.GetCurrentSeVolume();
        _bgmSource.volume = _bgmVolume;
    }

    /// <summary>
    /// BGM音量の設定
    /// </summary>
    public void SetBgmVolume(float rate)
    {
        _bgmVolume = rate;
        // Multiplied by the fade so a change mid-fade keeps the fade level: fade 0.5 with rate 0.8
        // plays at 0.4.
        _bgmSource.volume = _bgmVolume * _bgmFade;
    }

    /// <summary>
    /// SE音量の設定
    /// </summary>
    public void SetSeVolume(float rate)
    {
        _seVolume = rate;
        foreach (AudioSource source in _seSources)
        {
            source.volume = _seVolume;
        }
    }

    /// <summary>
    /// SEの再生元を作る
    /// </summary>
    public AudioSource CreateSeSource(AudioClip clip)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = _seVolume;
        _seSources.Add(source);
        return source;
    }

    /// <summary>
    /// BGMの再生（流れているBGMがあれば fadeTime 秒でフェードアウトしてから切り替える）
    /// </summary>
    public void PlayBgm(AudioClip clip, float fadeTime)
    {
        // Skips only when this clip is playing with no fade-out under way; asking for a clip that
        // is fading out queues it to start again after the fade.
        if (_bgmSource.isPlaying && _bgmSource.clip == clip && _bgmFadeSpeed <= 0f)
        {
            return;
        }
        _nextBgm = clip;
        FadeOutBgm(fadeTime);
    }

    /// <summary>
    /// BGMの停止（fadeTime 秒でフェードアウト）
    /// </summary>
    public void StopBgm(float fadeTime)
    {
        _nextBgm = null;
        FadeOutBgm(fadeTime);
    }

    private void FadeOutBgm(float fadeTime)
    {
        if (!_bgmSource.isPlaying || fadeTime <= 0f)
        {
            _bgmFade = 0f;
            SwitchBgm();
            return;
        }
        // fadeTime 2 gives 0.5 per second, so the fade falls from 1 to 0 over 2 seconds; calling
        // again mid-fade changes the speed but continues from the current level.
        _bgmFadeSpeed = 1f / fadeTime;
    }

    /// <summary>
    /// フェードアウトし終えたBGMを次に切り替える
    /// </summary>
    private void SwitchBgm()
    {
        _bgmFadeSpeed = 0f;
        _bgmSource.Stop();
        // With no queued clip the fade stays at 0; the next start sets it back to 1.
        if (_nextBgm != null)
        {
            _bgmFade = 1f;
            _bgmSource.clip = _nextBgm;
            _bgmSource.volume = _bgmVolume;
            _bgmSource.Play();
            _nextBgm = null;
        }
    }

    void Update()
    {
        if (_bgmFadeSpeed <= 0f)
        {
            return;
        }
        _bgmFade = Mathf.Max(0f, _bgmFade - _bgmFadeSpeed * Time.deltaTime);
        _bgmSource.volume = _bgmVolume * _bgmFade;
        // The fade is clamped at 0 above, so this runs on the frame it runs out.
        if (_bgmFade <= 0f)
        {
            SwitchBgm();
        }
    }
}
