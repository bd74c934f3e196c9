/*
 * Runs one scene load at a time. A marker object flags loading, then the screen fades to black and
 * stays black. The scene then loads asynchronously on the BackgroundThread runner so the coroutine
 * outlives the old scene, and afterwards the marker is removed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// シーン切り替え
/// 画面を暗くしてから次のシーンを非同期で読み込む（暗転を解くのは次のシーン側）
/// </summary>
public static class LoadingWindow
{
    /// <summary>
    /// 暗転にかける時間
    /// </summary>
    private const float FADE_TIME = 0.5f;

    /// <summary>
    /// 読込中だけある（シーンをまたいで残る）
    /// </summary>
    private static GameObject _window;

    /// <summary>
    /// 読込中か
    /// </summary>
    public static bool isLoading
    {
        get { return _window != null; }
    }

    /// <summary>
    /// シーンの読み込みを開始（読込中なら何もしない）
    /// isFade : false なら暗転せずにすぐ読み込む
    /// </summary>
    public static void StartLoadScene(string sceneName, bool isFade = true)
    {
        if (isLoading)
        {
            return;
        }
        _window = new GameObject("LoadingWindow");
        Object.DontDestroyOnLoad(_window);
        // A coroutine on an object in the current scene would stop when that scene unloads.
        BackgroundThread.Start(LoadScene(sceneName, isFade));
    }

    private static IEnumerator LoadScene(string sceneName, bool isFade)
    {
        if (isFade)
        {
            bool faded = false;
            CameraFade.StartAlphaFade(Color.black, false, FADE_TIME, 0f, () => { faded = true; }, true);
            yield return new WaitUntil(() => faded);
        }

        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        while (!operation.isDone)
        {
            yield return null;
        }
        // Destroy takes effect at end of frame, so the field is also nulled to make isLoading
        // false at once.
        Object.Destroy(_window);
        _window = null;
    }
}
