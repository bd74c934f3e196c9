using UnityEngine;

public static partial class GameRegistry
{
    static void RegisterServer()
    {
        // 名前の入力: 決定と閉じる
        UnityHost.RegisterPrefab("Prefabs/Parts/RegNameWindow", () => {
            var window = UnityHost.Create<RegNameWindow>("RegNameWindow");
            CommonButton(new GameObject("ButtonDecide"), window.OnClickDicide).transform.SetParent(window.transform, false);
            return PagesWindow(window, true);
        });
        // ランキング: 閉じる
        UnityHost.RegisterPrefab("Prefabs/Parts/ScoreRankingWindow", () => PagesWindow(UnityHost.Create<ScoreRankingWindow>("ScoreRankingWindow"), true));
    }
}
