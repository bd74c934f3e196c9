using UnityEngine;

/// <summary>
/// 敵用hpバー
/// </summary>
public class EnemyHp : HpBarBase 
{
    /// <summary>
    /// Start
    /// </summary>
    private void Start()
    {
        
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="hpValue">HP値</param>
    public override void OnInit(int hpValue)
    {
    }

    /// <summary>
    /// HP更新
    /// </summary>
    /// <param name="hpValue">HP値</param>
    public override void OnUpdateHp(int hpValue)
    {
        
    }
}
