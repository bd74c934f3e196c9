using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CommonTests : GameTest
{
    static void Begin()
    {
        GameTest.Begin("common");
    }

    // ダイアログは ScaleTo で縦に開いて閉じる: 途中の大きさを通って目標の大きさで止まり、閉じたら消える
    [Fact]
    public void DialogOpensAndClosesWithScaleAnimationOverFrames()
    {
        Begin();
        bool pressed = false;
        DialogWindow window = DialogFunc.AddNoticeDialog("title", "text", () => { pressed = true; });

        UnityHost.Step(3);
        // Three frames in, the window is between closed and full height.
        Assert.True(window.isAnimating);
        Assert.InRange(window.transform.localScale.y, 0.05f, 0.95f);
        UnityHost.Run(0.2f);
        Assert.False(window.isAnimating);
        Assert.Equal(Vector3.one, window.transform.localScale);
        // The main canvas is on while the dialog is open and goes off after the window is
        // destroyed.
        Assert.True(MainCanvas.IsActive);

        window.GetButtonForTutorial(0).OnButtonClick();
        Assert.True(pressed);
        UnityHost.Step(2);
        // Two frames after the press, the window still exists and is closing and animating.
        Assert.True(window != null && window.isClosed && window.isAnimating);
        Assert.InRange(window.transform.localScale.y, 0.05f, 0.95f);
        UnityHost.Run(0.2f);
        // Compared with == so that the destroyed window counts as null.
        Assert.True(window == null);
        Assert.False(MainCanvas.IsActive);
    }

    // 止めるまで繰り返すループの付いたアニメのスキップ: 前のアニメは最後まで進み、ループは止まらずに続く (スキップが返らなくはならない)
    [Fact]
    public void SkipEndsTheAnimesBeforeAnEndlessLoopAndKeepsTheLoop()
    {
        Begin();
        GameObject obj = new GameObject("bar");
        MoveTo.Animate(obj, 1f, new Vector3(100f, 0f, 0f));
        // A count of -1 repeats until stopped: a 1 s delay, then a 1 s move up to y 50.
        AnimeLoop.Animate(obj, -1, new AnimeBase[] { DelayTime.Create(1f), MoveTo.Create(1f, new Vector3(100f, 50f, 0f)) });

        // Skip runs on another thread with a 5 s limit, so a Skip that never returns fails the
        // test instead of hanging it.
        Assert.True(Task.Run(() => AnimeController.Get(obj).Skip()).Wait(5000));
        Assert.Equal(new Vector3(100f, 0f, 0f), obj.transform.position);
        Assert.True(AnimeController.IsRunning(obj));
        UnityHost.Run(1.5f);
        // After 1.5 s the loop is 0.5 s into its move, so y is near 25. The range leaves room for
        // frame steps.
        Assert.InRange(obj.transform.position.y, 5f, 45f);
    }

    static SoundSettingBar Bar(SoundSettingWindow window, string name)
    {
        return window.transform.Find(name).GetComponent<SoundSettingBar>();
    }

    static float BgmVolume()
    {
        return SoundMgr.Instance.GetComponents<AudioSource>()[0].volume;
    }

    // 音量設定: メイン画面の設定メニューから開き、BGM のバーの四分の一を押すとその場で音量が変わり、決定すると再起動後もその音量
    [Fact]
    public void BgmVolumeSetFromTheSettingMenuIsKeptAfterARestart()
    {
        Begin();
        // 0.7 is the volume when nothing is saved.
        Assert.Equal(0.7f, BgmVolume(), 3);
        SceneManager.LoadScene(SceneLoader.MAIN_PAGE);
        UnityHost.Run(0.5f);
        GameObject.Find("ButtonSettingOpen").GetComponent<Button>().onClick.Invoke();
        UnityHost.Run(0.5f);
        GameObject.Find("ButtonSoundSetting").GetComponent<Button>().onClick.Invoke();
        var window = UnityEngine.Object.FindObjectOfType<SoundSettingWindow>();
        UnityHost.Run(0.3f);
        Bar(window, "_barBgm").OnPointerDown(new PointerEventData { position = new Vector2(360f - 144f, 640f) });
        // The press changes the volume at once, before deciding.
        Assert.Equal(0.25f, BgmVolume(), 3);
        window.OnClickDecide();
        UnityHost.Run(0.3f);
        Assert.True(window == null);

        // 再起動: 画面もキャッシュも消えてから読み直す
        UnityHost.Reset();
        MgrUserValue.Clear();
        // Saved as 25 for a volume of 0.25, and read back after the cache is cleared.
        Assert.Equal(25L, MgrUserValue.Get(UserValueKey.VOLUME_BGM));
        Assert.Equal(0.25f, BgmVolume(), 3);
    }

    // 取り消しでは保存された音量に戻り、何も保存されない
    [Fact]
    public void SoundSettingCancelRestoresTheSavedVolume()
    {
        Begin();
        SoundSettingWindow.Show();
        var window = UnityEngine.Object.FindObjectOfType<SoundSettingWindow>();
        UnityHost.Run(0.2f);

        // A point far to the left of the bar clamps the volume to 0.
        Bar(window, "_barBgm").OnPointerDown(new PointerEventData { position = new Vector2(-100000f, 0f) });
        Assert.Equal(0f, BgmVolume(), 3);
        window.OnClickCancel();
        UnityHost.Run(0.3f);
        Assert.Equal(0.7f, BgmVolume(), 3);
        // A fallback of -1 coming back shows that no value was saved.
        Assert.Equal(-1L, MgrUserValue.Get(UserValueKey.VOLUME_BGM, -1));
    }
}
