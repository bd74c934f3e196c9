/*
 * Exercises the result page and the main-menu pages through UnityHost. Each test calls Begin,
 * which also syncs the clock with GameServerStandIn, then writes saved data straight through the
 * managers. It opens a page with OpenMainPage and clicks buttons either by component or by object
 * name. Checks read child Text components or search the whole scene text from UnityHost.Dump.
 * Several tests call GameTest.Restart and reopen the page, because Restart keeps the data folder
 * and so shows what persisted.
 */
using System;
using System.Collections;
using System.IO;
using BombsParty.Page.BattleResult;
using BombsParty.SaveData;
using BombsParty.TempData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PagesTests : GameTest
{
    static void Begin()
    {
        GameTest.Begin("pages");
        // The clock is synced first, and later tests expect it to be enabled; the network test
        // shows what happens when the sync fails.
        GameTest.Run(TimeFunc.SyncTime(true));
        Assert.True(TimeFunc.IsEnable);
    }





    // 戦闘で 1-1 に勝ったのと同じ記録 (リザルトは見終えたので一時データは消す)
    static void ClearFirstStage()
    {
        StageInfoFunc.ClearStageBattle(StageInfoFunc.GetStageFileInfo("stage1-1"), 1, new BattleScore(), ScoreRank.A);
        TempDataFunc.DeleteData(TempDataFunc.LoadData<TempBattleResult>());
    }

    static void AddItem(MPersonalItem item, int num)
    {
        // Every item the tests add is recorded with the reason STAGE_CLEAR.
        MgrPersonalItem.AddItem(item, num, ItemChangeHistory.Reason.STAGE_CLEAR);
    }

    // メイン画面を開き、下のメニューでページを切り替える
    static T OpenMainPage<T>(PageSelecter.PageIndex index) where T : MonoBehaviour
    {
        // Loads the main scene, waits for the load to finish, gives the page 1 s, then presses the
        // menu button for index.
        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        Assert.True(UnityHost.RunUntil(() => UnityHost.currentScene == SceneLoader.MAIN_PAGE && !SceneLoader.isLoading));
        UnityHost.Run(1f);
        var selecter = PageSelecter.GetInstance();
        selecter.GetMenuTransform(index).GetComponent<Button>().onClick.Invoke();
        Assert.True(UnityHost.RunUntil(() => selecter.IsSelected(index)));
        UnityHost.Run(0.5f);
        // The cast throws InvalidCastException if index does not lead to a page of type T.
        return (T)selecter.GetMainPage(index);
    }

    static void Click(Component c)
    {
        // onClick is invoked directly, with no pointer hit test, and 0.5 s then runs so the
        // click's effects can appear.
        c.GetComponent<Button>().onClick.Invoke();
        UnityHost.Run(0.5f);
    }

    static void Click(string name)
    {
        // The first button with that name wins, in the order FindObjectsOfType returns them, so
        // duplicate names may pick any of them.
        foreach (var button in UnityEngine.Object.FindObjectsOfType<Button>()) {
            if (button.name == name) {
                Click(button);
                return;
            }
        }
        // On failure, the scene dump is attached to show which buttons did exist.
        Assert.Fail("no button " + name + "\n" + UnityHost.Dump());
    }

    static string Text(Component c, string child)
    {
        // Finds only a direct child by name, and a missing child or Text component throws.
        return c.transform.Find(child).GetComponent<Text>().text;
    }

    static void CloseGachaWindow()
    {
        GachaOpenWindow window;
        // Keeps clicking until no gacha window remains, waiting 2.5 s after each click, because
        // opening several rewards can show one window after another.
        while ((window = UnityEngine.Object.FindObjectOfType<GachaOpenWindow>()) != null) {
            window.OnPointerClick(new PointerEventData());
            UnityHost.Run(2.5f);
        }
    }

    // 勝った後のリザルト: ステージ、スコア、ランク、コンテナ、初回クリア報酬、ランキング、スコア詳細、投稿、次へ
    [Fact]
    public void BattleResultShowsScoreRankRewardsAndRanking()
    {
        Begin();
        GameTest.Run(new ApiRegNewUser().Execute());
        // The added player's 3000 score is what the ranking checks below look for.
        GameServerStandIn.AddPlayer("ボブ", "stage1-1", 3000);
        var score = new BattleScore();
        score.AddDefeatDurability(30);
        score.UpdateMaxCombo(2);
        score.AddRestBombs(1);
        // The stage is cleared directly with this score and rank A instead of through a battle.
        StageInfoFunc.ClearStageBattle(StageInfoFunc.GetStageFileInfo("stage1-1"), 1, score, ScoreRank.A);

        SceneManager.LoadScene(SceneLoader.BATTLE_RESULT);
        var page = UnityEngine.Object.FindObjectOfType<BattleResultPage>();
        // The first-clear reward text marks the point at which the page has finished showing.
        Assert.True(UnityHost.RunUntil(() => UnityHost.Dump().Contains("初回クリア特典")));
        Assert.Equal("001", Text(page, "_stageIndex"));
        // "{0:#,###}" groups thousands, so 12345 becomes "12,345", while the details check uses
        // "#,##0", which still prints "0" for zero.
        Assert.Equal(string.Format("{0:#,###}", score.totalScore), Text(page, "_score"));
        var rank = page.transform.Find("_rankImage").GetComponent<Image>().sprite;
        Assert.Same(page.GetRankSprite(ScoreRank.A), rank);
        // Comparing with both sprites proves the rank image is the A sprite and not merely any
        // rank sprite.
        Assert.NotSame(page.GetRankSprite(ScoreRank.S), rank);
        Assert.Equal("ステキなコンテナ", Text(page.transform.Find("_rewardInfo"), "_rewardName"));
        // The reward container is saved as box 1 and stays PENDING.
        Assert.Equal(PTreasureBox.StateIndex.PENDING, MgrTreasureBox.Get(1).stateIndex);
        string dump = UnityHost.Dump();
        Assert.Contains("チューニング×2", dump);
        Assert.Contains("SCORE : 3000", dump);
        Assert.Contains("ボブ", dump);

        Click("_baseButton");
        UnityHost.Run(1f);
        // One second after the dialog closes, the next button is at full size.
        Assert.Equal(Vector3.one, page.transform.Find("_buttonNext").localScale);
        Click("ButtonScoreDetails");
        Assert.Contains("合計　　　　　　：<b>" + string.Format("{0:#,##0}", score.totalScore), UnityHost.Dump());
        Click("_baseButton");
        Click("ButtonTwitter");
        // The share button's message is waited for because it appears only after a delay.
        Assert.True(UnityHost.RunUntil(() => UnityHost.Dump().Contains("アプリがインストールされていません")));
        Click("_baseButton");

        Click("_buttonNext");
        Assert.True(UnityHost.RunUntil(() => UnityHost.currentScene == SceneLoader.MAIN_PAGE));
    }

    // 格納庫: 開錠を始め、時間が過ぎたら開封して中身を得る。別の箱はストーンで時短して今すぐ開く。再起動しても残る
    [Fact]
    public void TreasureBoxOpensAfterItsTimeAndShortensWithStones()
    {
        Begin();
        ClearFirstStage();
        // The box from clearing stage 1-1 fills the first panel, and box 3 fills the second.
        MgrTreasureBox.AddTreasureBox(MasterData.GetMTreasureBox(3));
        AddItem(MgrPersonalItem.GetMItemStone(), 100);
        var page = OpenMainPage<TreasureBoxPage>(PageSelecter.PageIndex.GACHA);
        TreasureBoxPanel first = page.panelList[0], second = page.panelList[1];
        Assert.Equal("開錠時間 08:00:00", Text(first, "_stateText"));
        Assert.Equal("オカシなコンテナ", Text(second, "_nameText"));

        Click(first);
        // Clicking the panel opens a dialog, and its cloned base button starts the unlock.
        Click("_baseButton(Clone)"); // 開錠開始
        Assert.True(first.IsOpening());
        UnityHost.Run(1.5f);
        // After 1.5 s, the 8-hour countdown shows a value such as 07:59:58.
        Assert.StartsWith("07:59:5", Text(first, "_timeText"));

        // 時間が過ぎる
        first.pTreasureBox.openEndTime = TimeFunc.CurrentUnixTime - 1;
        UnityHost.Run(1.5f);
        Assert.Equal("開封できます", Text(first, "_stateText"));
        Click(first);
        UnityHost.Run(2.5f);
        // Coins and reflectors show only that the box paid out something, because the exact
        // contents are not fixed.
        Assert.True(MgrPersonalItem.coinNum >= 500);
        Assert.True(MgrReflector.GetArrayCount() > 0);
        CloseGachaWindow();
        Assert.True(first.IsEmpty());

        // 12 時間のコンテナ: 開錠を始めて、ストーン 72 個で今すぐ開く
        Click(second);
        Click("_baseButton(Clone)");
        Click(second);
        // Unlocking immediately costs 72 stones, so 100 − 72 = 28 remain.
        Assert.Equal("72", Text(UnityEngine.Object.FindObjectOfType<DialogButtonStone>(), "_priceText"));
        Click("_buttonForStone");
        UnityHost.Run(2.5f);
        Assert.Equal(28, MgrPersonalItem.stoneNum);
        CloseGachaWindow();
        Assert.True(second.IsEmpty());
        int coins = MgrPersonalItem.coinNum;

        // Restart keeps the data folder, so the opened boxes and balances must come back from
        // disk.
        GameTest.Restart();
        page = OpenMainPage<TreasureBoxPage>(PageSelecter.PageIndex.GACHA);
        Assert.All(page.panelList, p => Assert.True(p.IsEmpty()));
        Assert.Equal(28, MgrPersonalItem.stoneNum);
        Assert.Equal(coins, MgrPersonalItem.coinNum);
    }

    // 格納庫: 通信できないうちに開くと警告だけが出る。通信が戻ってから開き直すとコンテナが並ぶ
    [Fact]
    public void TreasureBoxPageListsContainersOnceTheNetworkIsBack()
    {
        Begin();
        foreach (string stageId in new[] { "stage1-1", "stage1-2", "stage1-3" }) {
            // Each cleared stage also deletes the TempBattleResult that its clear saved.
            StageInfoFunc.ClearStageBattle(StageInfoFunc.GetStageFileInfo(stageId), 1, new BattleScore(), ScoreRank.A);
            TempDataFunc.DeleteData(TempDataFunc.LoadData<TempBattleResult>());
        }
        string serverUrl = ApiRequestBase.API_SERVER_URL;
        // Port 1 on the local machine is not served, so SyncTime fails and leaves the clock
        // disabled.
        ApiRequestBase.API_SERVER_URL = "http://127.0.0.1:1/";
        GameTest.Run(TimeFunc.SyncTime(true));
        Assert.False(TimeFunc.IsEnable);
        var page = OpenMainPage<TreasureBoxPage>(PageSelecter.PageIndex.GACHA);
        Assert.Contains("ネットワークへの接続が必要です", UnityHost.Dump());
        // While the clock is disabled, the page lists no panels.
        Assert.Empty(page.panelList);

        ApiRequestBase.API_SERVER_URL = serverUrl;
        GameTest.Run(TimeFunc.SyncTime(true));
        Assert.True(TimeFunc.IsEnable);
        var selecter = PageSelecter.GetInstance();
        // Switching to stage select and back reopens the same page instance, which must refill its
        // panels now that the clock is enabled.
        foreach (var index in new[] { PageSelecter.PageIndex.STAGE_SELECT, PageSelecter.PageIndex.GACHA }) {
            selecter.GetMenuTransform(index).GetComponent<Button>().onClick.Invoke();
            Assert.True(UnityHost.RunUntil(() => selecter.IsSelected(index)));
            UnityHost.Run(0.5f);
        }
        Assert.DoesNotContain("ネットワークへの接続が必要です", UnityHost.Dump());
        Assert.Equal("ステキなコンテナ", Text(page.panelList[0], "_nameText"));
    }

    // ダイアログ: 開いたまま文を変えると配置し直すが、ボタンと報酬は増えない
    [Fact]
    public void DialogTextChangeKeepsItsButtonsAndRewards()
    {
        Begin();
        ClearFirstStage();
        OpenMainPage<StageSelect>(PageSelecter.PageIndex.STAGE_SELECT);
        DialogWindow yesNo = DialogFunc.AddDialogYesNo("確認", "よろしいですか？", null);
        DialogWindow reward = DialogFunc.AddRewardDialog("初回クリア特典", string.Empty, new System.Collections.Generic.List<RewardResult> {
            new RewardResult(new RewardData(RewardType.PERSONAL_ITEM, 1, 100)),
            new RewardResult(new RewardData(RewardType.PERSONAL_ITEM, 2, 10)),
        });
        UnityHost.Run(0.5f);
        // The text is changed twice, so a second layout pass would show any duplicated buttons or
        // rewards.
        for (int i = 0; i < 2; i++) {
            yesNo.text = "本当によろしいですか？";
            reward.text = "おめでとうございます";
            UnityHost.Run(0.5f);
        }
        Assert.Contains("本当によろしいですか？", UnityHost.Dump());
        Assert.Equal(2, yesNo.GetComponentsInChildren<DialogButton>().Length);
        Assert.Equal(2, reward.GetComponentsInChildren<DialogReward>().Length);
        // A reward dialog built this way has a single button.
        Assert.Single(reward.GetComponentsInChildren<DialogButton>());
    }

    // 編成: デッキ外のリフレクターをドラッグでデッキに入れ、別のリフレクターをアップグレードする。再起動しても残る
    [Fact]
    public void DeckChangeAndUpgradeAreKept()
    {
        Begin();
        ClearFirstStage();
        foreach (int id in new[] { 2, 3, 18, 19, 22 }) {
            // Reflector 2 gets 2 copies and the others get one each, giving 5 owned reflectors.
            MgrReflector.AddReflector(MasterData.GetMReflector(id), id == 2 ? 2 : 1);
        }
        AddItem(MgrPersonalItem.GetMItemCoin(), 100);
        var page = OpenMainPage<DeckOrganizePage>(PageSelecter.PageIndex.REFLECTOR);
        // The denominator is every reflector in the master data.
        Assert.Equal("5 / " + MasterData.GetMReflectorList().Count, Text(page, "_havingInfo"));

        Click(page.panelList.Find(p => p.reflectorId == 22));
        Assert.Contains("タルト", UnityHost.Dump());
        Click("_btnDeckChange");
        var window = UnityEngine.Object.FindObjectOfType<DeckChangeWindow>();
        var drag = new PointerEventData();
        window.panels[0].OnBeginDrag(drag);
        // Panel 0 is dropped 100 pixels below panel 2's screen point. After the decision,
        // reflector 22 sits at deck index 2 and reflector 3 is out of the deck (index 0).
        drag.position = Camera.main.WorldToScreenPoint(window.panels[2].transform.position) + new Vector3(0, -100, 0);
        window.panels[0].OnDrag(drag);
        window.panels[0].OnEndDrag(drag);
        Click("_btnDecide");
        UnityHost.Run(0.5f);

        Click(page.panelList.Find(p => p.reflectorId == 2));
        Click("_btnUpgrade");
        Assert.Equal("40", Text(UnityEngine.Object.FindObjectOfType<UpgradeConfirm>().btnUpgrade, "_priceText"));
        // The second press is the confirm dialog's own upgrade button. It spends 40 of the 100
        // coins, leaving 60.
        Click("_btnUpgrade");
        Assert.Contains("レベル：1 => 2", UnityHost.Dump());
        Assert.Equal(60, MgrPersonalItem.coinNum);

        GameTest.Restart();
        page = OpenMainPage<DeckOrganizePage>(PageSelecter.PageIndex.REFLECTOR);
        Assert.Equal(2, MgrReflector.Get(MasterData.GetMReflector(22)).deckPosIndex);
        Assert.Equal(0, MgrReflector.Get(MasterData.GetMReflector(3)).deckPosIndex);
        Assert.Equal(2, MgrReflector.Get(MasterData.GetMReflector(2)).level);
        Assert.Equal("Lv.2", Text(page.panelList.Find(p => p.reflectorId == 2).transform.Find("_frame"), "_level"));
        Assert.Equal(60, MgrPersonalItem.coinNum);
    }

    // ショップ: 棚と商品が並び、ストーンで買った品が増える。再起動しても残る
    [Fact]
    public void ShopBuysAnItemWithStones()
    {
        Begin();
        ClearFirstStage();
        AddItem(MgrPersonalItem.GetMItemStone(), 150);
        int before = MgrPersonalItem.GetItemNum(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY);
        var page = OpenMainPage<ShopItemListPage>(PageSelecter.PageIndex.SHOP);
        string dump = UnityHost.Dump();
        Assert.Contains("ミッション用アイテム", dump);
        Assert.Contains("コンテナ販売", dump);
        Assert.Contains("¥ 120", dump);
        Assert.Equal("150", Text(page, "_stoneNum"));

        // The first panel found with that name is the energy pack.
        Click("_panelBase(Clone)"); // エネルギーパック
        Assert.Contains("『エネルギーパック』\\nを購入します。", UnityHost.Dump());
        Click("_buttonForStone");
        Assert.Contains("を購入しました", UnityHost.Dump());
        Click("_baseButton");
        // The pack costs 100 stones, so 150 − 100 = 50 remain.
        Assert.Equal("50", Text(page, "_stoneNum"));
        Assert.Equal(before + 1, MgrPersonalItem.GetItemNum(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY));

        GameTest.Restart();
        page = OpenMainPage<ShopItemListPage>(PageSelecter.PageIndex.SHOP);
        Assert.Equal("50", Text(page, "_stoneNum"));
        Assert.Equal(before + 1, MgrPersonalItem.GetItemNum(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY));
    }

    // 期間限定: その日の商品がサーバから届いて棚に並び、1日に買える回数まで買うと売り切れ。同じ日なら再起動しても売り切れのまま
    [Fact]
    public void LimitedShelfSellsTheDaysItemUpToItsDailyLimit()
    {
        Begin();
        ClearFirstStage();
        // Registering the user and syncing the day's data are both needed before the limited shelf
        // can appear.
        GameTest.Run(new ApiRegNewUser().Execute());
        GameTest.Run(MgrDailyData.Sync(TimeFunc.CurrentDateIndex));
        AddItem(MgrPersonalItem.GetMItemStone(), 150);
        int before = MgrPersonalItem.GetItemNum(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY);
        OpenMainPage<ShopItemListPage>(PageSelecter.PageIndex.SHOP);
        Assert.Contains("_titleText \"期間限定\"", UnityHost.Dump());
        ShopItemPanel daily = UnityEngine.Object.FindObjectOfType<ShopItemPanel>(); // 期間限定のエネルギーパック (1日1回)
        Assert.Equal("50", Text(daily, "_priceText"));

        Click(daily);
        Click("_buttonForStone");
        Click("_baseButton");
        // The limited pack costs 50 stones, so 150 − 50 = 100 remain.
        Assert.Equal(100, MgrPersonalItem.stoneNum);
        Assert.Equal(before + 1, MgrPersonalItem.GetItemNum(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY));
        Assert.Equal("----", Text(daily, "_priceText"));
        Assert.False(daily.GetComponent<Button>().enabled);
        // OnTapped is called directly, bypassing the disabled button, yet no purchase prompt
        // appears.
        daily.OnTapped();
        Assert.DoesNotContain("を購入します", UnityHost.Dump());

        // After Restart on the same day, the item is still sold out, so the purchase count was
        // saved.
        GameTest.Restart();
        OpenMainPage<ShopItemListPage>(PageSelecter.PageIndex.SHOP);
        Assert.Equal("----", Text(UnityEngine.Object.FindObjectOfType<ShopItemPanel>(), "_priceText"));
        Assert.Equal(100, MgrPersonalItem.stoneNum);
    }

    // 期間限定: その日のデータが届く前に開いたショップにも、届いた後に開き直せば期間限定の棚が並ぶ
    [Fact]
    public void LimitedShelfAppearsOnceTheDaysDataArrives()
    {
        Begin();
        ClearFirstStage();
        GameTest.Run(new ApiRegNewUser().Execute());
        // The shop is opened before the day's data exists, so the limited shelf is absent.
        OpenMainPage<ShopItemListPage>(PageSelecter.PageIndex.SHOP);
        Assert.DoesNotContain("_titleText \"期間限定\"", UnityHost.Dump());

        GameTest.Run(MgrDailyData.Sync(TimeFunc.CurrentDateIndex));
        // Reopening the shop after the sync rebuilds it with the limited shelf.
        OpenMainPage<ShopItemListPage>(PageSelecter.PageIndex.SHOP);
        Assert.Contains("_titleText \"期間限定\"", UnityHost.Dump());
        Assert.Equal("50", Text(UnityEngine.Object.FindObjectOfType<ShopItemPanel>(), "_priceText"));
    }

    // 足りない時: 買い物もアップグレードも断られ、ダイアログが出て、何も減らない
    [Fact]
    public void BuyingOrUpgradingWithoutEnoughCurrencyIsRefused()
    {
        Begin();
        ClearFirstStage();
        MgrReflector.AddReflector(MasterData.GetMReflector(2), 3);
        // 50 stones are less than the 100 the energy pack cost above, and 30 coins are less than
        // the 40 an upgrade cost above.
        AddItem(MgrPersonalItem.GetMItemStone(), 50);
        AddItem(MgrPersonalItem.GetMItemCoin(), 30);
        int before = MgrPersonalItem.GetItemNum(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY);

        OpenMainPage<ShopItemListPage>(PageSelecter.PageIndex.SHOP);
        Click("_panelBase(Clone)");
        Click("_buttonForStone");
        Assert.Contains("ワンダーストーンが不足しています", UnityHost.Dump());
        Assert.Equal(50, MgrPersonalItem.stoneNum);
        Assert.Equal(before, MgrPersonalItem.GetItemNum(MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY));
        Click("_baseButton");

        var page = OpenMainPage<DeckOrganizePage>(PageSelecter.PageIndex.REFLECTOR);
        Click(page.panelList.Find(p => p.reflectorId == 2));
        Click("_btnUpgrade");
        // The first press opens the confirm dialog, and the second tries the upgrade.
        Click("_btnUpgrade");
        Assert.Contains("費用が不足しています", UnityHost.Dump());
        Assert.Equal(30, MgrPersonalItem.coinNum);
        // The refused upgrade leaves the coins at 30 and the reflector at level 1.
        Assert.Equal(1, MgrReflector.Get(MasterData.GetMReflector(2)).level);
    }
}
