/*
 * Defines each sound effect as a static instance that knows its file name under Sounds/SE/ in
 * Resources and plays through an AudioSource made by SoundMgr. Every constructor call adds the
 * instance to a shared list, and LoadSounds walks that list to load all clips ahead of use. A clip
 * is loaded when first needed and a source is created on first play. Both are then kept on the
 * instance, so each effect has one source and replaying it restarts that source. Stop and
 * IsPlaying create nothing and only act once the effect has been played.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 効果音の定義
/// 音源は Resources の Sounds/SE/ にある
/// </summary>
public class SeDefine
{
    /// <summary>
    /// Prefix joined to each file name for Resources.Load; for example "warp" is loaded from
    /// Sounds/SE/warp.
    /// </summary>
    private const string SE_DIR = "Sounds/SE/";

    /// <summary>
    /// 定義済みの効果音すべて
    /// </summary>
    private static List<SeDefine> _all = new List<SeDefine>();

    /// <summary>
    /// Static initializers run in the order they appear, so _all, declared above, already exists
    /// when these constructors add themselves to it; moving these fields above _all would leave it
    /// null during construction.
    /// </summary>
    public static readonly SeDefine BATTLE_RESULT_RANK  = new SeDefine("battle_result_rank");
    public static readonly SeDefine BATTLE_RESULT_SCORE = new SeDefine("battle_result_score");
    public static readonly SeDefine BELT_CONVEYOR       = new SeDefine("belt_conveyor");
    public static readonly SeDefine BLOW_OFF            = new SeDefine("blow_off");
    public static readonly SeDefine BOMB_CHARGE         = new SeDefine("bomb_charge");
    public static readonly SeDefine BOMB_FIRE           = new SeDefine("bomb_fire");
    public static readonly SeDefine BONUS_ALICE         = new SeDefine("bonus_alice");
    public static readonly SeDefine BOSS_WARNING        = new SeDefine("boss_warning");
    public static readonly SeDefine BUTTON_CANCEL       = new SeDefine("button_cancel");
    public static readonly SeDefine BUTTON_FAILED       = new SeDefine("button_failed");
    public static readonly SeDefine BUTTON_OK           = new SeDefine("button_ok");
    public static readonly SeDefine BUTTON_POWERUP      = new SeDefine("button_powerup");
    public static readonly SeDefine BUTTON_PURCHASE     = new SeDefine("button_purchase");
    public static readonly SeDefine BUTTON_SELECT       = new SeDefine("button_select");
    public static readonly SeDefine BUTTON_TITLE        = new SeDefine("button_title");
    public static readonly SeDefine CHANGE_DIR          = new SeDefine("change_dir");
    public static readonly SeDefine CREATE_BOMB         = new SeDefine("create_bomb");
    public static readonly SeDefine CREATE_ENERGY       = new SeDefine("create_energy");
    public static readonly SeDefine DAMAGE_FIX          = new SeDefine("damage_fix");
    public static readonly SeDefine ENEMY_MOVE          = new SeDefine("enemy_move");
    public static readonly SeDefine ENEMY_MOVE_ST       = new SeDefine("enemy_move_st");
    public static readonly SeDefine EVAPORATION         = new SeDefine("evaporation");
    public static readonly SeDefine EXPLODE3            = new SeDefine("explode3");
    public static readonly SeDefine EXPLODE4            = new SeDefine("explode4");
    public static readonly SeDefine EXPLODE_FLOOR       = new SeDefine("explode_floor");
    public static readonly SeDefine GACHA_OPEN_N        = new SeDefine("gacha_open_n");
    public static readonly SeDefine GACHA_OPEN_R        = new SeDefine("gacha_open_r");
    public static readonly SeDefine GACHA_OPEN_SR       = new SeDefine("gacha_open_sr");
    public static readonly SeDefine GACHA_OPEN_WR       = new SeDefine("gacha_open_wr");
    public static readonly SeDefine GACHA_START         = new SeDefine("gacha_start");
    public static readonly SeDefine GARAGE              = new SeDefine("garage");
    public static readonly SeDefine GET_FIELD_ITEM      = new SeDefine("get_field_item");
    public static readonly SeDefine GLASS_BREAK         = new SeDefine("glass_break");
    public static readonly SeDefine KINOKO              = new SeDefine("kinoko");
    public static readonly SeDefine MISSILE_HIT         = new SeDefine("missile_hit");
    public static readonly SeDefine MISSILE_MOVE        = new SeDefine("missile_move");
    public static readonly SeDefine MISSION_START       = new SeDefine("mission_start");
    public static readonly SeDefine NEW_STAGE           = new SeDefine("new_stage");
    public static readonly SeDefine OBJECT_BREAK        = new SeDefine("object_break");
    public static readonly SeDefine OBJECT_RANDOM       = new SeDefine("object_random");
    public static readonly SeDefine OBJECT_SHOT         = new SeDefine("object_shot");
    public static readonly SeDefine RARE_ITEM           = new SeDefine("rare_item");
    public static readonly SeDefine REFLECTION          = new SeDefine("reflection");
    public static readonly SeDefine REFLECTOR_CANCEL    = new SeDefine("reflector_cancel");
    public static readonly SeDefine REFLECTOR_SET       = new SeDefine("reflector_set");
    public static readonly SeDefine REFLECTOR_SLIDE     = new SeDefine("reflector_slide");
    public static readonly SeDefine REFLECTOR_SWITCH    = new SeDefine("reflector_switch");
    public static readonly SeDefine REMOVE_MINE         = new SeDefine("remove_mine");
    public static readonly SeDefine STAGE_RANK_UP       = new SeDefine("stage_rank_up");
    public static readonly SeDefine TALK_ALERT          = new SeDefine("talk_alert");
    public static readonly SeDefine TALK_CALL_BELL      = new SeDefine("talk_call_bell");
    public static readonly SeDefine TALK_CALL_OPEN      = new SeDefine("talk_call_open");
    public static readonly SeDefine TALK_HARISEN        = new SeDefine("talk_harisen");
    public static readonly SeDefine TALK_NEXT           = new SeDefine("talk_next");
    public static readonly SeDefine TALK_PROGRESS       = new SeDefine("talk_progress");
    public static readonly SeDefine THUNDER_FLOOR       = new SeDefine("thunder_floor");
    public static readonly SeDefine WARP                = new SeDefine("warp");

    /// <summary>
    /// エネルギー獲得（コンボ数ごとに音が上がる）
    /// </summary>
    public static readonly SeDefine[] ADD_ENERGY = CreateArray("add_energy_", 40);

    private string _fileName;
    /// <summary>
    /// Cached clip; stays null until GetClip finds the asset.
    /// </summary>
    private AudioClip _clip;
    /// <summary>
    /// The one AudioSource for this effect, made on first Play or PlayLoop and reused afterwards.
    /// </summary>
    private AudioSource _source;

    /// <summary>
    /// Private, so _all holds only the instances built in this class, each added as it is
    /// constructed.
    /// </summary>
    private SeDefine(string fileName)
    {
        _fileName = fileName;
        _all.Add(this);
    }

    /// <summary>
    /// Builds num instances whose names end in a two-digit index: base "add_energy_" with num 40
    /// yields add_energy_00 through add_energy_39, each registered in _all like the single fields.
    /// </summary>
    private static SeDefine[] CreateArray(string fileNameBase, int num)
    {
        SeDefine[] array = new SeDefine[num];
        for (int i = 0; i < num; i++)
        {
            // The "00" format pads to two digits, so 5 becomes "05"; 100 or more would print three
            // digits.
            array[i] = new SeDefine(fileNameBase + i.ToString("00"));
        }
        return array;
    }

    /// <summary>
    /// 全効果音の読み込み
    /// </summary>
    public static void LoadSounds()
    {
        // Only loads clips; AudioSources are still made on first play.
        foreach (SeDefine se in _all)
        {
            se.GetClip();
        }
    }

    private AudioClip GetClip()
    {
        // If the asset is not found, Resources.Load returns null, _clip stays null and the next
        // call tries to load it again.
        if (_clip == null)
        {
            _clip = Resources.Load<AudioClip>(SE_DIR + _fileName);
        }
        return _clip;
    }

    private AudioSource GetSource()
    {
        if (_source == null)
        {
            // The source is added to the SoundMgr object, which SoundMgr creates on first access
            // and keeps across scenes, and starts at the current SE volume.
            _source = SoundMgr.Instance.CreateSeSource(GetClip());
        }
        return _source;
    }

    /// <summary>
    /// 再生
    /// </summary>
    public void Play()
    {
        AudioSource source = GetSource();
        // Set on every call because the source is shared with PlayLoop, which leaves loop on.
        source.loop = false;
        // Calling Play on a source that is already playing restarts it, so quick repeats of one
        // effect cut each other off instead of overlapping.
        source.Play();
    }

    /// <summary>
    /// ループ再生（Stop まで鳴り続ける）
    /// </summary>
    public void PlayLoop()
    {
        AudioSource source = GetSource();
        // Stays on until Play sets it false, so the clip repeats until Stop.
        source.loop = true;
        source.Play();
    }

    /// <summary>
    /// 停止
    /// </summary>
    public void Stop()
    {
        // An effect that was never played has no source, so nothing is stopped and none is
        // created.
        if (_source != null)
        {
            _source.Stop();
        }
    }

    /// <summary>
    /// 再生中か
    /// </summary>
    public bool IsPlaying()
    {
        // False for an effect never played, without creating a source.
        return (_source != null) && _source.isPlaying;
    }
}
