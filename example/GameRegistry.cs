/*
 * Runs every registration group in a fixed order, so scene names and prefab paths resolve to game
 * components.
 */
using UnityEngine;

// ホスト (Unity エディタのシーンとプレハブ) の代わり: シーン名とプレハブのパスをゲームのコンポーネントに結びつける
public static partial class GameRegistry
{
    public static void RegisterAll()
    {
        RegisterCommon();
        RegisterStage();
        RegisterBattle();
        RegisterServer();
        RegisterPages();
        RegisterTalk();
    }
}
