/*
 * Draws one full-screen Image on a Canvas that is created on first use and kept across scene
 * loads. StartAlphaFade records a start and target color, and Update blends between them after an
 * optional delay. It then clears the image unless told to keep the color and runs the finish
 * callback. SetFixColor holds one color and cancels any fade and its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 画面全体を一色で覆い、その色の濃さをフェードさせる
/// シーンをまたいで残る
/// </summary>
public class CameraFade : MonoBehaviour
{
    private static CameraFade _instance;

    /// <summary>
    /// 画面を覆う画像
    /// </summary>
    private Image _image;

    /// <summary>
    /// フェード後の色
    /// </summary>
    private Color _targetColor = Color.clear;

    /// <summary>
    /// フェード開始前の色
    /// </summary>
    private Color _startColor = Color.clear;

    private float _delay;
    private float _duration;
    private float _time;
    private bool _fading;
    private bool _keepColor;
    private Action _onFinish;

    private static CameraFade instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("CameraFade");
                DontDestroyOnLoad(obj);
                obj.AddComponent<Canvas>();
                _instance = obj.AddComponent<CameraFade>();
                _instance._image = obj.AddComponent<Image>();
                _instance._image.color = Color.clear;
            }
            return _instance;
        }
    }

    /// <summary>
    /// 画面を指定色で覆ったままにする（フェード中なら止める）
    /// </summary>
    public static void SetFixColor(Color color)
    {
        instance._fading = false;
        instance._onFinish = null;
        instance._image.color = color;
    }

    /// <summary>
    /// フェード開始
    /// isFadeIn : true なら指定色から透明へ、false なら透明から指定色へ
    /// keepColor : false ならフェードアウト終了時に覆いを外してからコールバックを呼ぶ
    /// </summary>
    public static void StartAlphaFade(Color color, bool isFadeIn, float fadeDuration, float fadeDelay, Action onFinish = null, bool keepColor = false)
    {
        CameraFade fade = instance;
        // Same RGB with zero alpha, so the blend changes only opacity; blending toward Color.clear
        // would darken colors other than black on the way.
        Color clear = new Color(color.r, color.g, color.b, 0f);
        fade._startColor = isFadeIn ? color : clear;
        fade._targetColor = isFadeIn ? clear : color;
        fade._image.color = fade._startColor;
        fade._delay = fadeDelay;
        fade._duration = fadeDuration;
        fade._time = 0f;
        fade._keepColor = keepColor;
        fade._onFinish = onFinish;
        fade._fading = true;
    }

    void Update()
    {
        if (!_fading)
        {
            return;
        }
        _time += Time.deltaTime;
        // Measured from the end of the delay: with delay 0.2 and duration 0.5, _time 0.45 gives
        // rate 0.5; duration 0 jumps to the target once the delay has passed.
        float rate = (_duration > 0f) ? Mathf.Min(1f, (_time - _delay) / _duration) : 1f;
        if (_time < _delay)
        {
            return;
        }
        _image.color = Color.Lerp(_startColor, _targetColor, rate);
        if (rate < 1f)
        {
            return;
        }

        // 終了
        _fading = false;
        // Without keepColor, even a fade to an opaque color ends with the screen uncovered.
        if (!_keepColor)
        {
            _image.color = Color.clear;
        }
        // Taken and cleared before running, so a callback that starts a new fade keeps that fade's
        // own callback.
        Action onFinish = _onFinish;
        _onFinish = null;
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
