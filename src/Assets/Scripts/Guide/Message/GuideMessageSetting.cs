/*
 * Picks one guide message to show, or null when none applies. Container guidance comes first, once
 * the container feature is unlocked. A finished box gives a fixed message, and so do unopened
 * boxes when none is currently opening; either message has a button that opens the gacha menu.
 * Otherwise a story message is drawn from the master messages whose stage range covers the
 * player's furthest stage, with each message's weight passed to the draw.
 */
using System;
using BombsParty.SaveData;

public class GuideMessageSetting
{
	public string charName;
	public string feeling;
	public string text;

	public string btnText;
	public Action btnCallback;

	public static GuideMessageSetting Get()
	{
		//コンテナ関連案内
		var raw = GetTreasureBoxMessage();
		if (raw != null){ return raw; }

		//ストーリー関連
		raw = GetStoryMessage();
		if (raw != null){ return raw; }


		return null;
	}


	private static GuideMessageSetting GetStoryMessage()
	{
		// Stage index of the highest stage reached. A message matches when this index lies within
		// minStageIndex..maxStageIndex inclusive, so index 5 matches a 3..5 range but not 6..9.
		var currentStageIndex = StageInfoFunc.GetStageIndex(MgrUserData.maxStageId, 0);

		var dic = new System.Collections.Generic.Dictionary<MGuideMessage, float>();

		foreach (var msg in MasterData.GetMGuideMessageList())
		{
			if (msg.minStageIndex <= currentStageIndex &&
				currentStageIndex <= msg.maxStageIndex)
			{
				dic[msg] = msg.weight;
			}
		}

		var mes = RandomUtils.NextValue(dic);

		if (mes == null)
		{
			return null;
		}

		return new GuideMessageSetting()
		{
			charName = mes.charName,
			feeling = mes.feeling,
			text = mes.text,
		};
	}


	private static GuideMessageSetting GetTreasureBoxMessage()
	{
		//コンテナ開放まだできない
		if (TutorialLockHelper.Locked(TutorialLock.CONTAINER_UNLOCK)){ return null; }

		//宝箱が開ける案内
		PTreasureBox boxInfo = MgrTreasureBox.GetFinishedBox();
		if (boxInfo != null)
		{
			return new GuideMessageSetting()
			{
				charName = "アンネ",
				feeling = "喜び",
				text = "コンテナの開錠が終わりましたね。\n早速開けてみましょう！",
				btnText = "開けに行く",
				btnCallback = PageSelecter.GetInstance().OnClickMenuGacha,
			};
		}

		//コンテナ獲得した案内
		if (! MgrTreasureBox.HasAnyOpeningBox() && MgrTreasureBox.GetHavingCommonNum() > 0)
		{
			return new GuideMessageSetting()
			{
				charName = "アンネ",
				feeling = "通常",
				text = "開錠できるコンテナがあるみたいですよ？(@wait 0.2)(@feeling 笑顔)\n確認しに行きましょう！",
				btnText = "確認する",
				btnCallback = PageSelecter.GetInstance().OnClickMenuGacha,
			};
		}


		return null;
	}
}
