/*
 * Maps each screen to its scene name and sends every scene change through
 * LoadingWindow.StartLoadScene, so callers use one shortcut per screen instead of raw strings.
 * OnAwakeScene pins the camera fade to solid black, and OnStartScene then starts a fade out of
 * that black.
 */
using UnityEngine;

//----- 画面遷移の一覧 -----//
public class SceneLoader
{
    public SceneLoader()
    {
    }

    public static readonly string TOP_PAGE = "TopPage";
    public static readonly string MAIN_PAGE = "StageSelect";
    public static readonly string BATTLE_PAGE = "Battle2D";
    public static readonly string BATTLE_RESULT = "BattleResult";

    //----- 読込中判定 -----//
    public static bool isLoading
    {
        get { return LoadingWindow.isLoading; }
    }

    //----- シーンLoその他統一処理 -----//
    public static void OnAwakeScene()
    {
        CameraFade.SetFixColor(Color.black);
    }

    public static void OnStartScene()
    {
        CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f, null);
    }

    //----- シーン短縮 -----//
    public static void ToTopPage()
    {
        LoadingWindow.StartLoadScene(TOP_PAGE);
    }

    public static void ToStageSelect()
    {
        LoadingWindow.StartLoadScene(MAIN_PAGE);
    }

    public static void ToBattle()
    {
        LoadingWindow.StartLoadScene(BATTLE_PAGE);
    }

    public static void ToBattleResult()
    {
        // The battle result is the only shortcut that passes false as a second argument to
        // StartLoadScene; the other three leave it at its default.
        LoadingWindow.StartLoadScene(BATTLE_RESULT, false);
    }

}
