/*
 * Runs the confirmation panel shown when a stage is picked in the stage scroller. SetStageScroller
 * must be called before Open, which reads the scroller's background sprite and stops its
 * scrolling. Open then fills the title, bomb count, high score, lock state, scenario and item
 * buttons, preloads the FieldImage scene additively and slides the panel in. OnClose slides it
 * back, unloads that scene and clears the open flag in a callback. The remaining handlers start
 * the stage with the selected items, play the stage's scenario, or open the ranking,
 * victory-condition and deck windows.
 */
using BombsParty;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ステージを開いた時に出す確認ウィンドウ
/// </summary>
public class StageConfirmWindow : MonoBehaviour
{
	//==============================================================
	// variables

	//スクロールを管理する左スクロール
	private StageScroller _stageScroller = null;

	//決定ステージ
	private StageFileInfo _fileInfo;
	private StageInfoBase _stageInfo;

	private RectTransform _rectTransform;
	/// <summary>
	/// Anchored position captured in Awake. The closed panel slides back here, and Open starts the
	/// panel from its negation.
	/// </summary>
	private Vector2 _initPos;

	//開いているかどうか
	private bool _isOpen = false;

	//プロパティ類
	[SerializeField]
	private Text _textStageTitle = null;
	[SerializeField]
	private Text _textBombsNum = null;
	[SerializeField]
	private Text _textHighScore = null;
	[SerializeField]
	private Button _buttonScenario = null;
	[SerializeField]
	private Button _buttonVictoryCond = null;
	[SerializeField]
	private Button _buttonStart = null;
	[SerializeField]
	private Button _buttonClose= null;
	[SerializeField]
	private Sprite[] _victoryCondSprites = null;
	[SerializeField]
	private StageItemButton[] _itemButtons = null;

	[SerializeField]
	private RectTransform _invalidFilter = null;
	[SerializeField]
	private Text _invalidInfo = null;


	/// <summary>
	/// Index 0 is the locked sprite and index 1 the enabled one, picked by the start button's
	/// enable flag.
	/// </summary>
	private string[] BUTTON_SPRITES = new string[]{
		"Sprites/UIParts/Battle/SortieButtonOff",
		"Sprites/UIParts/Battle/SortieButtonOn"
	};

	//==============================================================
	// UnityEvent methods

	//取得用staticメソッド
	public static StageConfirmWindow GetInstance()
	{
		GameObject go = GameObject.FindGameObjectWithTag(TagName.StageConfirmWindow.ToString());
		// Returns null when no object carries the tag.
		return (go == null) ? null : go.GetComponent<StageConfirmWindow>();
	}



	//開いていますか？
	public bool isOpen
	{
		get{ return _isOpen; }
	}

	//なんらかのアニメ実行中
	public bool isAnimate
	{
		get{
			return AnimeController.IsRunning(gameObject);
		}
	}

	//開始ボタン
	public Button buttonStart
	{
		get{ return _buttonStart; }
	}

	//閉じるボタン
	public Button buttonClose
	{
		get{ return _buttonClose; }
	}

	//==============================================================
	// functions

	//開始地点を記録する
	void Awake()
	{
		_rectTransform = transform as RectTransform;
		_initPos = _rectTransform.anchoredPosition;
	}

	//このウィンドウが持たされるスクローラを記録する
	public void SetStageScroller(StageScroller stageScroller)
	{
		_stageScroller = stageScroller;
	}

	/// <summary>
	/// 指定したステージファイル情報を開く
	/// </summary>
	public void Open(StageFileInfo fileInfo)
	{
		//開いていたら何もしない
		if (_isOpen) return;
		// Set before anything else so a second Open cannot preload the scene twice; only the
		// OnClose callback clears it.
		_isOpen = true;

		//というかステージ開くよ
		StageInfoFunc.SetCurrentStageInfo(fileInfo);

		//フィールドの方で使う背景用サムネを設定
		FieldImage.STAGE_BG_SPRITE = _stageScroller.bgSprite;

		//事前にロードだけしておくぜ
		SceneManager.LoadSceneAsync("FieldImage", LoadSceneMode.Additive);

		//持ってきた情報から必要なお話をたくさん取りますよ
		_fileInfo = fileInfo;
		_stageInfo = StageInfoDatabase.GetCachedStageInfo(_fileInfo);

		// {0:000} pads to three digits, so stage 7 shows as STAGE . 007; the {0:#,0} format below
		// groups thousands, so 12345 shows as 12,345.
		_textStageTitle.text = string.Format("STAGE . {0:000}", _fileInfo.stageIndex);
		_textBombsNum.text = string.Format("爆弾：{0}個", _stageInfo.GetBombNum());
		_textHighScore.text = string.Format("ハイスコア：{0:#,0}", MgrStageData.GetHighScore(_fileInfo));

		//ステージ選択スクローラのスクロールを止めて便利に
		_stageScroller.SetEnableScroll(false);

		//開始ボタンの有効化(解除条件を満たしてないと無効
		MStageLock mLock = MasterData.GetMStageLock(fileInfo.stageId);
		// A stage with no lock record is always startable.
		bool enable = (mLock == null) || mLock.IsOpen();
		_buttonStart.enabled = enable;
		_buttonStart.image.sprite = SpriteLoadFunc.GetPooledSprite(BUTTON_SPRITES[enable ? 1 : 0]);
		_invalidFilter.gameObject.SetActive(!enable);
		if(!enable)
		{
			// Reached only when locked, so mLock is non-null here; the text shows collected rank
			// hearts over the required count.
			_invalidInfo.text = string.Format("{0}/{1}",StageInfoFunc.GetTotalRankHeart(),mLock.openRankNum);
		}

		//ストーリーボタンの有効化
		_buttonScenario.gameObject.SetActive(false);  //デフォルト
		if(StageInfoDatabase.CheckExistTalkFile(fileInfo))
		{
			//有効化はしていい
			_buttonScenario.gameObject.SetActive(true);

			//クリア確認
			bool enableScenario = MgrStageData.IsCleared(fileInfo);

			//未クリアだった場合で
			if (!enableScenario)
			{
				//すでに読んだ事がなくて＆事前シナリオがあるなら有効ということにしよう
				bool isNeverReaded = MgrStageData.IsBeforeScenarioReaded(fileInfo);
				bool isExistScenario = TalkFunc.CheckExistTalkFile(fileInfo, TalkFunc.TalkTiming.BEFORE);
				// An uncleared stage enables the button only when IsBeforeScenarioReaded is true
				// and a BEFORE talk file exists.
				enableScenario = (isNeverReaded && isExistScenario);
			}

			if (enableScenario)
			{
				_buttonScenario.image.color = Color.white;
				_buttonScenario.enabled = true;
			}
			else
			{
				_buttonScenario.image.color = Color.gray;
				_buttonScenario.enabled = false;
			}
		}

		//条件表示を作る
		VictoryConditions vcond = _stageInfo.GetVictoryConditions();
		// The enum value is used directly as the sprite index.
		Sprite victorySprite = _victoryCondSprites[(int)vcond];
		if(_stageInfo.HasBoss())
		{
			// Boss stages always use the first sprite regardless of the victory condition.
			victorySprite = _victoryCondSprites[0];
		}
		_buttonVictoryCond.image.sprite = victorySprite;

		//利用できるアイテム情報を取ってきてボタンに登録
		List<MgrPersonalItem.PersonalItemId> itemIds = MgrPersonalItem.GetStageReadyItems(_stageInfo);

		// Items beyond the button count are dropped and spare buttons are cleared; with 2 items
		// and 4 buttons, buttons 2 and 3 get NONE.
		int useNum = Mathf.Min(itemIds.Count, _itemButtons.Length);
		for (int i = 0; i < useNum; i++)
		{
			_itemButtons[i].SetInfo(itemIds[i]);
		}
		for (int i = useNum; i < _itemButtons.Length; i++)
		{
			_itemButtons[i].SetInfo(MgrPersonalItem.PersonalItemId.NONE);
		}

		//プルプルしてる地点からおりてきなさいな
		_rectTransform.anchoredPosition = -_initPos;

		//アニメ到着の数フレーム前に開始ボタンとかが見え隠れするので
		DelayTime.Animate(gameObject, 0.1f);
		EaseOut.Animate(gameObject, MoveTo.Create(0.5f, Vector3.zero));
	}

	/// <summary>
	/// ステージ所持アイテム数の描画を更新する
	/// </summary>
	public void UpdateView()
	{
		foreach (StageItemButton stageItem in _itemButtons)
		{
			stageItem.UpdateNum();
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void OnClose()
	{
		//ボタンが押せない（開き終わってない等）状態では何もしない
		if (!_buttonClose.enabled) return;

		//アニメで下に下ろしつつ
		EaseIn.Animate(gameObject, MoveTo.Create(0.5f, _initPos));
		//本体の描画停止をコールバックにします
		CallFunc.Animate(gameObject, () =>
			{
				//事前ロードしたシーンの後始末をするぜ
				SceneManager.UnloadScene("FieldImage");

				//開いている状態を解除
				_isOpen = false;

			});

		// _isOpen is cleared inside the callback, not here, so Open stays blocked until that
		// callback runs.
		Hide.Animate(gameObject);

		//ステージ選択スクローラのスクロールを再開
		_stageScroller.SetEnableScroll(true);

		//選択音
		SeDefine.BUTTON_CANCEL.Play();
	}

	//選択中のアイテム情報を取得する
	private List<MPersonalItem> GetSelectedItems()
	{
		// Collects mItem from every button whose selected flag is set. Buttons set to NONE are
		// never selected, because SetInfo clears the flag and clicks on them are ignored.
		List<MPersonalItem> list = new List<MPersonalItem>();
		foreach(StageItemButton itemButton in _itemButtons)
		{
			if(itemButton.selected)
			{
				list.Add(itemButton.mItem);
			}
		}
		return list;
	}

	//スタートボタンを押した時のイベント
	public void OnStart()
	{
		//決定音
		SeDefine.BUTTON_OK.Play();

		//ゲーム開始
		PageCommonFunc.CheckStartStage(_fileInfo, true, GetSelectedItems(), null);
	}

	//シナリオ再生ボタンを押した時のイベント
	public void OnScenario()
	{
		//選択音
		SeDefine.BUTTON_SELECT.Play();

		//戦闘シーンも必要ならダイアログを出す
		if (TalkFunc.CheckExistBattleTalkFile(_fileInfo))
		{
			string title = string.Empty;
			string message = "このステージのシナリオ再生のためには出撃する必要があります。\n出撃しますか？";
			Action yesAction = () =>
			{
				MgrUserValue.Set(UserValueKey.SCENARIO_PLAY, 1L);
				// Sets SCENARIO_PLAY to 1, then passes false as the second argument where OnStart
				// passes true.
				PageCommonFunc.CheckStartStage(_fileInfo, false, GetSelectedItems(), null);
			};
			DialogFunc.AddDialogYesNo(title, message, yesAction);
		}
		//戦闘シーンがないのであればすぐ再生
		else
		{
			// The screen fades to black over 0.5 seconds and the BEFORE talk starts from the
			// fade's callback. OnTalkAfterBattle then plays the CLEARED talk with OnTalkExit as
			// its callback if the stage is cleared, or calls OnTalkExit directly.
			CameraFade.StartAlphaFade(Color.black, false, 0.5f, 0f, delegate
			{
				//戦闘前会話スタート
				TalkFunc.CheckStartTalk(_fileInfo, TalkFunc.TalkTiming.BEFORE, true, OnTalkAfterBattle);
			}, false);
		}
	}

	//戦闘後シナリオコールバック
	private void OnTalkAfterBattle()
	{
		//クリアしていれば、クリア後シナリオの再生
		if (MgrStageData.IsCleared(_fileInfo))
		{
			//戦闘後会話スタート
			TalkFunc.CheckStartTalk(_fileInfo, TalkFunc.TalkTiming.CLEARED, true, OnTalkExit);
		}
		else
		{
			OnTalkExit();
		}
	}

	//シナリオ再生終了コールバック
	void OnTalkExit()
	{
		//mainpageのbgmを再生させます
		BgmDefine.MAIN_PAGE.Play(0.5f);
	}

	//ランキングボタンを押した時のイベント
	public void OnClickRanking()
	{
		//選択音
		SeDefine.BUTTON_SELECT.Play();

		//ランキングウィンドウを開く
		ScoreRankingWindow.Show(_fileInfo);
	}

	//勝利条件ボタンを押した時のイベント
	public void OnClickVictoryCond()
	{
		//選択音
		SeDefine.BUTTON_SELECT.Play();

		//勝利条件のダイアログを出す
		string title = "ミッションクリア条件";
		string message = Field.GetVictoryCondText(_stageInfo);
		DialogFunc.AddNoticeDialog(title,message);
	}

	//自機情報ボタンを押した時のイベント
	public void OnClickDeckInfo()
	{
		//選択音
		SeDefine.BUTTON_SELECT.Play();
		DeckInfoWindow.Show();
	}
}
