/*
 * Builds a hard-coded list of personal item master records in place of loaded data. GetDataList
 * starts an empty list and passes it to AddData once per item, so the items appear in call order.
 * AddData copies one item's id, name, explanation and effect value into a new MPersonalItem and
 * appends it.
 */
using System.Collections.Generic;

/// <summary>
/// 個人アイテムマスターダミーデータ
/// </summary>
public class DummyMPersonalItem
{
    /// <summary>
    /// Gets the data list.
    /// </summary>
    /// <returns>
    /// The data list.
    /// </returns>
    public static List<MPersonalItem> GetDataList()
    {
        // Each call returns a new list, so callers can change it without affecting later calls.
        List<MPersonalItem> dataList = new List<MPersonalItem>();
        AddData(dataList, MgrPersonalItem.PersonalItemId.WONDER_STONE, 0, "ワンダーストーン", "宇宙で発見されたフシギな石");
        AddData(dataList, MgrPersonalItem.PersonalItemId.WONDER_COIN, 0, "ワンダーコイン", "宇宙人が使用している通貨");
        // The effect value matches the count in the explanation text, here 3 crystals; zero is
        // used for items with no numeric effect.
        AddData(dataList, MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY, 3, "エネルギーパック", "ミッション開始時、ランダムでエネルギー結晶を3つ配置");
        AddData(dataList, MgrPersonalItem.PersonalItemId.STAGE_ADD_DROP_ITEM, 3, "アイテムセット", "ミッション開始時、ランダムで3つのアイテムを配置");
        // The value 50 matches the "+50%" in the explanation.
        AddData(dataList, MgrPersonalItem.PersonalItemId.STAGE_ADD_DAMAGE_RATE, 50, "チューニング", "ミッション中、Damage+50%から開始");
        AddData(dataList, MgrPersonalItem.PersonalItemId.BATTLE_SET_PARALIZE, 0, "パラライズボム", "使用ターン、選択した敵のスキル（移動含む）を無効化する");
        AddData(dataList, MgrPersonalItem.PersonalItemId.BATTLE_BREAK_OBJECT, 0, "スモールミサイル", "選択したリフレクターもしくは破壊可能なオブジェクトを破壊する");
        AddData(dataList, MgrPersonalItem.PersonalItemId.BATTLE_ADD_ENERGY, 0, "エネルギータンク", "タップした場所にエネルギー結晶を配置する");
        return dataList;
    }

    /// <summary>
    /// データ登録
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="itemId">Item identifier.</param>
    /// <param name="effectValue">Effect value.</param>
    /// <param name="name">Name.</param>
    /// <param name="explanation">Explanation.</param>
    private static void AddData(List<MPersonalItem> list, MgrPersonalItem.PersonalItemId itemId, int effectValue, string name, string explanation)
    {
        MPersonalItem data = new MPersonalItem();
        // The enum is stored as its underlying int, so the record keeps only the number and not
        // the enum type.
        data.itemId = (int)itemId;
        data.name = name;
        data.explanation = explanation;
        data.effectValue = effectValue;
        list.Add(data);
    }
}
