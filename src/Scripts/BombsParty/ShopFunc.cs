/*
 * Builds the shop shelves and completes purchases. GetShelfList lazily builds a static list: an
 * optional limited-time shelf from today's daily data, followed by four fixed shelves filled from
 * master shop items. It rebuilds the list when daily data arrives or the date changes.
 * BoughtComplete grants each reward of the bought item and updates purchase counters, then shows a
 * notice whose callback runs AfterBoughtEffect to open bought containers that are already
 * finished. ResolveStorePurchase finds the master item for a store product and completes it the
 * same way.
 */
using BombsParty.Purchase;
using BombsParty.SaveData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopFunc
{
    public struct ShopShelfItems
    {
        public bool isLimited; // 期間限定
        public DateTime expireTime; // 有効期限
        public string name;
        public string explanation;
        public List<ShopItemBase> itemList;
    }

    public ShopFunc()
    {
    }

    //----- 所持金取得 -----//
    public static MPersonalItem GetCurrencyItem(GameCurrency currency)
    {
        switch(currency)
        {
            case GameCurrency.VC_COIN:
                return MgrPersonalItem.GetMItemCoin();

            case GameCurrency.VC_STONE:
                return MgrPersonalItem.GetMItemStone();
        }
        return null;
    }
    
    public static int GetCurrencyHavingNum(GameCurrency currency)
    {
        MPersonalItem mItem = GetCurrencyItem(currency);
        return MgrPersonalItem.GetItemNum(mItem);
    }

    //----- シェルフ取得 -----//
    private static List<ShopShelfItems> _shelfList;
    private static int _shelfDateIndex; // 棚を作ったときのその日のデータの日付 (なければ 0)
    public static List<ShopShelfItems> GetShelfList()
    {
        CheckInitShelfs();
        return _shelfList;
    }

    //----- 商品獲得 -----//
    private static List<ShopItemBase> GetShopItems(ShopShelf shelf)
    {
        List<ShopItemBase> itembases = new List<ShopItemBase>();
        foreach(MShopItem mItem in MasterData.GetMShopItemList())
        {
            if (mItem.shelf == shelf) itembases.Add(mItem);
        }
        return itembases;
    }

    //----- 確認・初期化 -----//
    private static void CheckInitShelfs()
    {
        // その日のデータが届いたときや日付が変わったときは作り直す
        if (_shelfList != null && _shelfDateIndex == (MgrDailyData.Get() == null ? 0 : TimeFunc.CurrentDateIndex)) return;

        // The cache key is 0 while daily data is missing and today's date index once it exists.
        // _shelfDateIndex is stored from the daily data the same way, so the arrival of daily data
        // or a new date makes them differ and leads to this rebuild.
        List<ShopShelfItems> shelfList = new List<ShopShelfItems>();

        // 期間限定
        PDailyData dailyData = MgrDailyData.Get();
        if(dailyData != null && dailyData.shopItemList.Count > 0)
        {
            ShopShelfItems shelf;
            shelf.isLimited = true;
            // The limited shelf expires at the end of today; the fixed shelves only carry the
            // current time.
            shelf.expireTime = TimeFunc.GetDateEndTime(TimeFunc.CurrentTime);
            shelf.name = "期間限定";
            shelf.explanation = null;
            shelf.itemList = new List<ShopItemBase>(dailyData.shopItemList.ToArray());
            shelfList.Add(shelf);
        }

        // アイテム
        {
            ShopShelfItems shelf;
            shelf.isLimited = false;
            shelf.expireTime = TimeFunc.CurrentTime;
            shelf.name = "ミッション用アイテム";
            shelf.explanation = null;
            shelf.itemList = GetShopItems(ShopShelf.BATTLE_ITEM);
            shelfList.Add(shelf);
        }

        // コンテナ
        {
            ShopShelfItems shelf;
            shelf.isLimited = false;
            shelf.expireTime = TimeFunc.CurrentTime;
            shelf.name = "コンテナ販売";
            shelf.explanation = null;
            shelf.itemList = GetShopItems(ShopShelf.TREASURE_BOX);
            shelfList.Add(shelf);
        }

        // コイン
        {
            ShopShelfItems shelf;
            shelf.isLimited = false;
            shelf.expireTime = TimeFunc.CurrentTime;
            shelf.name = "ワンダーコイン販売";
            shelf.explanation = null;
            shelf.itemList = GetShopItems(ShopShelf.WONDER_COIN);
            shelfList.Add(shelf);
        }

        // 有料通貨
        {
            ShopShelfItems shelf;
            shelf.isLimited = false;
            shelf.expireTime = TimeFunc.CurrentTime;
            shelf.name = "ワンダーストーン販売";
            shelf.explanation = null;
            shelf.itemList = GetShopItems(ShopShelf.WONDER_STONE);
            shelfList.Add(shelf);
        }

        _shelfList = shelfList;
        _shelfDateIndex = (dailyData == null ? 0 : dailyData.dateIndex);
    }

    public static bool ResolveStorePurchase(ProductDefine product)
    {
        foreach (MShopItem item in MasterData.GetMShopItemList())
        {
            // The first master item with a matching productDefine is completed; false means no
            // match, and nothing is granted.
            if (item.productDefine == product)
            {
                BoughtComplete(item);
                return true;
            }
        }
        return false;
    }

    public static void BoughtComplete(ShopItemBase mItem)
    {
        // 処理結果
        List<RewardResult> results = new List<RewardResult>();
        foreach (RewardData reward in mItem.rewardList)
        {
            RewardResult result = RewardFunc.SendReward(reward, ItemChangeHistory.Reason.BOUGHT_SHOP_ITEM);
            // Failed rewards are left out of the results, but the loop goes on.
            if (result != null)
            {
                results.Add(result);
            }

            //ストアからの購入なら購入数増加
            if (mItem.currency == GameCurrency.REAL_MONEY &&
                reward.type == RewardType.PERSONAL_ITEM &&
                reward.id == 1)
            {
                // For real-money purchases of this particular reward, PURCHASED_COIN_NUM rises by
                // its amount and the purchase count is marked for the server sync.
                MgrUserValue.IncValue(UserValueKey.PURCHASED_COIN_NUM, reward.num);
                ServerDataSyncFunc.SetSendPurchasedStoneNum();
                ServerDataSyncFunc.CheckSendSyncData();
            }
        }

        // デイリーの場合回数をインクリメント
        if (mItem is DailyShopItem)
        {
            // Daily items also raise their bought count in the daily data.
            MgrDailyData.IncShopBoughtCount((DailyShopItem)mItem);
        }

        SeDefine.BUTTON_PURCHASE.Play();
        DialogFunc.AddNoticeDialog(string.Format("『{0}』\nを購入しました。", mItem.fullName), new Action(() =>
        {
            if (results != null)
            {
                // Container openings start only from the notice dialog's callback, after the
                // purchase notice.
                BackgroundThread.Start(AfterBoughtEffect(results));
            }
        }));
    }

    private static IEnumerator AfterBoughtEffect(List<RewardResult> results)
    {
        // Hides the waiting window and flags the item list page for refresh before any container
        // opens.
        WaitingWindow.Hide();
        ShopItemListPage.SetUpdateFlag();

        // 報酬が宝箱ならコンテナを開封
        foreach (RewardResult rr in results)
        {
            if (rr.data.type == RewardType.TREASURE_BOX)
            {
                foreach (int id in rr.storeDataIds)
                {
                    PTreasureBox box = MgrTreasureBox.Get(id);
                    // Only boxes already in the FINISHED state are opened, one at a time, and each
                    // window is awaited before the next opens.
                    if (box.stateIndex == PTreasureBox.StateIndex.FINISHED)
                    {
                        GachaOpenWindow window = PageCommonFunc.OpenTreasureBox(box);
                        yield return new WaitWhile(() => (window != null));
                    }
                }
            }
        }
    }

    public static void PurchaseFailedEffect(string debugInfo)
    {
        // A null debugInfo only hides the waiting window. Otherwise a connection warning appears,
        // with debugInfo appended in debug builds, and the waiting window hides through the dialog
        // callback.
        if (debugInfo == null)
        {
            WaitingWindow.Hide();
        }
        else
        {
            string warningText = "ストアに接続できませんでした。通信環境の良いところで再度接続を行ってください。";
            if (debugInfo != null && Debug.isDebugBuild)
            {
                warningText += "\n" + debugInfo;
            }
            DialogFunc.AddNoticeDialog(warningText, new Action( WaitingWindow.Hide ));
        }
    }
}
