/*
 * Defines each background track as a static instance holding its file name under Sounds/BGM/. Play
 * loads the clip from Resources on first use, keeps it for later calls, and hands it to the sound
 * manager with a fade time. Stop fades out whatever is playing.
 */
using UnityEngine;

/// <summary>
/// BGMの定義
/// 音源は Resources の Sounds/BGM/ にある
/// </summary>
public class BgmDefine
{
    private const string BGM_DIR = "Sounds/BGM/";

    public static readonly BgmDefine BATTLE1           = new BgmDefine("battle1");
    public static readonly BgmDefine BATTLE_RESULT     = new BgmDefine("battle_result");
    public static readonly BgmDefine BOSS_BATTLE       = new BgmDefine("boss_battle");
    public static readonly BgmDefine MAIN_PAGE         = new BgmDefine("main_page");
    public static readonly BgmDefine MISSION_FAILED    = new BgmDefine("mission_failed");
    public static readonly BgmDefine STAGE_CLEAR       = new BgmDefine("stage_clear");
    public static readonly BgmDefine TALK_BATTLE_READY = new BgmDefine("talk_battle_ready");
    public static readonly BgmDefine TALK_EMERGENCY    = new BgmDefine("talk_emergency");
    public static readonly BgmDefine TALK_GAG          = new BgmDefine("talk_gag");
    public static readonly BgmDefine TALK_NORMAL       = new BgmDefine("talk_normal");
    public static readonly BgmDefine TALK_SERIOUS      = new BgmDefine("talk_serious");
    public static readonly BgmDefine TOP_PAGE          = new BgmDefine("top_page");

    private string _fileName;
    private AudioClip _clip;

    /// <summary>
    /// The constructor is private, so the static fields are the only tracks.
    /// </summary>
    private BgmDefine(string fileName)
    {
        _fileName = fileName;
    }

    /// <summary>
    /// 再生（流れているBGMは fadeTime 秒でフェードアウトしてから切り替える）
    /// </summary>
    public void Play(float fadeTime = 0f)
    {
        if (_clip == null)
        {
            // Each track loads once; if Resources.Load finds nothing, the clip stays null and the
            // load is tried again on the next Play.
            _clip = Resources.Load<AudioClip>(BGM_DIR + _fileName);
        }
        SoundMgr.Instance.PlayBgm(_clip, fadeTime);
    }

    /// <summary>
    /// 流れているBGMを fadeTime 秒でフェードアウトして止める
    /// </summary>
    public static void Stop(float fadeTime)
    {
        SoundMgr.Instance.StopBgm(fadeTime);
    }
}
