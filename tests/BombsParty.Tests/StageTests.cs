/*
 * Drives stage selection and stage starts through the real scenes: the title page, the main page's
 * stage select with its panels and confirm window, and the battle page. Clear records a stage
 * result as a won battle would and deletes the temporary battle result afterwards. WaitScene
 * blocks until the named scene has loaded and gives it a second to settle. Tap sends a pointer
 * down and then up to a panel. Tests assert on the current scene, on visible objects and on
 * UnityHost.Dump text, and check that a refused start leaves the battery and item-use values
 * unchanged.
 */
using System;
using System.IO;
using BombsParty.SaveData;
using BombsParty.TempData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameTest
{
    static void Begin()
    {
        GameTest.Begin("stage");
    }

    // 戦闘で勝ったのと同じ記録を残す (リザルト画面を見た後なので一時データは消す)
    static void Clear(string stageId, ScoreRank rank)
    {
        // Only the rank differs between tests; the other arguments are fixed at 1 and an empty
        // BattleScore.
        StageInfoFunc.ClearStageBattle(StageInfoFunc.GetStageFileInfo(stageId), 1, new BattleScore(), rank);
        TempDataFunc.DeleteData(TempDataFunc.LoadData<TempBattleResult>());
    }

    static void WaitScene(string scene)
    {
        // Waits for both the scene name and the end of loading, then runs one more second before
        // any assertion.
        Assert.True(UnityHost.RunUntil(() => UnityHost.currentScene == scene && !SceneLoader.isLoading));
        UnityHost.Run(1.0f);
    }

    static void Tap(StagePanel panel)
    {
        panel.OnPointerDown(new PointerEventData());
        panel.OnPointerUp(new PointerEventData());
    }

    static StageSelect StageSelectPage()
    {
        // The cast throws if the main page at STAGE_SELECT is not a StageSelect.
        return (StageSelect)PageSelecter.GetInstance().GetMainPage(PageSelecter.PageIndex.STAGE_SELECT);
    }

    // 初回起動: タイトルを飛ばして 1 章の最初のステージの戦闘へ
    [Fact]
    public void FirstLaunchGoesStraightToTheFirstStageBattle()
    {
        Begin();
        SceneManager.LoadScene(SceneLoader.TOP_PAGE);
        // With nothing cleared, loading the title ends on the battle page, not the main page.
        WaitScene(SceneLoader.BATTLE_PAGE);
        Assert.Equal("stage1-1", StageInfoFunc.GetCurrentStageInfo().stageId);
    }

    // タイトル → タップ → ステージ選択 (ランクと共に並ぶ) → パネル → 確認ウィンドウ → 出撃で選んだステージの戦闘へ
    [Fact]
    public void StageSelectAndConfirmStartTheChosenStage()
    {
        Begin();
        Clear("stage1-1", ScoreRank.B);
        SceneManager.LoadScene(SceneLoader.TOP_PAGE);
        UnityHost.Run(1.0f);
        Assert.Contains("VERSION: " + Application.version, UnityHost.Dump());
        // Invokes the title's full-screen button to move on to the main page.
        GameObject.Find("TouchScreen").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        WaitScene(SceneLoader.MAIN_PAGE);

        var page = StageSelectPage();
        // Panels 1 to 3 are stages 1-1 to 1-3: cleared, next to play, and not yet reachable.
        StagePanel cleared = page.GetPanel(1), next = page.GetPanel(2), notYet = page.GetPanel(3);
        Assert.True(cleared.gameObject.activeInHierarchy && next.gameObject.activeInHierarchy);
        // Only the earned rank image, B, is shown; the next stage shows none.
        Assert.True(cleared.GetScoreRankImage(ScoreRank.B).gameObject.activeInHierarchy);
        Assert.False(cleared.GetScoreRankImage(ScoreRank.A).gameObject.activeInHierarchy);
        Assert.False(next.GetScoreRankImage(ScoreRank.B).gameObject.activeInHierarchy);
        Assert.Contains("001/003", UnityHost.Dump());

        Tap(notYet);
        // Tapping an unreachable panel leaves the confirm window closed.
        Assert.False(page.confirmWindow.isOpen);
        Tap(next);
        Assert.True(page.confirmWindow.isOpen);
        UnityHost.Run(1.0f);
        string dump = UnityHost.Dump();
        Assert.Contains("STAGE . 002", dump);
        Assert.Contains("爆弾：4個", dump);
        var battery = page.confirmWindow.GetComponentInChildren<StageBattery>();
        // A full battery shows MAX_LIFE images.
        Assert.Equal(PUserData.MAX_LIFE, battery.GetComponentsInChildren<UnityEngine.UI.Image>().Length);

        page.confirmWindow.buttonStart.onClick.Invoke();
        WaitScene(SceneLoader.BATTLE_PAGE);
        Assert.Equal("stage1-2", StageInfoFunc.GetCurrentStageInfo().stageId);
        // Starting spends one life.
        Assert.Equal(PUserData.MAX_LIFE - 1, MgrUserData.Get().GetCurrentLife());
    }

    // 出撃アイテム: アイテムの出るステージで選んだ 3 つ目のアイテムは、出す数の少ないステージを開くと外れ、出撃で使われない
    [Fact]
    public void ItemSelectedForAnotherStageIsNotUsedWhereItIsNotOffered()
    {
        Begin();
        Clear("stage1-1", ScoreRank.B);
        Clear("stage1-2", ScoreRank.B);
        var rate = MgrPersonalItem.GetMItem(MgrPersonalItem.PersonalItemId.STAGE_ADD_DAMAGE_RATE);
        MgrPersonalItem.AddItem(rate, 1, ItemChangeHistory.Reason.BOUGHT_SHOP_ITEM);
        int rateNum = MgrPersonalItem.GetItemNum(rate);
        // 1-3 をフィールドアイテムの出るステージにする (アイテムセットも選べる)
        var stage3 = (StageEditInfo)StageInfoDatabase.GetCachedStageInfo(StageInfoFunc.GetStageFileInfo("stage1-3"));
        var items = stage3.items;
        // One field item makes stage 1-3 offer a third item button.
        stage3.items = new[] { new ItemData { itemId = 1, weight = 1 } };
        try {
            SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
            WaitScene(SceneLoader.MAIN_PAGE);
            var page = StageSelectPage();
            Tap(page.GetPanel(3));
            UnityHost.Run(1.0f);
            var buttons = page.confirmWindow.GetComponentsInChildren<StageItemButton>();
            // In stage 1-3 the damage-rate item is on button 2.
            Assert.Equal(rate.itemId, buttons[2].mItem.itemId);
            buttons[2].OnPointerClick(new PointerEventData());
            Assert.True(buttons[2].selected);
            page.confirmWindow.OnClose();
            Assert.True(UnityHost.RunUntil(() => !page.confirmWindow.isOpen));

            Tap(page.GetPanel(2));
            UnityHost.Run(1.0f);
            // Opening stage 1-2 clears that selection; there the same item is on button 1, and
            // starting leaves its count unchanged.
            Assert.False(buttons[2].selected);
            Assert.Equal(rate.itemId, buttons[1].mItem.itemId);
            page.confirmWindow.buttonStart.onClick.Invoke();
            WaitScene(SceneLoader.BATTLE_PAGE);
            Assert.Equal("stage1-2", StageInfoFunc.GetCurrentStageInfo().stageId);
            Assert.Equal(rateNum, MgrPersonalItem.GetItemNum(rate));
        } finally {
            stage3.items = items;
        }
    }

    // 出撃アイテム: 選んだアイテムが出撃までになくなっていると、出撃せず、バッテリーも他のアイテムの使用の印も残らない
    [Fact]
    public void SelectedItemNoLongerOwnedStopsTheStartBeforeTheBattery()
    {
        Begin();
        Clear("stage1-1", ScoreRank.B);
        var energy = MgrPersonalItem.GetMItem(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY);
        var rate = MgrPersonalItem.GetMItem(MgrPersonalItem.PersonalItemId.STAGE_ADD_DAMAGE_RATE);
        MgrPersonalItem.AddItem(energy, 1, ItemChangeHistory.Reason.BOUGHT_SHOP_ITEM);
        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        WaitScene(SceneLoader.MAIN_PAGE);

        var page = StageSelectPage();
        Tap(page.GetPanel(2));
        UnityHost.Run(1.0f);
        var buttons = page.confirmWindow.GetComponentsInChildren<StageItemButton>();
        buttons[0].OnPointerClick(new PointerEventData());
        buttons[1].OnPointerClick(new PointerEventData());
        Assert.True(buttons[0].selected && buttons[1].selected);
        // Empties rate by subtracting its whole count after both buttons were selected.
        MgrPersonalItem.AddItem(rate, -MgrPersonalItem.GetItemNum(rate), ItemChangeHistory.Reason.USE_ON_BATTLE);   // 出撃の前に使い切った

        page.confirmWindow.buttonStart.onClick.Invoke();
        UnityHost.Run(1.0f);
        // The start stops with the not-owned message on the main page, keeps the battery full and
        // writes no STAGE_ITEM_USE mark for energy.
        Assert.Contains(rate.name + "を所持していません", UnityHost.Dump());
        Assert.Equal(SceneLoader.MAIN_PAGE, UnityHost.currentScene);
        Assert.Equal(PUserData.MAX_LIFE, MgrUserData.Get().GetCurrentLife());
        Assert.Equal(0L, MgrUserValue.Get(UserValueKeyHelper.WithId(UserValueKey.STAGE_ITEM_USE, energy.itemId)));
    }

    // 2 章の最初はハート 60 個で開く: 1 章を全部 S でクリアしても 9 個なので鍵は掛かったまま、出撃できない
    [Fact]
    public void LockedStageStaysLocked()
    {
        Begin();
        Clear("stage1-1", ScoreRank.S);
        Clear("stage1-2", ScoreRank.S);
        Clear("stage1-3", ScoreRank.S);
        // Three S clears give 9 hearts, so each S is worth 3.
        Assert.Equal(9, StageInfoFunc.GetTotalRankHeart());

        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        WaitScene(SceneLoader.MAIN_PAGE);
        StageSelectPage().OnButtonNext();
        // Waiting for loading to begin first keeps WaitScene from passing on the page that is
        // still showing.
        Assert.True(UnityHost.RunUntil(() => SceneLoader.isLoading));
        WaitScene(SceneLoader.MAIN_PAGE);

        var page = StageSelectPage();
        StagePanel locked = page.GetPanel(4);
        Assert.True(locked.gameObject.activeInHierarchy);
        // Panel 4 is the first stage of the next chapter, shown with its lock icon.
        Assert.True(locked.transform.Find("_lockIcon").gameObject.activeSelf);
        Tap(locked);
        Assert.True(page.confirmWindow.isOpen);
        UnityHost.Run(1.0f);
        // The confirm window opens, but its start button is disabled and the heart count reads
        // 9/60.
        Assert.False(page.confirmWindow.buttonStart.enabled);
        Assert.Contains("9/60", UnityHost.Dump());

        // もう一度 S でクリアしてもハートは増えず、開かないまま
        Clear("stage1-3", ScoreRank.S);
        // Clearing a stage again with the same rank adds no hearts.
        Assert.Equal(9, StageInfoFunc.GetTotalRankHeart());
        Assert.False(MasterData.GetMStageLock("stage2-1").IsOpen());
    }
}
