/*
 * Serves as the base of the test classes and holds the setup they share. The constructor points
 * ApiRequestBase.API_SERVER_URL at the address GameServerStandIn.Start returns, and Dispose stops
 * it and restores the address saved beforehand. Begin calls Restart, then gives the host an empty
 * data folder and registers the game's types. Restart alone keeps the data folder, which lets
 * tests check what persists across a restart. Run drives a game IEnumerator on BackgroundThread
 * until it ends or the time runs out.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// テストの共通部分: アプリの起動・再起動にあたる準備と、コルーチンを最後まで回すこと
// テストクラスはこれを継ぐ: テストごとに空いたポートでゲームサーバの代役を立ててゲームを向け、終われば止めてアドレスを戻す
// (スタートのサーバやその保存データには触れない)
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A field initializer runs before the constructor body, so this captures the address before
    /// the constructor replaces it.
    /// </summary>
    readonly string _defaultServerUrl = ApiRequestBase.API_SERVER_URL;

    protected GameTest()
    {
        ApiRequestBase.API_SERVER_URL = GameServerStandIn.Start();
    }

    public void Dispose()
    {
        GameServerStandIn.Stop();
        ApiRequestBase.API_SERVER_URL = _defaultServerUrl;
    }

    // 新しい端末で起動する (保存先は空のフォルダ)
    public static void Begin(string name)
    {
        Restart();
        // Each call gets its own folder, for example bombsparty-battle-<32 hex digits>, because
        // the "N" format drops the hyphens from the Guid.
        UnityHost.dataPath = Path.Combine(Path.GetTempPath(), "bombsparty-" + name + "-" + Guid.NewGuid().ToString("N"));
        StageInfoFunc.ResetCurrentStageInfo();
        GameRegistry.RegisterAll();
    }

    // アプリの再起動: オブジェクトとメモリ上のキャッシュ、途中で止まったコルーチンの印が消える
    public static void Restart()
    {
        UnityHost.Reset();
        // Private statics are reset by their exact names. If a field is renamed, GetField returns
        // null, and SetValue then throws NullReferenceException.
        typeof(LoginFunc).GetField("_isLoginExecuting", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(BattleHistoryFunc).GetField("_playingSendCoroutine", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(BattleHistoryFunc).GetField("_history", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(ItemChangeHistory).GetField("_playingSendCoroutine", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(ServerDataSyncFunc).GetField("_sending", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(ServerDataSyncFunc).GetField("_reserved", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(ShopFunc).GetField("_shelfList", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // The manager caches are cleared too, so the next reads come from the save folder.
        MgrUserData.Clear();
        MgrUserValue.Clear();
        MgrUserText.Clear();
        MgrTreasureBox.Clear();
        MgrReflector.Clear();
        // ストアの初期化と時刻同期もプロセスと一緒に消える
        typeof(BombsParty.Purchase.PurchaseManager).GetField("_products", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(TimeFunc).GetField("_isSynced", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(TimeFunc).GetField("_isEnable", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        typeof(TimeFunc).GetField("_serverDiff", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, TimeSpan.Zero);
    }

    // ゲームのコルーチンを最後まで回す
    public static void Run(IEnumerator routine, float maxSeconds = 30)
    {
        // done is set only by Then, after the routine has finished, and RunUntil fails the test if
        // that takes longer than maxSeconds, 30 by default.
        bool done = false;
        BackgroundThread.Start(Then(routine, () => done = true));
        Assert.True(UnityHost.RunUntil(() => done, maxSeconds));
    }

    static IEnumerator Then(IEnumerator routine, Action end)
    {
        // end runs only when execution resumes after the nested routine.
        yield return routine;
        end();
    }
}
