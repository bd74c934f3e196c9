/*
 * Checks that user data, items, reflectors, the item-change history, the battery and treasure
 * boxes are kept across a restart. Each test starts a fresh "save" game through Begin and changes
 * state through the game's own managers and reward path. It then calls GameTest.Restart before
 * asserting, so the checked values are the ones read back after restarting. Send routes every
 * grant through the reward entry point, so each grant also leaves an item-change record.
 * LastItemChange reads the newest record through the counter that holds its index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BombsParty.SaveData;
using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
    /// <summary>
    /// Every test calls this before touching any manager, so the initial values it checks (an empty
    /// max stage id, TREASURE_BOX_NUM box slots) are in place.
    /// </summary>
    static void Begin()
    {
        GameTest.Begin("save");
        // 起動 (初回はここでデータが作られる)
        MgrUserData.Get();
    }



    /// <summary>
    /// Goes through RewardFunc.SendReward instead of the item managers, so each grant carries a
    /// reason and returns a RewardResult with before and after counts, the isNew flag and the
    /// stored ids that the tests assert on.
    /// </summary>
    static RewardResult Send(RewardType type, int id, int num, ItemChangeHistory.Reason reason)
    {
        return RewardFunc.SendReward(new RewardData(type, id, num), reason);
    }

    static HItemChange LastItemChange()
    {
        // HIS_ITEM_CHANGE_CREATE_ID (0 when unset) is used as the index of the newest HItemChange
        // record; after two grants it is 2.
        int index = (int)MgrUserValue.Get(UserValueKey.HIS_ITEM_CHANGE_CREATE_ID, 0L);
        return SaveDataFunc.LoadData<HItemChange>(SaveDataKeyChain.H_ITEM_CHANGE, index);
    }

    // 初回起動のデータを作り、ユーザーデータ・アイテム・リフレクターを保存 → 再起動 → 同じものが読める
    [Fact]
    public void SavedUserDataItemsAndReflectorsSurviveRestart()
    {
        Begin();
        Assert.Equal(string.Empty, MgrUserData.maxStageId);
        Assert.Equal(DataInitializer.TREASURE_BOX_NUM, MgrTreasureBox.GetArrayCount());

        MgrUserData.UpdateUserId("user-0001");
        MgrUserData.UpdateMaxStageId("stage1-2");
        // AddLife returns whether the change was applied; one life is spent, so after the restart
        // the test expects MAX_LIFE - 1.
        Assert.True(MgrUserData.AddLife(-1));
        MgrUserText.Set(UserTextKey.USER_NAME, "アリス");
        MgrUserValue.SetBool(UserValueKey.TOS_AGREEMENT, true);
        Send(RewardType.PERSONAL_ITEM, (int)MgrPersonalItem.PersonalItemId.WONDER_COIN, 1000, ItemChangeHistory.Reason.STAGE_CLEAR);
        Send(RewardType.PERSONAL_ITEM, (int)MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY, 2, ItemChangeHistory.Reason.STAGE_CLEAR);
        Send(RewardType.REFLECTOR, 2, 3, ItemChangeHistory.Reason.OPEN_TREASURE_BOX);
        Assert.True(MgrReflector.UpgradeReflector(MasterData.GetMReflector(2)));

        GameTest.Restart();

        Assert.True(MgrUserData.isRegistered);
        Assert.Equal("user-0001", MgrUserData.userId);
        Assert.Equal("stage1-2", MgrUserData.maxStageId);
        Assert.Equal(PUserData.MAX_LIFE - 1, MgrUserData.Get().GetCurrentLife());
        Assert.Equal("アリス", MgrUserText.Get(UserTextKey.USER_NAME));
        Assert.True(MgrUserValue.GetBool(UserValueKey.TOS_AGREEMENT));
        // 1000 coins were granted and 960 remain, so the reflector upgrade cost 40 coins.
        Assert.Equal(1000 - 40, MgrPersonalItem.coinNum);
        Assert.Equal(2, MgrPersonalItem.GetItemNum(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY));
        PReflector reflector = MgrReflector.Get(MasterData.GetMReflector(2));
        // Level 2 with one copy left means the upgrade used 2 of the 3 granted copies;
        // deckPosIndex 1 and a one-entry deck mean the first reflector obtained took the first
        // deck slot.
        Assert.Equal(2, reflector.level);
        Assert.Equal(1, reflector.havingNum);
        Assert.Equal(1, reflector.deckPosIndex);
        Assert.Single(MgrReflector.GetDeckList());
        Assert.Equal(DataInitializer.TREASURE_BOX_NUM, MgrTreasureBox.GetArrayCount());
    }

    // 報酬は保存された所持数に足され、アイテム増減の履歴が残る
    [Fact]
    public void RewardAddsToSavedItemsAndRecordsItemChange()
    {
        Begin();
        MPersonalItem stone = MgrPersonalItem.GetMItemStone();

        RewardResult first = Send(RewardType.PERSONAL_ITEM, stone.itemId, 200, ItemChangeHistory.Reason.STAGE_CLEAR);
        GameTest.Restart();
        RewardResult second = Send(RewardType.PERSONAL_ITEM, stone.itemId, 50, ItemChangeHistory.Reason.LOGIN_BONUS);

        // The second grant, sent after a restart, starts from the saved 200, so 200 + 50 = 250.
        Assert.Equal(0, first.beforeNum);
        Assert.Equal(200, first.afterNum);
        Assert.Equal(200, second.beforeNum);
        Assert.Equal(250, second.afterNum);
        GameTest.Restart();
        Assert.Equal(250, MgrPersonalItem.stoneNum);

        HItemChange his = LastItemChange();
        // Two grants made two history records; the newest describes the 50-stone login bonus and
        // the resulting 250.
        Assert.Equal(2, his.hisIndex);
        Assert.Equal(ItemChangeHistory.Reason.LOGIN_BONUS, his.reason);
        Assert.Equal(stone.itemId, his.itemId);
        Assert.Equal(50, his.changeNum);
        Assert.Equal(250, his.afterNum);

        // 新しいリフレクターは isNew、デッキの空きに入り、枠が埋まったら外に置かれる
        for (int i = 0; i < MgrReflector.DECK_NUM; i++)
        {
            // Reflector ids 1 to DECK_NUM are each new and fill every deck slot.
            Assert.True(Send(RewardType.REFLECTOR, i + 1, 1, ItemChangeHistory.Reason.OPEN_TREASURE_BOX).isNew);
        }
        RewardResult again = Send(RewardType.REFLECTOR, 1, 2, ItemChangeHistory.Reason.OPEN_TREASURE_BOX);
        Assert.False(again.isNew);
        Assert.Equal(3, again.afterNum);
        Send(RewardType.REFLECTOR, 18, 1, ItemChangeHistory.Reason.OPEN_TREASURE_BOX);
        GameTest.Restart();
        // Reflector 18 arrived with the deck full; it is expected at deckPosIndex 0, off the deck,
        // while the deck keeps DECK_NUM entries.
        Assert.Equal(MgrReflector.DECK_NUM, MgrReflector.GetDeckList().Count);
        Assert.Equal(0, MgrReflector.Get(MasterData.GetMReflector(18)).deckPosIndex);
    }

    // 足りないアイテムは減らせず、ストーンが足りなければ処理は行われず何も消費しない
    [Fact]
    public void SpendingMoreThanOwnedIsRefused()
    {
        Begin();
        MPersonalItem stone = MgrPersonalItem.GetMItemStone();
        // 80 stones cover the 30-stone use below but not the 100-stone one; the record read here
        // is the baseline for counting new records.
        Send(RewardType.PERSONAL_ITEM, stone.itemId, 80, ItemChangeHistory.Reason.LOGIN_BONUS);
        HItemChange before = LastItemChange();

        bool called = false;
        // The callback runs only when the cost can be paid; at 100 > 80 it is skipped and
        // something is left active on MainCanvas instead.
        WonderStoneFunc.CheckUseStone(100, new ItemChangeHistory.ChangeInfo(ItemChangeHistory.Reason.BATTLE_CONTINUE), () => { called = true; return true; });
        Assert.False(called);
        Assert.True(MainCanvas.IsActive);
        // Taking 81 from 80 owned returns false instead of going negative.
        Assert.False(MgrPersonalItem.AddItem(stone, -81, ItemChangeHistory.Reason.RECOVER_LIFE));

        // 30 of 80 is affordable, so the callback runs and 80 - 30 = 50 remain; the ChangeInfo's
        // second argument, 1, appears as targetIds in the record.
        WonderStoneFunc.CheckUseStone(30, new ItemChangeHistory.ChangeInfo(ItemChangeHistory.Reason.BOX_TIME_SHORTEN, 1), () => { called = true; return true; });
        Assert.True(called);
        GameTest.Restart();
        Assert.Equal(50, MgrPersonalItem.stoneNum);
        HItemChange his = LastItemChange();
        // Only one record was added since the baseline, so the two refused spends wrote no
        // history.
        Assert.Equal(before.hisIndex + 1, his.hisIndex);
        Assert.Equal(ItemChangeHistory.Reason.BOX_TIME_SHORTEN, his.reason);
        Assert.Equal(new[] { 1 }, his.targetIds);
    }

    // バッテリーは使い切ると出撃できず、全回復の時刻は残りの回復時間から決まる
    [Fact]
    public void BatteryRunsOutAndFullRecoveryTimeIsKept()
    {
        Begin();
        for (int i = 0; i < PUserData.MAX_LIFE; i++)
        {
            Assert.True(MgrUserData.AddLife(-1));
        }
        // At zero life a further spend is refused.
        Assert.False(MgrUserData.AddLife(-1));

        GameTest.Restart();
        PUserData data = MgrUserData.Get();
        Assert.Equal(0, data.GetCurrentLife());
        Assert.False(data.IsLifeMax);
        double rest = (data.CalcMaxRecoverTime() - TimeFunc.CurrentTime).TotalSeconds;
        // From empty, full recovery is MAX_LIFE * LIFE_RECOVER_SECONDS away; the 5-second lower
        // margin covers time that passed before this check.
        Assert.InRange(rest, PUserData.MAX_LIFE * PUserData.LIFE_RECOVER_SECONDS - 5, PUserData.MAX_LIFE * PUserData.LIFE_RECOVER_SECONDS);
        Assert.True(MgrUserData.AddLife(5));
        Assert.True(MgrUserData.Get().IsLifeMax);
    }

    // コンテナ: 空き枠に入って開錠待ち → 開錠中 (時刻が来るまで) → 開錠済み → 開けると報酬が入って空き枠に戻る
    [Fact]
    public void TreasureBoxGoesThroughItsStatesByTime()
    {
        Begin();
        MTreasureBox mBox = MasterData.GetMTreasureBox(1);
        RewardResult reward = Send(RewardType.TREASURE_BOX, mBox.treasureBoxId, 1, ItemChangeHistory.Reason.STAGE_CLEAR);
        // storeDataIds[0] is the id of the box record created by the grant.
        PTreasureBox box = MgrTreasureBox.Get(reward.storeDataIds[0]);
        Assert.Equal(PTreasureBox.StateIndex.PENDING, box.stateIndex);
        Assert.Equal(1, MgrTreasureBox.GetHavingCommonNum());

        Assert.True(MgrTreasureBox.StartOpenAction(box));
        // Starting again on a box that is already opening returns false.
        Assert.False(MgrTreasureBox.StartOpenAction(box));
        GameTest.Restart();
        box = MgrTreasureBox.GetNextOpeningBox();
        Assert.Equal(PTreasureBox.StateIndex.OPENING, box.stateIndex);
        // openEndTime is a Unix time of about now + openSeconds, with 5 seconds of slack.
        Assert.InRange(box.openEndTime - TimeFunc.CurrentUnixTime, mBox.openSeconds - 5, mBox.openSeconds);
        // Finishing before the end time returns null and gives nothing.
        Assert.Null(MgrTreasureBox.FinishOpenAction(box));

        // Cutting openSeconds - 60 leaves 60 seconds, so the box is still OPENING; the next 60
        // reaches the end.
        MgrTreasureBox.DecOpenTime(box, mBox.openSeconds - 60);
        Assert.Equal(PTreasureBox.StateIndex.OPENING, box.stateIndex);
        MgrTreasureBox.DecOpenTime(box, 60);
        GameTest.Restart();
        box = MgrTreasureBox.GetFinishedBox();
        Assert.Equal(PTreasureBox.StateIndex.FINISHED, box.stateIndex);

        // 最初のコンテナはチュートリアル用の中身
        List<RewardResult> rewards = MgrTreasureBox.FinishOpenAction(box);
        Assert.Equal(PTreasureBox.StateIndex.NONE, box.stateIndex);
        GameTest.Restart();
        Assert.Null(MgrTreasureBox.GetFinishedBox());
        Assert.Equal(0, MgrTreasureBox.GetHavingCommonNum());
        // Coins fall within the box's coinFrom to coinTo range, and the reflectors come from the
        // tutorial list, which holds two of reflector 2.
        Assert.InRange(MgrPersonalItem.coinNum, mBox.coinFrom, mBox.coinTo);
        Assert.Equal(DummyMReflector.GetTutorialBoxRewards().Count, MgrReflector.GetArrayCount());
        Assert.Equal(2, MgrReflector.GetHavingNum(MasterData.GetMReflector(2)));
        Assert.Equal(ItemChangeHistory.Reason.OPEN_TREASURE_BOX, LastItemChange().reason);
        // One result for the coins plus one per tutorial reflector.
        Assert.Equal(1 + DummyMReflector.GetTutorialBoxRewards().Count, rewards.Count);
    }

    // 開錠時間のない拡張コンテナ (失敗時のコンテナ) は手に入れてすぐに開けられ、まとめて持てる
    [Fact]
    public void ExtraBoxWithoutOpeningTimeIsFinishedAtOnce()
    {
        Begin();
        Send(RewardType.TREASURE_BOX, DummyMTreasureBox.MISSION_FAILED_BOX_ID, 1, ItemChangeHistory.Reason.STAGE_FAILED);
        Send(RewardType.TREASURE_BOX, DummyMTreasureBox.MISSION_FAILED_BOX_ID, 1, ItemChangeHistory.Reason.STAGE_FAILED);
        GameTest.Restart();
        // Both grants stack into a single extra entry with havingNum 2, already FINISHED and not
        // counted as a common box.
        PTreasureBox[] extra = MgrTreasureBox.GetArrayExtra();
        Assert.Single(extra);
        Assert.Equal(2, extra[0].havingNum);
        Assert.Equal(PTreasureBox.StateIndex.FINISHED, extra[0].stateIndex);
        Assert.Equal(0, MgrTreasureBox.GetHavingCommonNum());
    }
}
