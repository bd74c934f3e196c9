/*
 * Turns a talk-script command string into an on-screen tutorial hint. Start matches the command
 * and calls a starter. Each starter finds its target, either the battle Field found by tag or a
 * page reached through PageSelecter, and instantiates a motion prefab at that target's canvas
 * position. Most starters return a polling function that returns true while the prompted action is
 * still pending. Once the action is done, it destroys the hints it made and returns false. The
 * multi-step starters move the hint from one dialog to the next and disable the buttons that are
 * off the path. A null return means nothing is polled.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 会話中で操作を促すモーション関連
/// </summary>
public class TalkMotionGuide
{

	/// <summary>
	/// Commands are matched exactly, and two spellings lead to the unlock guide. An unknown command
	/// shows an error dialog and returns null, which is the same value starters return when their
	/// target is missing.
	/// </summary>
	public static Func<bool> Start(string command)
	{
		if (command == "発射")
		{
			return StartTutorialGuide1();
		}
		else if (command == "回転ボタン")
		{
			return StartTutorialGuide2();
		}
		else if (command == "リフレクター設置")
		{
			return StartTutorialGuide3();
		}
		else if (command == "コンテナページヘ移動")
		{
			return StartTutorialGuideToContainer();
		}
		else if (command == "コンテナ選択")
		{
			return StartContainerSelect();
		}
		else if (command == "コンテナ解錠" || command == "コンテナ開錠")
		{
			return StartContainerUnlock();
		}
		else if (command == "ステージ選択ページヘ移動")
		{
			return StartTutorialGuideToStageSelect();
		}
		else if (command == "リフレクターページヘ移動")
		{
			return StartTutorialGuideToReflector();
		}
		else if (command == "デッキ編成")
		{
			return StartDeckOrganize();
		}
		else if (command == "リフレクター強化")
		{
			return StartReflectorUpgrade();
		}
		else if (command == "最新ステージ選択")
		{
			return StartSelectLastStage();
		}
		else if (command == "出撃選択")
		{
			return StartSelectBattleStart();
		}
		DialogFunc.AddErrorDialog("Command Not Found.\n" + command);
		return null;
	}

	/// <summary>
	/// Looks the field up by the Field tag on every call. It returns null when no tagged object
	/// exists, and each battle starter turns that into an error dialog.
	/// </summary>
	private static Field GetField()
	{
		GameObject fieldObj = GameObject.FindGameObjectWithTag(TagName.Field.ToString());
		if (fieldObj == null)
		{
			return null;
		}
		return fieldObj.GetComponent<Field>();
	}

	/// <summary>
	/// Loads the sprite from Sprites/Extra/&lt;guideName&gt;. Raycasting is turned off so the image
	/// never catches taps meant for the UI beneath it.
	/// </summary>
	static RectTransform CreateGuideImage(Canvas canvas, string guideName)
	{
		GameObject obj = new GameObject(
			"guideImage",
			typeof(RectTransform),
			typeof(Image)
		);
		Image img = obj.GetComponent<Image>();
		img.sprite = Resources.Load<Sprite>("Sprites/Extra/" + guideName);
		img.raycastTarget = false;
		RectTransform rt = obj.GetComponent<RectTransform>();
		// MainUI以下に召喚
		rt.SetParent(canvas.transform);
		return rt;
	}

	/// <summary>
	/// With objFrom, the object's world position is projected to depth 0, converted to canvas
	/// coordinates and then shifted by offsetFrom. Without objFrom, offsetFrom alone becomes the
	/// anchored position. For example, a target at canvas (120, -40) with offset (0, 80) puts the
	/// hint at (120, 40).
	/// </summary>
	static GameObject AddMotionPrefab(Canvas canvas, string motionName, GameObject objFrom = null, Vector2 offsetFrom = new Vector2(), Quaternion rotation = new Quaternion())
	{
		Vector3 pos = offsetFrom;
		if (objFrom != null)
		{
			Vector3 calcedWorldPos = TransformCalc.CalcTargetDepthPosition(
				objFrom.transform.position, 0.0f);
			pos = TransformCalc.WorldPositionToCanvasPosition(canvas,
				calcedWorldPos) + offsetFrom;
		}
		GameObject mPrefab = Resources.Load<GameObject>("Prefabs/Tutorial/" + motionName);
		GameObject motion = GameObject.Instantiate(mPrefab);
		RectTransform rt = (RectTransform)motion.transform;
		rt.SetParent(canvas.transform);
		// Scale and position are set after SetParent, so they are local to this canvas and the
		// prefab keeps its authored size there.
		rt.localScale = Vector3.one;
		rt.anchoredPosition3D = pos;
		rt.localRotation = rotation;
		return motion;
	}

	/// <summary>
	/// タップすれば撃てるということを教える。
	/// </summary>
	private static Func<bool> StartTutorialGuide1()
	{
		Field field = GetField();
		if (field == null)
		{
			DialogFunc.AddErrorDialog("Field Not Found.");
			return null;
		}
		GameObject fieldSensor = field.ballTrigger.gameObject;
		// Places the swipe hint 80 units above the ball trigger.
		GameObject guide = AddMotionPrefab(field.frontCanvas, "SwipeDown", fieldSensor, new Vector2(0.0f, 80.0f), Quaternion.identity);
		// Keeps the hint until the field reports both IsStarted and IsPlaying.
		return () =>
		{
			if (!field.IsStarted())
			{
				return true;
			}
			if (!field.IsPlaying())
			{
				return true;
			}
			GameObject.Destroy(guide);
			return false;
		};
	}
	/// <summary>
	/// 撃った後に回転ボタンを押すように促す。
	/// </summary>
	private static Func<bool> StartTutorialGuide2()
	{
		Field field = GetField();
		if (field == null)
		{
			DialogFunc.AddErrorDialog("Field Not Found.");
			return null;
		}
		GameObject guide = AddMotionPrefab(field.frontCanvas, "SingleTap", field.ballTrigger.gameObject, new Vector2(0.0f, 60.0f), Quaternion.identity);
		// The current direction is captured once. The poll ends as soon as field.guideDir holds
		// any other value.
		Direction dir = field.guideDir;
		return () =>
		{
			if (dir == field.guideDir)
			{
				return true;
			}
			GameObject.Destroy(guide);
			return false;
		};
	}
	/// <summary>
	/// 回転ボタン押して射出方向を変えた後、リフレクターの設置位置を指定するようにタップで促す。
	/// </summary>
	private static Func<bool> StartTutorialGuide3()
	{
		Field field = GetField();
		if (field == null)
		{
			DialogFunc.AddErrorDialog("Field Not Found.");
			return null;
		}

		// The block is dereferenced without a check, so the field must contain a TutorialEnergy
		// gimmick block.
		GimmickBlock block = field.fieldObjects.GetFieldBlock<GimmickBlock>(b => b.IsBlock<BattleGimmick.TutorialEnergy>());
		GameObject fieldBlock = block.gameObject;

		GameObject targetCard = null;
		// Leaves targetCard at the last non-null entry of cardArray.
		foreach (Card card in field.cardArray)
		{
			if (card != null)
			{
				targetCard = card.gameObject;
			}
		}
		// A swipe-up hint is centred on the gimmick block and tilted by -10 degrees.
		GameObject guide = AddMotionPrefab(field.frontCanvas, "SwipeUp", fieldBlock, Vector2.zero, Quaternion.Euler(0,0,-10.0f));

		// Only the grid cell is captured. The poll ends once a CardBlock occupies that cell.
		int x = block.fieldPoint.x;
		int y = block.fieldPoint.y;
		return () =>
		{
			if (field.fieldObjects.GetFieldBlock<CardBlock>(x, y) == null)
			{
				return true;
			}
			GameObject.Destroy(guide);
			return false;
		};
	}

	/// <summary>
	/// Shared by the three page-navigation commands. It taps the menu button for index and ends
	/// when that page is selected. It returns null without a dialog when no PageSelecter exists.
	/// </summary>
	private static Func<bool> StartTutorialGuideToPage(PageSelecter.PageIndex index)
	{
		PageSelecter pageSelector = PageSelecter.GetInstance();
		if (pageSelector == null)
		{
			return null;
		}

		GameObject buttonPage =
			pageSelector.GetMenuTransform(index).gameObject;

		Canvas mainCanvas = MainCanvas.GetMainCanvas().canvas;
		// タップ
		GameObject guide = AddMotionPrefab(mainCanvas, "SingleTap", buttonPage, Vector2.zero, Quaternion.identity);

		return () =>
		{
			if (!pageSelector.IsSelected(index))
			{
				return true;
			}
			GameObject.Destroy(guide);
			return false;
		};
	}
	private static Func<bool> StartTutorialGuideToContainer()
	{
		return StartTutorialGuideToPage(
			PageSelecter.PageIndex.GACHA);
	}
	private static Func<bool> StartTutorialGuideToStageSelect()
	{
		return StartTutorialGuideToPage(
			PageSelecter.PageIndex.STAGE_SELECT);
	}
	private static Func<bool> StartTutorialGuideToReflector()
	{
		return StartTutorialGuideToPage(
			PageSelecter.PageIndex.REFLECTOR);
	}

	/// <summary>
	/// Returns default(T) when no PageSelecter exists. Otherwise it casts the registered page
	/// directly, so a page of another type throws instead of returning null.
	/// </summary>
	private static T GetPage<T>(PageSelecter.PageIndex index) where T : MainPageInterface
	{
		PageSelecter instance = PageSelecter.GetInstance();
		if (instance == null)
		{
			return default(T);
		}
		return (T)instance.GetMainPage(index);
	}

	private static Func<bool> StartContainerSelect()
	{
		PageSelecter.PageIndex pageIndex = PageSelecter.PageIndex.GACHA;
		TreasureBoxPage containerPage = GetPage<TreasureBoxPage>(pageIndex);
		if (containerPage == null)
		{
			return null;
		}
		GameObject targetObj = null;
		// Targets the first panel that is not empty, and returns null if every panel is empty.
		foreach (TreasureBoxPanel panel in containerPage.panelList)
		{
			if (panel.IsEmpty() == false)
			{
				targetObj = panel.gameObject;
				break;
			}
		}
		if (targetObj == null)
		{
			return null;
		}
		Canvas canvas = MainCanvas.GetMainCanvas().canvas;
		// Slot 0 holds the panel hint and slot 1 holds the unlock-button hint, so the final step
		// can destroy both together.
		GameObject[] guideHolder = new GameObject[2];
		guideHolder[0] = AddMotionPrefab(canvas, "SingleTap", targetObj);
		return () =>
		{
			// Ends as soon as any box is opening, no matter which panel started it.
			if (MgrTreasureBox.HasAnyOpeningBox() == true)
			{
				foreach (GameObject guide in guideHolder)
				{
					if (guide != null)
					{
						GameObject.Destroy(guide);
					}
				}
				return false;
			}
			else
			{
				// When the last MainCanvas child is a ContainerWindow that has finished animating,
				// this step disables button 0, hides the panel hint and points 30 units below
				// button 1.
				if (MainCanvas.IsActive)
				{
					RectTransform containerWindow =
						MainCanvas.GetLastSiblingTransform();
					ContainerWindow comp = containerWindow == null ?
						null : containerWindow.GetComponent<ContainerWindow>();
					if (comp != null && !comp.isAnimating)
					{
						DialogButton skipButton =
							comp.GetButtonForTutorial(0);
						skipButton.SetEnable(false);
						DialogButton unlockButton =
							comp.GetButtonForTutorial(1);
						guideHolder[0].SetActive(false);
						guideHolder[1] = AddMotionPrefab(canvas, "SingleTapForCanvas", unlockButton.gameObject, new Vector2(0.0f, -30.0f));
					}
				}
			}
			return true;
		};
	}

	private static Func<bool> StartContainerUnlock()
	{
		PageSelecter.PageIndex pageIndex = PageSelecter.PageIndex.GACHA;
		TreasureBoxPage containerPage = GetPage<TreasureBoxPage>(pageIndex);
		if (containerPage == null)
		{
			return null;
		}

		// 開封中のパネルを取得
		TreasureBoxPanel targetPanel = null;
		// Targets the first panel that reports IsOpening, and returns null if none does.
		foreach (TreasureBoxPanel panel in containerPage.panelList)
		{
			if (panel.IsOpening())
			{
				targetPanel = panel;
				break;
			}
		}
		if (targetPanel == null)
		{
			return null;
		}

		// スピードアップ
		MgrTreasureBox.UpdateOpenTime(
			targetPanel.pTreasureBox, TimeFunc.CurrentTime);

		// ガイド召喚
		Canvas canvas = MainCanvas.GetMainCanvas().canvas;
		// The open time was moved to the current time first. The poll then waits until the panel
		// reports IsEmpty.
		GameObject guide = AddMotionPrefab(canvas, "SingleTap", targetPanel.gameObject, Vector2.zero, Quaternion.identity);

		return () =>
		{
			// 開封されるまで
			if (!targetPanel.IsEmpty())
			{
				return true;
			}
			GameObject.Destroy(guide);
			return false;
		};
	}
	/// <summary>
	/// 最新ステージを選択させる
	/// </summary>
	private static Func<bool> StartSelectLastStage()
	{
		PageSelecter.PageIndex pageIndex = PageSelecter.PageIndex.STAGE_SELECT;
		StageSelect stagePage = GetPage<StageSelect>(pageIndex);
		if (stagePage == null)
		{
			return null;
		}
		
		PageSelecter pageSelecter = PageSelecter.GetInstance();
		if (pageSelecter == null)
		{
			return null;
		}
		// Menus and stage scrolling are locked here, and nothing in this method unlocks them
		// again.
		pageSelecter.DisableMenus();

		// 新規ステージに誘導するのと
		// ステージのバグらせ(1個残し系)を防ぐためにスクロールを切る
		stagePage.scroller.SetEnableScroll(false);

		// タップ
		StagePanel targetPanel = stagePage.GetLatestPanel();

		Canvas canvas = MainCanvas.GetMainCanvas().canvas;
		GameObject guide = AddMotionPrefab(canvas, "SingleTap", targetPanel.gameObject, Vector2.zero, Quaternion.identity);

		// Works in three phases. It keeps the hint while the confirm window is closed, hides it
		// while the window is open but still animating, and then destroys it and finishes.
		return () => {
			if (!stagePage.confirmWindow.isOpen) {
				return true;
			}
			guide.SetActive(false);
			if (stagePage.confirmWindow.isAnimate) {
				return true;
			}
			GameObject.Destroy(guide);
			return false;
		};
	}

	private static Func<bool> StartSelectBattleStart()
	{
		PageSelecter.PageIndex pageIndex = PageSelecter.PageIndex.STAGE_SELECT;
		StageSelect stagePage = GetPage<StageSelect>(pageIndex);
		if (stagePage == null)
		{
			return null;
		}

		// Only the close button is blocked. The hint on the start button is never destroyed by
		// this class, because the method returns null and so nothing polls it.
		stagePage.confirmWindow.buttonClose.enabled = false;

		// 出撃ボタンを示す
		Button targetButton = stagePage.confirmWindow.buttonStart;
		Canvas canvas = MainCanvas.GetMainCanvas().canvas;
		AddMotionPrefab(canvas, "SingleTap", targetButton.gameObject, Vector2.zero, Quaternion.identity);

		return null;
	}

	private static Func<bool> StartDeckOrganize()
	{
		PageSelecter.PageIndex pageIndex = PageSelecter.PageIndex.REFLECTOR;
		DeckOrganizePage reflectorPage = GetPage<DeckOrganizePage>(pageIndex);
		if (reflectorPage == null)
		{
			return null;
		}

		DeckReflectorPanel targetPanel = null;
		// Skips panels without a reflector and targets the one at deck position 0.
		foreach (DeckReflectorPanel panel in reflectorPage.panelList)
		{
			BombsParty.SaveData.PReflector pReflector = panel.pReflector;
			if (pReflector == null)
			{
				continue;
			}
			if (pReflector.deckPosIndex == 0)
			{
				targetPanel = panel;
				break;
			}
		}
		if (targetPanel == null)
		{
			return null;
		}

		PageSelecter pageSelecter = PageSelecter.GetInstance();
		if (pageSelecter != null)
		{
			// Locking the menus is optional here. The success branch of the poll re-enables them.
			pageSelecter.DisableMenus();
		}

		Canvas canvas = MainCanvas.GetMainCanvas().canvas;
		// One slot per step: the panel, the deck-change button in ReflectorParams, a swipe on the
		// first DeckChangeWindow panel, and the decide button. Each slot is filled once, and
		// filling a slot hides the previous step's hint.
		GameObject[] guideHolder = new GameObject[4];
		guideHolder[0] = AddMotionPrefab(canvas, "SingleTap", targetPanel.gameObject);
		return () =>
		{
			// The guide is complete once the target reflector leaves deck position 0.
			if (targetPanel.pReflector.deckPosIndex != 0)
			{
				foreach (GameObject guide in guideHolder)
				{
					if (guide != null)
					{
						GameObject.Destroy(guide);
					}
				}
				PageSelecter pageSelecter2 = PageSelecter.GetInstance();
				if (pageSelecter2 != null)
				{
					pageSelecter2.EnableMenus();
				}
				return false;
			}
			else
			{
				if (MainCanvas.IsActive)
				{
					if (guideHolder[1] == null)
					{
						ReflectorParams reflectorParams =
							MainCanvas.GetChildComponent<ReflectorParams>();
						if (reflectorParams != null &&
							!reflectorParams.isAnimating &&
							reflectorParams.btnDeckChange.isEnable)
						{
							reflectorParams.btnClose.SetEnable(false);
							reflectorParams.btnUpgrade.SetEnable(false);
							guideHolder[0].SetActive(false);
							guideHolder[1] = AddMotionPrefab(canvas, "SingleTapForCanvas", reflectorParams.btnDeckChange.gameObject);
						}
					}
					if (guideHolder[2] == null)
					{
						DeckChangeWindow deckChangeWindow =
							MainCanvas.GetChildComponent<DeckChangeWindow>();
						if (deckChangeWindow != null && !deckChangeWindow.isAnimating)
						{
							deckChangeWindow.btnDecide.SetEnable(false);
							deckChangeWindow.btnCancel.SetEnable(false);
							GameObject targetObj = deckChangeWindow.panels[0].gameObject;
							guideHolder[1].SetActive(false);
							guideHolder[2] = AddMotionPrefab(canvas, "SwipeUp", targetObj, new Vector2(-100.0f, 300.0f), Quaternion.Euler(0,0, 15.0f));
						}
					}
					if (guideHolder[3] == null)
					{
						DeckChangeWindow deckChangeWindow =
							MainCanvas.GetChildComponent<DeckChangeWindow>();
						if (deckChangeWindow != null && !deckChangeWindow.isAnimating)
						{
							DeckChangePanel panel = deckChangeWindow.panels[0];
							// A tmpPosIndex above 0 on the first window panel means a position was
							// chosen. That re-enables decide, keeps cancel off and moves the hint
							// to decide.
							if (panel.tmpPosIndex > 0)
							{
								deckChangeWindow.btnDecide.SetEnable(true);
								deckChangeWindow.btnCancel.SetEnable(false);
								guideHolder[2].SetActive(false);
								guideHolder[3] = AddMotionPrefab(canvas, "SingleTapForCanvas", deckChangeWindow.btnDecide.gameObject);
							}
						}
					}
				}
			}
			return true;
		};
	}

	private static Func<bool> StartReflectorUpgrade()
	{
		PageSelecter.PageIndex pageIndex = PageSelecter.PageIndex.REFLECTOR;
		DeckOrganizePage reflectorPage = GetPage<DeckOrganizePage>(pageIndex);
		if (reflectorPage == null)
		{
			return null;
		}

		DeckReflectorPanel targetPanel = null;
		foreach (DeckReflectorPanel panel in reflectorPage.panelList)
		{
			BombsParty.SaveData.PReflector pReflector = panel.pReflector;
			if (pReflector == null)
			{
				continue;
			}
			// A reflector qualifies when it can be upgraded and upgradePrice does not exceed
			// coinNum. For example, a price of 500 qualifies with 500 coins but not with 499.
			if (pReflector.IsEnableUpgrade &&
				pReflector.upgradePrice <= MgrPersonalItem.coinNum)
			{
				targetPanel = panel;
				break;
			}
		}
		if (targetPanel == null)
		{
			return null;
		}

		PageSelecter pageSelecter = PageSelecter.GetInstance();
		if (pageSelecter != null)
		{
			pageSelecter.DisableMenus();
		}

		Canvas canvas = MainCanvas.GetMainCanvas().canvas;
		// Slots hold the panel hint, the upgrade-button hint in ReflectorParams and the hint on
		// the UpgradeConfirm button.
		GameObject[] guideHolder = new GameObject[3];
		guideHolder[0] = AddMotionPrefab(canvas, "SingleTap", targetPanel.gameObject);
		return () =>
		{
			// Finishing requires the third hint to exist and MainCanvas to be inactive. If the
			// dialogs close earlier, the poll stays true.
			if (!MainCanvas.IsActive && guideHolder[2] != null)
			{
				foreach (GameObject guide in guideHolder)
				{
					if (guide != null)
					{
						GameObject.Destroy(guide);
					}
				}
				PageSelecter pageSelecter2 = PageSelecter.GetInstance();
				if (pageSelecter2 != null)
				{
					pageSelecter2.EnableMenus();
				}
				return false;
			}
			else
			{
				if (MainCanvas.IsActive)
				{
					if (guideHolder[1] == null)
					{
						ReflectorParams reflectorParams =
							MainCanvas.GetChildComponent<ReflectorParams>();
						if (reflectorParams != null &&
							!reflectorParams.isAnimating &&
							reflectorParams.btnUpgrade.isEnable)
						{
							reflectorParams.btnClose.SetEnable(false);
							reflectorParams.btnDeckChange.SetEnable(false);
							guideHolder[0].SetActive(false);
							guideHolder[1] = AddMotionPrefab(canvas, "SingleTapForCanvas", reflectorParams.btnUpgrade.gameObject);
						}
					}
					if (guideHolder[2] == null)
					{
						UpgradeConfirm upgradeConfirm =
							MainCanvas.GetChildComponent<UpgradeConfirm>();
						if (upgradeConfirm != null && !upgradeConfirm.isAnimating)
						{
							guideHolder[1].SetActive(false);
							guideHolder[2] = AddMotionPrefab(canvas, "SingleTapForCanvas", upgradeConfirm.btnUpgrade.gameObject);
						}
					}
				}
			}
			return true;
		};
	}
}
