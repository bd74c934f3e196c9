/*
 * Adds one DialogReward per result under the grid by cloning a hidden template item.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 獲得したアイテムの一覧（ダイアログの中に並べる）
/// </summary>
public class GachaResultItems : MonoBehaviour
{
    /// <summary>
    /// アイテムを並べる枠
    /// </summary>
    public GridLayoutGroup list;

    /// <summary>
    /// アイテム1つ分の表示の元（複製して並べる）
    /// </summary>
    [SerializeField]
    DialogReward _baseItem;

    /// <summary>
    /// アイテムを並べる
    /// </summary>
    public void Setup(List<RewardResult> results)
    {
        // The template stays but is hidden, so only clones show; Setup adds to any existing
        // children without clearing them.
        _baseItem.gameObject.SetActive(false);
        foreach (RewardResult result in results)
        {
            GameObject obj = Instantiate(_baseItem.gameObject);
            obj.transform.SetParent(list.transform);
            // Scale is reset after reparenting so items take the grid's scale.
            obj.transform.localScale = Vector3.one;
            obj.SetActive(true);
            obj.GetComponent<DialogReward>().SetData(result);
        }
    }
}
