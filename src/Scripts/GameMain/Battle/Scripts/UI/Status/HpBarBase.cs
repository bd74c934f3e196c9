using UnityEngine;

/// <summary>
/// HpBarベースクラス
/// </summary>
public abstract class HpBarBase : MonoBehaviour {

    int innerValue;

    /// <summary>
    /// 初期化処理
    /// </summary>
    public abstract void OnInit(int hpValue);

    /// <summary>
    /// HP変化に対する更新
    /// </summary>
    public abstract void OnUpdateHp(int hpValue);

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int value)
    {
        // Init passes the value straight through. DecValue floors it at 0, so OnUpdateHp never
        // receives a negative value.
        innerValue = value;
        OnInit(innerValue);
    }

    /// <summary>
    /// 値を減らす
    /// </summary>
    public void DecValue(int value)
    {
        innerValue = Mathf.Max(0, innerValue - value);
        OnUpdateHp(innerValue);
    }

    /// <summary>
    /// 値
    /// </summary>
    public int value
    {
        get { return innerValue; }
    }
}
