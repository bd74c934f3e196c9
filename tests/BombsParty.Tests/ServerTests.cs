using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using BombsParty.Purchase;
using BombsParty.SaveData;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// ゲームサーバ・ストア・広告・通知: ゲームのクライアントコードを代役 (stubs/) に向けて動かす
public class ServerTests : GameTest
{
    static void Begin(bool serverUp = true)
    {
        GameTest.Begin("server");
        BillingStore.Reset();
        Advertisement.Reset();
        DeviceNotification.Reset();
        StaticVariables.CHECK_NAME_INPUT = false;
        // The URL is swapped before any request, so the time sync below and every later request in
        // the test fail.
        if (!serverUp) ApiRequestBase.API_SERVER_URL = "http://127.0.0.1:1/"; // 誰も待っていないポート
        MgrUserData.Get();
        MgrUserData.UpdateMaxStageId("stage1-3"); // チュートリアルを終えたところ
        // With the server down this sync fails and leaves TimeFunc disabled, which the last test
        // checks.
        GameTest.Run(TimeFunc.SyncTime(true), 20);
    }

    static bool Shown(string text)
    {
        // Searches every Text object in the scene, so a match can come from any window, not only
        // the one under test.
        return UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.text != null && t.text.Contains(text));
    }

    // ダイアログのボタンを押す (出るまでフレームを回す)
    static void Click(string text)
    {
        DialogButton button = null;
        // Waits, with a limit of 20, for a DialogButton whose child Text starts with the label;
        // the assertion message names the missing label.
        Assert.True(UnityHost.RunUntil(() => (button = UnityEngine.Object.FindObjectsOfType<DialogButton>()
            .FirstOrDefault(b => b.GetComponentInChildren<Text>().text.StartsWith(text))) != null, 20), "no button " + text);
        button.OnButtonClick();
        // Runs half a second after the press so the dialog's action can take effect before the
        // next step.
        UnityHost.Run(0.5f);
    }

    static void Register()
    {
        // Registers directly through ApiRegNewUser, skipping the consent and bonus dialogs, for
        // tests that only need a registered user.
        GameTest.Run(new ApiRegNewUser().Execute(), 20);
        Assert.True(MgrUserData.isRegistered);
    }

    // 初回ログイン: 利用規約 → ユーザ登録 → ログインボーナス → 名前入力 (空の名前は断られる) → 未送信のリフレクターとアイテム増減の送信
    [Fact]
    public void FirstLoginRegistersGivesTheBonusAndSendsTheName()
    {
        Begin();
        int coin = MgrPersonalItem.coinNum, stone = MgrPersonalItem.stoneNum;
        // These copies are added before registration, so they can only reach the server through a
        // later sync.
        MgrReflector.AddReflector(MasterData.GetMReflector(2), 3);

        LoginFunc.StartLoginCoroutine(LoginFunc.Place.MAIN_PAGE);
        Assert.True(UnityHost.RunUntil(() => Shown("利用規約・プライバシーポリシーへの同意")));
        Assert.False(MgrUserData.isRegistered);
        Click("同意する");

        // This OK closes the login-bonus dialog; the bonus is 500 coins and 10 stones.
        Click("OK");
        Assert.True(MgrUserData.isRegistered);
        Assert.NotNull(GameServerStandIn.GetUser(MgrUserData.userId));
        Assert.Equal(coin + 500, MgrPersonalItem.coinNum);
        Assert.Equal(stone + 10, MgrPersonalItem.stoneNum);

        RegNameWindow window = null;
        Assert.True(UnityHost.RunUntil(() => (window = UnityEngine.Object.FindObjectsOfType<RegNameWindow>().FirstOrDefault()) != null));
        InputField input = window.GetComponentInChildren<InputField>();
        input.text = "";
        // An empty name brings up the prompt, and the server name stays empty.
        window.OnClickDicide();
        Assert.True(Shown("名前を入力してください"));
        Click("ＯＫ");
        Assert.Equal("", GameServerStandIn.GetUser(MgrUserData.userId).name);

        input.text = "アリス";
        window.OnClickDicide();
        Assert.True(UnityHost.RunUntil(() => MgrUserText.Get(UserTextKey.USER_NAME) == "アリス"));
        Assert.Equal("アリス", GameServerStandIn.GetUser(MgrUserData.userId).name);
        // Registering a name adds 100 more stones.
        Assert.Equal(stone + 10 + 100, MgrPersonalItem.stoneNum);
        Click("ＯＫ");
        Assert.True(UnityHost.RunUntil(() => PurchaseManager.IsInitialized()));

        // 登録前に増えたリフレクターと、ボーナス・名前の報酬のアイテム増減がサーバに届く
        var user = GameServerStandIn.GetUser(MgrUserData.userId);
        // Three item changes are expected: the coin bonus, the stone bonus and the name reward.
        Assert.True(UnityHost.RunUntil(() => user.reflectors.ContainsKey(2) && user.itemChanges.Count == 3));
        Assert.Equal(3, user.reflectors[2].havingNum);
        // itemId 2 carries the single 500-coin entry, and itemId 1 carries the stone entries 10
        // and 100 in that order.
        var bonusCoin = user.itemChanges.Values.Single(h => h.itemId == 2);
        Assert.Equal(("LOGIN_BONUS", 500, coin + 500), (bonusCoin.reason, bonusCoin.changeNum, bonusCoin.afterNum));
        Assert.Equal(new[] { 10, 100 }, user.itemChanges.Values.Where(h => h.itemId == 1).Select(h => h.changeNum));
        // The sent-id counter reaches 3, the number of records delivered.
        Assert.Equal(3L, MgrUserValue.Get(UserValueKey.HIS_ITEM_CHANGE_SENDED_ID));

        // 同じ日にもう一度メイン画面に来てもボーナスは二度もらえない
        UnityHost.Run(1f);
        LoginFunc.StartLoginCoroutine(LoginFunc.Place.MAIN_PAGE);
        UnityHost.Run(2f);
        // A second login on the same day leaves coins at coin + 500.
        Assert.Equal(coin + 500, MgrPersonalItem.coinNum);
    }

    // 同期の返事を待つ間に予約されたリフレクターは、送信が済んでも予約に残り、次の送信で届く
    [Fact]
    public void ReflectorReservedWhileSyncIsSendingIsSentNextTime()
    {
        Begin();
        Register();
        MgrReflector.AddReflector(MasterData.GetMReflector(2), 3);
        // A non-null return means a send was started; reflector 2 is part of it.
        Assert.NotNull(ServerDataSyncFunc.CheckSendSyncData());
        // Reflector 3 is added while that send is in flight, so it is not in it and is still
        // absent on the server a second later.
        MgrReflector.AddReflector(MasterData.GetMReflector(3), 1);
        var user = GameServerStandIn.GetUser(MgrUserData.userId);
        Assert.True(UnityHost.RunUntil(() => user.reflectors.ContainsKey(2)));
        UnityHost.Run(1f);
        Assert.False(user.reflectors.ContainsKey(3));

        // The next send delivers reflector 3 with its single copy.
        Assert.NotNull(ServerDataSyncFunc.CheckSendSyncData());
        Assert.True(UnityHost.RunUntil(() => user.reflectors.ContainsKey(3), 5));
        Assert.Equal(1, user.reflectors[3].havingNum);
    }

    // ステージ結果がサーバに送られ、ランキングウィンドウにサーバの順位が出る
    [Fact]
    public void RankingWindowShowsTheServersRankingWithOwnResult()
    {
        Begin();
        Register();
        MgrUserValue.SetBool(UserValueKey.TOS_AGREEMENT, true);
        RegNameWindow.CheckUpdateName("アリス", null, null);
        Assert.True(UnityHost.RunUntil(() => MgrUserText.Get(UserTextKey.USER_NAME) == "アリス"));
        // The other players score 3000, above, and 800, below, the 1200 sent for this user.
        GameServerStandIn.AddPlayer("ボブ", "stage1-1", 3000);
        GameServerStandIn.AddPlayer("キャロル", "stage1-1", 800);

        BattleHistoryFunc.StartNewBattle("stage1-1");
        BattleHistoryFunc.CloseBattle(BattleResult.WIN, 1200);
        Assert.True(UnityHost.RunUntil(() => GameServerStandIn.GetUser(MgrUserData.userId).bestScores.ContainsKey("stage1-1")));
        Assert.Equal(1200, GameServerStandIn.GetUser(MgrUserData.userId).bestScores["stage1-1"]);

        ScoreRankingWindow.Show(StageInfoFunc.GetStageFileInfo("stage1-1"));
        ScoreRankingWindow window = UnityEngine.Object.FindObjectsOfType<ScoreRankingWindow>().Single();
        RankingFrame[] frames = window.GetComponentsInChildren<RankingFrame>(true);
        // Waits until every active frame holds data and the top score has been drawn.
        Assert.True(UnityHost.RunUntil(() => frames.All(f => f.rankingData != null || !f.gameObject.activeSelf) && Shown("SCORE : 3000")));

        var ranks = frames.Select(f => f.rankingData).Where(r => r != null).ToList();
        Assert.Equal(new[] { "ボブ", "アリス", "キャロル", "アリス" }, ranks.Select(r => r.name));
        // Sorted by score, 3000, 1200 and 800 rank 1, 2 and 3; the fourth frame repeats the user's
        // own entry with rank 2.
        Assert.Equal(new[] { 1, 2, 3, 2 }, ranks.Select(r => r.rank));
        Assert.True(Shown("SCORE : 1200"));
    }

    // ストアの商品が並び、購入はストアが支払いを答えたときだけ石になる
    [Fact]
    public void StorePurchaseGivesStonesOnlyWhenTheStoreSaysPaid()
    {
        Begin();
        Register();
        var shelf = ShopFunc.GetShelfList().Single(s => s.name == "ワンダーストーン販売");
        // The stone shelf has six items, and the first is the 80-stone product shown at ¥ 120.
        Assert.Equal(6, shelf.itemList.Count);
        MShopItem item = (MShopItem)shelf.itemList[0];
        Assert.Same(ProductDefine.WONDER_STONE_80, item.productDefine);

        ShopItemPanel panel = UnityHost.Create<ShopItemPanel>("ShopItemPanel");
        panel.SetShopItemBase(item);
        Assert.True(Shown("¥ 120"));
        int stone = MgrPersonalItem.stoneNum;

        // 支払われていない
        panel.OnTapped();
        Click("はい");
        Assert.True(UnityHost.RunUntil(() => Shown("ストアに接続できませんでした")));
        // With no payment set, BillingStore records the request for the product id, but the flow
        // ends in the connection error and the stone count is unchanged.
        Assert.Equal(new[] { ProductDefine.WONDER_STONE_80.productId }, BillingStore.purchaseRequests);
        Assert.Equal(stone, MgrPersonalItem.stoneNum);
        Click("ＯＫ");

        // テストが支払い済みにした
        BillingStore.SetPaid(ProductDefine.WONDER_STONE_80.productId);
        panel.OnTapped();
        Click("はい");
        Assert.True(UnityHost.RunUntil(() => Shown("を購入しました")));
        // Once paid, the same flow adds 80 stones, stores 80 as PURCHASED_COIN_NUM and reports 80
        // to the server.
        Assert.Equal(stone + 80, MgrPersonalItem.stoneNum);
        Assert.Equal(80L, MgrUserValue.Get(UserValueKey.PURCHASED_COIN_NUM, 0L));
        Assert.True(UnityHost.RunUntil(() => GameServerStandIn.GetUser(MgrUserData.userId).purchasedStoneNum == 80));
    }

    // 広告を見て出撃 (見なければ何もない)
    [Fact]
    public void MovieIncentiveRewardsOnlyAWatchedAd()
    {
        Begin();
        StageFileInfo fileInfo = StageInfoFunc.GetStageFileInfo("stage1-1");
        // Spends life until AddLife refuses, leaving 0.
        while (MgrUserData.AddLife(-1)) { }

        PageCommonFunc.CheckStartStage(fileInfo, false);
        Assert.True(UnityHost.RunUntil(() => Shown("バッテリーの残量が不足しています")));
        Click("広告見て出撃(残5)");
        // Before testResult is set, the ad is shown once but gives nothing: restCount stays 5 and
        // life stays 0.
        Assert.Equal(1, Advertisement.showCount);
        Assert.Equal(5, MovieIncentiveFunc.restCount);
        Assert.Equal(0, MgrUserData.Get().GetCurrentLife());

        Advertisement.testResult = ShowResult.Finished;
        PageCommonFunc.CheckStartStage(fileInfo, false);
        Click("広告見て出撃(残5)");
        // A finished ad uses one of the remaining views (5 to 4); the granted life is spent at
        // once on the start, and the chosen stage becomes current.
        Assert.Equal(4, MovieIncentiveFunc.restCount);
        Assert.Equal(0, MgrUserData.Get().GetCurrentLife()); // もらった1つで出撃
        Assert.Same(fileInfo, StageInfoFunc.GetCurrentStageInfo());
        Assert.True(UnityHost.RunUntil(() => !SceneLoader.isLoading));
    }

    // アプリがバックグラウンドに回ると端末に通知が予約され (開錠の終わり、充電の完了、翌朝のログインボーナス、12時間後のお誘い)、戻ると取り消される
    [Fact]
    public void PauseSchedulesTheNotificationsAndResumeCancelsThem()
    {
        Begin();
        // A spent life and an opening box give the full-life and container-opened notifications a
        // time in the future.
        MgrUserData.AddLife(-1);
        PTreasureBox box = MgrTreasureBox.AddTreasureBox(MasterData.GetMTreasureBox(1));
        Assert.True(MgrTreasureBox.StartOpenAction(box));
        SceneManager.LoadScene(SceneLoader.TOP_PAGE);
        UnityHost.Run(1f);

        UnityHost.Pause(true);
        // Keys are the notification ids cast to NotificationKey; four distinct entries are
        // expected, one per key.
        var scheduled = DeviceNotification.scheduled.ToDictionary(e => (NotificationFunc.NotificationKey)e.id);
        Assert.Equal(4, scheduled.Count);
        // 予約の時刻: 今からの秒数 (数秒の誤差)
        Action<NotificationFunc.NotificationKey, string, DateTime> check = (key, message, at) => {
            Assert.Equal(message, scheduled[key].message);
            // delaySeconds must be within 2 seconds of the target time minus now.
            Assert.InRange(scheduled[key].delaySeconds, (at - TimeFunc.CurrentTime).TotalSeconds - 2, (at - TimeFunc.CurrentTime).TotalSeconds + 2);
        };
        check(NotificationFunc.NotificationKey.CONTAINER_OPENED, "コンテナの開錠が完了しました。今すぐ開けましょう", TimeFunc.ToDateTime(box.openEndTime));
        check(NotificationFunc.NotificationKey.FULL_LIFE, "アリス爆弾の充電が完了しました♪ 敵艦を爆破しに行きましょう！", MgrUserData.Get().CalcMaxRecoverTime());
        // The login-bonus reminder is for 9:00 the next day, and the invitation is for 12 hours
        // from now.
        check(NotificationFunc.NotificationKey.LOGIN_BONUS, "ログインボーナスを受け取って宇宙人の侵略に備えましょう！！", TimeFunc.CurrentTime.Date.AddDays(1).AddHours(9));
        check(NotificationFunc.NotificationKey.TO_GAME, "開錠していないコンテナがあります。今すぐ開錠に向かいましょう", TimeFunc.CurrentTime.AddHours(12));

        UnityHost.Pause(false);
        // Resuming empties the scheduled list.
        Assert.Empty(DeviceNotification.scheduled);
    }

    // サーバにつながらない: 時刻は使えず、登録・名前・ランキングはゲーム自身の失敗処理になる
    [Fact]
    public void UnreachableServerLeavesTheUserUnregisteredAndSaysSo()
    {
        Begin(serverUp: false);
        Assert.False(TimeFunc.IsEnable);
        // The failed sync in Begin leaves time disabled, so the ad incentive gives the connection
        // failure as its reason.
        Assert.Equal("(通信に失敗しました)", MovieIncentiveFunc.GetInvalidReason());
        MgrUserValue.SetBool(UserValueKey.TOS_AGREEMENT, true);

        LoginFunc.StartLoginCoroutine(LoginFunc.Place.MAIN_PAGE);
        UnityHost.Run(2f);
        Assert.False(MgrUserData.isRegistered);
        // Login neither registers nor opens the name window.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<RegNameWindow>());

        RegNameWindow.CheckUpdateName("アリス", null, null);
        Assert.True(UnityHost.RunUntil(() => Shown("通信に失敗しました。通信環境の良いところで再度登録してください")));
        // The name request fails with a message, and the local name stays empty.
        Assert.Equal("", MgrUserText.Get(UserTextKey.USER_NAME));
        Click("ＯＫ");

        ScoreRankingWindow.Show(StageInfoFunc.GetStageFileInfo("stage1-1"));
        ScoreRankingWindow window = UnityEngine.Object.FindObjectsOfType<ScoreRankingWindow>().Single();
        LoadingParts loading = window.GetComponentInChildren<LoadingParts>();
        Assert.True(UnityHost.RunUntil(() => !loading.gameObject.activeSelf));
        // The loading indicator hides, no frame gets data and no score text appears.
        Assert.All(window.GetComponentsInChildren<RankingFrame>(true), f => Assert.Null(f.rankingData));
        Assert.False(Shown("SCORE :"));
    }
}
