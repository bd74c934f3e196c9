/*
 * Turns a RewardData, which is a type plus a master id and a count, into display data and grants
 * it to the player. Each lookup switches on the three reward types (personal item, treasure box
 * and reflector) and fetches the master record from MasterData; unknown types give null or
 * ReflectorRarity.NONE. SendReward adds the reward through the matching manager. It returns a
 * RewardResult with before and after counts, new-ness and, for boxes, the created box positions,
 * or null on failure so callers can drop it.
 */
using BombsParty.SaveData;
using System.Collections.Generic;
using UnityEngine;

public class RewardFunc
{
    public RewardFunc()
    {
    }

    //----- 名称取得処理 -----//
    public static string GetRewardName(RewardData reward)
    {
        string name = null;
        switch (reward.type)
        {
            case RewardType.PERSONAL_ITEM:
                {
                    MPersonalItem mItem = MasterData.GetMPersonalItem(reward.id);
                    // A missing master record gives null rather than an exception, and
                    // GetRewardNameFull passes that null on.
                    name = (mItem == null ? null : mItem.name);
                }
                break;

            case RewardType.TREASURE_BOX:
                {
                    MTreasureBox mItem = MasterData.GetMTreasureBox(reward.id);
                    name = (mItem == null ? null : mItem.name);

                }
                break;

            case RewardType.REFLECTOR:
                {
                    MReflector mItem = MasterData.GetMReflector(reward.id);
                    name = (mItem == null ? null : mItem.name);
                }
                break;
        }

        return name;
    }

    /// <summary>
    /// Returns null when the name is unknown, so count text never appears without a name.
    /// </summary>
    public static string GetRewardNameFull(RewardData reward, bool forceOption)
    {
        string name = GetRewardName(reward);
        if (name == null) return null;

        // The count suffix appears for counts above one or when forced: num 3 gives name×3, while
        // num 1 stays bare unless forceOption is set.
        if (reward.num > 1 || forceOption)
        {
            name = name + "×" + reward.num;
        }
        return name;
    }

    //----- 説明文の取得 -----//
    public static string GetRewardExplanation(RewardData reward)
    {
        string expl = null;
        switch (reward.type)
        {
            case RewardType.PERSONAL_ITEM:
                {
                    MPersonalItem mItem = MasterData.GetMPersonalItem(reward.id);
                    expl = (mItem == null ? null : mItem.explanation);
                }
                break;

            case RewardType.TREASURE_BOX:
                {
                    MTreasureBox mItem = MasterData.GetMTreasureBox(reward.id);
                    expl = (mItem == null ? null : mItem.explanation);
                }
                break;

            case RewardType.REFLECTOR:
                {
                    MReflector mItem = MasterData.GetMReflector(reward.id);
                    expl = (mItem == null ? null : mItem.explanation);
                }
                break;
        }
        return expl;
    }

    //----- レアリティ名の取得 -----//
    public static string GetRewardRarityName(RewardData reward)
    {
        // Only reflectors have a rarity name; every other type yields null.
        switch(reward.type)
        {
            case RewardType.REFLECTOR:
                {
                    MReflector mItem = MasterData.GetMReflector(reward.id);
                    return (mItem == null ? null : mItem.rarityName);
                }
        }
        return null;
    }

    //----- レアリティの取得 -----//
    public static ReflectorRarity GetRewardRarity(RewardData reward)
    {
        switch (reward.type)
        {
            case RewardType.REFLECTOR:
                {
                    MReflector mItem = MasterData.GetMReflector(reward.id);
                    return (mItem == null) ? ReflectorRarity.NONE : mItem.rarity;
                }

            // Personal items are all shown as rarity R without a master lookup, while boxes and
            // reflectors read their own rarity.
            case RewardType.PERSONAL_ITEM:
                {
                    return ReflectorRarity.R;
                }

            case RewardType.TREASURE_BOX:
                {
                    MTreasureBox mItem = MasterData.GetMTreasureBox(reward.id);
                    return (mItem == null) ? ReflectorRarity.NONE : mItem.rarity;
                }
        }
        return ReflectorRarity.NONE;
    }

    //----- 画像の取得 -----//
    public static Sprite GetRewardSprite(RewardData reward)
    {
        return SpriteLoadFunc.GetPooledSprite(GetRewardSpritePath(reward));
    }

    public static string GetRewardSpritePath(RewardData reward)
    {
        switch(reward.type)
        {
            case RewardType.PERSONAL_ITEM:
                {
                    MPersonalItem mItem = MasterData.GetMPersonalItem(reward.id);
                    // The master record is passed on even when null; the thumbnail path helpers
                    // decide what that yields.
                    return SpriteLoadFunc.GetPersonalItemThumbnailPath(mItem);
                }

            case RewardType.TREASURE_BOX:
                {
                    MTreasureBox mItem = MasterData.GetMTreasureBox(reward.id);
                    return SpriteLoadFunc.GetTreasureBoxThumbnailPath(mItem);
                }

            case RewardType.REFLECTOR:
                {
                    MReflector mItem = MasterData.GetMReflector(reward.id);
                    return SpriteLoadFunc.GetReflectorThumbnailPath(mItem);
                }
        }

        return null;
    }

    public static string GetRewardSpritePathForLarge(RewardData reward)
    {
        // Only reflectors have a separate large image path; other types fall back to the normal
        // thumbnail path.
        if (reward.type == RewardType.REFLECTOR)
        {
            MReflector mItem = MasterData.GetMReflector(reward.id);
            return SpriteLoadFunc.GetReflectorThumbnailLargePath(mItem);
        }
        return GetRewardSpritePath(reward);
    }

    //----- レアリティから後光画像を取得 -----//
    public static Sprite GetGokouSprite(ReflectorRarity rarity)
    {
        switch (rarity)
        {
            case ReflectorRarity.R:
                return SpriteLoadFunc.GetPooledSprite("Sprites/UIParts/Gacha/Halo_R");
            case ReflectorRarity.SR:
                return SpriteLoadFunc.GetPooledSprite("Sprites/UIParts/Gacha/Halo_SR");
            // WR maps to the Halo_UR sprite, and other rarities such as NONE get no halo.
            case ReflectorRarity.WR:
                return SpriteLoadFunc.GetPooledSprite("Sprites/UIParts/Gacha/Halo_UR");
        }

        return null;
    }

    //----- 報酬付与処理 -----//
    public static List<RewardResult> SendReward(List<RewardData> rewardList, ItemChangeHistory.Reason reason)
    {
        // Rewards that fail to grant are skipped, so the result list can be shorter than the
        // input.
        List<RewardResult> resultList = new List<RewardResult>();
        foreach (RewardData reward in rewardList)
        {
            RewardResult result = RewardFunc.SendReward(reward, reason);
            if (result != null)
            {
                resultList.Add(result);
            }
        }
        return resultList;
    }

    /// <summary>
    /// Grants immediately through MgrPersonalItem, MgrTreasureBox or MgrReflector; the reason is
    /// passed on only for personal items.
    /// </summary>
    public static RewardResult SendReward(RewardData reward, ItemChangeHistory.Reason reason)
    {
        switch (reward.type)
        {
            case RewardType.PERSONAL_ITEM:
                {
                    MPersonalItem mItem = MasterData.GetMPersonalItem(reward.id);
                    // beforeNum is read before AddItem and afterNum after it, so the result shows
                    // the change; isNew is always false for personal items.
                    int beforeNum = MgrPersonalItem.GetItemNum(mItem);
                    bool success = MgrPersonalItem.AddItem(mItem, reward.num, reason);
                    if (success)
                    {
                        RewardResult result = new RewardResult();
                        result.data = reward;
                        result.beforeNum = beforeNum;
                        result.afterNum = MgrPersonalItem.GetItemNum(mItem);
                        result.isNew = false;
                        return result;
                    }
                    else
                    {
                        return null;
                    }
                }

            case RewardType.TREASURE_BOX:
                {
                    MTreasureBox mItem = MasterData.GetMTreasureBox(reward.id);
                    // Boxes report zero before and after counts. Instead, storeDataIds holds each
                    // created box's posIndex, which ShopFunc later passes to MgrTreasureBox.Get to
                    // open finished boxes.
                    List<PTreasureBox> treasureBoxes = MgrTreasureBox.AddTreasureBox(mItem, reward.num);
                    if (treasureBoxes != null)
                    {
                        RewardResult result = new RewardResult();
                        result.data = reward;
                        result.beforeNum = 0;
                        result.afterNum = 0;
                        result.isNew = false;

                        List<int> idList = new List<int>();
                        foreach (PTreasureBox box in treasureBoxes)
                        {
                            idList.Add(box.posIndex);
                        }
                        result.storeDataIds = idList.ToArray();
                        return result;
                    }
                    else
                    {
                        return null;
                    }
                }

            case RewardType.REFLECTOR:
                {
                    MReflector mItem = MasterData.GetMReflector(reward.id);
                    // New-ness is decided before AddReflector, from whether the player already
                    // owns this reflector.
                    bool isNew = (MgrReflector.Get(mItem) == null);
                    int beforeNum = MgrReflector.GetHavingNum(mItem);
                    bool success = MgrReflector.AddReflector(mItem, reward.num);
                    if (success)
                    {
                        RewardResult result = new RewardResult();
                        result.data = reward;
                        result.beforeNum = beforeNum;
                        result.afterNum = MgrReflector.GetHavingNum(mItem);
                        result.isNew = isNew;
                        return result;
                    }
                    else
                    {
                        return null;
                    }
                }
        }

        // Unknown reward types grant nothing and return null.
        return null;
    }
}
