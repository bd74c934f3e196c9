/*
 * Runs login as one BackgroundThread coroutine: sync server time, get terms agreement, register an
 * unregistered user and fetch today's daily data. Then, on the stage-select side only, it grants
 * login bonuses, prompts for a name and initializes the store. After that it sends any pending
 * results and sync data and refreshes the last-login time. A static flag rejects a second start
 * while one is running, and the completion callback clears it at each of the coroutine's three
 * exits.
 */
using BombsParty.SaveData;
using System;
using System.Collections;
using System.Collections.Generic;
using BombsParty.Purchase;

public class LoginFunc
{
    public enum Place
    {
        TOP_PAGE,
        MAIN_PAGE,
    }

    public LoginFunc()
    {

    }

    /// <summary>
    /// Cleared only through the callback handed to LoginCoroutine, so a new login can start only
    /// after the running one has called it.
    /// </summary>
    static bool _isLoginExecuting = false;
    public static void StartLoginCoroutine(Place place)
    {
        if (_isLoginExecuting) return; //多重ログイン回避

        _isLoginExecuting = true;
        BackgroundThread.Start(
         LoginCoroutine(
          place,
          new Action(() => { _isLoginExecuting = false; })
         )
        );
    }

    /// <summary>
    /// The agree button only records TOS_AGREEMENT; the coroutine waits until the dialog window is
    /// destroyed, and the flag is not checked again afterwards.
    /// </summary>
    static IEnumerator TosRegister()
    {
        DialogSetting setting = new DialogSetting();
        setting.windowType = DialogSetting.WindowType.NOTICE;
        setting.title = "はじめにお読みください";
        setting.text = "本ゲームをすべて遊ぶには利用規約・プライバシーポリシーへの同意が必要となります。\nご確認の上「同意する」ボタンを押してください。";
        setting.buttons = new List<DialogSetting.Button>();
        {
            DialogSetting.Button button = new DialogSetting.Button();
            button.color = DialogSetting.ButtonColor.BLUE;
            button.text = "利用規約";
            button.callback = ActionMaker.LinkTo("http://www.game-studio.example/product/bombsparty/tos.html");
            button.withClose = false;
            setting.buttons.Add(button);
        }
        {
            DialogSetting.Button button = new DialogSetting.Button();
            button.color = DialogSetting.ButtonColor.GREEN;
            button.text = "同意する";
            button.callback = new Action(() => { MgrUserValue.SetBool(UserValueKey.TOS_AGREEMENT, true); });
            setting.buttons.Add(button);
        }
        DialogWindow window = DialogFunc.AddDialog(setting);
        yield return new UnityEngine.WaitWhile(() => (window != null));
    }

    static IEnumerator LoginCoroutine(Place place, Action callback)
    {
        //時間同期
        yield return TimeFunc.SyncTime(false);

        //利用規約確認
        if (!MgrUserValue.GetBool(UserValueKey.TOS_AGREEMENT))
        {
            // Without agreement, a locked shop tutorial ends the login here, skipping registration
            // and everything after it.
            if (TutorialLockHelper.Locked(TutorialLock.MENU_SHOP))
            {
                callback();
                yield break;
            }
            yield return TosRegister();
        }

        // 未登録ならユーザ登録
        if (!MgrUserData.isRegistered)
        {
            ApiRegNewUser api = new ApiRegNewUser();
            yield return BackgroundThread.Start(api.Execute());
            // A failed registration ends the login, so nothing below runs for an unregistered
            // user.
            if (!api.result)
            {
                callback();
                yield break;
            }
        }

        TraceLog.Log("UserId:" + MgrUserData.userId);

        // 未取得ならデイリーデータ取得
        if (TimeFunc.IsEnable && MgrDailyData.Get(TimeFunc.CurrentDateIndex) == null)
        {
            yield return MgrDailyData.Sync(TimeFunc.CurrentDateIndex);
        }

        // 場所ごとの初期化
        if (place == Place.MAIN_PAGE)
        {
            // ログインボーナス
            yield return SendLoginBonus();

            // 名前入力
            if (!StaticVariables.CHECK_NAME_INPUT && !TutorialLockHelper.Locked(TutorialLock.INPUT_NAME) && MgrUserText.Get(UserTextKey.USER_NAME, string.Empty).Length == 0)
            {
                // Set before the window opens, so the prompt is not shown again while the flag
                // stays set, even if the name is left empty.
                StaticVariables.CHECK_NAME_INPUT = true;
                RegNameWindow window = RegNameWindow.Show(null);
                yield return new UnityEngine.WaitWhile(() => (window != null));
            }

            //ストアの商品確認
            yield return PurchaseManager.StartInitialize();
        }

        // ゲームサーバ関連初期化 (起動ごとに1回ずつやればいいやつ)
        BattleHistoryFunc.CloseInvalidResult(); // 進行中の報酬抽選が残っていたら閉じる
        // Each pending send is awaited in turn, after the synchronous CloseInvalidResult call.
        yield return BattleHistoryFunc.CheckSendResults(); // 未送信のリザルトがあったら送信する
        yield return ServerDataSyncFunc.CheckSendSyncData(); // 未送信の同期データがあったら送信する
        yield return ItemChangeHistory.CheckSendResults(); //未送信の報酬送信

        // 最終ログイン時刻変更
        if (TimeFunc.IsEnable)
        {
            DateTime lastLoginTime = MgrUserData.lastLoginTime;
            DateTime current = TimeFunc.CurrentTime;

            // The stored time is rewritten only when the hour differs, so repeated logins within
            // one hour cause no write; the day check only logs.
            bool isSameHour = TimeFunc.IsSameHour(current, lastLoginTime);
            bool isSameDay = TimeFunc.IsSameDay(current, lastLoginTime);

            //1時間に1回だけ更新
            if (!isSameHour)
            {
                TraceLog.Log("Update LastLoginTime[ChangeHour] : " + current);
                MgrUserData.UpdateLastLoginTime(current);
            }

            if (!isSameDay)
            {
                TraceLog.Log("Update LastLoginTime[ChangeDay] : " + current);
            }
        }

        callback();
    }

    /// <summary>
    /// Grants all pending login bonuses from today's daily data and shows them in one dialog.
    /// Missing data triggers one sync behind a progress window, with a silent exit if it is still
    /// missing; an empty list means the bonuses were already received. Clearing and saving the list
    /// after granting stops a second grant, and rewards with a null result are left out of the
    /// dialog.
    /// </summary>
    static IEnumerator SendLoginBonus()
    {
        PDailyData data = MgrDailyData.Get(TimeFunc.CurrentDateIndex);
        if (data == null)
        {
            ProgressWindow window = ProgressWindow.Show("ログインボーナス取得中...",ProgressWindow.MODE.PROGRESS);
            yield return MgrDailyData.Sync(TimeFunc.CurrentDateIndex);
            window.Finish();
            data = MgrDailyData.Get(TimeFunc.CurrentDateIndex);
            if (data == null)
            {
                yield break;
            }
        }
        if (data.loginBonusList.Count == 0) yield break; // 受け取り済み

        List<RewardResult> resultList = new List<RewardResult>();
        foreach (DailyLoginBonus bonus in data.loginBonusList)
        {
            foreach (RewardData reward in bonus.rewardList)
            {
                RewardResult result = RewardFunc.SendReward(reward, ItemChangeHistory.Reason.LOGIN_BONUS);
                if (result != null) resultList.Add(result);
            }
        }
        data.loginBonusList.Clear();
        MgrDailyData.Update(data);

        DialogSetting setting = new DialogSetting();
        setting.title = "【本日のログインボーナス】";
        setting.text = "本日のログインボーナスとして以下のアイテムを付与しました。";
        setting.buttons = new List<DialogSetting.Button>();
        setting.textCustomizer = o => { ((UnityEngine.UI.Text)o).font = TextBuilderFunc.FONT_B4CUBE; };
        setting.SetupBtnClose("OK");
        setting.childs = new List<DialogSetting.Child>();

        DialogSetting.Child child = new DialogSetting.Child();
        child.path = "Prefabs/InGame/Gacha/GachaResultItems";
        child.setUp = (o) =>
        {
            GachaResultItems script = o.GetComponent<GachaResultItems>();
            // Cells and spacing shrink to fit the dialog, and with two or fewer results spacing
            // widens again: a spacing of 1.0 becomes 0.77, then about 1.155.
            script.list.cellSize *= 0.7f;
            script.list.spacing *= 0.77f;
            if (resultList.Count <= 2)
            {
                script.list.spacing *= 1.5f;
            }
            script.Setup(resultList);
        };
        setting.childs.Add(child);
        DialogWindow dialog = DialogFunc.AddDialog(setting);
        yield return new UnityEngine.WaitUntil(() => (dialog == null));
    }
}
