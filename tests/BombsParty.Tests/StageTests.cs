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
        StageInfoFunc.ClearStageBattle(StageInfoFunc.GetStageFileInfo(stageId), 1, new BattleScore(), rank);
        TempDataFunc.DeleteData(TempDataFunc.LoadData<TempBattleResult>());
    }

    static void WaitScene(string scene)
    {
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
        return (StageSelect)PageSelecter.GetInstance().GetMainPage(PageSelecter.PageIndex.STAGE_SELECT);
    }

    // 初回起動: タイトルを飛ばして 1 章の最初のステージの戦闘へ
    [Fact]
    public void FirstLaunchGoesStraightToTheFirstStageBattle()
    {
        Begin();
        SceneManager.LoadScene(SceneLoader.TOP_PAGE);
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
        GameObject.Find("TouchScreen").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        WaitScene(SceneLoader.MAIN_PAGE);

        var page = StageSelectPage();
        StagePanel cleared = page.GetPanel(1), next = page.GetPanel(2), notYet = page.GetPanel(3);
        Assert.True(cleared.gameObject.activeInHierarchy && next.gameObject.activeInHierarchy);
        Assert.True(cleared.GetScoreRankImage(ScoreRank.B).gameObject.activeInHierarchy);
        Assert.False(cleared.GetScoreRankImage(ScoreRank.A).gameObject.activeInHierarchy);
        Assert.False(next.GetScoreRankImage(ScoreRank.B).gameObject.activeInHierarchy);
        Assert.Contains("001/003", UnityHost.Dump());

        Tap(notYet);
        Assert.False(page.confirmWindow.isOpen);
        Tap(next);
        Assert.True(page.confirmWindow.isOpen);
        UnityHost.Run(1.0f);
        string dump = UnityHost.Dump();
        Assert.Contains("STAGE . 002", dump);
        Assert.Contains("爆弾：4個", dump);
        var battery = page.confirmWindow.GetComponentInChildren<StageBattery>();
        Assert.Equal(PUserData.MAX_LIFE, battery.GetComponentsInChildren<UnityEngine.UI.Image>().Length);

        page.confirmWindow.buttonStart.onClick.Invoke();
        WaitScene(SceneLoader.BATTLE_PAGE);
        Assert.Equal("stage1-2", StageInfoFunc.GetCurrentStageInfo().stageId);
        Assert.Equal(PUserData.MAX_LIFE - 1, MgrUserData.Get().GetCurrentLife());
    }

    // 2 章の最初はハート 60 個で開く: 1 章を全部 S でクリアしても 9 個なので鍵は掛かったまま、出撃できない
    [Fact]
    public void LockedStageStaysLocked()
    {
        Begin();
        Clear("stage1-1", ScoreRank.S);
        Clear("stage1-2", ScoreRank.S);
        Clear("stage1-3", ScoreRank.S);
        Assert.Equal(9, StageInfoFunc.GetTotalRankHart());

        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        WaitScene(SceneLoader.MAIN_PAGE);
        StageSelectPage().OnButtonNext();
        Assert.True(UnityHost.RunUntil(() => SceneLoader.isLoading));
        WaitScene(SceneLoader.MAIN_PAGE);

        var page = StageSelectPage();
        StagePanel locked = page.GetPanel(4);
        Assert.True(locked.gameObject.activeInHierarchy);
        Assert.True(locked.transform.Find("_lockIcon").gameObject.activeSelf);
        Tap(locked);
        Assert.True(page.confirmWindow.isOpen);
        UnityHost.Run(1.0f);
        Assert.False(page.confirmWindow.buttonStart.enabled);
        Assert.Contains("9/60", UnityHost.Dump());

        // もう一度 S でクリアしてもハートは増えず、開かないまま
        Clear("stage1-3", ScoreRank.S);
        Assert.Equal(9, StageInfoFunc.GetTotalRankHart());
        Assert.False(MasterData.GetMStageLock("stage2-1").IsOpen());
    }
}
