/*
 * Shows one victory condition: the icon is the condSprites entry at the condition's enum value, so
 * the array order must match the enum, and the text shows the remaining count.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// VictoryConditions
/// </summary>
public class VictoryCondNum : MonoBehaviour
{
    public Sprite[] condSprites;

    /// <summary>
    /// アイコン
    /// </summary>
    [SerializeField]
    private Image _iconImage;

    /// <summary>
    /// 条件数
    /// </summary>
    [SerializeField]
    private Text _number;

    public void UpdateCondNum(VictoryConditions cond, int restNum, int condNum)
    {
        _iconImage.sprite = condSprites[(int) cond];
        _number.text = restNum.ToString();
    }
}
