/*
 * Boss HP bar with two masks. The main mask chases the current HP quickly and drives the number;
 * the sub mask waits two seconds after the main one settles, then slides to the same value. OnInit
 * and OnUpdateHp set the target and turn animation on, and Update turns it off once both bars
 * match.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボス用hpバー
/// </summary>
public class BossHp : HpBarBase 
{
    //数値
    [SerializeField]
    private NumberObjectImage _numberObject;

    //バーの最大幅
    [SerializeField]
    private float  _maskMaxWidth;

    //黄色いマスク
    [SerializeField]
    private RectTransform _maskTransform;

    //赤いマスク
    [SerializeField]
    private RectTransform _maskSubTransform;

    int _curHp;
    
    float _displayHpMain;

    float _displayHpSub;

    float _delayTime;

    bool _animate;

    /// <summary>
    /// Starts at 1 so the width division works before OnInit runs.
    /// </summary>
    int _maxHp = 1;

    /// <summary>
    /// Start
    /// </summary>
    void Start()
    {
        _displayHpMain = 0.0f;
        _displayHpSub = 0.0f;
        UpdateMainHpBar();
        UpdateSubHpBar();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="hpValue">HP値</param>
    public override void OnInit(int hpValue)
    {
        _maxHp = hpValue;
        _curHp = hpValue;
        _animate = true;
    }

    /// <summary>
    /// HP更新
    /// </summary>
    /// <param name="hpValue">HP値</param>
    public override void OnUpdateHp(int hpValue)
    {
        _curHp = Mathf.Max(0, hpValue);
        _animate = true;
    }

    private void UpdateMainHpBar()
    {
        var sizeDelta = _maskTransform.sizeDelta;
        // Width is proportional to the displayed HP and never below 0.1.
        sizeDelta.x = Mathf.Max(0.1f, _maskMaxWidth*_displayHpMain/_maxHp);
        _maskTransform.sizeDelta = sizeDelta;

        _numberObject.value = (int)_displayHpMain;
    }

    private void UpdateSubHpBar()
    {
        // The size is read from the main mask, so the sub mask takes its other size components
        // from it.
        var sizeDelta = _maskTransform.sizeDelta;
        sizeDelta.x = Mathf.Max(0.1f, _maskMaxWidth * _displayHpSub / _maxHp);
        _maskSubTransform.sizeDelta = sizeDelta;
    }

    void Update()
    {
        if (_animate == false){
            return;
        }

        if (_curHp != _displayHpMain)
        {
            //残り差分の一定割合ずつ数値を移動
            float dist = _curHp - _displayHpMain;
            float move = dist * 0.1f;
            // Moves 10% of the gap each frame until that step would be 1 or less, then snaps.
            // Going from 1000 to 500, the steps are 50, 45, 40.5 and so on.
            if (Mathf.Abs(dist) * 0.1f <= 1.0f)
            {
                move = _curHp - _displayHpMain;
            }

            _displayHpMain += move;
            UpdateMainHpBar();

            // Restarted on every frame the main bar moves, so the pause counts from when it stops.
            _delayTime = 2.0f;
            return;
        }

        if (_delayTime > 0.0f)
        {
            _delayTime -= Time.deltaTime;
            return;
        }

        if (_curHp != _displayHpSub)
        {
            // Limits the sub bar to _maxHp per second, so a full drain takes one second.
            var sub = Time.deltaTime * _maxHp;
            var subClamp = Mathf.Max(-sub, Mathf.Min(sub, _curHp - _displayHpSub));
            _displayHpSub += subClamp;
            UpdateSubHpBar();
            return;
        }

        _animate = false;
    }
}
