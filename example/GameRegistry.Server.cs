/*
 * Registers the name entry and score ranking windows. Both get close buttons through
 * AddWindowButtons, and the name window also gets a decide button calling OnClickDicide.
 */
using UnityEngine;

public static partial class GameRegistry
{
    static void RegisterServer()
    {
        // 名前の入力: 決定と閉じる
        UnityHost.RegisterPrefab("Prefabs/Parts/RegNameWindow", () => {
            var window = UnityHost.Create<RegNameWindow>("RegNameWindow");
            AddButton(new GameObject("ButtonDecide"), window.OnClickDicide).transform.SetParent(window.transform, false);
            return AddWindowButtons(window, true);
        });
        // ランキング: 閉じる
        UnityHost.RegisterPrefab("Prefabs/Parts/ScoreRankingWindow", () => AddWindowButtons(UnityHost.Create<ScoreRankingWindow>("ScoreRankingWindow"), true));
    }
}
