/*
 * Describes one purchasable shop entry. Its display names, sprite path and shop scale come from
 * optional override fields, or from the first entry of rewardList when those overrides are empty.
 * Subclasses supply only price, and a price of zero or less reads as sold out.
 */
using UnityEngine;
using System.Collections.Generic;

//ガチャの排出物
public abstract class ShopItemBase
{

    public int itemId;
    public GameCurrency currency;

    public abstract int price {
        get;
    }

    //表示ラベルオーバーライド用変数
    public string shortNameDefine = string.Empty;
    public string fullNameDefine = string.Empty;
    public string spritePath = string.Empty;
    public float spriteScale;
    //報酬リスト
    public List<RewardData> rewardList;

    //テキスト表記(短)
    public string shortName { get{
            // A null or empty override falls through to the first reward's name, so rewardList
            // must be non-null with at least one entry, or indexing it throws.
            if(shortNameDefine != null && shortNameDefine.Length > 0)
                return shortNameDefine;

            return RewardFunc.GetRewardName(rewardList[0]);
    } }

    //テキスト表記(長)
    public string fullName { get{
            if(fullNameDefine != null && fullNameDefine.Length > 0)
                return fullNameDefine;

            return RewardFunc.GetRewardName(rewardList[0]);
    } }

    //画像アドレス
    public string itemSpritePath { get{
            if(spritePath != null && spritePath.Length > 0)
                return spritePath;

            return RewardFunc.GetRewardSpritePath(rewardList[0]);
    } }

    //画像本体
    public Sprite itemSprite { get{
        return SpriteLoadFunc.GetPooledSprite(itemSpritePath);
    } }

    //画像のショップ基準でのスケール
    public float shopSpriteScale { get{

        // Scale depends only on the first reward's type and ignores the spriteScale field: a
        // reflector gives 1.0, a treasure box 0.552, and anything else 0.69.
        RewardType type = rewardList[0].type;
        if( type == RewardType.REFLECTOR ) return 1.0f;
        if( type == RewardType.TREASURE_BOX ) return 0.552f;
        return 0.69f;
    } }

    //リフレクターの報酬を取得
    public MReflector GetRewardReflector()
    {
	    // Scans the whole list in order and returns the master data for the first reflector entry,
	    // or null if there is none; isReflector, by contrast, checks only rewardList[0].
	    foreach(RewardData rd in rewardList)
		{
		    if(rd.type == RewardType.REFLECTOR)
                return MasterData.GetMReflector( rd.id );
		}
        return null;
    }

    //宝箱の報酬を取得
    public MTreasureBox GetRewardTreasureBox()
    {
	    foreach(RewardData rd in rewardList)
		{
		    if(rd.type == RewardType.TREASURE_BOX)
                return MasterData.GetMTreasureBox( rd.id );
		}
        return null;
    }

    public bool isReflector { get{
            return (rewardList[0].type == RewardType.REFLECTOR);
    } }
    public bool isSoldOut { get{
            return (price <= 0);
    } }
}
