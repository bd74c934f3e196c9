/*
 * Bonus icon on the stage select screen that can appear near a given stage panel, drift past it
 * for DISPLAY_TIME seconds, and give a random reward when clicked. CheckDisplay decides whether to
 * show it and then calls Init, which sets a delayed start time and a random path. Update then
 * fades and moves the icon each frame until it is clicked or its time runs out. A click plays a
 * short animation, records the touch time that starts a rest period, and may open a reward dialog.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BonusAliceIcon : MonoBehaviour, IPointerClickHandler
{
	private const float APPEAR_RATE          = 100.0f;
	private const int   REST_SECONDS         = 240;
	private const float DISPLAY_TIME         = 10.0f;
	private const float RANDOM_TIME_FROM     = 5.0f;
	private const float RANDOM_TIME_TO       = 20.0f;
	private const float RANDOM_X             = 1000.0f;
	private const float RANDOM_Y_FROM        = 200.0f;
	private const float RANDOM_Y_TO          = 1000.0f;
	private const float DISPLAY_LENGTH       = 600.0f;

	[SerializeField]
	private Image _iconImage;

	private bool _isClicked;

	private Vector2 _posFrom;
	private Vector2 _posTo;

	private bool _isStarted;
	private float _startTime;

	//----------------------------------------------------------------------

	// nearPanelは、このオブジェクトを近くに表示させたいパネル
	public void CheckDisplay(StagePanel nearPanel)
	{
		if (nearPanel == null)
		{
			gameObject.SetActive(false);
			return;
		}

		// 出現の確率
		if (APPEAR_RATE < RandomUtils.RandomBetween(0.0f, APPEAR_RATE))
		{
			gameObject.SetActive(false);
			return;
		}

		// 休憩時間
		var lastTouchedTime = MgrUserValue.Get(UserValueKey.BONUS_ALICE_TOUCH_TIME, 0L);

		// Rest period: after a touch at Unix time 1000, the icon stays hidden until the current
		// time reaches 1240.
		if (lastTouchedTime + REST_SECONDS > TimeFunc.CurrentUnixTime)
		{
			gameObject.SetActive(false);
			return;
		}

		gameObject.SetActive(true);

		Init(nearPanel);
	}

	public void Init(StagePanel nearPanel)
	{
		_isClicked = false;
		_isStarted = false;
		// Appearance is delayed by a random 5 to 20 seconds after Init.
		_startTime = Time.time + RandomUtils.RandomBetween(RANDOM_TIME_FROM,
			RANDOM_TIME_TO);

		var nearRect   = nearPanel.transform as RectTransform;
		var thisRect   = transform         as RectTransform;

		Vector2 basePos = nearRect.anchoredPosition3D;
		// x/y を左右下上に反転
		var flip_x    = RandomUtils.RandomBool(0.5f) ? -1 : 1;
		var randomY   = flip_x * RandomUtils.RandomBetween(RANDOM_Y_FROM, RANDOM_Y_TO);
		var randomX   = RandomUtils.RandomBetween(-RANDOM_X, RANDOM_X);

		// The path runs DISPLAY_LENGTH to the left, starting half of it to the right of the offset
		// point. Base (0,0), randomX 100 and randomY -300 give a path from (400,-300) to
		// (-200,-300).
		_posFrom  = basePos + new Vector2(randomX + DISPLAY_LENGTH * 0.5f, randomY);
		_posTo    = _posFrom + new Vector2(-DISPLAY_LENGTH, 0);

		_iconImage.color = Color.clear;

		thisRect.SetParent(nearPanel.transform.parent.parent);
		thisRect.anchoredPosition3D = basePos;
		thisRect.anchoredPosition   = _posFrom;
	}

	private void Update()
	{
		if (_isClicked)
		{
			return;
		}

		var TotalTime   = Time.time - _startTime;
		var time        = TotalTime / DISPLAY_TIME;
		
		//displayTimeを超えたら非表示
		if (time > 1.0f)
		{
			gameObject.SetActive(false);
			return;
		}

		// 開始時間をむかえていない
		if (time < 0)
		{
			return;
		}

		if (! _isStarted)
		{
			_isStarted = true;
		}
		
		// Alpha ramps up over the first tenth of the display time and down over the last tenth.
		// Time 0.05 or 0.95 gives 0.5, and time 0.5 gives 1.
		var alpha = 1.0f - Mathf.Max(0, Mathf.Max(time - 0.9f, 0.1f - time)) / 0.1f;

		if (_iconImage.color.a != alpha)
		{
			_iconImage.color = new Color(1f, 1f, 1f, alpha);
		}

		var rect = transform as RectTransform;
		// Moves linearly along the path over DISPLAY_TIME, plus a vertical sine bob with amplitude
		// RANDOM_TIME_TO and a 2-second period.
		rect.anchoredPosition = _posFrom + time * (_posTo - _posFrom) +
			Vector2.up * Mathf.Sin(TotalTime * Mathf.PI) * RANDOM_TIME_TO;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_isClicked)
		{
			return;
		}

		_isClicked = true;

		StartCoroutine(Animation());
	}
	
	private IEnumerator Animation()
	{
		SeDefine.BONUS_ALICE.Play();

		const float FADE_TIME = 0.5f;
		var baseScale = _iconImage.transform.localScale;
		// Grows the icon to 1.5 times its size and fades it out over FADE_TIME. Afterwards the
		// colour and scale are restored, so the next Init starts from the original look.
		Spawn.Animate(_iconImage.gameObject, new AnimeBase[]
		{
			ScaleTo.Create(FADE_TIME, baseScale * 1.5f),
			ColorTo.Create(FADE_TIME, new Color(1f, 1f, 1f, 0f))
		});

		yield return new WaitForSeconds(FADE_TIME);

		DoSendReward();

		_iconImage.color = Color.white;
		_iconImage.transform.localScale = baseScale;
		gameObject.SetActive(false);
	}

	private void DoSendReward()
	{
		// Click count and touch time are recorded before any reward is chosen, so the rest period
		// starts even when no reward matches.
		var count = (int)MgrUserValue.IncValue(UserValueKey.BONUS_ALICE_COUNT, 1);
		MgrUserValue.Set(UserValueKey.BONUS_ALICE_TOUCH_TIME, TimeFunc.CurrentUnixTime);

		// UnityAdsが映画を持っているか
		var unityAdsMovieReady = AdsManager.IsUnityAdsReady();

		var dic = new Dictionary<MAliceReward, float>();
		List<MAliceReward> mAliceRewardList = MasterData.GetMAliceRewardList();

		// A countFrom or countTo of 0 leaves that bound open. With countFrom 3 and countTo 5,
		// click counts 3 to 5 qualify.
		foreach (var mReward in mAliceRewardList)
		{
			// 何回目に出現するかの範囲が設定されているか
			if ((mReward.countFrom > 0 && count < mReward.countFrom) ||
				(mReward.countTo > 0 && mReward.countTo < count))
			{
				continue;
			}

			// 映像が必要かどうかと、映像があるか
			if (mReward.needMovie && ! unityAdsMovieReady)
			{
				continue;
			}

			dic.Add(mReward, mReward.weight);
		}

		if (dic.Count == 0)
		{
			//条件が合致しない場合	
			return;
		}

		var reward = RandomUtils.NextValue(dic);

		var setting = new DialogSetting();

		setting.title = "漂流物を発見！";
		setting.rewards = ListUtils.ToList(new RewardResult(reward));

		{
			var callback = new Action(() =>
			{
				RewardFunc.SendReward(reward, ItemChangeHistory.Reason.ALICE_BONUS);
				var pageSelecter = PageSelecter.GetInstance();
				var stageSelect = (StageSelect) pageSelecter.GetMainPage(PageSelecter.PageIndex.STAGE_SELECT);
				stageSelect.UpdateItemNum();
			});

			setting.buttons = new List<DialogSetting.Button>();

			// Rewards that need an ad offer a give-up button and a watch button. The watch
			// button's ad-reward callback opens a second dialog, and only that dialog's button
			// grants the reward.
			if (reward.needMovie)
			{
				setting.text = "広告を見ると、以下のアイテムが獲得できます";

				var cancelButton = new DialogSetting.Button();
				cancelButton.color = DialogSetting.ButtonColor.RED;
				cancelButton.text = "諦める";
				setting.buttons.Add(cancelButton);

				var yesButton = new DialogSetting.Button();
				yesButton.color = DialogSetting.ButtonColor.GREEN;
				yesButton.text = "広告を見る";
				yesButton.callback = AdsManager.MakeUnityAdsRewardFunc(() =>
				{
					CreateMovieReceiveDialog(reward, callback);
				});

				setting.buttons.Add(yesButton);
			}
			else
			{
				var yesButton = new DialogSetting.Button();
				yesButton.color = DialogSetting.ButtonColor.GREEN;
				yesButton.text = "受け取る";
				yesButton.callback = callback;
				setting.buttons.Add(yesButton);
			}
		}

		DialogFunc.AddDialog(setting);
	}

	private void CreateMovieReceiveDialog(RewardData reward, Action callback)
	{
		var setting = new DialogSetting();

		setting.title = "漂流物を発見！";
		setting.text = "アイテムを受け取りましょう";
		setting.rewards = ListUtils.ToList(new RewardResult(reward));
		setting.buttons = DialogFunc.MakeOneButtonList("受け取る", DialogSetting.ButtonColor.GREEN, callback);

		DialogFunc.AddDialog(setting);
	}
}
