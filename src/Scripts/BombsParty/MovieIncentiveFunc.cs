/// <summary>
/// Limits rewarded movie ads to a count that refills every hour. The count and the last refill time
/// are stored in MgrUserValue. restCount and DecCount both go through CheckRestCount, which refills
/// once the full hour after the last refill has passed.
/// </summary>
public class MovieIncentiveFunc
{
    public static int DEFAULT_RESET_NUM = 5;

    public MovieIncentiveFunc()
    {
    }

    public static bool isEnable
    {
        get
        {
            return (!TutorialLockHelper.Locked(TutorialLock.MOVIE_INCENTIVE)) && (TimeFunc.IsEnable) && (restCount > 0)&&AdsManager.IsUnityAdsReady();
        }
    }

    public static int restCount
    {
        get
        {
            return CheckRestCount();
        }
    }


    public static string GetInvalidReason()
    {
        // チュートリアル中
        if (TutorialLockHelper.Locked(TutorialLock.MOVIE_INCENTIVE))
        {
            return "(チュートリアル中)";
        }

        // 時間補正ができていない
        if (!TimeFunc.IsEnable)
        {
            return "(通信に失敗しました)";
        }

        // 次の更新まで
        if (restCount <= 0)
        {
            System.DateTime nextTime = GetNextResetTime();
            // Whole minutes are truncated and one is added, so any remainder rounds up: 61 seconds
            // left gives 2, and 0 seconds gives 1.
            int restMin = (int)(TimeFunc.ToUnixTime(nextTime) - TimeFunc.CurrentUnixTime) / 60 + 1;
            return string.Format("({0}分後に補充されます)", restMin);
        }

        return string.Empty;
    }

    //----- 回数が有効か確認する処理 -----//
    private static int CheckRestCount()
    {
        System.DateTime nextTime = GetNextResetTime();

        //期限切れ
        if (TimeFunc.ToUnixTime(nextTime) < TimeFunc.CurrentUnixTime)
        {
            BombsParty.SaveData.PDailyData data = MgrDailyData.GetLastValidData();

            // Refills from the latest valid daily data, or DEFAULT_RESET_NUM when there is none,
            // and stamps now as the refill time, which pushes the next reset to the next full
            // hour.
            int reset = (data == null ? DEFAULT_RESET_NUM : data.movieAdsIncentive);

            MgrUserValue.Set(UserValueKey.MOVIE_RESET_TIME, TimeFunc.CurrentUnixTime);
            MgrUserValue.Set(UserValueKey.MOVIE_REST_NUM, reset);
        }

        return (int)MgrUserValue.Get(UserValueKey.MOVIE_REST_NUM);
    }

    public static System.DateTime GetNextResetTime()
    {
        long useTime = MgrUserValue.Get(UserValueKey.MOVIE_RESET_TIME);
        System.DateTime nextTime = TimeFunc.ToDateTime(useTime);
        nextTime = nextTime.AddHours(1);
        // Example: a refill at 14:25:30 gives 15:25:30, then minutes, seconds and milliseconds are
        // stripped, leaving 15:00:00.
        nextTime = nextTime.AddMinutes(-nextTime.Minute);
        nextTime = nextTime.AddSeconds(-nextTime.Second);
        nextTime = nextTime.AddMilliseconds(-nextTime.Millisecond);
        return nextTime;
    }

    public static bool DecCount()
    {
        long newNum = CheckRestCount() - 1;
        // Returns false without writing when none are left, so the stored count never goes
        // negative.
        if (newNum < 0)
        {
            return false;
        }

        MgrUserValue.Set(UserValueKey.MOVIE_REST_NUM, newNum);
        return true;
    }
}
