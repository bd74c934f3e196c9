/*
 * Wraps rewarded video ads with a readiness check and a factory for an action that shows the ad
 * and calls the reward callback only when the ad finished playing.
 */
using UnityEngine.Advertisements;

/// <summary>
/// 動画広告 (UnityAds)
/// </summary>
public static class AdsManager
{
	private const string PLACEMENT_REWARDED = "rewardedVideo";

	// 動画広告が再生できるか
	public static bool IsUnityAdsReady()
	{
		return Advertisement.IsReady(PLACEMENT_REWARDED);
	}

	// 動画広告を再生し、最後まで見たら報酬処理を呼ぶ関数を作る
	public static System.Action MakeUnityAdsRewardFunc(System.Action rewardCallback)
	{
		return () =>
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback = (result) =>
			{
				// A skipped or failed view gives no reward.
				if (result == ShowResult.Finished)
				{
					rewardCallback();
				}
			};
			Advertisement.Show(PLACEMENT_REWARDED, options);
		};
	}
}
