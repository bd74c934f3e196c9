/*
 * Title screen. When no max stage is saved, it goes straight to a battle on the first stage;
 * otherwise it fades in, plays music, starts login, shows the version and user ID, and slides two
 * images into place. _clicked pauses the pulsing prompt and blocks taps during that 1 s intro and
 * after the first tap. OnStart then fades the prompt out and loads either stage select or that
 * first battle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Text;

public class TopPage : MonoBehaviour {

    /// <summary>
    /// Used both as the fade-in time and as the period of the prompt's pulse.
    /// </summary>
    const float TIME_SPAN = 2.0f;

    [SerializeField]
    private RectTransform _queen = null;
    [SerializeField]
    private RectTransform _three = null;
    [SerializeField]
    private Image _touchScreenBase = null;
    [SerializeField]
    private Image _touchScreenImage = null;
    [SerializeField]
    private Text _textAppInfo = null;

    private bool _clicked = false;
    private float _time = 0;

    void Awake() {
        SeDefine.LoadSounds();
        if (MgrUserData.maxStageId == string.Empty) {
            // 初回起動時はオープニング部分をスキップして１章へ移動
            SceneLoader.OnAwakeScene();
            // The first entry of the stage list is taken as the first stage.
            StageFileInfo fileInfo = StageInfoFunc.GetStageFileInfoList()[0];
            StageInfoFunc.SetCurrentStageInfo(fileInfo);
            SceneLoader.ToBattle();
        } else {
            CameraFade.StartAlphaFade(Color.white, true, TIME_SPAN, 0);
            BgmDefine.TOP_PAGE.Play();
            LoginFunc.StartLoginCoroutine(LoginFunc.Place.TOP_PAGE);

            StringBuilder sb = new StringBuilder();
            // バージョンを表示
            sb.Append("\nVERSION: ").Append(Application.version);
            // ユーザーIDを表示
            sb.Append("\nUSER ID: ").Append(MgrUserData.isRegistered ? MgrUserData.userId : "未登録");

            _textAppInfo.text = sb.ToString();

            StartCoroutine(StartEffect());
        }
    }
    IEnumerator StartEffect() {
        _clicked = true;
        {
            // Each image starts 20 units off to one side and eases back to its editor position
            // over 0.5 s.
            Vector2 posFrom = _queen.anchoredPosition + new Vector2(-20, 0);
            Vector2 posTo = _queen.anchoredPosition;
            _queen.anchoredPosition = posFrom;
            EaseOut.Animate(_queen.gameObject, MoveTo.Create(0.5f, posTo));
        }
        {
            Vector2 posFrom = _three.anchoredPosition + new Vector2(20, 0);
            Vector2 posTo = _three.anchoredPosition;
            _three.anchoredPosition = posFrom;
            EaseOut.Animate(_three.gameObject, MoveTo.Create(0.5f, posTo));
        }
        yield return new WaitForSeconds(1.0f);
        _clicked = false;

    }
    void Update() {
        if (_clicked) {
            return;
        }
        // The alpha follows a triangle wave over TIME_SPAN between 0.3 and 1.0: _time 0 gives 1.0,
        // _time 1.0 gives 0.3.
        _time = (_time + Time.deltaTime) % TIME_SPAN;
        var alpha = (Math.Abs(_time / TIME_SPAN * 2 - 1) * 0.7f + 0.3f);
        _touchScreenImage.color = new Color(1, 1, 1, alpha);
    }

    public void OnStart() {
        if (_clicked) {
            return;
        }
        _clicked = true;
        SeDefine.BUTTON_TITLE.Play();
        StartCoroutine(LoadNextScene());
    }

    /// <summary>
    /// The prompt flashes white, then stretches to 1.5 times its width while it and its base fade
    /// out over 0.5 s; only after that is the save checked and the scene changed.
    /// </summary>
    IEnumerator LoadNextScene() {
        _touchScreenImage.color = Color.white;
        yield return new WaitForSeconds(0.1f);
        Vector3 scaleTo = _touchScreenImage.transform.localScale;
        scaleTo.x *= 1.5f;
        Spawn.Animate(_touchScreenImage.gameObject, new AnimeBase[] {
            ColorTo.Create(0.5f, new Color(1, 1, 1, 0)),
            ScaleTo.Create(0.5f, scaleTo)
            });
        ColorTo.Animate(_touchScreenBase.gameObject, 0.5f, new Color(1, 1, 1, 0));
        yield return new WaitForSeconds(0.5f);
        if (MgrUserData.maxStageId == string.Empty) {
            // 初回起動時はオープニング部分をスキップして１章へ移動
            StageFileInfo fileInfo = StageInfoFunc.GetStageFileInfoList()[0];
            StageInfoFunc.SetCurrentStageInfo(fileInfo);
            SceneLoader.ToBattle();
        } else {

            SceneLoader.ToStageSelect();
        }
    }
}
