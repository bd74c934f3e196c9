using UnityEngine;

public static partial class GameRegistry
{
    static void RegisterServer()
    {
        UnityHost.RegisterPrefab("Prefabs/Parts/RegNameWindow", () => UnityHost.Create<RegNameWindow>("RegNameWindow").gameObject);
        UnityHost.RegisterPrefab("Prefabs/Parts/ScoreRankingWindow", () => UnityHost.Create<ScoreRankingWindow>("ScoreRankingWindow").gameObject);
    }
}
