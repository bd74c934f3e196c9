/*
 * Runs one battle stage in Unity as a FieldBase component: it builds the board after the prefab
 * cache loads, plays the opening sequence, then advances turns until the stage is won or lost.
 * StartBallShot spends a bomb and sets _isPlaying. NextTurn starts NextTurnAction, which applies
 * turn-end field effects in a fixed order, each awaited for its animation time, then checks the
 * result, spawns bosses, items and energy, draws a card and clears _isPlaying. While _isPlaying is
 * set, input and guide drawing are blocked. Once _isFinished is set, every FieldAction reads as
 * disabled. Cell tests all go through CheckEnablePoint with a PointCheckSetting preset, and drag
 * or pinch gestures tilt and zoom a pivot object that the main camera hangs from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using BombsParty.SaveData;

public class Field : FieldBase
{
	#region public-const-field
	/// <summary>
	/// Duration of a card gate slide. Open/CloseCardHolderGates also return it as the time a caller
	/// should wait.
	/// </summary>
	private const float GATE_EFF_TIME = 0.3f;
	private const float EMISSION_EFFECT_TIME = 1f;
	/// <summary>
	/// Number of card slots. It sizes _cardGates and _cardArray and is the number of cards drawn at
	/// battle start.
	/// </summary>
	public const int MAX_CARD_NUM = 3;
	/// <summary>
	/// Bombs added when the player pays to continue after running out.
	/// </summary>
	private const int CONTINUE_REC_NUM = 3;
	/// <summary>
	/// Seconds per world unit for a blown-off object in MoveStraight; a 5 unit slide takes 0.4 s.
	/// </summary>
	public const float BLOW_OFF_OBJ_SPEED_RATE = 0.08f;
	/// <summary>
	/// MOVE_JUMP_TIME is the length of each hop in MoveRandom. MOVE_JUMP_DIST is a hop height, but
	/// several places also use it as a wait in seconds (0.8).
	/// </summary>
	private const float MOVE_JUMP_TIME	= 0.3f;
	private const float MOVE_JUMP_DIST	= 0.8f;
	#endregion // public-const-field

	#region const-field
	private const float ENABLE_DRAG_MAG = 0.3f;
	private const float ENABLE_ANGLE_DIFF = 30f;
	#endregion // const-field

	#region public-field
	/// <summary>
	/// Current ball. NextTurn sets it to null and NextTurnAction rebuilds it from the start point.
	/// FixGuideDir and CheckEnablePoint accept null, but most other members dereference it.
	/// </summary>
	public Ball ball = null;
	/// <summary>
	/// Direction the guide is currently drawn for. RewriteGuideLines skips redrawing when this
	/// matches, and resetting it to NONE forces a redraw.
	/// </summary>
	public Direction renderingGuideDir = Direction.NONE;
	/// <summary>
	/// Shot direction. A tap rotates it, and FixGuideDir may replace it with the next open
	/// direction, or with NONE when none is open.
	/// </summary>
	public Direction guideDir = Direction.TOP;
	public static float Z_EFFECT_ARROW = -8f;
	#endregion // public-field

	#region SerializeField
	[SerializeField]
	private Canvas _frontCanvas = null;
	[SerializeField]
	private Canvas _backCanvas = null;
	/// <summary>
	/// Parent of all field objects, exposed as fieldObjectsTransform. Markers and effects are
	/// attached under it.
	/// </summary>
	[SerializeField]
	private GameObject _goFieldObjects = null;
	/// <summary>
	/// The displayed counter is the only store of remaining bombs. The restBombs property reads and
	/// writes it, and a value of 0 makes GetBattleResult report LOSE.
	/// </summary>
	[SerializeField]
	private NumberObjectImage _restBombs = null;
	[SerializeField]
	private VictoryCondNum _victoryCondNum = null;
	[SerializeField]
	private Image _bossIcon = null;
	[SerializeField]
	private BossHp _bossHp = null;
	/// <summary>
	/// Hidden in Awake. Only RewriteGuideLines and the drag handlers show it again.
	/// </summary>
	[SerializeField]
	private RectTransform _guideArrow = null;
	[SerializeField]
	private GuideLine _guideLine = null;
	/// <summary>
	/// Each child is a card slot. InitFieldSetting sorts the children by anchored x and takes each
	/// slot's first child as its gate image.
	/// </summary>
	[SerializeField]
	private GameObject _cardHolder = null;
	/// <summary>
	/// Drag and pinch on this gesture tilt and zoom the camera pivot. The tap gesture below rotates
	/// the shot direction.
	/// </summary>
	[SerializeField]
	private TouchScript.Gestures.TransformGesture _transformGesture = null;
	[SerializeField]
	private TouchScript.Gestures.TapGesture _tapGesture = null;
	[SerializeField]
	private BallTrigger _ballTrigger = null;
	[SerializeField]
	private FieldEffects _fieldEffects = null;
	[SerializeField]
	private ScoreFrame _scoreFrame = null;
	/// <summary>
	/// Handed to FieldSetting together with the main camera, which maps grid cells to world
	/// positions.
	/// </summary>
	[SerializeField]
	private BoxCollider2D _fieldCollider = null;
	[SerializeField]
	private ComboInfo _comboInfo = null;
	[SerializeField]
	private BattleItemButton _itemButton = null;
	[SerializeField]
	private BattleEnergyButton _energyButton = null;
	#endregion // SerializeField

	#region field
	/// <summary>
	/// Created in BattleReady. It supplies drawn cards, the score and item-rate bonuses, and the
	/// guide prediction length.
	/// </summary>
	private BattleDeck _battleDeck = null;
	/// <summary>
	/// Pivot created at the board centre that the main camera is parented to. _cameraRotaterBase is
	/// its rest position, which the drag handlers restore.
	/// </summary>
	private GameObject _cameraRotater = null;
	private Vector3 _cameraRotaterBase = Vector3.zero;
	/// <summary>
	/// Set once, either after the boss entrance finishes or when the condition is met on a stage
	/// with no boss. A boss victory needs it to be true.
	/// </summary>
	private bool _isBossAppeared = false;
	/// <summary>
	/// Stays null until bosses are spawned. UpdateHeaderInfo treats non-null as "bosses are out"
	/// and stops showing the remaining-target count.
	/// </summary>
	private List<EnemyBlock> _bossList = null;
	/// <summary>
	/// _isPlaying is true during the opening sequence and during each shot and turn resolution.
	/// _isStarted is set once the opening finishes. _isFinished is set on clear or failure.
	/// </summary>
	private bool _isPlaying = false;
	private bool _isStarted = false;
	private bool _isFinished = false;
	/// <summary>
	/// Starts at 1 and is raised by the damage-rate stage item in BattleStartAction. The combo
	/// display mirrors it.
	/// </summary>
	private int _baseDamageRate = 1;
	#endregion // field

	#region private-field
	/// <summary>
	/// Gate image offsets. Moving up 150 opens a slot to reveal its card, and zero closes it.
	/// </summary>
	private readonly Vector3 GATE_POS_OPEN	= Vector3.up * 150;
	private readonly Vector3 GATE_POS_CLOSE = Vector3.zero;
	#endregion // private-field

	#region Public-Prop

	public override Transform fieldObjectsTransform
	{
		get { return _goFieldObjects.transform; }
	}

	public Canvas frontCanvas { get { return _frontCanvas; } }
	public Canvas backCanvas { get { return _backCanvas; } }

	public GameObject ballObject
	{
		get { return ball.gameObject; }
	}

	/// <summary>
	/// Returns the base class's FieldSetting, which is null until BattleReady creates it.
	/// </summary>
	public FieldSetting setting
	{
		get { return _fieldSetting; }
	}
	public FieldObjects fieldObjects
	{
		get { return _fieldObjects; }
	}

	public BattleDeck battleDeck
	{
		get { return _battleDeck; }
	}

	public BattleScore battleScore { get { return _battleScore; } }

	public int restBombs
	{
		get { return _restBombs.value; }
		set { _restBombs.value = value; }
	}

	public int baseDamageRate
	{
		get { return _baseDamageRate; }
	}

	public FieldEffects fieldEffects
	{
		get { return _fieldEffects; }
	}

	public ComboInfo comboInfo
	{
		get { return _comboInfo; }
	}

	public Card[] cardArray
	{
		get { return _cardArray; }
	}

	public BattleEnergyButton energyButton
	{
		get { return _energyButton; }
	}

	public BattleItemButton itemButton
	{
		get { return _itemButton; }
	}

	public BallTrigger ballTrigger
	{
		get { return _ballTrigger; }
	}
	#endregion // Public-Prop

	#region private-prop
	/// <summary>
	/// Its bonusScoreRate is copied from the battle deck once, in BattleReady.
	/// </summary>
	private BattleScore _battleScore = new BattleScore();
	/// <summary>
	/// Enemies counted for the REST_ENEMY condition. It is filled from the field in InitFieldItems
	/// and extended by CreateEnemyBlockRandom, so it is a tracked list rather than a fresh scan.
	/// </summary>
	private List<EnemyBlock> _enemies = new List<EnemyBlock>();
	/// <summary>
	/// Gate image per slot. Index i pairs with _cardArray[i].
	/// </summary>
	private Image[] _cardGates = new Image[MAX_CARD_NUM];
	/// <summary>
	/// A null entry marks an empty slot. AddCard fills the first null slot, and RemovePlacedCards
	/// frees a slot once its card is fully placed.
	/// </summary>
	private Card[] _cardArray = new Card[MAX_CARD_NUM];
	/// <summary>
	/// One flag per FieldAction, indexed by the enum's integer value, so the enum values must run
	/// 0..n-1.
	/// </summary>
	private bool[] _isEnable = new bool[Enum.GetValues(typeof(FieldAction)).Length];
	/// <summary>
	/// Callbacks invoked at the end of every normal turn. Nothing in this class removes entries, so
	/// each one runs again on every later turn.
	/// </summary>
	private List<Action> _turnEndActions = new List<Action>();
	#endregion // private-prop

	#region Public-Method
	public void UpdateScore()
	{
		// Pushes the current total into the score frame, which was given the stage rank thresholds
		// in BattleReady.
		_scoreFrame.UpdateScore(_battleScore.totalScore);
	}
	#endregion // Public-Method

	#region Setting
	/// <summary>
	/// Hides the boss and header widgets until the battle decides what to show. It also wires the
	/// gesture handlers and starts with every FieldAction enabled.
	/// </summary>
	private void Awake()
	{
		SceneLoader.OnAwakeScene();
		_guideArrow.gameObject.SetActive(false);
		_bossIcon.gameObject.SetActive(false);
		_bossHp.gameObject.SetActive(false);
		_victoryCondNum.gameObject.SetActive(false);

		_transformGesture.TransformStarted += OnTransformStarted;
		_transformGesture.Transformed += OnTransformed;
		_transformGesture.TransformCompleted += OnTransformCompleted;

		_tapGesture.Tapped += OnTapped;

		foreach (FieldAction tgt in Enum.GetValues(typeof(FieldAction)))
		{
			SetEnableAction(tgt, true);
		}
	}
	private void Start()
	{
		StartCoroutine(BattleReady());
	}

	/// <summary>
	/// The order matters. The prefab cache must be ready before anything is instantiated, and
	/// FieldSetting must exist before the Init methods and before the camera pivot is placed at the
	/// grid centre.
	/// </summary>
	private IEnumerator BattleReady()
	{
		yield return BattlePrefabCache.Instance.InitializeAsync();

		// Every grid-to-world conversion in this class goes through this FieldSetting.
		_fieldSetting = new FieldSetting(_fieldCollider, Camera.main);
		_scoreFrame.SetRankScore(_fieldSetting.GetStageInfo().GetRankScores());

		//バトル履歴開始
		var fileInfo = _fieldSetting.GetStageFileInfo();
		// Without stage file info, stage records and battle history are skipped. The clear,
		// failure and talk paths use the same null check.
		if (fileInfo != null) {
			StageInfoFunc.StartStageBattle(fileInfo);
			BattleHistoryFunc.StartNewBattle( fileInfo.stageId );
		}

		// バトルデッキ
		{
			_battleDeck = new BattleDeck();
			_battleScore.bonusScoreRate = _battleDeck.bonusScoreRate;
		}

		// InitFieldItems reads enemies and gimmicks from _fieldObjects, so it runs after
		// InitFieldObjects.
		InitFieldSetting();
		InitFieldObjects();
		InitFieldItems();

		int columns = _fieldSetting.GetColumns();
		int rows = _fieldSetting.GetRows();
		// Centre of the grid at level 0; an 8 by 10 field gives grid position (4, 5).
		_cameraRotaterBase = _fieldSetting.GetGridPosition(columns * 0.5f, rows * 0.5f, 0);
		_cameraRotater = new GameObject("CameraRotater");
		_cameraRotater.transform.localScale = Vector3.one;
		_cameraRotater.transform.position = _cameraRotaterBase;
		// Parenting the camera to the pivot makes rotating or scaling the pivot orbit and zoom the
		// view about the board centre.
		Camera.main.transform.SetParent(_cameraRotater.transform);
		yield return BattleStartAction();
	}
	#endregion // Setting

	#region Status
	public bool IsPlaying()
	{
		return _isPlaying;
	}

	public bool IsStarted()
	{
		return _isStarted;
	}

	public bool IsFinished()
	{
		return _isFinished;
	}

	/// <summary>
	/// Computed fresh from GetBattleResult on every call; it does not look at _isFinished.
	/// </summary>
	public bool IsEndBattle()
	{
		return GetBattleResult() != BattleResult.NONE;
	}

	/// <summary>
	/// Once the stage is finished, every action reports disabled whatever its flag says.
	/// </summary>
	public bool IsEnable(FieldAction tgt)
	{
		if (IsFinished())
		{
			return false;
		}
		return _isEnable[(int)tgt];
	}

	public void SetEnableAction(FieldAction tgt, bool value)
	{
		_isEnable[(int)tgt] = value;
	}

	public bool IsEnableBattleStart()
	{
		return IsEnable(FieldAction.BATTLE_START);
	}

	public bool IsEnableRotate()
	{
		return IsEnable(FieldAction.ROTATE);
	}

	public bool IsEnableRetire()
	{
		return IsEnable(FieldAction.RETIRE);
	}

	public bool IsEnableShot()
	{
		return IsEnable(FieldAction.SHOT);
	}

	public bool IsEnableSetReflector()
	{
		return IsEnable(FieldAction.SET_REFLECTOR);
	}

	public void AddTurnEndAction(Action action)
	{
		_turnEndActions.Add(action);
	}

	/// <summary>
	/// Counts bosses that are neither destroyed (Unity null) nor broken.
	/// </summary>
	private int GetRestBossNum()
	{
		int restBossNum = 0;
		foreach (EnemyBlock boss in _bossList)
		{
			if (boss == null)
			{
				continue;
			}
			if (boss.IsBroken())
			{
				continue;
			}
			restBossNum++;
		}
		return restBossNum;
	}

	/// <summary>
	/// The win check runs before the lose check, so a last bomb that meets the goal still wins.
	/// Winning first needs BossAppearEnable. With a boss, the result is WIN only after it has
	/// appeared and all bosses are broken. Without one, the result is WIN as soon as the condition
	/// count is reached.
	/// </summary>
	public BattleResult GetBattleResult()
	{
		bool appear = BossAppearEnable();

		if (appear)
		{
			// 登場済みでボスが倒された場合
			if (_isBossAppeared && GetRestBossNum() == 0)
			{
				return BattleResult.WIN;
			}
			// 要素指定でボス未登場の場合は即勝利
			if (!_fieldSetting.HasBoss())
			{
				return BattleResult.WIN;
			}
		}
		// LOSE only when the counter is exactly 0 and the win test failed.
		if (_restBombs.value == 0)
		{
			return BattleResult.LOSE;
		}
		return BattleResult.NONE;
	}

	/// <summary>
	/// Each of these three reports whether the stage goal is of that kind.
	/// </summary>
	public bool IsCondTypeEnemy()
	{
		VictoryConditions condType = _fieldSetting.GetStageInfo().GetVictoryConditions();
		return condType == VictoryConditions.REST_ENEMY;
	}

	public bool IsCondTypeFlag()
	{
		VictoryConditions condType = _fieldSetting.GetStageInfo().GetVictoryConditions();
		return condType == VictoryConditions.REST_FLAG;
	}

	public bool IsCondTypeMine()
	{
		VictoryConditions condType = _fieldSetting.GetStageInfo().GetVictoryConditions();
		return condType == VictoryConditions.REST_MINE;
	}

	/// <summary>
	/// Shows how many targets remain above the goal threshold; 7 live enemies with a goal number of
	/// 2 shows 5. Once bosses exist, the count stays hidden. A NONE condition shows the boss HP bar
	/// instead.
	/// </summary>
	public void UpdateHeaderInfo()
	{
		_victoryCondNum.gameObject.SetActive(false);

		if (_bossList != null)
		{
			return;
		}

		VictoryConditions condType = _fieldSetting.GetStageInfo().GetVictoryConditions();
		int num = _fieldSetting.GetStageInfo().GetVictoryCondNum();
		switch (condType)
		{
		case VictoryConditions.REST_ENEMY:
			int enemyNum = CalcEnemyNum() - num;
			_victoryCondNum.UpdateCondNum(condType, enemyNum, num);
			_victoryCondNum.gameObject.SetActive(true);
			break;
		case VictoryConditions.REST_FLAG:
			int flagNum = CalcFlagNum() - num;
			_victoryCondNum.UpdateCondNum(condType, flagNum, num);
			_victoryCondNum.gameObject.SetActive(true);
			break;
		case VictoryConditions.REST_MINE:
			int mineNum = CalcMineNum() - num;
			_victoryCondNum.UpdateCondNum(condType, mineNum, num);
			_victoryCondNum.gameObject.SetActive(true);
			break;
		case VictoryConditions.NONE:
			_bossIcon.gameObject.SetActive(false);
			_bossHp.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Starts the clear or failure sequence and returns it so the caller can yield on it. Returns
	/// null while the battle goes on.
	/// </summary>
	public Coroutine CheckEndBattle()
	{
		BattleResult result = GetBattleResult();
		if (result == BattleResult.WIN)
		{
			return StartCoroutine(StageClearAction());
		}
		else if (result == BattleResult.LOSE)
		{
			return StartCoroutine(StageFailedConfirm());
		}
		return null;
	}

	/// <summary>
	/// Sets _isFinished first so all actions read as disabled during the celebration. After the
	/// effects, each remaining bomb becomes a bonus bomb every 0.3 s. The sequence then waits until
	/// no unbroken BonusBomb gimmick is left before saving.
	/// </summary>
	private IEnumerator StageClearAction()
	{
		_isFinished = true;

		EffectMakeFunc.ResourceSetting s1 = new EffectMakeFunc.ResourceSetting() {
			path = "Animation/MissionClear",
			parent = _frontCanvas.transform,
		};
		EffectMakeFunc.ResourceSetting s2 = new EffectMakeFunc.ResourceSetting() {
			path = "Animation/MissionClearFire",
			parent = null,
		};
		// Waits for both clear effects: one parented to the front canvas, the other unparented.
		yield return EffectMakeFunc.AddScreenEffectAsync(s1, s2);

		BgmDefine.STAGE_CLEAR.Play();
		yield return new WaitForSeconds(2.0f);

		// Captured before the loop below drains restBombs to 0, so the saved record keeps the
		// bombs left at clear time.
		int clearRestBombs = restBombs;
		while (restBombs > 0)
		{
			restBombs -= 1;
			CreateClearBonusBombs();

			yield return new WaitForSeconds(0.3f);
		}

		yield return new WaitForSeconds(2.0f);
		// Polls every 0.5 s until every bonus bomb has exploded and been destroyed.
		while (CountTargetGimmickNum<BattleGimmick.BonusBomb>() > 0)
		{
			yield return new WaitForSeconds(0.5f);
		}

		// Update best score
		var fileInfo = _fieldSetting.GetStageFileInfo();
		if (fileInfo != null)
		{
			// Rank is computed from the final total, after the bonus bombs have played.
			ScoreRank rank = _fieldSetting.GetStageInfo().CalcScoreRank(battleScore.totalScore);
			StageInfoFunc.ClearStageBattle(fileInfo, clearRestBombs, battleScore, rank);
			//バトル履歴終了
			BattleHistoryFunc.CloseBattle( BattleResult.WIN, battleScore.totalScore );
		}

		yield return new WaitForSeconds(1.0f);
	}

	/// <summary>
	/// Spawns a bonus bomb on a random open cell and does nothing if no cell is open. The bomb
	/// starts 15 units out along the board's rotated -z axis, falls to 0.2, bounces to 1.2 and then
	/// 0.7, and explodes at about 1.7 s. It is destroyed at 2.3 s.
	/// </summary>
	private void CreateClearBonusBombs()
	{
		// point
		FieldPoint point = GetRandomOpenPoint();
		if (point == null)
		{
			return;
		}

		// create take bonus bomb
		GimmickData data = new GimmickData();
		data.gimmickId = DummyMGimmick.GIMMICK_ID_BONUS_BOMBS;
		data.point = point;
		data.dir = Direction.NONE;
		GimmickBlock bomb = AddGimmickObject(data);
		if (bomb == null)
		{
			return;
		}

		// pos
		Vector3 posFrom = bomb.transform.position;
		Vector3 wait = posFrom + BattleSetting.OBJECT_QUATERNION_3D * new Vector3(0, 0, - 0.2f);
		Vector3 jump = posFrom + BattleSetting.OBJECT_QUATERNION_3D * new Vector3(0, 0, - 15f);
		Vector3 move1 = posFrom + BattleSetting.OBJECT_QUATERNION_3D * new Vector3(0, 0, - 1.2f);
		Vector3 move2 = posFrom + BattleSetting.OBJECT_QUATERNION_3D * new Vector3(0, 0, - 0.7f);

		// animation
		bomb.transform.position = jump;
		AnimeController control = AnimeController.Get(bomb.gameObject);
		control.Add(EaseIn.Create(MoveTo.Create(0.5f, wait)));
		control.Add(EaseOut.Create(MoveTo.Create(0.3f, move1)));
		control.Add(EaseIn.Create(MoveTo.Create(0.3f, wait)));
		control.Add(EaseOut.Create(MoveTo.Create(0.25f, move2)));
		control.Add(EaseIn.Create(MoveTo.Create(0.25f, wait)));
		control.Add(DelayTime.Create(0.1f));
		control.Add(CallFunc.Create(() => {
			FieldGridEffect.EXPLODE_CLEAR_BONUS.Play(this, point);
			SeDefine.EXPLODE3.Play();
		}));
		control.Add(DelayTime.Create(0.6f));
		control.Add(CallFunc.Create(bomb.ForceDestroy));
	}

	/// <summary>
	/// A board with no cell that can hold the ball is a forced loss with no offer to continue.
	/// Otherwise a dialog offers giving up and, if the player holds at least 100 stones, a paid
	/// refill. The coroutine ends when that dialog closes.
	/// </summary>
	private IEnumerator StageFailedConfirm()
	{
		// 放置可能位置チェック
		if (CheckNoSpaceGameOver())
		{
			StageClearFailed(BattleResult.FORCE_LOSE);
			yield break;
		}

		// setup dialog
		Action retryAction = () => {
			// Passed to CheckUseStone with a price of 100. It adds CONTINUE_REC_NUM bombs (0
			// becomes 3), records them, and counts a continue in the battle history.
			Func<bool> function = () => {
				// ミッション失敗 => アリスボム回数を増やして再開可能
				_restBombs.value += CONTINUE_REC_NUM;
				BattleHistoryFunc.UpdateRestBombs( _restBombs.value );
				
				//バトル履歴保存
				BattleHistoryFunc.AddContinueCount();
				return true;
			};
			ItemChangeHistory.ChangeInfo info = new ItemChangeHistory.ChangeInfo( ItemChangeHistory.Reason.BATTLE_CONTINUE );
			WonderStoneFunc.CheckUseStone( 100, info, function );
		};
		DialogSetting setting = new DialogSetting();
		setting.title = "アリスボム不足";
		setting.text = "残りのアリスボス使用回数が０になりました。";

		if (( 100 <= MgrPersonalItem.stoneNum ) ) {
			DialogSetting.ButtonForExchange button = new DialogSetting.ButtonForExchange();
			button.text = "ワンダーストーンで補充";
			button.imagePath = "Sprites/FieldItems/FieldItem0003_3";
			button.currency = GameCurrency.VC_STONE;
			button.price = 100;
			button.callback = retryAction;
			setting.buttonForExchange = button;
			
		}
		setting.buttons = new List<DialogSetting.Button>();
		{
			DialogSetting.Button btn = new DialogSetting.Button();
			btn.color = DialogSetting.ButtonColor.RED;
			btn.text = "諦める";
			btn.callback = () => {
				//	諦めて終わりゲームオーバー
				StageClearFailed(BattleResult.LOSE);
			};
			setting.buttons.Add(btn);
		}

		DialogWindow window = DialogFunc.AddDialog(setting);
		yield return new WaitUntil(() => window == null);
	}

	/// <summary>
	/// The _isFinished guard keeps repeated taps or calls from recording the failure and opening
	/// the panel more than once. It logs the failure, shows the failure panel and music, and then
	/// opens a dialog offering stage select or a retry, with any reward from FailedStageBattle
	/// attached.
	/// </summary>
	public void StageClearFailed(BattleResult result)
	{
		// for multi touch
		if (_isFinished)
		{
			return;
		}
		_isFinished = true;

		//バトル履歴終了
		RewardResult rewardResult = null;
		var fileInfo = _fieldSetting.GetStageFileInfo();
		if (fileInfo != null) {
			rewardResult = StageInfoFunc.FailedStageBattle(fileInfo);
			BattleHistoryFunc.CloseBattle( result, 0 );
		}
		// failed panel
		var mainCanvas = MainCanvas.GetMainCanvas();
		var panelObj = BattlePrefabCache.Instantiate(BattlePrefab.MISSION_FAILED);
		var panel = (RectTransform)panelObj.transform;
		panel.SetParent(mainCanvas.transform);
		panel.localScale = Vector3.one;
		panel.anchoredPosition3D = Vector3.zero;

		// sound
		BgmDefine.MISSION_FAILED.Play();

		// dialog setting
		DialogSetting setting = new DialogSetting();
		setting.windowType = DialogSetting.WindowType.WARNING;
		setting.text = "リタイアしました。再挑戦しますか？";

		if (rewardResult != null)
		{
			setting.rewards = new List<RewardResult> { rewardResult };
		}

		setting.buttons = new List<DialogSetting.Button>();
		DialogSetting.Button button;

		// stage select
		button = new DialogSetting.Button();
		button.color = DialogSetting.ButtonColor.RED;
		button.text = "ステージ選択";
		button.callback = SceneLoader.ToStageSelect;
		setting.buttons.Add(button);

		// retry
		button = new DialogSetting.Button();
		button.color = DialogSetting.ButtonColor.GREEN;
		button.text = "もう一度挑戦";
		button.callback = StageClearFailedRetry;
		setting.buttons.Add(button);

		setting.displayDelayTime = 1.0f;
		DialogFunc.AddDialog(setting);
	}

	/// <summary>
	/// Restarts the current stage through CheckStartStage, passing ToStageSelect as the final
	/// callback.
	/// </summary>
	public void StageClearFailedRetry()
	{
		PageCommonFunc.CheckStartStage(setting.GetStageFileInfo(), false,null, SceneLoader.ToStageSelect);
	}
	#endregion // Status

	#region FieldObject
	/// <summary>
	/// Instantiates the ball prefab at the cell and keeps it as the current ball.
	/// </summary>
	private void CreateBall(FieldPoint p)
	{
		var go = CreateFieldObject(BattlePrefab.BALL, p.x, p.y);
		ball = go.GetComponent<Ball>();
		ball.Initialize(this, p.x, p.y);
	}
	#endregion // FieldObject

	#region FieldSetting
	/// <summary>
	/// Sets the bomb count from the stage and collects the gate images. Sorting the slots by
	/// anchored x makes index 0 the leftmost slot, which needs at least MAX_CARD_NUM children. A
	/// slot with no child leaves its gate null.
	/// </summary>
	private void InitFieldSetting()
	{
		_restBombs.value = _fieldSetting.GetBombNum();
		BattleHistoryFunc.UpdateRestBombs( _restBombs.value );

		Transform trans = _cardHolder.transform;

		List<RectTransform> rtList = new List<RectTransform>();
		foreach (Transform t in trans)
		{
			rtList.Add((RectTransform)t);
		}
		RectTransform[] rtArray = rtList.OrderBy((RectTransform t) => {
			return t.anchoredPosition.x;
		}).ToArray();

		for (int i = 0; i < MAX_CARD_NUM; i++)
		{
			foreach (Transform t in rtArray[i])
			{
				_cardGates[i] = t.GetComponent<Image>();
				break;
			}
		}

		// Gravity points along the board's rotated +z at 9.81, so physics objects fall in the
		// board's tilted frame.
		Physics.gravity = BattleSetting.OBJECT_QUATERNION_3D * new Vector3(0, 0, 9.81f);

		// Field line drawing is looked up by child name and sized from the field setting.
		FieldLines fieldLines = gameObject.transform.FindChild("FieldLines").gameObject.GetComponent<FieldLines>();
		fieldLines.Init(_fieldSetting);
	}

	/// <summary>
	/// Marks the field as playing so taps and guide drawing wait until BattleStartAction clears the
	/// flag. It snapshots the initial enemies, sets barriers from the initial switch state, and
	/// fills the header.
	/// </summary>
	private void InitFieldItems()
	{
		_isPlaying = true;

		_enemies = _fieldObjects.GetFieldBlockList<EnemyBlock>();

		_victoryCondNum.gameObject.SetActive(true);
		if (_fieldSetting.HasBoss())
		{
			_bossIcon.gameObject.SetActive(true);
		}

		// Update gimmick state
		CheckUpdateSwitchGimmick();

		// Update victory condition;
		UpdateHeaderInfo();
	}
	#endregion // FieldSetting

	#region Battle Ready
	/// <summary>
	/// A boss stage always shows the boss goal, whatever its victory condition. Unknown conditions
	/// get a placeholder.
	/// </summary>
	public static string GetVictoryCondText(StageInfoBase stageInfo)
	{
		if (stageInfo.HasBoss())
		{
			return "ボスを倒せ";
		}

		VictoryConditions cond = stageInfo.GetVictoryConditions();
		switch (cond)
		{
			case VictoryConditions.REST_ENEMY:
				return "すべての敵を倒せ";
			case VictoryConditions.REST_FLAG:
				return "すべてのコアを破壊せよ";
			case VictoryConditions.REST_MINE:
				return "すべての地雷を撤去せよ";
			default:
				return "???";
		}
	}

	/// <summary>
	/// Opening sequence. An optional pre-battle talk holds BATTLE_START off until its callback
	/// runs. Then come the mission banner, the boss entrance if the goal is already met, the ball,
	/// starting energy and cards, and pending stage items. Finally it releases _isPlaying and draws
	/// the guide.
	/// </summary>
	private IEnumerator BattleStartAction()
	{
		SceneLoader.OnStartScene();

		// check talk
		var fileInfo = _fieldSetting.GetStageFileInfo();
		if (fileInfo != null && TalkFunc.CheckExistTalkFile(fileInfo, TalkFunc.TalkTiming.BEFORE)) {
			// The talk plays when the user value forces scenario replay or this stage's pre-battle
			// scenario has not been read.
			bool scePlay = MgrUserValue.Get(UserValueKey.SCENARIO_PLAY, 0L) != 0L;
			if (scePlay || !MgrStageData.IsBeforeScenarioReaded(fileInfo)) {

				Action callback = () => {
					SetEnableAction(FieldAction.BATTLE_START, true);
				};
				var window = TalkFunc.CheckStartTalk(fileInfo, TalkFunc.TalkTiming.BEFORE, true, callback);
				// Start is disabled only when a talk window actually opened. Otherwise the flag
				// stays true and the wait below passes at once.
				if( window != null ) {
					SetEnableAction(FieldAction.BATTLE_START, false);
				}
			}
		}

		// Polls every 0.1 s until the talk callback re-enables the start.
		while (!IsEnableBattleStart())
		{
			yield return new WaitForSeconds(0.1f);
		}

		// bgm
		BgmDefine.BATTLE1.Play();

		// mission start
		yield return new WaitForSeconds(0.3f);
		// Edit mode skips the banner and the ball emission effect, and shortens the waits.
		if (!_fieldSetting.isEditMode)
		{
			GameObject obj = BattlePrefabCache.Instantiate(BattlePrefab.MISSION_START);
			obj.GetComponent<MissionStart>().missionText = GetVictoryCondText(_fieldSetting.GetStageInfo());
			SeDefine.MISSION_START.Play();
			yield return new WaitForSeconds(2.0f);
			Destroy(obj);
		}

		// boss appear
		{
			Coroutine effect = CheckBossAppear();
			if (effect != null)
			{
				yield return effect;
			}
		}

		// create ball
		CreateBall(_fieldSetting.GetStartPoint());
		if (BattleSetting.battleRule == BattleSetting.BattleRule.ENERGY)
		{
			RecoverEnergy();
		}

		// With the energy button off, energy blocks are told to hide their level-1 energy.
		if (!_energyButton.isButtonOn)
		{
			HideEnergy1(true);
		}

		//ボール発射エフェクト
		if ( !_fieldSetting.isEditMode ) {
			SeDefine.CREATE_BOMB.Play();
			GameObject effect = FieldEffectFunc.AddFieldEffect("Animation/ReflectorEmission", this.fieldObjectsTransform, ball.transform.position);
			yield return new WaitForSeconds(1.0f);
			Destroy(effect);
		}

		// Fills every slot, since all slots are empty at this point.
		DrawCard(MAX_CARD_NUM);

		if (!_fieldSetting.isEditMode)
		{
			yield return new WaitForSeconds(0.3f);
		}

		// use item: energy
		{
			// Each unit of effectValue adds a pile of 5 energy; effectValue 2 gives {5, 5}. The
			// wait reuses MOVE_JUMP_DIST (0.8 s).
			var itemId = MgrPersonalItem.PersonalItemId.STAGE_ADD_ENERGY;
			if (CheckUseStageItem(itemId))
			{
				int num = MgrPersonalItem.GetMItem(itemId).effectValue;
				int[] enes = new int[num];
				for (int i = 0; i < num; i++)
				{
					enes[i] = 5;
				}
				float effTime = MOVE_JUMP_DIST;
				List<EnergyBlock> blocks = AddRandomFieldEnergy(enes);
				foreach (var eb in blocks)
				{
					FieldEffectFunc.AddFieldEffect("Animation/EnemyEmission", this.fieldObjectsTransform, eb.transform.position);
				}
				yield return new WaitForSeconds(effTime);
			}
		}

		// use item: item
		{
			
			// Spawns effectValue random items and waits for the longest of their effect times.
			var itemId = MgrPersonalItem.PersonalItemId.STAGE_ADD_DROP_ITEM;
			if (CheckUseStageItem(itemId))
			{
				int num = MgrPersonalItem.GetMItem( itemId ).effectValue;
				float effTime = 0;
				for (int i = 0; i < num; i++)
				{
					effTime = Math.Max(effTime, CreateRandomFieldItem());
				}
				if (effTime > 0)
				{
					yield return new WaitForSeconds(effTime);
				}
			}
		}
		
		{
			// Adds 1 to the damage rate per frame, effectValue times, updating the ball and the
			// combo display at each step; effectValue 3 takes the rate from 1 to 4.
			var itemId = MgrPersonalItem.PersonalItemId.STAGE_ADD_DAMAGE_RATE;
			if (CheckUseStageItem(itemId))
			{
				FieldEffectFunc.AddFieldEffect("Animation/EnemyEmission", this.fieldObjectsTransform, ball.transform.position);
				int val = MgrPersonalItem.GetMItem(itemId).effectValue;
				for (int i = 0; i < val; i++)
				{
					int addValue = 1;
					_baseDamageRate += addValue;
					ball.AddDamageRate(addValue);
					_comboInfo.UpdateDamageRate(_baseDamageRate);
					yield return null;
				}
			}
		}

		UpdateHeaderInfo();
		_isPlaying = false;
		_isStarted = true;

		guideDir = _fieldSetting.GetStageInfo().GetDefaultDir();
		// True forces a redraw from the stage's default direction, now that _isPlaying is false.
		RewriteGuideLines(true);
	}

	/// <summary>
	/// Uses an item only when its per-item user-value flag is set. The flag is cleared before the
	/// inventory decrement, so it is used up even if AddItem fails. Returns true only when the flag
	/// was set and the decrement succeeded, and only then records the item in battle history.
	/// </summary>
	private static bool CheckUseStageItem(MgrPersonalItem.PersonalItemId itemId) {
		//ゲーム中に取得したスペアアイテムである時のみ使用する。
		var v = UserValueKeyHelper.WithId(UserValueKey.STAGE_ITEM_USE, (int)itemId);
		if (MgrUserValue.Get(v, 0L) == 0L) { return false; }
		MgrUserValue.Set(v, 0L);

		//個数減
		MPersonalItem m = MgrPersonalItem.GetMItem(itemId);
		if (!MgrPersonalItem.AddItem(m, -1, ItemChangeHistory.Reason.USE_ON_BATTLE)) { return false; }
			
		//使用したアイテム保存
		BattleHistoryFunc.AddUsedItem( m );

		return true;
	}
	#endregion // Battle Ready

	#region Field Object Control
	/// <summary>
	/// Re-indexes a block at a new top-left cell after a bounds check that uses its width and
	/// height. It does not move the transform, so callers animate or place it themselves. The guide
	/// is redrawn because the board changed.
	/// </summary>
	public bool ReplaceFieldObject(BlockBase block, int x, int y)
	{
		int w = block.width;
		int h = block.height;
		if (setting.IsOutOfField(x, y, w, h))
		{
			return false;
		}
		_fieldObjects.RemoveBlock(block);
		_fieldObjects.AddBlock(block, x, y);
		RewriteGuideLines(true);
		return true;
	}

	public bool RemoveFieldObject(BlockBase block)
	{
		_fieldObjects.RemoveBlock(block);
		RewriteGuideLines(true);
		return true;
	}
	#endregion // Field Object Control

	#region Boss Status
	/// <summary>
	/// NONE allows the boss at once. Other conditions need the live count at or below the stage
	/// number; REST_FLAG with a number of 1 and one flag left returns true. Unrecognised conditions
	/// return false.
	/// </summary>
	private bool BossAppearEnable()
	{
		VictoryConditions condType = _fieldSetting.GetStageInfo().GetVictoryConditions();
		int num = _fieldSetting.GetStageInfo().GetVictoryCondNum();
		switch (condType)
		{
		case VictoryConditions.NONE:
			return true;
		case VictoryConditions.REST_ENEMY:
			return (CalcEnemyNum() <= num);
		case VictoryConditions.REST_FLAG:
			return (CalcFlagNum() <= num);
		case VictoryConditions.REST_MINE:
			return (CalcMineNum() <= num);
		}
		return false;
	}

	/// <summary>
	/// Runs the boss entrance at most once, and only when the goal count is met. On a stage without
	/// bosses it just marks the boss as appeared.
	/// </summary>
	private Coroutine CheckBossAppear()
	{
		if (_isBossAppeared)
		{
			return null;
		}
		if (!BossAppearEnable())
		{
			return null;
		}
		if (!_fieldSetting.HasBoss())
		{
			_isBossAppeared = true;
			return null;
		}
		return StartCoroutine(BossAppearEffect());
	}

	/// <summary>
	/// Spawns every boss, passing whether there is more than one. Outside edit mode, the bosses
	/// stay hidden while a 1.9 s warning plays, and then land one by one. All bosses share one HP
	/// bar sized to their summed durability; bosses of 300 and 200 give 500.
	/// </summary>
	private IEnumerator BossAppearEffect()
	{
		EnemyData[] bossDatas = _fieldSetting.GetBossDatas();
		bool isMulti = bossDatas.Length > 1;

		_bossList = new List<EnemyBlock>();
		foreach (EnemyData bossData in bossDatas)
		{
			_bossList.Add(AddEnemyObject(bossData, true, isMulti));
		}

		if (!_fieldSetting.isEditMode)
		{
			foreach (EnemyBlock boss in _bossList)
			{
				boss.gameObject.SetActive(false);
			}

			// setup anim object
			GameObject prefab = (GameObject)Resources.Load("Animation/Warning/Warning");
			// Spawns the warning effect at the world origin, one unit toward the camera side on z.
			Vector3 effPos = new Vector3(0, 0, -1);
			GameObject eff = Instantiate(prefab, effPos, Quaternion.identity);
			eff.AddComponent<AutoDestroyParticle>();
			RemoveSelf.Animate(eff, 1.9f);

			// se
			SeDefine.BOSS_WARNING.Play();
			// Waits for the warning object to be destroyed by its 1.9 s removal.
			yield return new WaitUntil(() => eff == null);

			// bgm
			BgmDefine.BOSS_BATTLE.Play(0.5f);

			// landing
			foreach (EnemyBlock boss in _bossList)
			{
				yield return BossAppearLandingEffect(boss);
			}

		}

		_isBossAppeared = true;
		_victoryCondNum.gameObject.SetActive(false);
		_bossIcon.gameObject.SetActive(false);
		_bossHp.gameObject.SetActive(true);

		HpBarBase hpBar = _bossHp.GetComponent<HpBarBase>();
		int durability = 0;
		foreach (EnemyBlock boss in _bossList)
		{
			boss.SetHpBar(hpBar);
			durability += boss.durability;
		}
		hpBar.Init(durability);

		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Drops the boss from 5 units back on z into place over 0.5 s and shakes the ground. It then
	/// destroys air blocks and clears energy and items under the boss's footprint. Boss jumps reuse
	/// it.
	/// </summary>
	private IEnumerator BossAppearLandingEffect(EnemyBlock boss)
	{
		boss.gameObject.SetActive(true);
		Vector3 posTo = boss.transform.position;
		Vector3 posFrom = posTo + new Vector3(0, 0, -5);
		boss.transform.position = posFrom;
		EaseIn.Animate(boss.gameObject, MoveTo.Create(0.5f, posTo));
		yield return new WaitForSeconds(0.5f);

		FieldEffectFunc.AddFieldEffect("Animation/Enemy/BossLanding", boss.transform);
		SeDefine.BLOW_OFF.Play();
		EffectMakeFunc.AddGroundShakeEffect(this, 0.0f, 0.5f);

		DestructOtherBlocks(boss);
		RemoveFieldEnergyAndItem(boss);
	}
	#endregion // Boss Status

	#region Field Item Status
	/// <summary>
	/// Counts live entries in the tracked _enemies list, not a scan of the field.
	/// </summary>
	public int CalcEnemyNum()
	{
		int num = 0;
		foreach (EnemyBlock eb in _enemies)
		{
			if (eb == null)
			{
				continue;
			}
			if (eb.IsBroken())
			{
				continue;
			}
			num += 1;
		}
		return num;
	}

	public int CalcFlagNum()
	{
		return CountTargetGimmickNum<BattleGimmick.FlagBlock>();
	}

	public int CalcMineNum()
	{
		return CountTargetGimmickNum<BattleGimmick.MineFloor>();
	}

	/// <summary>
	/// Scans every gimmick block on each call and counts unbroken ones whose action is of type T.
	/// </summary>
	private int CountTargetGimmickNum<T>() where T : BattleGimmick.GimmickActionBase
	{
		int num = 0;
		List<GimmickBlock> gimmickList = _fieldObjects.GetFieldBlockList<GimmickBlock>();
		foreach (GimmickBlock gimmick in gimmickList)
		{
			if (gimmick == null)
			{
				continue;
			}
			if (gimmick.IsBroken())
			{
				continue;
			}
			if (!gimmick.IsBlock<T>())
			{
				continue;
			}
			num += 1;
		}
		return num;
	}

	/// <summary>
	/// Called before a shot and before guide prediction, so each starts from clean per-turn block
	/// state.
	/// </summary>
	private void ResetBlockTurnState()
	{
		List<BlockBase> blockList = _fieldObjects.GetFieldBlockList();
		foreach (BlockBase block in blockList)
		{
			if (block == null)
			{
				continue;
			}
			block.ResetTurnState();
		}
	}
	#endregion // Field Item Status

	#region Card
	/// <summary>
	/// Returns the first empty slot, or -1 when all slots hold cards.
	/// </summary>
	private int GetEmptyGateIndex()
	{
		for (int i = 0; i < MAX_CARD_NUM; i++)
		{
			if (_cardArray[i] == null)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns null when every slot is full or the deck's Draw returns null. The card goes in as
	/// the slot's first sibling, so it renders behind the gate image, and the gate then slides open
	/// to reveal it.
	/// </summary>
	private GameObject AddCard()
	{
		int index = GetEmptyGateIndex();
		if (index < 0)
		{
			return null;
		}

		BombsParty.SaveData.PReflector reflectorInfo = _battleDeck.Draw();
		if (reflectorInfo == null)
		{
			return null;
		}

		// setup object
		Image gate = _cardGates[index];
		GameObject newObj = BattlePrefabCache.Instantiate(BattlePrefab.CARD_GATE);
		newObj.transform.SetParent(gate.transform.parent);
		newObj.transform.SetSiblingIndex(0);
		RectTransform rectTrans = newObj.GetComponent<RectTransform>();
		rectTrans.localScale = Vector3.one;
		rectTrans.anchoredPosition3D = Vector3.zero;
		Card card = newObj.GetComponent<Card>();
		card.Init(reflectorInfo);
		_cardArray[index] = card;

		MoveTo.Animate(gate.gameObject, GATE_EFF_TIME, GATE_POS_OPEN);
		return newObj;
	}

	/// <summary>
	/// Locks every placed reflector against further touch once a shot starts.
	/// </summary>
	private void CardBlockMoveEnd()
	{
		List<CardBlock> blockList = _fieldObjects.GetFieldBlockList<CardBlock>();
		foreach (CardBlock block in blockList)
		{
			if (block == null)
			{
				continue;
			}
			block.touchEnable = false;
		}
	}

	/// <summary>
	/// A slot is freed at once so a later DrawCard can refill it. The card object is destroyed by a
	/// call queued on the gate after its close slide.
	/// </summary>
	private void RemovePlacedCards()
	{
		for (int i = 0; i < MAX_CARD_NUM; i++)
		{
			Card card = _cardArray[i];
			if (card == null)
			{
				continue;
			}
			
			if (!card.isAllPlaced())
			{
				continue;
			}
			_cardArray[i] = null;

			GameObject gate = _cardGates[i].gameObject;
			MoveTo.Animate(gate, GATE_EFF_TIME, GATE_POS_CLOSE);
			CallFunc.Animate(gate, () => {
				Destroy(card.gameObject);
			});
		}
	}

	/// <summary>
	/// Checks the cards in hand first, then unbroken reflector blocks already placed on the field.
	/// </summary>
	public bool ExistReflectorOnField(int reflectorId)
	{
		foreach(Card card in _cardArray)
		{
			if( card != null && card.reflectorInfo.reflectorId == reflectorId)
			{
				return true;
			}
		}

		List<CardBlock> reflectors = fieldObjects.GetFieldBlockList<CardBlock>();
		foreach (CardBlock r in reflectors)
		{
			if (r == null)
			{
				continue;
			}
			if (r.IsBroken())
			{
				continue;
			}
			if (r.reflectorId != reflectorId)
			{
				continue;
			}
			return true;
		}

		return false;
	}
	#endregion // Card

	#region Card Holder 
	/// <summary>
	/// Closes every gate not exactly at the closed position. A gate mid-slide counts as open.
	/// Returns GATE_EFF_TIME if any gate moved, otherwise 0.
	/// </summary>
	public float CloseCardHolderGates()
	{
		float wait = 0f;

		foreach( Image gate in _cardGates )
		{
			if( gate.rectTransform.anchoredPosition3D == GATE_POS_CLOSE )
			{
				continue;
			}
			wait = GATE_EFF_TIME;
			MoveTo.Animate(gate.gameObject, GATE_EFF_TIME, GATE_POS_CLOSE);
		}

		return wait;
	}

	/// <summary>
	/// A null openFlag opens every gate. Otherwise only indices flagged true open, and slots past
	/// the array's end are left alone; {true, false} opens slot 0 only. The sound plays once if
	/// anything opened.
	/// </summary>
	public float OpenCardHolderGates(bool[] openFlag)
	{
		float wait = 0f;

		for (int i = 0; i < _cardGates.Length; i++)
		{
			if (openFlag != null)
			{
				if (openFlag.Length <= i)
				{
					continue;
				}
				if (!openFlag[i])
				{
					continue;
				}
			}

			wait = GATE_EFF_TIME;
			GameObject gate = _cardGates[i].gameObject;
			MoveTo.Animate(gate, GATE_EFF_TIME, GATE_POS_OPEN);
		}

		if (wait > 0)
		{
			SeDefine.GARAGE.Play();
		}
		return wait;
	}

	public Image GetCardHolderGate(int index)
	{
		return _cardGates[index];
	}
	#endregion // Card Holder 

	#region Marker

	/// <summary>
	/// Name used to find the single marker holder again for removal.
	/// </summary>
	private string MARKER_HOLDER_NAME = "MarkerHolder";

	/// <summary>
	/// Always clears old markers first, so a null or empty list just removes them. Markers sit in
	/// one holder under the field objects, raised where an air object occupies the cell.
	/// </summary>
	public void SetMarkers(List<FieldPoint> points)
	{
		ResetMarkers();
		if (points == null || points.Count == 0)
		{
			return;
		}

		GameObject markerPrefab = BattlePrefabCache.Get(BattlePrefab.MARKER);
		Transform holder = new GameObject(MARKER_HOLDER_NAME).transform;
		holder.SetParent(fieldObjectsTransform);
		holder.localScale = Vector3.one;
		holder.localPosition = Vector3.zero;

		foreach (FieldPoint pos in points)
		{
			float level = GetMarkerLevel(pos.x, pos.y);
			Vector3 p = _fieldSetting.GetGridPosition(pos.x, pos.y, level);
			GameObject marker = Instantiate(markerPrefab, p, Quaternion.identity);
			marker.transform.SetParent(holder);
			marker.transform.localRotation = BattleSetting.OBJECT_QUATERNION_3D;
		}
	}

	/// <summary>
	/// Level 1 over a cell holding an air object, so the marker draws above it; otherwise 0.
	/// </summary>
	public float GetMarkerLevel(int x, int y)
	{
		float level = 0f;
		if (_fieldObjects.HasAirObject(x, y))
		{
			level = 1f;
		}
		return level;
	}

	public void ResetMarkers()
	{
		Transform holder = fieldObjectsTransform.FindChild(MARKER_HOLDER_NAME);
		if (holder != null)
		{
			Destroy(holder.gameObject);
		}
	}
	#endregion // Marker

	#region Next Turn
	/// <summary>
	/// Clears the old ball reference before the turn coroutine rebuilds it from startPoint. The
	/// later steps of NextTurnAction read ball.fieldPoint.
	/// </summary>
	public void NextTurn(FieldPoint startPoint, Direction dir)
	{
		guideDir = dir;
		ball = null;
		StartCoroutine(NextTurnAction(startPoint));
	}

	/// <summary>
	/// Turn-end resolution. Each step returns or yields its animation time and is awaited, so
	/// effects do not overlap. The steps run in order: enemy random and straight moves, enemy
	/// blow-off and smash skills, summons, gimmick shots, jump, move and rotate floors, boss jumps,
	/// and finally a wait for the ball to go idle.
	/// </summary>
	private IEnumerator NextTurnAction(FieldPoint startPoint)
	{
		UpdateHeaderInfo();

		if (startPoint != null)
		{
			CreateBall(startPoint);
		}

		{
			float effTime = CheckMoveRandom();
			if (effTime > 0)
			{
				yield return new WaitForSeconds(effTime);
			}
		}
		{
			float effTime = CheckMoveStraight();
			if (effTime > 0)
			{
				yield return new WaitForSeconds(effTime);
			}
		}

		{
			WaitFunc waitFunc = CreateEnemyActiveSkillEffectBlowOffUserObjects();
			if (waitFunc != null)
			{
				yield return waitFunc.CreateWaitWhile();
			}
		}
		{
			WaitFunc waitFunc = CreateEnemyActiveSkillEffectSmashUserObjects();
			if (waitFunc != null)
			{
				yield return waitFunc.CreateWaitWhile();
			}
		}
		{
			float effTime = CreateEnemyBlockSummonEffect();
			if (effTime > 0)
			{
				yield return new WaitForSeconds(effTime);
			}
		}
		{
			float effTime = CreateGimmickSummonEffect();
			if (effTime > 0)
			{
				yield return new WaitForSeconds(effTime);
			}
		}
		{
			float effTime = CreateGimmickBlockShot();
			if (effTime > 0)
			{
				yield return new WaitForSeconds(effTime);
			}
		}

		{
			float effTime = CheckJumpFloor();
			if (effTime > 0)
			{
				yield return new WaitForSeconds(effTime);
			}
		}
		{
			float effTime = CheckMoveFloor();
			if (effTime > 0)
			{
				yield return new WaitForSeconds(effTime);
			}
		}
		{
			float effTime = CheckRotateFloor();
			if (effTime > 0)
			{
				yield return new WaitForSeconds(effTime);
			}
		}

		yield return CheckBossJumpFloor();

		// Waits until the ball has no pending wait; jump and move floors extend it through
		// SetWaitAction.
		yield return new WaitWhile(ball.IsWaitingAny);

		// not empty space
		if (FixGuideDir() == Direction.NONE)
		{
			string msg = CheckNoSpaceGameOver() ? "アリス爆弾の配置可能スペースがありません" : "スペースがないため、アリス爆弾を再配置します";
			DialogWindow window = DialogFunc.AddNoticeDialog(null, msg, CheckRecoverBallPosition);
			yield return new WaitWhile(() => { return window != null; });
		}

		// for clear or failed
		Coroutine coroutine = CheckEndBattle();
		if (coroutine != null)
		{
			yield return coroutine;
		}
		BattleResult result = GetBattleResult();
		if (result != BattleResult.NONE)
		{
			// block effect: result
			List<BlockBase> list = _fieldObjects.GetFieldBlockList();
			foreach (BlockBase block in list)
			{
				block.BattleEndAction(result);
			}

			// A win moves to the result scene. A loss only releases _isPlaying, because the
			// failure dialogs handle what comes next.
			if (result == BattleResult.WIN)
			{
				GotoResultScene();
				yield break;
			}
			else
			{
				_isPlaying = false;
				yield break;
			}
		}

		// check boss
		{
			// Checked after the result, so a goal met this turn brings the boss in before the next
			// shot.
			Coroutine effect = CheckBossAppear();
			if (effect != null)
			{
				yield return effect;
			}
		}

		// create item
		{
			// The deck bonus is added only when the stage rate is positive, so a stage with rate 0
			// never spawns items. A rate of 0.2 plus a 0.05 bonus gives a 25% chance each turn.
			double rate = _fieldSetting.GetStageInfo().GetItemHappenRate();
			if (rate > 0)
			{
				rate += _battleDeck.itemRateBonus;
			}
			if (rate > UnityEngine.Random.value)
			{
				float effTime = CreateRandomFieldItem();
				if (effTime > 0)
				{
					yield return new WaitForSeconds(effTime);
				}
			}
		}

		// remove item
		RemoveInvalidItem();

		//Energy recovery
		if (BattleSetting.battleRule == BattleSetting.BattleRule.ENERGY)
		{
			RecoverEnergy();
		}

		if (!_energyButton.isButtonOn)
		{
			HideEnergy1(true);
		}

		{
			List<BlockBase> list = _fieldObjects.GetFieldBlockList();
			foreach (BlockBase block in list)
			{
				// Every block gets its per-turn hook with the new ball.
				block.TurnEndAction(ball);
			}
		}

		// Refills one empty slot per turn.
		DrawCard(1);

		// Must be cleared before RewriteGuideLines, which draws nothing while playing.
		_isPlaying = false;
		RewriteGuideLines(true);

		foreach (Action action in _turnEndActions)
		{
			action.Invoke();
		}
	}

	/// <summary>
	/// True when no cell on the board could hold the ball.
	/// </summary>
	private bool CheckNoSpaceGameOver()
	{
		List<FieldPoint> validList = GetEnableBallPositions();
		return validList.Count == 0;
	}

	/// <summary>
	/// Keeps cells with no ball, enemy or air block that have at least one transparent neighbour in
	/// the four directions. The break adds each cell at most once.
	/// </summary>
	private List<FieldPoint> GetEnableBallPositions()
	{
		List<Direction> dirs = new List<Direction>();
		dirs.Add(Direction.TOP);
		dirs.Add(Direction.RIGHT);
		dirs.Add(Direction.LEFT);
		dirs.Add(Direction.BOTTOM);

		List<FieldPoint> posList = new List<FieldPoint>();
		for (int x = 0; x < _fieldSetting.cols; x++)
		{
			for (int y = 0; y < _fieldSetting.rows; y++)
			{
				FieldPoint p = new FieldPoint(x, y);
				if (!IsAirOpenPoint(p))
				{
					continue;
				}
				posList.Add(p);
			}
		}

		List<FieldPoint> activeList = new List<FieldPoint>();
		foreach (FieldPoint p in posList)
		{
			foreach (Direction dir in dirs)
			{
				FieldPoint nextP = FieldCalc.CalcNextPosition(p, dir);
				if (!IsTransparent(nextP, dir))
				{
					continue;
				}
				activeList.Add(p);
				break;
			}
		}
		return activeList;
	}

	/// <summary>
	/// With no valid cell, the bombs drop to 0 so the next result check loses. Otherwise the ball
	/// warps to a random valid cell, with emission effects at both ends. After the 0.2 s delay and
	/// a further MOVE_JUMP_DIST (0.8 s), the effects are removed and the guide redrawn.
	/// </summary>
	private void CheckRecoverBallPosition()
	{
		List<FieldPoint> validList = GetEnableBallPositions();
		if (validList.Count == 0)
		{
			restBombs = 0;
			return;
		}

		FieldPoint jumpPoint = RandomUtils.NextValue(validList);
		Vector3 fromPos = _fieldSetting.GetGridPosition(ball.fieldPoint);
		Vector3 toPos = _fieldSetting.GetGridPosition(jumpPoint);
		GameObject eff1 = FieldEffectFunc.AddFieldEffect("Animation/ReflectorEmission", this.fieldObjectsTransform, fromPos);
		GameObject eff2 = FieldEffectFunc.AddFieldEffect("Animation/ReflectorEmission", this.fieldObjectsTransform, toPos);
		DelayTime.Animate(ball.gameObject, 0.2f);
		CallFunc.Animate(ball.gameObject, () => { ball.StartWarpEffect(jumpPoint, SeDefine.CREATE_BOMB); });
		DelayTime.Animate(ball.gameObject, MOVE_JUMP_DIST);
		CallFunc.Animate(ball.gameObject, () => {
			Destroy(eff1);
			Destroy(eff2);
			RewriteGuideLines(true);
		});
	}

	// remove invalid item
	private void RemoveInvalidItem()
	{
		List<FieldItemBlock> items = _fieldObjects.GetFieldBlockList<FieldItemBlock>();
		foreach (FieldItemBlock item in items)
		{
			FieldPoint p = _fieldSetting.GetNearFieldPoint(item);
			if (CheckEnablePoint(p.x, p.y, PointCheckSetting.FIELD_ITEM_EXIST))
			{
				continue;
			}
			item.Remove();
		}
	}

	// #8751
	public void HideEnergy1(bool hide)
	{
		List<EnergyBlock> blocks = _fieldObjects.GetFieldBlockList<EnergyBlock>();
		foreach (EnergyBlock eb in blocks)
		{
			eb.SetHideEnergy1(hide);
		}
	}

	/// <summary>
	/// pointForCheck counts cells that can take energy. pointForAdd counts live, partly filled
	/// piles on valid cells, and piles on invalid cells are zeroed. With base 2, rate 0.1 and 30
	/// cells, 2 + 3 = 5. With 4 partly filled piles, 5 - 4 = 1. A stage bonus of 1 makes 2 new
	/// units of 1 energy each.
	/// </summary>
	private void RecoverEnergy()
	{
		int pointForAdd = 0;
		int pointForCheck = 0;
		List<FieldPoint>[] lists = GetEnergyPointListArray();
		foreach (List<FieldPoint> list in lists)
		{
			pointForCheck += list.Count;
		}

		List<EnergyBlock> blocks = _fieldObjects.GetFieldBlockList<EnergyBlock>();
		foreach (EnergyBlock eb in blocks)
		{
			if (eb.energy == 0)
			{
				// skip
				continue;
			}
			FieldPoint p = _fieldSetting.GetNearFieldPoint(eb);
			if (!IsEnergyEnableExistPoint(p.x, p.y))
			{
				eb.SetEnergy(0);
			}
			else if (eb.IsMax())
			{
				continue;
			}
			else
			{
				pointForAdd += 1;
			}
		}

		int baseNum = _fieldSetting.GetStageInfo().GetEnergyBase();
		double bonus = _fieldSetting.GetStageInfo().GetEnergyRate();
		int addNum = _fieldSetting.GetStageInfo().GetEnergyBonus();
		int energyNum = baseNum + (int)Mathf.Round((float)(pointForCheck * bonus));
		// The subtraction is floored at 0 before the stage bonus is added, so the bonus always
		// applies.
		int num = Mathf.Max(0, energyNum - pointForAdd) + addNum;

		if (num <= 0)
		{
			return;
		}
		int[] ens = new int[num];
		for (int i = 0; i < num; i++)
		{
			ens[i] = 1;
		}

		AddRandomFieldEnergy(ens);
	}

	private EnergyBlock CreateFieldEnergy(FieldPoint point)
	{
		GameObject obj = CreateAddFieldObject(BattlePrefab.ENERGY_BLOCK, point.x, point.y);
		EnergyBlock block = obj.GetComponent<EnergyBlock>();
		block.Initialize(this);
		return block;
	}

	/// <summary>
	/// Buckets are indexed by current energy, so empty cells are filled before partly filled ones.
	/// Each chosen cell is removed, so one call never picks the same cell twice; {5, 5} lands on
	/// two cells. Buckets are not rebuilt after adding. Adding stops early when no cell is left.
	/// </summary>
	public List<EnergyBlock> AddRandomFieldEnergy(int[] values)
	{
		List<EnergyBlock> list = new List<EnergyBlock>();
		List<FieldPoint>[] lists = GetEnergyPointListArray();
		foreach (int value in values)
		{
			FieldPoint point = null;
			foreach (List<FieldPoint> posList in lists)
			{
				if (posList.Count > 0)
				{
					point = RandomUtils.RandomRemove(posList);
					break;
				}
			}
			if (point == null)
			{
				break;
			}
			EnergyBlock block = _fieldObjects.GetFieldBlock<EnergyBlock>(point.x, point.y);
			if (block == null)
			{
				block = CreateFieldEnergy(point);
			}
			block.AddEnergy(value);
			list.Add(block);
		}

		return list;
	}

	/// <summary>
	/// Each new energy block jumps from the source cell to its target, with height 1 + distance /
	/// 2; a 4 unit jump peaks at 3. A positive jumpWait keeps it hidden until the jump starts.
	/// IsMax is read after the energy was added, so full piles get a sound and an emission effect.
	/// </summary>
	public void AddRandomFieldEnergyWithJump(FieldPoint point, float jumpWait, params int[] values)
	{
		Vector3 fromPos = _fieldSetting.GetGridPosition(point);
		Vector3 vOffset = BattleSetting.OBJECT_QUATERNION_3D * Vector3.back;

		List<EnergyBlock> list = AddRandomFieldEnergy(values);
		foreach (EnergyBlock block in list)
		{
			Vector3 toPos = block.transform.position;

			block.transform.position = fromPos;
			EnergyBlock eb = block;
			AnimeController anime = AnimeController.Get(eb.gameObject);
			if (jumpWait > 0f)
			{
				eb.SetVisible(false);
				anime.Add(DelayTime.Create(jumpWait));
				anime.Add(CallFunc.Create(() => { eb.SetVisible(true); }));
			}
			float jumpValue = 1f + (toPos - fromPos).magnitude * 0.5f;
			if( eb.IsMax() )
			{
				anime.Add(CallFunc.Create(() => { SeDefine.CREATE_ENERGY.Play(); })); 
			}
			anime.Add(JumpTo.Create(0.5f, toPos, vOffset * jumpValue));
			if( eb.IsMax() )
			{
				anime.Add(CallFunc.Create(() =>
				{
					FieldEffectFunc.AddFieldEffect("Animation/EnemyEmission", fieldObjectsTransform, toPos);
				}));
			}
		}
	}

	/// <summary>
	/// With no pile on the cell and a value of 0 or below, nothing is created and null is returned.
	/// Otherwise the pile is created if needed and set to the value.
	/// </summary>
	public EnergyBlock SetFieldEnergy(FieldPoint point, int value)
	{
		EnergyBlock block = _fieldObjects.GetFieldBlock<EnergyBlock>(point.x, point.y);
		if (block == null)
		{
			if (value <= 0)
			{
				return null;
			}
			block = CreateFieldEnergy(point);
		}

		block.SetEnergy(value);
		return block;
	}

	public void RemoveFieldEnergyAndItem(FieldPoint point)
	{
		SetFieldEnergy(point, 0);
		List<FieldItemBlock> itemList = _fieldObjects.GetFieldBlockList<FieldItemBlock>(point.x, point.y);
		foreach(FieldItemBlock item in itemList)
		{
			item.Remove();
		}
	}

	/// <summary>
	/// Applies the cell version to every cell the block covers.
	/// </summary>
	public void RemoveFieldEnergyAndItem(BlockBase block)
	{
		List<FieldPoint> pointList = block.pointList;
		foreach (FieldPoint point in pointList)
		{
			RemoveFieldEnergyAndItem(point);
		}
	}

	/// <summary>
	/// A cell is transparent when it is inside the field and every unbroken block on it lets a shot
	/// in from intoDir. An empty cell counts as transparent.
	/// </summary>
	public bool IsTransparent(FieldPoint pos, Direction intoDir)
	{
		if (_fieldSetting.IsOutOfField(pos.x, pos.y))
		{
			return false;
		}

		List<BlockBase> list = _fieldObjects.GetFieldBlockList(pos.x, pos.y);
		if (list.Count == 0)
		{
			return true;
		}
		foreach (BlockBase block in list)
		{
			if (block == null)
			{
				continue;
			}
			if (block.IsBroken())
			{
				continue;
			}
			if (block.IsTransparentBlock(pos, intoDir))
			{
				continue;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Collects every block on a move floor during the scan, and moves them only after it. A block
	/// pushed onto another move floor therefore moves once per turn. Floor-attribute and big blocks
	/// stay put. The ball moves one cell along its floor. The returned time is the longest floor
	/// animation.
	/// </summary>
	private float CheckMoveFloor()
	{
		FieldPoint ballPos = ball.fieldPoint;
		Direction ballDir = Direction.NONE;
		float effTime = 0f;
		int columns = _fieldSetting.cols;
		int rows = _fieldSetting.rows;

		List<KeyValuePair<FieldPoint, List<BlockBase>>> affectedList = new List<KeyValuePair<FieldPoint, List<BlockBase>>>();

		// 移動下フロアの処理
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				GimmickBlock gimmick = _fieldObjects.GetGimmickBlock<BattleGimmick.MoveFloor>(x, y);
				if (gimmick == null)
				{
					continue;
				}

				Direction gimmickDir = gimmick.dir;
				if (gimmickDir == Direction.NONE)
				{
					continue;
				}

				// アニメーション
				BlockAnimation.MoveFloor anim = gimmick.GetBlockAnimation<BlockAnimation.MoveFloor>();
				if (anim != null)
				{
					float time = anim.Animate();
					effTime = Mathf.Max(effTime, time);
				}

				// ボール情報確保
				if (ballPos.x == x && ballPos.y == y)
				{
					ballDir = gimmickDir;
				}

				// フィールドオブジェクト
				List<BlockBase> blockList = _fieldObjects.GetFieldBlockList<BlockBase>(x, y);
				if (blockList.Count == 0)
				{
					continue;
				}
				FieldPoint thisPos = new FieldPoint(x, y);
				FieldPoint nextPos = FieldCalc.CalcNextPosition(thisPos, gimmickDir);
				affectedList.Add(new KeyValuePair<FieldPoint, List<BlockBase>>(nextPos, blockList));
			}
		}

		//ボール移動
		if (ballDir != Direction.NONE)
		{
			FieldPoint pos = ballPos;
			FieldPoint next = FieldCalc.CalcNextPosition(pos, ballDir);
			Vector3 nextPosition = _fieldSetting.GetGridPosition(next.x, next.y);
			ball.fieldPoint = next;
			ball.SetWaitAction(effTime);
			MoveTo.Animate(ball.gameObject, effTime, nextPosition);
		}
		//他オブジェクト移動
		foreach (KeyValuePair<FieldPoint, List<BlockBase>> one in affectedList)
		{
			List<BlockBase> blocks = one.Value;
			FieldPoint next = one.Key;
			foreach (BlockBase b in blocks)
			{
				if (b == null || b.IsBlockAttributeFloor() || b.isBigBlock)
				{
					continue;
				}
				bool ret = ReplaceFieldObject(b, next.x, next.y);
				if (!ret)
				{
					continue;
				}
				GameObject go = b.gameObject;
				Vector3 nextPos = _fieldSetting.GetGridPosition(next.x, next.y);
				// Inactive objects are placed directly, since an animation on them would not be
				// seen.
				if (go.activeSelf)
				{
					MoveTo.Animate(go, effTime, nextPos);
				}
				else
				{
					go.transform.position = nextPos;
				}
			}
		}

		if (effTime > 0)
		{
			SeDefine.BELT_CONVEYOR.Play();
		}

		return effTime;
	}

	/// <summary>
	/// Jump targets are snapshotted before anything moves. Jump floors launch 0.05 s apart in scan
	/// order, so 3 floors launch at 0, 0.05 and 0.10 and the method returns 0.15 + 0.5 = 0.65. The
	/// ball and each air, non-floor, non-big block on a floor take distinct random targets.
	/// </summary>
	private float CheckJumpFloor()
	{
		float jumpTime = 0.5f;

		float addY = 5f * _fieldSetting.GetObjectScale();
		FieldPoint ballPos = ball.fieldPoint;
		bool ballJump = false;
		float value = 0f;
		int columns = _fieldSetting.cols;
		int rows = _fieldSetting.rows;
		Vector3 offset = new Vector3(0f, addY, 0f);

		//今後のために座標リストを保存
		bool[,] jumpEnables = new bool[columns, rows];
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				jumpEnables[x, y] = IsJumpEnablePoint(x, y);
			}
		}

		Dictionary<BlockBase, float> dic = new Dictionary<BlockBase, float>();

		float nextTime = 0f;
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				GimmickBlock gimmick = _fieldObjects.GetGimmickBlock<BattleGimmick.JumpFloor>(x, y);

				if (gimmick == null)
				{
					continue;
				}

				// アニメーション
				BlockAnimation.JumpFloor anim = gimmick.GetBlockAnimation<BlockAnimation.JumpFloor>();
				if (anim != null)
				{
					anim.Animate(nextTime);
				}

				if (ballPos.x == x && ballPos.y == y)
				{
					ballJump = true;
					value = nextTime;
				}

				List<BlockBase> blockList = _fieldObjects.GetFieldBlockList<BlockBase>(x, y);
				foreach (BlockBase block in blockList)
				{
					if (block.IsBlockAttributeFloor())
					{
						continue;
					}
					if (!block.IsBlockAttributeAir())
					{
						continue;
					}
					if (block.isBigBlock)
					{
						continue;
					}
					dic[block] = nextTime;
				}

				nextTime += 0.05f;
			}
		}
		// nextTime grows only per jump floor, so 0 means there is none.
		if (nextTime == 0)
		{
			return 0;
		}

		//移動先リストを作成
		List<FieldPoint> enableList = new List<FieldPoint>();
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				if (jumpEnables[x, y])
				{
					enableList.Add(new FieldPoint(x, y));
				}

			}
		}

		// The ball draws its target first, and checks for items on landing.
		if (ballJump)
		{
			FieldPoint to = RandomUtils.RandomRemove(enableList);
			Vector3 jumpPos = _fieldSetting.GetGridPosition(to.x, to.y);
			ball.fieldPoint = to;
			ball.SetWaitAction(value + jumpTime);
			DelayTime.Animate(ball.gameObject, value);
			JumpTo.Animate(ball.gameObject, jumpTime, jumpPos, offset);
			CallFunc.Animate(ball.gameObject, ball.CheckFieldItems);
		}

		foreach (KeyValuePair<BlockBase, float> one in dic)
		{
			FieldPoint to = RandomUtils.RandomRemove(enableList);
			if (to == null)
			{
				break;
			}
			BlockBase b = one.Key;
			bool ret = ReplaceFieldObject(b, to.x, to.y);
			if (!ret)
			{
				continue;
			}
			GameObject go = b.gameObject;
			Vector3 nextPos = _fieldSetting.GetGridPosition(to.x, to.y);
			if (go.activeSelf)
			{
				DelayTime.Animate(go, one.Value);
				JumpTo.Animate(go, jumpTime, nextPos, offset);
			}
			else
			{
				go.transform.position = nextPos;
			}
		}
		return nextTime + jumpTime;
	}

	/// <summary>
	/// For each unbroken rotate floor, turns the rotatable, non-floor, non-big gimmicks on its cell
	/// by one step. The floor's gimmick id picks the turn side. Returns 0.5 if anything turned,
	/// otherwise 0.
	/// </summary>
	private float CheckRotateFloor()
	{
		float effTime = 0.5f;
		float maxEffTime = 0;

		List<GimmickBlock> blockList = fieldObjects.GetFieldBlockList<GimmickBlock>();
		foreach (GimmickBlock gimmick in blockList)
		{
			if (gimmick == null || gimmick.IsBroken())
			{
				continue;
			}

			if (!gimmick.IsBlock<BattleGimmick.RotateFloor>())
			{
				continue;
			}

			bool turnRight = gimmick.gimmickData.gimmickId == DummyMGimmick.GIMMICK_ID_ROTATE_RIGHT; // #9371

			FieldPoint point = gimmick.fieldPoint;

			List<GimmickBlock> otherGimmicks = _fieldObjects.GetFieldBlockList<GimmickBlock>(point.x, point.y);
			foreach (GimmickBlock other in otherGimmicks)
			{
				if (other == null || other.IsBroken())
				{
					continue;
				}
				if (other.IsBlockAttributeFloor())
				{
					continue;
				}
				if (!other.gimmickData.mGimmick.isRotatable)
				{
					continue;
				}
				if (other.isBigBlock)
				{
					continue;
				}
				other.RotateDir(effTime, FieldCalc.CalcNextDirection(other.dir, turnRight));
				maxEffTime = effTime;
			}
		}
		return maxEffTime;
	}

	/// <summary>
	/// Each unbroken boss standing on a boss jump point picks a random other point; a single point
	/// means no jump. Bosses then go one at a time: the index moves, the boss rises 5 units and
	/// hides, waits 1 s, is placed at its footprint centre, and lands.
	/// </summary>
	private IEnumerator CheckBossJumpFloor()
	{
		int columns = _fieldSetting.cols;
		int rows = _fieldSetting.rows;

		List<BattleGimmick.BossJumpPoint> points = _fieldObjects.GetGimmickBlocks<BattleGimmick.BossJumpPoint>();
		if (points == null || points.Count == 0)
		{
			yield break;
		}

		Dictionary<EnemyBlock, FieldPoint> jumpBlocks = new Dictionary<EnemyBlock, FieldPoint>();
		foreach (BattleGimmick.BossJumpPoint point in points)
		{
			int x = point.block.fieldPoint.x;
			int y = point.block.fieldPoint.y;
			List<EnemyBlock> blocks = _fieldObjects.GetFieldBlockList<EnemyBlock>(x, y);
			foreach (EnemyBlock b in blocks)
			{
				if (b == null || b.IsBroken() || !b.isBoss)
				{
					continue;
				}

				List<FieldPoint> rndList = new List<FieldPoint>();
				foreach (BattleGimmick.BossJumpPoint p in points)
				{
					if (p != point)
					{
						rndList.Add(p.block.fieldPoint);
					}
				}
				if (rndList.Count > 0)
				{
					jumpBlocks[b] = RandomUtils.NextValue(rndList);
				}
			}
		}

		foreach (KeyValuePair<EnemyBlock, FieldPoint> entry in jumpBlocks)
		{
			EnemyBlock block = entry.Key;
			FieldPoint p = entry.Value;
			bool ret = ReplaceFieldObject(block, p.x, p.y);
			if (!ret)
			{
				continue;
			}
			SeDefine.ENEMY_MOVE.Play();
			Vector3 posTo = block.transform.position + new Vector3(0, 0, -5);
			EaseOut.Animate(block.gameObject, MoveTo.Create(0.5f, posTo));
			Hide.Animate(block.gameObject);

			yield return new WaitForSeconds(1.0f);

			// Footprint centre: a 2 by 2 boss at (3, 4) lands at grid (3.5, 4.5).
			float x2 = p.x + (block.width - 1) * 0.5f;
			float y2 = p.y + (block.height - 1) * 0.5f;
			Vector3 pos = _fieldSetting.GetGridPosition(x2, y2);
			block.transform.position = pos;

			yield return BossAppearLandingEffect(block);
		}

	}

	/// <summary>
	/// Each maker shooter fires when the cell ahead is open. It scans ahead while cells stay open
	/// and spawns its target gimmick on the farthest one, flying 0.1 s per cell; 4 open cells take
	/// 0.4 s. The direction is kept only for rotatable targets.
	/// </summary>
	private float CreateGimmickBlockShot()
	{
		float moveTime = 0.1f;

		float effTime = 0f;
		List<GimmickBlock> blockList = _fieldObjects.GetFieldBlockList<GimmickBlock>();
		foreach (GimmickBlock shoot in blockList)
		{
			if (!shoot.IsBlock<BattleGimmick.MakerShot>())
			{
				continue;
			}

			Vector3 fromPos = shoot.transform.position;
			Direction fromDir = shoot.dir;
			FieldPoint p = _fieldSetting.GetNearFieldPoint(shoot);
			FieldPoint checkPoint = FieldCalc.CalcNextPosition(p, fromDir);
			if (!IsAirOpenPoint(checkPoint))
			{
				continue;
			}
			int count = 1;
			FieldPoint toPoint = checkPoint;
			checkPoint = FieldCalc.CalcNextPosition(checkPoint, fromDir);
			while (IsAirOpenPoint(checkPoint))
			{
				++count;
				toPoint = checkPoint;
				checkPoint = FieldCalc.CalcNextPosition(checkPoint, fromDir);
			}

			GameObject obj = CreateAddFieldObject(BattlePrefab.GIMMICK_BLOCK, toPoint.x, toPoint.y);
			GimmickBlock gb = obj.GetComponent<GimmickBlock>();

			GimmickData data = new GimmickData();
			data.gimmickId = shoot.gimmickData.mGimmick.targetId;
			data.point = toPoint;
			data.dir = (data.mGimmick.isRotatable) ? fromDir : Direction.NONE;
			data.groupId = shoot.gimmickData.groupId;
			gb.SetGimmickData(data);
			gb.Initialize(this);

			float eff = count * moveTime;

			Vector3 posTo = obj.transform.position;
			obj.transform.position = fromPos;
			MoveTo.Animate(obj, eff, posTo);
			RemoveFieldEnergyAndItem(gb);

			effTime = Mathf.Max(eff, effTime);
		}

		if (effTime > 0)
		{
			SeDefine.OBJECT_SHOT.Play();
		}

		return effTime;
	}

	/// <summary>
	/// Takes a box reaching range cells beyond the block's footprint, clipped to the field, with
	/// exclusive maxima. UDLR drops cells outside both the footprint's column band and its row
	/// band, leaving a cross. For a 1 by 1 block at (5, 5) with range 2, it keeps the 9 cells of
	/// row 5 and column 5.
	/// </summary>
	private List<FieldPoint> GetTargetPointList(BlockBase baseBlock, RangeType rangeType, int range, Func<int, int, bool> func)
	{
		List<FieldPoint> retList = new List<FieldPoint>();

		FieldPoint nearPoint = _fieldSetting.GetNearFieldPoint(baseBlock);
		int w = baseBlock.width;
		int h = baseBlock.height;
		int minX = Mathf.Max(0, nearPoint.x - range);
		int maxX = Mathf.Min(_fieldSetting.cols, nearPoint.x + w + range);
		int minY = Mathf.Max(0, nearPoint.y - range);
		int maxY = Mathf.Min(_fieldSetting.rows, nearPoint.y + h + range);

		for (int x = minX; x < maxX; x++)
		{
			for (int y = minY; y < maxY; y++)
			{
				if (rangeType == RangeType.UDLR)
				{
					int x2 = x - nearPoint.x;
					int y2 = y - nearPoint.y;
					bool outsideX = x2 < 0 || w <= x2;
					bool outsideY = y2 < 0 || h <= y2;
					if (outsideX && outsideY)
					{
						continue;
					}
				}
				if (func(x, y))
				{
					FieldPoint p = new FieldPoint(x, y);
					retList.Add(p);
				}
			}
		}
		return retList;
	}

	/// <summary>
	/// Tests every cell on the field with func.
	/// </summary>
	private List<FieldPoint> GetTargetPointList(Func<int, int, bool> func)
	{
		List<FieldPoint> retList = new List<FieldPoint>();

		int maxX = _fieldSetting.cols;
		int maxY = _fieldSetting.rows;
		for (int x = 0; x < maxX; x++)
		{
			for (int y = 0; y < maxY; y++)
			{
				if (func(x, y))
				{
					retList.Add(new FieldPoint(x, y));
				}
			}
		}
		return retList;
	}

	private List<FieldPoint> GetRandomOpenPoints(BlockBase baseBlock, RangeType rangeType, int range, int value)
	{
		List<FieldPoint> list = GetTargetPointList(baseBlock, rangeType, range, IsAirOpenPoint);
		return RandomUtils.RandomSelect(list, value);
	}

	private List<FieldPoint> GetRandomOpenPoints(int value)
	{
		List<FieldPoint> list = GetTargetPointList(IsAirOpenPoint);
		return RandomUtils.RandomSelect(list, value);
	}

	/// <summary>
	/// A random open cell anywhere on the field, or null when none is left.
	/// </summary>
	private FieldPoint GetRandomOpenPoint()
	{
		List<FieldPoint> list = GetRandomOpenPoints(1);
		return (list.Count == 0) ? null : list[0];
	}

	/// <summary>
	/// Each gimmick that actually summons pushes the next one's start back by 0.2 s. A block can be
	/// both a random maker and an enemy maker. Returns the latest finish time.
	/// </summary>
	private float CreateGimmickSummonEffect()
	{
		float addDelay = 0.2f;
		float value = 0;
		float delayTime = 0f;
		List<GimmickBlock> blockList = _fieldObjects.GetFieldBlockList<GimmickBlock>();
		foreach (GimmickBlock block in blockList)
		{
			if (block == null || block.IsBroken())
			{
				continue;
			}
			if (block.IsBlock<BattleGimmick.MakerRandom>())
			{
				float effTime = CreateGimmickBlockRandom(block, BlockEffectTiming.TURN_END, delayTime);
				if (effTime > 0)
				{
					delayTime += addDelay;
					value = Mathf.Max(effTime, value);
				}
			}
			if (block.IsBlock<BattleGimmick.EnemyMaker>())
			{
				float effTime = CreateEnemyBlockRandom(block, BlockEffectTiming.TURN_END, delayTime);
				if (effTime > 0)
				{
					delayTime += addDelay;
					value = Mathf.Max(effTime, value);
				}
			}
		}
		return value;
	}

	/// <summary>
	/// The same staggered summoning for enemies, skipping paralysed ones.
	/// </summary>
	private float CreateEnemyBlockSummonEffect()
	{
		float addDelay = 0.2f;
		float value = 0;
		float delayTime = 0f;
		List<EnemyBlock> blockList = _fieldObjects.GetFieldBlockList<EnemyBlock>();
		foreach (EnemyBlock block in blockList)
		{
			if (block == null)
			{
				continue;
			}
			if (block.IsBroken())
			{
				continue;
			}
			if (block.IsParalyze())
			{
				continue;
			}
			float effTime = CreateGimmickBlockRandom(block, BlockEffectTiming.TURN_END, delayTime);
			if (effTime > 0)
			{
				delayTime += addDelay;
				value = Mathf.Max(effTime, value);
			}
		}
		return value;
	}

	/// <summary>
	/// Reads the block's SUMMON_GIMMICK effect for the timing and spawns gimmicks on random open
	/// cells in its range. Energy and items under a spawn are cleared only when it lands. The
	/// return value is delayTime, or a later mushroom Generate time.
	/// </summary>
	public float CreateGimmickBlockRandom(BlockBase block, BlockEffectTiming timing, float delayTime)
	{
		BlockEffect effect = block.GetBlockEffect(timing, BlockEffectType.SUMMON_GIMMICK);
		if (effect == null)
		{
			return 0;
		}

		List<FieldPoint> list = GetRandomOpenPoints(block, effect.rangeType, effect.range, effect.value);
		if (list.Count == 0)
		{
			return 0;
		}

		float value = delayTime;

		foreach (FieldPoint point in list)
		{
			GameObject obj = CreateAddFieldObject(BattlePrefab.GIMMICK_BLOCK, point.x, point.y);
			GimmickBlock gb = obj.GetComponent<GimmickBlock>();

			GimmickData data = new GimmickData();
			data.gimmickId = effect.targetId;
			data.groupId = effect.groupId;
			data.point = point;
			gb.SetGimmickData(data);
			gb.Initialize(this);

			Action action = () => {
				RemoveFieldEnergyAndItem(gb);
			};

			// for mushroom
			BlockAnimation.Mushroom anim = gb.GetBlockAnimation<BlockAnimation.Mushroom>();
			if (anim != null)
			{
				float time = anim.Generate(delayTime, action);
				value = Mathf.Max(time, value);
				continue;
			}

			// A non-mushroom spawn starts at the summoner, waits delayTime, then jumps 0.3 s to
			// its cell.
			Vector3 offset = new Vector3(0, MOVE_JUMP_DIST, 0);
			Vector3 posTo = obj.transform.position;
			obj.transform.position = block.transform.position;
			DelayTime.Animate(obj, delayTime);
			CallFunc.Animate(obj, () => { SeDefine.OBJECT_RANDOM.Play(); });
			JumpTo.Animate(obj, 0.3f, posTo, offset);
			CallFunc.Animate(obj, action);
		}

		return value;
	}

	/// <summary>
	/// Spawns effectValue enemies on random open cells near the base block. Each grows from 1%
	/// scale while moving out from the summoner over 0.5 s. Returns delayTime + 0.8 if any spawned.
	/// </summary>
	public float CreateEnemyBlockRandom(BlockBase baseBlock, BlockEffectTiming timing, float delayTime)
	{
		BlockEffect effect = baseBlock.GetBlockEffect(timing, BlockEffectType.SUMMON_ENEMY);
		if (effect == null)
		{
			return 0;
		}

		float value = delayTime;

		List<FieldPoint> points = GetRandomOpenPoints(baseBlock, effect.rangeType, effect.range, effect.value);

		foreach (FieldPoint point in points)
		{
			EnemyData data = new EnemyData();
			data.enemyId = effect.targetId;
			data.point = point.ToVector2();
			EnemyBlock block = AddEnemyObject(data, false, true);

			if (block == null)
			{
				continue;
			}

			// Registered so summoned enemies count toward REST_ENEMY.
			_enemies.Add(block);

			Vector3 fromPos = baseBlock.transform.position;
			Vector3 toPos = block.transform.position;
			block.transform.position = fromPos;
			Vector3 fromScale = block.transform.localScale;
			block.transform.localScale = fromScale * 0.01f;
			float effTime = 0.5f;
			Spawn.Animate(block.gameObject, EaseOut.Create(ScaleTo.Create(effTime, fromScale)), MoveTo.Create(effTime, toPos));

			FieldEffectFunc.AddFieldEffect("Animation/EnemyEmission", block.transform);
			value = Mathf.Max(value, delayTime + effTime + 0.3f);
		}

		return value;
	}
	#endregion // Next Turn

	#region EnemyActiveSkill Effect
	/// <summary>
	/// Gathers blow-off work from every active enemy with the skill. delayTime stays 0, so all
	/// enemies act together. The returned WaitFunc is never null, even when it holds nothing.
	/// </summary>
	private WaitFunc CreateEnemyActiveSkillEffectBlowOffUserObjects()
	{
		float delayTime = 0;
		WaitFunc waitFunc = new WaitFunc();

		// 吹き飛ばし処理を予約(すぐには処理しない)
		List<EnemyBlock> list = _fieldObjects.GetFieldBlockList<EnemyBlock>();
		foreach (EnemyBlock block in list)
		{
			if (block == null)
			{
				continue;
			}
			if (block.IsBroken())
			{
				continue;
			}
			if (block.IsParalyze())
			{
				continue;
			}

			BlockEffect effect = block.GetBlockEffect(BlockEffectTiming.TURN_END, BlockEffectType.BLOW_OFF_USER_OBJECTS);
			if (effect == null)
			{
				continue;
			}

			WaitFunc func = CreateEffectBlowOffUserObjects(block, delayTime);
			waitFunc.AddWaitFunc(func);
		}
		return waitFunc;
	}

	/// <summary>
	/// Reflectors on the cells bordering each side are pushed away in that direction after the
	/// enemy's 0.5 s hop. If the ball borders the enemy, it is blown off too. Returns null when
	/// nothing was affected, so the enemy does not hop.
	/// </summary>
	private WaitFunc CreateEffectBlowOffUserObjects(BlockBase block, float delayTime)
	{
		WaitFunc waitFunc = new WaitFunc();
		int w = block.width;
		int h = block.height;
		FieldPoint point = _fieldSetting.GetNearFieldPoint(block);

		// Check
		FieldPoint ballP = ball.fieldPoint;
		Direction ballDir = Direction.NONE;

		float animTime = 0.5f;
		float totalAnimTime = delayTime + animTime;

		// Target Range
		List<Direction> dirList = new List<Direction>();
		dirList.Add(Direction.TOP);
		dirList.Add(Direction.RIGHT);
		dirList.Add(Direction.LEFT);
		dirList.Add(Direction.BOTTOM);
		foreach (Direction dir in dirList)
		{
			List<FieldPoint> pointList = FieldCalc.CalcNextPositionList(point, w, h, dir, 1);
			foreach (FieldPoint p in pointList)
			{
				// Card
				List<CardBlock> blockList = _fieldObjects.GetFieldBlockList<CardBlock>(p.x, p.y);
				foreach (CardBlock card in blockList)
				{
					float time = MoveStraight(card, dir, 0, StraightMotionType.BLOW_OFF, totalAnimTime);
					waitFunc.AddWaitTimeSeconds(time);
				}
				// Ball
				if (ballP.x == p.x && ballP.y == p.y)
				{
					ballDir = dir;
				}
			}
		}

		// Do
		if (ballDir != Direction.NONE)
		{
			Func<bool> func = ball.DoBlowOff(ballDir, totalAnimTime);
			waitFunc.AddWaitWhile(func);
		}

		// Result
		if (!waitFunc.hasAnyElement)
		{
			return null;
		}

		Vector3 toPos = block.transform.position;
		Vector3 jumpValue = new Vector3(0, 0.5f, 0);
		DelayTime.Animate(block.gameObject, delayTime);
		JumpTo.Animate(block.gameObject, animTime, toPos, jumpValue);
		CallFunc.Animate(block.gameObject, () => {
			SeDefine.BLOW_OFF.Play();
			FieldEffectFunc.AddFieldEffect("Animation/Enemy/EnemyJump", block.transform);
			EffectMakeFunc.AddGroundShakeEffect(this, 0f, 0.1f);
		});

		return waitFunc;
	}

	/// <summary>
	/// The same gathering for the smash skill.
	/// </summary>
	private WaitFunc CreateEnemyActiveSkillEffectSmashUserObjects()
	{
		float delayTime = 0;
		WaitFunc waitFunc = new WaitFunc();

		// 叩き潰す処理を予約(すぐには処理しない)
		List<EnemyBlock> list = _fieldObjects.GetFieldBlockList<EnemyBlock>();
		foreach (EnemyBlock block in list)
		{
			if (block == null)
			{
				continue;
			}
			if (block.IsBroken())
			{
				continue;
			}
			if (block.IsParalyze())
			{
				continue;
			}

			BlockEffect effect = block.GetBlockEffect(BlockEffectTiming.TURN_END, BlockEffectType.SMASH_USER_OBJECTS);
			if (effect == null)
			{
				continue;
			}

			WaitFunc func = CreateEffectSmashUserObjects(block, delayTime);
			waitFunc.AddWaitFunc(func);
		}
		return waitFunc;
	}

	/// <summary>
	/// Targets every unbroken reflector on the field, not just nearby ones. A missile flies from
	/// the enemy's footprint centre to each target, 0.5 s apart. Three targets start at 0, 0.5 and
	/// 1.0, and the wait is 1.5 + 3 = 4.5 s.
	/// </summary>
	private WaitFunc CreateEffectSmashUserObjects(BlockBase enemyBlock, float delayTime)
	{
		// Target Objects
		List<CardBlock> targetObjs = new List<CardBlock>();
		List<CardBlock> cardList = _fieldObjects.GetFieldBlockList<CardBlock>();
		foreach (CardBlock card in cardList)
		{
			if (card == null)
			{
				continue;
			}
			if (card.IsBroken())
			{
				continue;
			}
			targetObjs.Add(card);
		}
		if (targetObjs.Count == 0)
		{
			return null;
		}

		Vector3 startPos = enemyBlock.fieldPoint.ToVector2();
		startPos.x += (enemyBlock.width - 1) * 0.5f;
		startPos.y += (enemyBlock.height - 1) * 0.5f;

		foreach (CardBlock b in targetObjs)
		{
			FieldPoint point = b.fieldPoint;
			CardBlock target = b;
			// The target is checked again at impact, since it may already have been broken or
			// destroyed.
			StartCoroutine(BattleItem.MissileExplodeEffect(this, startPos, point, delayTime, () => {
				if (target != null && !target.IsBroken())
				{
					target.ForceDestroy();
				}
			}));
			delayTime += 0.5f;
		}

		WaitFunc waitFunc = new WaitFunc();
		waitFunc.AddWaitTimeSeconds(delayTime + 3);
		return waitFunc;
	}
	#endregion // EnemyActiveSkill Effect

	#region EnemyMove
	/// <summary>
	/// Shuffles the four directions and tries the reverse of the current direction last, so movers
	/// double back only when forced. A 1 by 1 mover checks its next cell; a larger one checks its
	/// whole leading edge. Destructive movers may also enter cells free of the ball and enemies.
	/// Returns null when no direction works.
	/// </summary>
	private PointAndDir CalcNextEnemyMove(FieldPoint basePoint, int width, int height, bool isDestruction, Direction curDir)
	{
		Direction reverse = FieldCalc.CalcReverseDirection(curDir);
		List<Direction> list = new List<Direction>();
		list.Add(Direction.TOP);
		list.Add(Direction.RIGHT);
		list.Add(Direction.BOTTOM);
		list.Add(Direction.LEFT);
		if (reverse != Direction.NONE)
		{
			list.Remove(reverse);
		}
		list = RandomUtils.RandomSort(list);
		if (reverse != Direction.NONE)
		{
			list.Add(reverse);
		}

		// For 1x1
		if (width == 1 && height == 1)
		{
			foreach (Direction dir in list)
			{
				FieldPoint point = FieldCalc.CalcNextPosition(basePoint, dir);
				if (IsAirOpenPoint(point))
				{
					return new PointAndDir(point, dir);
				}
				if (isDestruction && CheckEnableDestructMove(basePoint, width, height, dir))
				{
					return new PointAndDir(point, dir);
				}
			}
			return null;
		}

		// For BigSize
		foreach (Direction dir in list)
		{
			if (CheckNextOpenPoints(basePoint, width, height, dir))
			{
				FieldPoint point = FieldCalc.CalcNextPosition(basePoint, dir);
				return new PointAndDir(point, dir);
			}
			if (isDestruction && CheckEnableDestructMove(basePoint, width, height, dir))
			{
				FieldPoint point = FieldCalc.CalcNextPosition(basePoint, dir);
				return new PointAndDir(point, dir);
			}
		}
		return null;
	}

	/// <summary>
	/// True when every cell of the leading edge one step in dir has no ball, enemy or air block.
	/// </summary>
	private bool CheckNextOpenPoints(FieldPoint point, int width, int height, Direction dir)
	{
		List<FieldPoint> checkPointList = FieldCalc.CalcNextPositionList(point, width, height, dir, 1);
		foreach (FieldPoint p in checkPointList)
		{
			if (!IsAirOpenPoint(p))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when the leading edge holds no ball or enemy. Air blocks there may be crushed.
	/// </summary>
	private bool CheckEnableDestructMove(FieldPoint point, int width, int height, Direction dir)
	{
		List<FieldPoint> checkPointList = FieldCalc.CalcNextPositionList(point, width, height, dir, 1);
		foreach (FieldPoint p in checkPointList)
		{
			if (!CheckEnablePoint(p.x, p.y, PointCheckSetting.DESTRUCT_MOVE))
			{
				return false;
			}
		}
		return true;
	}
	#endregion // EnemyMove

	#region CheckMove
	/// <summary>
	/// Moves each active block that has a positive MOVE_RANDOM effect. Returns the longest move
	/// plus 0.1, so even a turn with no moves waits 0.1 s.
	/// </summary>
	private float CheckMoveRandom()
	{
		float result = 0f;
		List<BlockBase> list = _fieldObjects.GetFieldBlockList();
		foreach (BlockBase block in list)
		{
			if (block == null)
			{
				continue;
			}
			if (block.IsBroken())
			{
				continue;
			}
			if (block is EnemyBlock && ((EnemyBlock)block).IsParalyze())
			{
				continue;
			}
			BlockEffect effect = block.GetBlockEffect(BlockEffectTiming.TURN_END, BlockEffectType.MOVE_RANDOM);
			if (effect == null || effect.value <= 0)
			{
				continue;
			}
			bool isDestruction = block.GetBlockEffect(BlockEffectTiming.OTHER, BlockEffectType.MOVE_DESTRUCTION) != null;
			float value = MoveRandom(block, effect.value, isDestruction);
			result = Mathf.Max(value, result);
		}
		return result + 0.1f;
	}

	/// <summary>
	/// Builds a path of up to moveNum steps, ending early when stuck, and commits only the final
	/// cell to the index. Each step is then queued as a 0.3 s hop, so 3 free steps take 0.9 s.
	/// Destructive movers crush air blocks after each hop, and energy and items at the end are
	/// cleared.
	/// </summary>
	private float MoveRandom(BlockBase block, int moveNum, bool isDestruction)
	{
		int w = block.width;
		int h = block.height;

		FieldPoint point = _fieldSetting.GetNearFieldPoint(block);
		Direction curDir = Direction.NONE;
		PointAndDir pd = CalcNextEnemyMove(point, w, h, isDestruction, curDir);

		if (pd == null)
		{
			return 0;
		}

		List<PointAndDir> pointList = new List<PointAndDir>();
		while (pd != null)
		{
			pointList.Add(pd);
			if (pointList.Count >= moveNum)
			{
				break;
			}
			pd = CalcNextEnemyMove(pd.point, w, h, isDestruction, pd.dir);
		}

		// Replace Point
		PointAndDir last = pointList[pointList.Count - 1];
		bool ret = ReplaceFieldObject(block, last.point.x, last.point.y);
		if (!ret)
		{
			return 0;
		}

		// For Animation
		GameObject go = block.gameObject;
		float time = 0;
		foreach (PointAndDir p in pointList)
		{
			float pX = p.point.x + (w - 1) * 0.5f;
			float pY = p.point.y + (h - 1) * 0.5f;
			Vector3 toPos = _fieldSetting.GetGridPosition(pX, pY);
			Vector3 jump = new Vector3(0f, MOVE_JUMP_DIST, 0f);
			CallFunc.Animate(go, () => { SeDefine.ENEMY_MOVE.Play(); });
			JumpTo.Animate(go, MOVE_JUMP_TIME, toPos, jump);
			time += MOVE_JUMP_TIME;
			if (isDestruction)
			{
				CallFunc.Animate(go, () => {
					DestructOtherBlocks(block);
				});
			}
		}
		CallFunc.Animate(go, () => {
			RemoveFieldEnergyAndItem(block);
		});

		return time;
	}
	
	private void DestructOtherBlocks(BlockBase block)
	{
		DestructOtherBlocks(block, Direction.NONE, 0);
	}
	
	/// <summary>
	/// Destroys unbroken air blocks, other than the block itself, on its cells. When range is above
	/// 0, it also covers that many rows ahead in dir. Non-air blocks survive.
	/// </summary>
	private void DestructOtherBlocks(BlockBase block, Direction dir, int range)
	{
		List<FieldPoint> pList = block.pointList;
		if (range > 0)
		{
			List<FieldPoint> pList2 = FieldCalc.CalcNextPositionList(block.fieldPoint, block.width, block.height, dir, range);
			pList.AddRange(pList2);
		}
		foreach (FieldPoint p in pList)
		{
			List<BlockBase> list = _fieldObjects.GetFieldBlockList(p.x, p.y);
			foreach (BlockBase other in list)
			{
				if (other == null || other == block)
				{
					continue;
				}
				if (other.IsBroken())
				{
					continue;
				}
				if (!other.IsBlockAttributeAir())
				{
					continue;
				}
				other.ForceDestroy();
			}
		}
	}

	/// <summary>
	/// Picks a random starting direction through CalcNextEnemyMove, then charges straight. The
	/// MOVE_DESTRUCTION value sets how many rows it can crush.
	/// </summary>
	private float CheckMoveStraight()
	{
		float result = 0f;
		List<BlockBase> list = _fieldObjects.GetFieldBlockList();
		foreach (BlockBase block in list)
		{
			if (block == null)
			{
				continue;
			}
			if (block.IsBroken())
			{
				continue;
			}
			if (block is EnemyBlock && ((EnemyBlock)block).IsParalyze())
			{
				continue;
			}
			BlockEffect effect = block.GetBlockEffect(BlockEffectTiming.TURN_END, BlockEffectType.MOVE_STRAIGHT);
			if (effect == null)
			{
				continue;
			}
			BlockEffect eff2 = block.GetBlockEffect(BlockEffectTiming.OTHER, BlockEffectType.MOVE_DESTRUCTION);
			int destCount = (eff2 != null) ? eff2.value : 0;
			bool isDestruction = (destCount > 0);

			int w = block.width;
			int h = block.height;
			FieldPoint center = _fieldSetting.GetNearFieldPoint(block);
			PointAndDir pd = CalcNextEnemyMove(center, w, h, isDestruction, Direction.NONE);
			if (pd == null)
			{
				continue;
			}
			float value = MoveStraight(block, pd.dir, destCount, StraightMotionType.MOVE, 0);
			result = Mathf.Max(value, result);
		}
		return result + 0.1f;
	}

	/// <summary>
	/// Skips a block that is still animating, such as one already pushed this turn. It slides until
	/// the leading edge is blocked. A destructive block may push through one crushable edge and
	/// then stop on that cell.
	/// </summary>
	private float MoveStraight(BlockBase block, Direction dir, int destructCount, StraightMotionType motion, float delayTime)
	{
		if (AnimeController.IsRunning(block.gameObject))
		{
			return 0f;
		}

		int w = block.width;
		int h = block.height;
		FieldPoint point = _fieldSetting.GetNearFieldPoint(block);
		bool isDestruction = destructCount > 0;
		bool destruct = false;


		if (!CheckNextOpenPoints(point, w, h, dir))
		{
			if (isDestruction && CheckEnableDestructMove(point, w, h, dir))
			{
				destruct = true;
			}
			else
			{
				return 0f;
			}
		}

		FieldPoint checkPoint = FieldCalc.CalcNextPosition(point, dir);
		List<PointAndDir> pointList = new List<PointAndDir>();
		while (true)
		{
			pointList.Add(new PointAndDir(checkPoint, dir));
			if (destruct || !CheckNextOpenPoints(checkPoint, w, h, dir))
			{
				if (!destruct && isDestruction && CheckEnableDestructMove(checkPoint, w, h, dir))
				{
					destruct = true;
				}
				else
				{
					break;
				}
			}
			checkPoint = FieldCalc.CalcNextPosition(checkPoint, dir);
		}

		// Replace Point
		PointAndDir last = pointList[pointList.Count - 1];
		bool ret = ReplaceFieldObject(block, last.point.x, last.point.y);
		if (!ret)
		{
			return 0;
		}

		Vector3 fromPos = block.transform.position;
		GameObject go = block.gameObject;
		float pX = last.point.x + (w - 1) * 0.5f;
		float pY = last.point.y + (h - 1) * 0.5f;
		Vector3 toPos = _fieldSetting.GetGridPosition(pX, pY);

		if (motion == StraightMotionType.MOVE)
		{

			Vector3 moveVec = toPos - fromPos;
			// Backs off 0.25 units before the charge. The charge lasts 0.1 s per unit plus 0.3; 4
			// units give 0.7 s, and the return is delay + 0.1 + 0.7 + 0.5.
			Vector3 windUpPos = fromPos - moveVec / moveVec.magnitude * 0.25f;
			float moveT = moveVec.magnitude * 0.1f + 0.3f;

			float jumpTime = 0.1f;

			//Round
			DelayTime.Animate(go, delayTime);
			CallFunc.Animate(go, () => { SeDefine.ENEMY_MOVE_ST.PlayLoop(); });
			JumpTo.Animate(go, jumpTime, windUpPos, new Vector3(0f, 0.1f, 0f));
			EaseIn.Animate(go, MoveTo.Create(moveT, toPos));
			CallFunc.Animate(go, () => {
				SeDefine.ENEMY_MOVE_ST.Stop();
				SeDefine.BLOW_OFF.Play();
				RemoveFieldEnergyAndItem(block);
				EffectMakeFunc.AddGroundShakeEffect(this, 0f, 0.5f);
			});
			if (isDestruction)
			{
				CallFunc.Animate(go, () => {
					// The arrival crush reaches destructCount - 1 rows beyond the footprint.
					DestructOtherBlocks(block, dir, destructCount - 1);
				});
			}

			return delayTime + jumpTime + moveT + 0.5f;
		}
		else if (motion == StraightMotionType.BLOW_OFF)
		{
			Vector3 moveVec = toPos - fromPos;
			// A linear slide at BLOW_OFF_OBJ_SPEED_RATE seconds per unit with no wind-up, plus 0.5
			// s of settling in the return.
			float animTime = moveVec.magnitude * BLOW_OFF_OBJ_SPEED_RATE;

			// Round
			DelayTime.Animate(go, delayTime);
			MoveTo.Animate(go, animTime, toPos);
			CallFunc.Animate(go, () => {
				RemoveFieldEnergyAndItem(block);
			});
			if (isDestruction)
			{
				CallFunc.Animate(go, () => {
					DestructOtherBlocks(block, dir, destructCount - 1);
				});
			}

			return delayTime + animTime + 0.5f;
		}
		return 0;
	}
	#endregion // CheckMove

	#region Status_Energy
	/// <summary>
	/// Buckets cells that can take energy by their current level, 0..MAX_ENERGY. Full piles are
	/// rejected by ENERGY_ENABLE_ADD, so the top bucket stays empty.
	/// </summary>
	private List<FieldPoint>[] GetEnergyPointListArray()
	{
		int columns = _fieldSetting.cols;
		int rows = _fieldSetting.rows;
		List<FieldPoint>[] lists = new List<FieldPoint>[EnergyBlock.MAX_ENERGY + 1];
		for (int i = 0; i <= EnergyBlock.MAX_ENERGY; i++)
		{
			lists[i] = new List<FieldPoint>();
		}

		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				if (!IsEnergyEnableAddPoint(x, y))
				{
					continue;
				}
				EnergyBlock block = _fieldObjects.GetFieldBlock<EnergyBlock>(x, y);
				int ene = (block == null) ? 0 : block.energy;
				lists[ene].Add(new FieldPoint(x, y));
			}
		}
		return lists;
	}

	public bool IsEnergyEnableExistPoint(int x, int y)
	{
		return CheckEnablePoint(x, y, PointCheckSetting.ENERGY_EXIST);
	}

	public bool IsEnergyEnableAddPoint(int x, int y)
	{
		return CheckEnablePoint(x, y, PointCheckSetting.ENERGY_ENABLE_ADD);
	}

	/// <summary>
	/// Values index _isEnable directly.
	/// </summary>
	public enum FieldAction
	{
		BATTLE_START,
		ROTATE,
		RETIRE,
		SHOT,
		SET_REFLECTOR,
	}

	/// <summary>
	/// Each value names one reason a cell can be rejected. Its integer value indexes
	/// PointCheckSetting.setting.
	/// </summary>
	private enum PointCheckTarget
	{
		BALL,
		ENEMY,
		FIELD_ITEM,
		ATTR_AIR,
		FORBIDDEN_FLOOR,
		MAX_ENERGY,
		INVALID_JUMP,
	}

	private enum StraightMotionType
	{
		MOVE,
		BLOW_OFF,
	}

	/// <summary>
	/// An immutable rule set. Its private constructor allows only the static presets below, each
	/// enabling the listed rejection reasons.
	/// </summary>
	private class PointCheckSetting
	{
		public bool[] setting;

		private PointCheckSetting(params PointCheckTarget[] targets)
		{
			setting = new bool[Enum.GetNames(typeof(PointCheckTarget)).Length];
			foreach (PointCheckTarget tgt in targets)
			{
				setting[(int)tgt] = true;
			}
		}

		public static readonly PointCheckSetting FIELD_ITEM_EXIST = new PointCheckSetting(
			PointCheckTarget.BALL,
			PointCheckTarget.ENEMY,
			PointCheckTarget.ATTR_AIR
		);

		/// <summary>
		/// Like the existing-item check, but also rejects cells already holding an item, so items
		/// never stack.
		/// </summary>
		public static readonly PointCheckSetting FIELD_ITEM_ADD = new PointCheckSetting(
			PointCheckTarget.BALL,
			PointCheckTarget.ENEMY,
			PointCheckTarget.ATTR_AIR,
			PointCheckTarget.FIELD_ITEM
		);

		public static readonly PointCheckSetting ENERGY_ENABLE_ADD = new PointCheckSetting(
			PointCheckTarget.BALL,
			PointCheckTarget.ENEMY,
			PointCheckTarget.ATTR_AIR,
			PointCheckTarget.MAX_ENERGY
		);

		public static readonly PointCheckSetting ENERGY_EXIST = new PointCheckSetting(
			PointCheckTarget.BALL,
			PointCheckTarget.ENEMY,
			PointCheckTarget.ATTR_AIR
		);

		/// <summary>
		/// Only the ball and enemies block a crushing move; air blocks get crushed instead.
		/// </summary>
		public static readonly PointCheckSetting DESTRUCT_MOVE = new PointCheckSetting(
			PointCheckTarget.BALL,
			PointCheckTarget.ENEMY
		);

		public static readonly PointCheckSetting AIR_OPEN_POINT = new PointCheckSetting(
			PointCheckTarget.BALL,
			PointCheckTarget.ENEMY,
			PointCheckTarget.ATTR_AIR
		);

		public static readonly PointCheckSetting CARD_ENABLE = new PointCheckSetting(
			PointCheckTarget.BALL,
			PointCheckTarget.ENEMY,
			PointCheckTarget.ATTR_AIR,
			PointCheckTarget.FORBIDDEN_FLOOR
		);

		public static readonly PointCheckSetting JUMP_ENABLE_POINT = new PointCheckSetting(
			PointCheckTarget.BALL,
			PointCheckTarget.ENEMY,
			PointCheckTarget.ATTR_AIR,
			PointCheckTarget.INVALID_JUMP
		);

		public bool Check(PointCheckTarget tgt)
		{
			return setting[(int)tgt];
		}
	}

	private bool CheckEnablePoint(FieldPoint point, PointCheckSetting targets)
	{
		return CheckEnablePoint(point.x, point.y, targets);
	}

	/// <summary>
	/// Returns false outside the field, on the ball's cell when BALL is set and a ball exists, or
	/// when any unbroken block matches an enabled reason. Everything else, including an empty cell,
	/// returns true.
	/// </summary>
	private bool CheckEnablePoint(int x, int y, PointCheckSetting targets)
	{
		if (_fieldSetting.IsOutOfField(x, y))
		{
			return false;
		}

		if (targets.Check(PointCheckTarget.BALL)
			&& ball != null)
		{
			FieldPoint p = ball.fieldPoint;
			if (x == p.x && y == p.y)
			{
				return false;
			}
		}

		List<BlockBase> list = _fieldObjects.GetFieldBlockList(x, y);
		foreach (BlockBase block in list)
		{
			if (block == null)
			{
				continue;
			}
			if (block.IsBroken())
			{
				continue;
			}
			if (targets.Check(PointCheckTarget.ENEMY)
				&& block is EnemyBlock)
			{
				return false;
			}
			if (targets.Check(PointCheckTarget.FIELD_ITEM)
				&& block is FieldItemBlock)
			{
				return false;
			}
			if (targets.Check(PointCheckTarget.ATTR_AIR)
				&& block.IsBlockAttributeAir())
			{
				return false;
			}
			if (targets.Check(PointCheckTarget.FORBIDDEN_FLOOR)
				&& block is GimmickBlock
				&& ((GimmickBlock)block).IsBlock<BattleGimmick.ForbiddenFloor>())
			{
				return false;
			}
			if (targets.Check(PointCheckTarget.INVALID_JUMP)
				&& block is GimmickBlock
				&& ((GimmickBlock)block).IsBlock<BattleGimmick.InvalidPointForJump>())
			{
				return false;
			}
			if (targets.Check(PointCheckTarget.MAX_ENERGY)
				&& block is EnergyBlock
				&& ((EnergyBlock)block).IsMax())
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Every cell that passes the given rule set.
	/// </summary>
	private List<FieldPoint> GetTargetPoints(PointCheckSetting targets)
	{
		int columns = _fieldSetting.cols;
		int rows = _fieldSetting.rows;
		List<FieldPoint> list = new List<FieldPoint>();
		for (int x = 0; x < columns; x++)
		{
			for (int y = 0; y < rows; y++)
			{
				if (!CheckEnablePoint(x, y, targets))
				{
					continue;
				}
				list.Add(new FieldPoint(x, y));
			}
		}
		return list;
	}

	public bool IsAirOpenPoint(FieldPoint point)
	{
		return CheckEnablePoint(point, PointCheckSetting.AIR_OPEN_POINT);
	}

	public bool IsAirOpenPoint(int x, int y)
	{
		return CheckEnablePoint(x, y, PointCheckSetting.AIR_OPEN_POINT);
	}

	public bool IsJumpEnablePoint(int x, int y)
	{
		return CheckEnablePoint(x, y, PointCheckSetting.JUMP_ENABLE_POINT);
	}

	public bool IsCardEnablePoint(FieldPoint point)
	{
		return CheckEnablePoint(point, PointCheckSetting.CARD_ENABLE);
	}

	public bool IsEnableStopPoint(FieldPoint point)
	{
		return !(fieldObjects.HasDisableStopBlock(point.x, point.y));
	}

	#endregion // Status_Energy

	#region Status_Item
	/// <summary>
	/// Places a random item on a cell with no ball, enemy, air block or item. Returns 0 when the
	/// board has no such cell.
	/// </summary>
	public float CreateRandomFieldItem()
	{
		List<FieldPoint> list = GetTargetPoints(PointCheckSetting.FIELD_ITEM_ADD);
		FieldPoint toPoint = RandomUtils.NextValue(list);
		if (toPoint == null)
		{
			return 0;
		}
		return CreateRandomFieldItem(toPoint);
	}

	/// <summary>
	/// Picks an item from the stage's item table by weight, skipping ids with no master data.
	/// Returns MOVE_JUMP_DIST (0.8 s) as the wait, or 0 when nothing was created.
	/// </summary>
	public float CreateRandomFieldItem(FieldPoint point)
	{
		Dictionary<MFieldItem, float> dic = new Dictionary<MFieldItem, float>();
		foreach (ItemData data in _fieldSetting.GetStageInfo().GetItemDatas())
		{
			MFieldItem item = MasterData.GetMFieldItem(data.itemId);
			if (item == null)
			{
				continue;
			}
			dic[item] = (float)data.weight;
		}

		MFieldItem mItem = RandomUtils.NextValue(dic);
		if (mItem == null)
		{
			return 0;
		}

		GameObject itemObj = CreateAddFieldObject(BattlePrefab.ITEM_BLOCK, point.x, point.y);
		if (itemObj == null)
		{
			return 0;
		}

		FieldItemBlock itemBlock = itemObj.GetComponent<FieldItemBlock>();
		if (itemBlock)
		{
			itemBlock.SetMFieldItem(mItem);
			itemBlock.Initialize(this);
		}


		FieldEffectFunc.AddFieldEffect("Animation/EnemyEmission", this.fieldObjectsTransform, itemObj.transform.position);
		return MOVE_JUMP_DIST;
	}
	#endregion // Status_Item


	#region GuideLine
	/// <summary>
	/// Returns true only when the guide was newly drawn. Passing true clears renderingGuideDir,
	/// which forces a redraw. While playing, nothing changes. With no open direction, the line and
	/// arrow are hidden.
	/// </summary>
	public bool RewriteGuideLines(bool rewrite)
	{
		if (rewrite)
		{
			renderingGuideDir = Direction.NONE;
		}
		if (_isPlaying)
		{
			return false;
		}
		Direction dir = FixGuideDir();
		if (dir == Direction.NONE)
		{
			_guideLine.gameObject.SetActive(false);
			_guideArrow.gameObject.SetActive(false);
			return false;
		}
		else if (renderingGuideDir == dir)
		{
			return false;
		}
		renderingGuideDir = dir;

		// The prediction runs only when the deck grants a guide range, after a reset of per-turn
		// block state.
		if (_battleDeck.guideRange > 0)
		{
			ResetBlockTurnState();
			List<PointAndDir> pointList = ball.CalcPrediction(dir, _battleDeck.guideRange);
			_guideLine.gameObject.SetActive(true);
			_guideLine.SetPointList(pointList);
		}
		else
		{
			_guideLine.gameObject.SetActive(false);
		}

		// The arrow sits over the ball's cell at level 0.5, converted into front-canvas space and
		// turned to the direction's angle.
		Vector3 ballPos = _fieldSetting.GetGridPosition(ball.fieldPoint.x, ball.fieldPoint.y, 0.5f);
		float angle = FieldCalc.GetDirectionAngle(dir);
		_guideArrow.anchoredPosition = TransformCalc.WorldPositionToCanvasPosition(_frontCanvas, ballPos);
		_guideArrow.localRotation = Quaternion.Euler(0f, 0f, angle);
		_guideArrow.gameObject.SetActive(true);

		return true;
	}

	/// <summary>
	/// With no ball, returns guideDir as it is. A ball on an enemy's cell gives NONE. Otherwise it
	/// starts from guideDir (TOP if NONE) and steps with CalcNextDirection(dir, true) until a
	/// transparent neighbour is found, or gives NONE after a full circle. TOP blocked and RIGHT
	/// open yields RIGHT, and the result is stored back into guideDir.
	/// </summary>
	private Direction FixGuideDir()
	{
		if (ball == null)
		{
			return this.guideDir;
		}

		Direction guideDir = this.guideDir;
		if (guideDir == Direction.NONE)
		{
			guideDir = Direction.TOP;
		}

		Direction dir = guideDir;
		FieldPoint basePoint = ball.fieldPoint;

		EnemyBlock enemy = _fieldObjects.GetFieldBlock<EnemyBlock>(basePoint.x, basePoint.y);
		if (enemy)
		{
			this.guideDir = Direction.NONE;
			return this.guideDir;
		}

		FieldPoint nextPoint = FieldCalc.CalcNextPosition(basePoint, dir);
		while (!IsTransparent(nextPoint, dir))
		{
			dir = FieldCalc.CalcNextDirection(dir,true);

			// 穴が一つも開いていないときは撃てない
			if (dir == guideDir)
			{
				this.guideDir = Direction.NONE;
				return this.guideDir;
			}
			nextPoint = FieldCalc.CalcNextPosition(basePoint, dir);
		}

		this.guideDir = dir;
		return this.guideDir;
	}
	#endregion // GuideLine

	#region Input
	/// <summary>
	/// Drag state. The canvas start point drives tilt, the world target point drives the zoom
	/// focus, and _dragging makes move and end events act only after an accepted start.
	/// </summary>
	private Vector2 _touchStart;
	private Vector2 _touchMove;
	private Vector3 _touchTargetPos;
	private bool _dragging = false;
	#endregion // Input

	#region Start
	/// <summary>
	/// Refuses while playing, with no direction, or while the item button animates, and closes an
	/// open item menu. A bomb is spent only if ball.StartAction succeeds. After that, reflectors
	/// lock, fully placed cards leave their slots, the guide hides, and _isPlaying stays set until
	/// NextTurnAction finishes.
	/// </summary>
	public bool StartBallShot(float delayTime)
	{
		if (_isPlaying)
		{
			return false;
		}
		if (guideDir == Direction.NONE)
		{
			return false;
		}
		if (_itemButton.isAnimating)
		{
			return false;
		}
		if (_itemButton.isItems)
		{
			_itemButton.DoSwitch(null);
		}

		ResetBlockTurnState();
		bool ret = ball.StartAction(guideDir);
		if (!ret)
		{
			return false;
		}
		_restBombs.value -= 1;
		BattleHistoryFunc.UpdateRestBombs(_restBombs.value);
		ball.SetWaitAction(delayTime);
		CardBlockMoveEnd();
		RemovePlacedCards();
		_guideLine.gameObject.SetActive(false);
		_guideArrow.gameObject.SetActive(false);
		_isPlaying = true;
		SeDefine.BOMB_FIRE.Play();
		return true;
	}

	public void EmergencyStop()
	{
		if (ball != null)
		{
			ball.EmergencyStop();
		}
	}

	/// <summary>
	/// Tries num draws. Full slots or an empty deck just yield nothing. The gate sound plays once
	/// if any card arrived.
	/// </summary>
	public void DrawCard(int num)
	{
		bool ret = false;
		for (int i = 0; i < num; i++)
		{
			GameObject obj = AddCard();
			ret |= (obj != null);
		}
		if (ret)
		{
			SeDefine.GARAGE.Play();
		}
	}

	public void TriggerReadyEffects(bool enable)
	{
		if( enable )
		{
			SeDefine.BOMB_CHARGE.PlayLoop();
		}
		else
		{
			SeDefine.BOMB_CHARGE.Stop();
		}
	}
	#endregion // Start

	#region Damage
	/// <summary>
	/// Hits every cell within range in the square around the point, clipped to the field. Delay
	/// grows with ring distance; with damageDelay 0.2 and subDistanceDelay 0.1, the centre hits at
	/// 0.2 s and the first ring at 0.3 s. A multi-cell enemy is damaged once, at its largest delay.
	/// Always returns 0.
	/// </summary>
	public float FieldDamage(FieldPoint point, int range, int damage, bool paralyze, FieldDamageEffect effect)
	{

		// 対象エネミー
		int minX = Mathf.Max(0, point.x - range);
		int maxX = Mathf.Min(point.x + range, _fieldSetting.cols - 1);
		int minY = Mathf.Max(0, point.y - range);
		int maxY = Mathf.Min(point.y + range, _fieldSetting.rows - 1);

		Dictionary<EnemyBlock, float> dic = new Dictionary<EnemyBlock, float>();
		float rangeDelay = effect.subEffectDelay + effect.mainSeDelay;

		for (int x = minX; x <= maxX; x++)
		{
			for (int y = minY; y <= maxY; y++)
			{
				// Ring distance is the larger axis offset, so diagonal cells share a ring with
				// straight ones.
				float dist = Mathf.Max(Mathf.Abs(x - point.x), Mathf.Abs(y - point.y));
				float delay = dist * effect.subDistanceDelay;

				// 範囲エフェクト
				if (dist > 0 && effect.subEffect != null)
				{
					float addDelay = rangeDelay + delay;
					effect.subEffect.Play(this, new FieldPoint(x, y), addDelay);
				}

				// 対象ブロック
				List<EnemyBlock> list = _fieldObjects.GetFieldBlockList<EnemyBlock>(x, y);
				foreach (EnemyBlock block in list)
				{
					if (block == null)
					{
						continue;
					}
					if (block.IsBroken())
					{
						continue;
					}

					// ダメージ対象
					float d = effect.damageDelay + delay;
					if (dic.ContainsKey(block))
					{
						d = Mathf.Max(d, dic[block]);
					}
					dic[block] = d;
				}
			}
		}

		// 対象ブロックにダメージ処理
		foreach (KeyValuePair<EnemyBlock, float> entry in dic)
		{
			EnemyBlock block = entry.Key;
			float delay = entry.Value;
			// Broken enemies run their break action. Survivors are paralysed only when requested.
			block.Damage(damage, delay);
			if (block.IsBroken())
			{
				block.BreakAction(ball);
			}
			else if (paralyze)
			{
				block.SetParalyze();
			}
		}

		if (effect.mainEffect != null)
		{
			effect.mainEffect.Play(this, point);
		}

		if (effect.groundShakeLevel > 0)
		{
			EffectMakeFunc.AddGroundShakeEffect(this, effect.mainSeDelay, effect.groundShakeLevel);
		}

		// Call remove self
		GameObject checker = new GameObject("DelayEffect");
		AnimeController control = AnimeController.Get(checker);
		if (effect.mainSeExplode != null)
		{
			control.Add(CallFunc.Create(() => { effect.mainSeExplode.Play(); }));
		}
		if (effect.mainSeDelay > 0)
		{
			control.Add(DelayTime.Create(effect.mainSeDelay));
		}
		if (effect.subEffectDelay > 0)
		{
			control.Add(DelayTime.Create(effect.subEffectDelay));
		}
		if (effect.subSeExplode != null && effect.subDistanceDelay > 0 && range > 0)
		{
			for (int i = 0; i < range; i++)
			{
				control.Add(DelayTime.Create(effect.subDistanceDelay));
				control.Add(CallFunc.Create(() => { effect.subSeExplode.Play(); }));
			}
		}
		control.Add(RemoveSelf.Create(0f));

		return 0;
	}
	#endregion // Damage

	#region Gimmick
	/// <summary>
	/// False when any switch floor is off or any unbroken switch block remains. Otherwise true,
	/// including when the field has no switches.
	/// </summary>
	private bool GetFieldSwitchState()
	{
		List<GimmickBlock> blockList = fieldObjects.GetFieldBlockList<GimmickBlock>();
		foreach (GimmickBlock gimmick in blockList)
		{
			if (gimmick == null || gimmick.IsBroken())
			{
				continue;
			}
			BattleGimmick.SwitchFloor eff = gimmick.GetGimmickAction<BattleGimmick.SwitchFloor>();
			if (eff != null && !eff.IsStateOn())
			{
				return false;
			}
			if (gimmick.IsBlock<BattleGimmick.SwitchBlock>())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Barriers are raised while the switches are not all on. Cells with a raised barrier are
	/// collected first, and their non-floor objects are destroyed after the scan.
	/// </summary>
	public void CheckUpdateSwitchGimmick()
	{
		bool isAllOn = GetFieldSwitchState();
		List<GimmickBlock> blockList = fieldObjects.GetFieldBlockList<GimmickBlock>();
		List<FieldPoint> breakPointList = new List<FieldPoint>();
		foreach (GimmickBlock gimmick in blockList)
		{
			if (gimmick == null || gimmick.IsBroken())
			{
				continue;
			}
			BattleGimmick.BarrierFloor eff = gimmick.GetGimmickAction<BattleGimmick.BarrierFloor>();
			if (eff == null)
			{
				continue;
			}
			bool next = !isAllOn;
			eff.SetBarrier(next);
			if (next)
			{
				breakPointList.Add(gimmick.fieldPoint);
			}
		}

		foreach (FieldPoint point in breakPointList)
		{
			BreakFieldUnFloorObjects(point);
		}
	}

	/// <summary>
	/// Destroys every unbroken non-floor block on the cell.
	/// </summary>
	private void BreakFieldUnFloorObjects(FieldPoint point)
	{
		List<BlockBase> list = fieldObjects.GetFieldBlockList(point.x, point.y);
		foreach (BlockBase block in list)
		{
			if (block == null || block.IsBroken())
			{
				continue;
			}
			if (block.IsBlockAttributeFloor())
			{
				continue;
			}
			block.ForceDestroy();
		}
	}
	#endregion Gimmick

	#region Result
	/// <summary>
	/// The cleared talk plays when the scenario replay setting is on or the stage's clear count is
	/// 1. If no talk window opens, the result scene loads at once; otherwise the talk's callback
	/// loads it.
	/// </summary>
	private void GotoResultScene()
	{
		Action toResult = () => {
			SceneLoader.ToBattleResult();
		};
		var fileInfo = _fieldSetting.GetStageFileInfo();
		int clearCount = MgrStageData.GetClearCount(fileInfo);
		bool scePlay = MgrUserValue.Get(UserValueKey.SCENARIO_PLAY, 0L) != 0L;
		if (scePlay || clearCount == 1)
		{
			var window = TalkFunc.CheckStartTalk(fileInfo, TalkFunc.TalkTiming.CLEARED, false, toResult);
			if (window == null)
			{
				toResult();
			}
			return;
		}
		toResult();
	}
	#endregion // Result

	#region Interface_TransformGesture
	/// <summary>
	/// Assumes the sender is the transform gesture, and converts its screen position to
	/// front-canvas space.
	/// </summary>
	private Vector2 GetTouchPositionOnCanvas(object sender)
	{
		TouchScript.Gestures.TransformGesture gesture = sender as TouchScript.Gestures.TransformGesture;
		Vector2 pos = gesture.ScreenPosition;
		return TransformCalc.ScreenPointToCanvasPosition(_frontCanvas, pos);
	}

	/// <summary>
	/// Taps rotate the shot direction only between turns and before the battle ends. Passing false
	/// means the sound plays only if the drawn direction really changed; one open side gives no
	/// change.
	/// </summary>
	private void OnTapped(object sender, System.EventArgs e)
	{
		if (_isPlaying)
		{
			return;
		}
		if (IsEndBattle())
		{
			return;
		}
		if (IsEnableRotate())
		{
			guideDir = FieldCalc.CalcNextDirection(guideDir, true);
			if (RewriteGuideLines(false))
			{
				SeDefine.CHANGE_DIR.Play();
			}
		}
	}

	/// <summary>
	/// Records the drag start and the touched world point for the zoom focus, and hides the arrow
	/// while the view moves.
	/// </summary>
	private void OnTransformStarted(object sender, System.EventArgs e)
	{
		if (IsEndBattle())
		{
			return;
		}
		if (_isPlaying)
		{
			return;
		}

		_touchStart = GetTouchPositionOnCanvas(sender);
		_touchMove = _touchStart;

		TouchScript.Gestures.TransformGesture gesture = sender as TouchScript.Gestures.TransformGesture;
		Vector2 screenPos = gesture.ScreenPosition;
		_touchTargetPos = _fieldSetting.GetWorldPosition(screenPos);
		_guideArrow.gameObject.SetActive(false);
		_dragging = true;

	}

	/// <summary>
	/// Tilt grows with the square root of the drag; 100 units right gives 10 degrees about y, and
	/// 100 up gives -10 about x. Pinch divides the scale by DeltaScale, clamped to 0.5..1. The
	/// pivot shifts toward the touched point by (1 - scale) / 0.5, so at 0.75 it sits halfway
	/// there.
	/// </summary>
	private void OnTransformed(object sender, System.EventArgs e)
	{
		if (_isPlaying || !_dragging)
		{
			return;
		}

		_touchMove = GetTouchPositionOnCanvas(sender);
		Vector2 diff = _touchMove - _touchStart;

		// 回転
		Vector3 pDiff = new Vector3();
		// Y軸
		pDiff.x = (diff.y > 0 ? -1 : 1) * (float)Math.Sqrt(Math.Abs(diff.y));
		// X軸
		pDiff.y = (diff.x < 0 ? -1 : 1) * (float)Math.Sqrt(Math.Abs(diff.x));
		_cameraRotater.transform.localRotation = Quaternion.Euler(pDiff);

		// ズームイン/アウト
		float deltaScale = ((TouchScript.Gestures.TransformGesture)sender).DeltaScale;
		if (deltaScale != 1.0f)
		{
			float minScale = 0.5f;
			float scale = Mathf.Max(minScale, Mathf.Min(1.0f, _cameraRotater.transform.localScale.z / deltaScale));
			_cameraRotater.transform.localScale = Vector3.one * scale;

			float ratio = Math.Min(1, (1 - scale) / minScale);
			Vector3 vecDiff = _touchTargetPos - _cameraRotaterBase;
			Vector3 targetVecDiff = vecDiff * ratio + _cameraRotaterBase;
			_cameraRotater.transform.position = targetVecDiff;
		}
	}

	/// <summary>
	/// Eases the pivot back to its rest position, rotation and scale over 0.2 s, and shows the
	/// arrow again.
	/// </summary>
	private void OnTransformCompleted(object sender, System.EventArgs e)
	{
		if (_isPlaying || !_dragging)
		{
			return;
		}
		Spawn.Animate(_cameraRotater, MoveTo.Create(0.2f, _cameraRotaterBase), RotateTo.Create(0.2f, Vector3.zero), ScaleTo.Create(0.2f, Vector3.one));
		_guideArrow.gameObject.SetActive(true);
		_dragging = false;
	}
	#endregion // Interface_TransformGesture
}
