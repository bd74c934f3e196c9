/*
 * Schedules the game's local notifications under fixed integer keys, with delays in seconds
 * measured against the corrected server clock. ScheduleNotification queues four kinds: container
 * unlock done, a 12-hour return reminder with two possible texts, full life, and a next-morning
 * login bonus. ScheduleCancel builds its key list from the NotificationKey enum, so it covers the
 * same keys.
 */
using System;
using System.Collections.Generic;

public class NotificationFunc
{
    public enum NotificationKey
    {
        CONTAINER_OPENED = 1001,
        TO_GAME = 1101,
        FULL_LIFE = 1201,
        LOGIN_BONUS = 1301,
    }

    public NotificationFunc()
    {
    }

    private static readonly LocalNotifyScript.NotificationDefine CONTAINER_OPENED = new LocalNotifyScript.NotificationDefine()
    {
        title = "コンテナの開錠が完了しました",
        content = "今すぐ開けましょう",
        conjunction = "。",
    };

    private static readonly LocalNotifyScript.NotificationDefine TO_GAME_HAS_CONTAINER = new LocalNotifyScript.NotificationDefine()
    {
        title = "開錠していないコンテナがあります",
        content = "今すぐ開錠に向かいましょう",
        conjunction = "。",
    };

    private static readonly LocalNotifyScript.NotificationDefine TO_GAME_NO_CONTAINER = new LocalNotifyScript.NotificationDefine()
    {
        title = "宇宙人が攻めて来ました",
        content = "アリス爆弾で撃退しましょう",
        conjunction = "。",
    };

    private static readonly LocalNotifyScript.NotificationDefine FULL_LIFE = new LocalNotifyScript.NotificationDefine()
    {
        title = "アリス爆弾の充電が完了しました♪",
        content = "敵艦を爆破しに行きましょう！",
        conjunction = " ",
    };

    private static readonly LocalNotifyScript.NotificationDefine LOGIN_BONUS = new LocalNotifyScript.NotificationDefine()
    {
        title = "ログインボーナスを受け取って",
        content = "宇宙人の侵略に備えましょう！！",
        conjunction = string.Empty,
    };

    public static void ScheduleNotification()
    {
        ScheduleContainerOpen();
        ScheduleInviteGame();
        ScheduleFullLife();
        ScheduleLoginBonus();
    }

    private static void ScheduleContainerOpen()
    {
        BombsParty.SaveData.PTreasureBox nextBox = MgrTreasureBox.GetNextOpeningBox();
        // Needs a valid server time because the delay is openEndTime minus
        // TimeFunc.CurrentUnixTime.
        if ((nextBox != null) && (TimeFunc.IsEnable))
        {
            long sec = nextBox.openEndTime - TimeFunc.CurrentUnixTime;
            LocalNotifyScript.AddLocalPush((int)NotificationKey.CONTAINER_OPENED, sec, CONTAINER_OPENED);
        }
    }

    private static void ScheduleInviteGame()
    {
        LocalNotifyScript.NotificationDefine def = TO_GAME_NO_CONTAINER;
        // The container text is used only when a box is unlocking and GetHavingCommonNum is above
        // zero; otherwise the default text stays.
        if (MgrTreasureBox.HasAnyOpeningBox() && MgrTreasureBox.GetHavingCommonNum() > 0)
        {
            def = TO_GAME_HAS_CONTAINER;
        }
        int sec = 43200; // 12時間
        LocalNotifyScript.AddLocalPush((int)NotificationKey.TO_GAME, sec, def);
    }

    private static void ScheduleFullLife()
    {
        BombsParty.SaveData.PUserData data = MgrUserData.Get();
        // No notification is scheduled when user data is missing or life is already full.
        if (data == null || data.IsLifeMax) return;

        DateTime maxTime = data.CalcMaxRecoverTime();
        long sec = TimeFunc.ToUnixTime(maxTime) - TimeFunc.CurrentUnixTime;
        LocalNotifyScript.AddLocalPush((int)NotificationKey.FULL_LIFE, sec, FULL_LIFE);
    }

    private static void ScheduleLoginBonus()
    {
        if (TutorialLockHelper.Locked(TutorialLock.LOGIN_BONUS)) return; //チュートリアル解除前にお知らせはさすがに気が早い

        // Example: at 23:30 on day D, adding a day gives D+1 23:30, then the hour becomes 9 and
        // the rest is cleared, giving 09:00 on D+1. At 08:00 the result is also 09:00 the next
        // day, never later on the same day.
        DateTime time = TimeFunc.CurrentTime;
        time = time.AddDays(1);
        time = time.AddHours(9 - time.Hour);
        time = time.AddMinutes(-time.Minute);
        time = time.AddSeconds(-time.Second);
        time = time.AddMilliseconds(-time.Millisecond);

        long sec = TimeFunc.ToUnixTime(time) - TimeFunc.CurrentUnixTime;
        LocalNotifyScript.AddLocalPush((int)NotificationKey.LOGIN_BONUS, sec, LOGIN_BONUS);
    }

    public static void ScheduleCancel()
    {
        List<int> keyList = new List<int>();
        foreach (NotificationKey key in Enum.GetValues(typeof(NotificationKey)))
        {
            keyList.Add((int)key);
        }
        LocalNotifyScript.CancelLocalPushes(keyList);
    }
}
