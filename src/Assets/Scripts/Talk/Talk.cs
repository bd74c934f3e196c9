/*
 * Drives the visual side of story talk scenes: a background image that cross-fades between
 * sprites, lookup and loading of per-stage talk scripts from Resources, creation of the talk
 * window, and a pulsing highlight marker placed over a named scene object. TalkFunc turns a
 * stage's info and timing into a file name, loads that file as filtered lines and hands them to a
 * TalkWindow prefab instance. TalkHighlightTarget resolves a command name to a target object,
 * sprite and scale. TalkHighlight.Display then positions its marker over that target on a canvas,
 * and Update animates the marker's scale while it is active. TalkBgImage needs Awake to cache its
 * two images before Change is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// 背景画像制御クラス
/// </summary>
public class TalkBgImage : MonoBehaviour
{
    //==========================================
    // 列挙型定義
    public enum ChangeEffect
    {
        FADE,
        CROSS_FADE,
    }

    //==========================================
    // 定数定義
    private static float FADE_TIME = 0.5f;

    //==========================================
    // フィールド変数定義
    private Image _current = null;
    /// <summary>
    /// Overlay image on the "Next" child; it fades in over _current and is emptied once the fade
    /// finishes.
    /// </summary>
    private Image _next = null;
    /// <summary>
    /// A fade is running while _fadeTime is below _fadeEndTime; both start at 0, so no fade runs
    /// until Change sets the end time.
    /// </summary>
    private float _fadeTime = 0f;
    private float _fadeEndTime = 0f;

    /// <summary>
    /// The first Change shows its sprite at once, because there is nothing yet to fade from.
    /// </summary>
    private bool _isFirst = true;

    //==========================================
    // メソッド定義
    private void Awake()
    {
        _current = transform.GetComponent<Image>();
        _next = transform.FindChild("Next").GetComponent<Image>();
    }

    private void Update()
    {
        // The inner check runs again after adding deltaTime, so the final frame takes the else
        // branch exactly once, snapping to full opacity. With FADE_TIME 0.5, at 0.25s alpha is 0.5
        // and both images are half visible.
        if(_fadeTime < _fadeEndTime)
        {
            _fadeTime += Time.deltaTime;
            if(_fadeTime < _fadeEndTime)
            {
                float alpha = _fadeTime / _fadeEndTime;
                _next.color = new Color(1f, 1f, 1f, alpha);
                _current.color = new Color(1f, 1f, 1f, 1f - alpha);
            }
            else
            {
                _current.color = Color.white;
                // The finished sprite moves into _current, leaving _next clear and ready for the
                // next Change.
                _current.sprite = _next.sprite;
                _next.sprite = null;
                _next.color = Color.clear;
            }
        }
    }

    public void Change(Sprite sprite)
    {
        if (_isFirst == true)
        {
            _current.sprite = sprite;
            _isFirst = false;
            return;
        }

        // A Change during a fade replaces the incoming sprite and restarts the timer from 0.
        _next.sprite = sprite;
        _next.color = Color.clear;
        _fadeTime = 0f;
        _fadeEndTime = FADE_TIME;
    }

    /// <summary>
    /// 変更のエフェクト中か判定
    /// </summary>
    public bool IsChanging()
    {
        return (_fadeTime < _fadeEndTime);
    }
}
/// <summary>
/// トーク周りのユーティリティメソッドを集めたクラス
/// </summary>
public class TalkFunc
{
    public enum TalkTiming
    {
        BEFORE,
        CLEARED,
        NEXT,
    }

    //==========================================
    // 定数定義
    private static string TALK_FILE_DIR = "TalkData/";

    /// <summary>
    /// ステージに対応するトークファイル名を取得する
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    public static string GetTalkFileName(StageFileInfo fileInfo, TalkTiming timing)
    {
        if(fileInfo == null)
        {
            return null;
        }

        string fileName = fileInfo.stageId;
        if (timing == TalkTiming.BEFORE)
        {
            fileName += "_before";
        }
        // Only BEFORE and NEXT add a suffix; CLEARED uses the bare stageId. For a stageId "abc"
        // the names are "abc_before", "abc" and "abc_next".
        if(timing == TalkTiming.NEXT)
        {
            fileName += "_next";
        }

        return fileName;
    }

    /// <summary>
    /// トークファイルがあるかを判定する
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    public static bool CheckExistTalkFile(StageFileInfo fileInfo, TalkTiming timing)
    {
        string fileName = GetTalkFileName(fileInfo, timing);

        return (Resources.Load<TextAsset>(TALK_FILE_DIR + fileName) != null);
    }

    /// <summary>
    /// いずれかのトークファイルがあるかを判定する
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    public static bool CheckExistTalkFile(StageFileInfo fileInfo)
    {
        // Only the CLEARED and BEFORE files count here; a NEXT file alone does not make this true.
        return CheckExistTalkFile(fileInfo, TalkTiming.CLEARED) || CheckExistTalkFile(fileInfo, TalkTiming.BEFORE);
    }
    
    /// <summary>
    /// バトル用のトークファイルがあるかを判定する
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    public static bool CheckExistBattleTalkFile(StageFileInfo fileInfo)
    {
        string fileName = GetTalkFileName(fileInfo, TalkTiming.BEFORE);
        return IsBattleTalk(fileName);
    }

    /// <summary>
    /// A script counts as a battle talk if any line begins with either the battle-setting marker or
    /// the highlight marker. Tabs have already been stripped, so indented markers still match. A
    /// missing file gives false.
    /// </summary>
    public static bool IsBattleTalk(string talkFile)
    {
        List<string> talkData = LoadTalkData(talkFile);
        if(talkData == null)
        {
            return false;
        }

        foreach(string text in talkData)
        {
            if(text.StartsWith("［バトル設定：") == true)
            {
                return true;
            }
            if(text.StartsWith("［ハイライト：") == true)
            {
                return true;
            }
        }

        return false;
    }

    //==========================================
    // 定数定義
    private static string PREFAB_TALK_WINDOW = "Prefabs/Talk/TalkWindow";
    public static string PREFAB_PROLOGUE_WINDOW = "Prefabs/Talk/PrologueWindow";

    /// <summary>
    /// トーク開始判定、条件を満たしていればトークウインドウ生成
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    public static TalkWindow CheckStartTalk(StageFileInfo fileInfo, TalkTiming timing, bool destroyOnExit, Action callback)
    {
        // fileInfo.stageIndex is read directly, unlike GetTalkFileName, which tolerates a null
        // fileInfo.
        string fileName = GetTalkFileName(fileInfo, timing);

        return CheckStartTalk(fileName, fileInfo.stageIndex, destroyOnExit, callback);
    }

    /// <summary>
    /// テキストファイルを指定してトーク開始判定、条件を満たしていればトークウインドウ生成
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    public static TalkWindow CheckStartTalk(string talkFileName, int stageIndex, bool destroyOnExit, Action callback)
    {
        // When no script exists, the callback runs immediately and null is returned. Callers
        // therefore continue their flow whether or not a talk is shown.
        List<string> talkData = LoadTalkData(talkFileName);
        if(talkData == null)
        {
            if(callback != null)
            {
                callback();
            }
            return null;
        }

        GameObject prefab = Resources.Load<GameObject>(PREFAB_TALK_WINDOW);
        GameObject obj = GameObject.Instantiate(prefab);
        TalkWindow window = obj.GetComponent<TalkWindow>();
        // In the other case, the callback is passed to the window instead of being called here.
        window.InitTalkData(talkFileName, stageIndex, talkData, destroyOnExit, callback);

        Debug.Log("TalkStart:" + talkFileName);
        return window;
    }

    /// <summary>
    /// トークデータロード
    /// </summary>
    /// <param name="fileInfo"></param>
    /// <returns></returns>
    public static List<string> LoadTalkData(string talkFileName)
    {
        if (talkFileName == null)
        {
            return null;
        }

        TextAsset talkText = Resources.Load<TextAsset>(TALK_FILE_DIR + talkFileName);
        if (talkText != null)
        {
            List<string> talkData = new List<string>();

            // The split accepts both LF and CRLF line endings. Blank lines are kept as empty
            // entries.
            string[] lines = System.Text.RegularExpressions.Regex.Split(talkText.text, "\r?\n");
            foreach (string text in lines)
            {
                // Every tab in the line is removed, not just leading ones. A comment line is
                // therefore recognised even when it is indented with tabs.
                string t = text.Replace("\t", string.Empty);
                if (t.StartsWith("//"))
                {
                    continue;
                }
                talkData.Add(t);
            }

            return talkData;
        }

        return null;
    }
}
/// <summary>
/// トーク時のハイライト制御
/// </summary>
public class TalkHighlight : MonoBehaviour
{
    //==========================================
    // 定数定義
    const float LOOP_TIME = 1f;
    const float SCALE_SPAN = 0.05f;
    
    //==========================================
    // フィールド変数定義
    private float _time = 0f;
    private Image _image = null;

    /// <summary>
    /// The scale the object had before its first Display. Each pulse multiplies this value, so
    /// earlier pulses never compound.
    /// </summary>
    private Vector3 _baseScale = new Vector3();
    private float _spriteScale = 1f;

    //==========================================
    // メソッド定義
    public void Display(Canvas canvas, TalkHighlightTarget.HighlightInfo info)
    {
        Camera camera = Camera.main;
        RectTransform canvasRect = canvas.GetComponent<RectTransform>();

        Vector2 viewportPoint = camera.WorldToViewportPoint(info.target.transform.position);
        // Viewport coordinates run from 0 to 1 and are converted into canvas units measured from
        // the centre. For a canvas width of 1080 and a viewport x of 0.75: 0.75*1080 - 540 = 270.
        float x = viewportPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f;
        float y = viewportPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f;
        
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);

        // The image and base scale are cached on the first Display only. Later calls reuse the
        // original scale rather than the pulsed one.
        if(_image == null)
        {
            _image = transform.GetComponent<Image>();
            _baseScale = gameObject.transform.localScale;
        }

        // Resetting the timer starts each new highlight at the unpulsed size.
        _time = 0f;
        _image.sprite = info.sprite;
        _spriteScale = info.scale;

        gameObject.transform.localScale = _baseScale * _spriteScale;
        gameObject.SetActive(true);
    }

    private void Update()
    {
        _time += Time.deltaTime;
        // Subtracting in a loop keeps _time within one period even after a long frame. A deltaTime
        // of 2.3s leaves 0.3.
        while(LOOP_TIME < _time)
        {
            _time -= LOOP_TIME;
        }

        float rate = _time / LOOP_TIME;
        float sin = Mathf.Sin(Mathf.PI * rate * 2f);

        // The scale swings ±5% around the sprite-adjusted base once per second. At _time 0.25, sin
        // is 1, giving base*1.05*_spriteScale.
        Vector3 scale = _baseScale * (1f + SCALE_SPAN * sin) * _spriteScale;

        gameObject.transform.localScale = scale;
    }
}
/// <summary>
/// ハイライト対象を選択するよ
/// </summary>
public class TalkHighlightTarget
{
    public class HighlightInfo
    {
        public GameObject target;
        public Sprite sprite;
        public float scale;
    }


    /// <summary>
    /// Each recognised name selects a target, a hole sprite and a scale factor for
    /// TalkHighlight.Display. An unrecognised name raises an error dialog and returns null.
    /// </summary>
    public static HighlightInfo Get(string objName)
    {
        if (objName == "アリス爆弾")
        {
            HighlightInfo info = new HighlightInfo();
            GameObject obj = GameObject.FindGameObjectWithTag(TagName.Field.ToString());
            // Only this branch returns null when no Field-tagged object exists. The other field
            // branches still return an info object, whose target comes from GetFieldBlock.
            if (obj == null)
            {
                return null;
            }

            Field field = obj.GetComponent<Field>();
            info.target = field.ballObject;
            info.sprite = Resources.Load<Sprite>("Sprites/Extra/WhiteHole");
            info.scale = 1f;
            return info;
        }
        else if (objName == "ステージ")
        {
            HighlightInfo info = new HighlightInfo();
            GameObject obj = GameObject.FindGameObjectWithTag(TagName.Field.ToString());

            info.target = obj;
            info.sprite = Resources.Load<Sprite>("Sprites/Extra/WhiteRectHole");
            info.scale = 1.3f;
            return info;
        }
        else if (objName == "エネルギー結晶")
        {
            HighlightInfo info = new HighlightInfo();

            // Selects a fully charged energy block, meaning energy at or above
            // EnergyBlock.MAX_ENERGY.
            info.target = GetFieldBlock<EnergyBlock>((EnergyBlock block) => 
            {
                return block.energy >= EnergyBlock.MAX_ENERGY;
            });

            info.sprite = Resources.Load<Sprite>("Sprites/Extra/WhiteHole");
            info.scale = 1f;
            return info;
        }
        else if (objName == "ボス")
        {
            HighlightInfo info = new HighlightInfo();

            info.target = GetFieldBlock<EnemyBlock>((EnemyBlock block) =>
            {
                return block.isBoss;
            });

            info.sprite = Resources.Load<Sprite>("Sprites/Extra/WhiteHole");
            info.scale = 1.3f;
            return info;
        }
        else if (objName == "コア")
        {
            HighlightInfo info = new HighlightInfo();

            info.target = GetFieldBlock<GimmickBlock>((GimmickBlock block) =>
            {
                return block.IsBlock<BattleGimmick.FlagBlock>();
            });

            info.sprite = Resources.Load<Sprite>("Sprites/Extra/WhiteHole");
            info.scale = 1f;
            return info;
        }
        else if (objName == "チュートリアル床")
        {
            HighlightInfo info = new HighlightInfo();

            info.target = GetFieldBlock<GimmickBlock>((GimmickBlock block) =>
            {
                return block.IsBlock<BattleGimmick.TutorialEnergy>();
            });

            info.sprite = Resources.Load<Sprite>("Sprites/Extra/WhiteHole");
            info.scale = 1f;
            return info;
        }
        else if (objName == "メニューコンテナ")
        {
            HighlightInfo info = new HighlightInfo();

            // The menu entries highlight the button of a page chosen by PageSelecter.PageIndex.
            info.target = GetMenuButton(PageSelecter.PageIndex.GACHA);
            info.sprite = Resources.Load<Sprite>("Sprites/Extra/WhiteHole");
            info.scale = 1.3f;
            return info;
        }
        else if (objName == "メニューリフレクター")
        {
            HighlightInfo info = new HighlightInfo();

            info.target = GetMenuButton(PageSelecter.PageIndex.REFLECTOR);
            info.sprite = Resources.Load<Sprite>("Sprites/Extra/WhiteHole");
            info.scale = 1.3f;
            return info;
        }
        else
        {
            DialogFunc.AddErrorDialog("Command Not Found.\n" + objName);
        }

        return null;
    }

    /// <summary>
    /// フィールド上のブロックを検索する
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="func"></param>
    /// <returns></returns>
    static GameObject GetFieldBlock<T>(Func<T, bool> func) where T : BlockBase
    {
        GameObject fieldObj = GameObject.FindGameObjectWithTag(TagName.Field.ToString());
        if (fieldObj == null)
        {
            return null;
        }

        Field field = fieldObj.GetComponent<Field>();

        // Returns the first block, in list order, that passes the predicate. The result is null
        // when no block matches or no Field-tagged object exists.
        foreach (T block in field.fieldObjects.GetFieldBlockList<T>())
        {
            if (func(block))
            {
                return block.gameObject;
            }
        }

        return null;
    }

    static GameObject GetMenuButton(PageSelecter.PageIndex index)
    {
        // The result is null when no PageSelecter instance exists, so the returned info then has
        // no target.
        PageSelecter page = PageSelecter.GetInstance();
        if (page == null)
        {
            return null;
        }

        return page.GetMenuTransform(index).gameObject;
    }
}
