/*
 * Drives one stage-select panel. SetStageInfo only stores the stage data, the enabled and cleared
 * flags and the lock, without redrawing the art. Show draws the panel the first time it is called,
 * and after that SetEnable redraws it whenever availability changes. UpdateView picks the panel
 * sprite from the victory condition, the boss flag and whether a talk file exists, then shows the
 * lock badge and the earned rank marks. Pointer down and up give press feedback, and a release
 * close to the press point is passed to the StageSelect as a tap.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StagePanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	StageFileInfo _fileInfo;

	MStageLock _stageLock;
	
	bool _isEnable;
	
	bool _isCleared;

	bool _isInitialized;
	
	[SerializeField]
	Image _panelImage;
	
	[SerializeField]
	GameObject _rankPanel;
	
	[SerializeField]
	Image[] _rankImages;
	
	[SerializeField]
	Text _stageNum;

	[SerializeField]
	Text _debugText;

	[SerializeField]
	Sprite[] _panelSprites;
	
	[SerializeField]
	StageSelect _stageSelect;
	
	[SerializeField]
	RectTransform _lockInfo;
	
	[SerializeField]
	RectTransform _lockIcon;
	
	[SerializeField]
	Text _lockNum;

	public string stageId { get { return _fileInfo.stageId; } }
	
	public int stageIndex { get { return _fileInfo.stageIndex; } }
	
	public StageFileInfo fileInfo { get { return _fileInfo; } }
	
	public RectTransform rectTransform { get { return transform as RectTransform; } }
	
	Vector2 touchPos;

	public void SetStageInfo(StageFileInfo fileInfo, bool isEnable, bool isCleared, MStageLock stageLock)
	{
		_fileInfo = fileInfo;
		// Only the debug label uses this stripped id; the visible number is taken from stageIndex.
		string stageId = fileInfo.stageId.Replace("stage",string.Empty);
		_stageNum.text = string.Format("{0}", fileInfo.stageIndex);
		_isEnable = isEnable;
		_isCleared = isCleared;
		_stageLock = stageLock;
		
		if( Debug.isDebugBuild )
		{
			_debugText.text = stageId;
		}
		else
		{
			_debugText.gameObject.SetActive(false);
		}
	}
	
	public void SetEnable(bool isEnable)
	{
		_isEnable = isEnable;
		// Before Show has run, only the flag is stored, and Show draws with it later.
		if (_isInitialized)
		{
			UpdateView();
		}
	}
	
	public void Show()
	{
		if (!_isInitialized)
		{
			UpdateView();
			_isInitialized = true;
		}
	}
	
	void UpdateView()
	{
		if (_stageLock != null)
		{
			_lockInfo.gameObject.SetActive(true);
			_lockNum.text = _stageLock.openRankNum.ToString();
			// The lock icon stays visible unless the panel is enabled and the lock also reports
			// open.
			bool isOpen = _isEnable && _stageLock.IsOpen();
			_lockIcon.gameObject.SetActive(!isOpen);
		}
		else
		{
			_lockInfo.gameObject.SetActive(false);
			_lockIcon.gameObject.SetActive(false);
		}
		
		// A disabled panel hides its number and ranks, uses the plain sprite and skips the
		// database lookups below.
		if (!_isEnable)
		{
			_stageNum.gameObject.SetActive(false);
			_rankPanel.SetActive(false);
			_panelImage.sprite = _panelSprites[SPRITE_INDEX_NONE];
			return;
		}

		bool hasStory = StageInfoDatabase.CheckExistTalkFile(_fileInfo);
		StageInfoBase stageinfo = StageInfoDatabase.GetCachedStageInfo(_fileInfo);
		VictoryConditions conditions = stageinfo.GetVictoryConditions();
		bool hasBoss = stageinfo.HasBoss();
		int spriteIndex = GetPanelSpriteIndex( conditions, hasBoss, hasStory );
		_panelImage.sprite = _panelSprites[spriteIndex];
		_stageNum.gameObject.SetActive(true);
		_rankPanel.SetActive(_isCleared);
		
		if (_isCleared)
		{
			UpdateScoreRank(MgrStageData.GetMaxRank(_fileInfo));
		}
	}
	
	public void UpdateScoreRank(ScoreRank rank)
	{
		for (int i = 0; i < _rankImages.Length; i++)
		{
			// Image i is shown when i + 1 is below the rank's integer value; e.g. a rank value of
			// 3 shows images 0 and 1 and hides the rest.
			_rankImages[i].gameObject.SetActive((i + 1) < (int)rank);
		}
	}
	
	public Image GetScoreRankImage(ScoreRank rank)
	{
		// Returns the last image that UpdateScoreRank turns on for this rank, so a rank value of 3
		// gives index 1; values outside the array give null.
		int index = (int)rank - 2;
		if (index < 0 || index >= _rankImages.Length)
		{
			return null;
		}
		return _rankImages[index];
	}

	/// <summary>
	/// Sprite indices come in pairs: each even entry is a plain variant and the odd entry after it
	/// is the story variant that GetPanelSpriteIndex selects.
	/// </summary>
	public static int      SPRITE_INDEX_NONE = 0;
	public static int SPRITE_INDEX_ENEMY = 2;
	public static int  SPRITE_INDEX_MINE = 4;
	public static int  SPRITE_INDEX_CORE = 6;
	public static int  SPRITE_INDEX_BOSS = 8;

	int GetPanelSpriteIndex(VictoryConditions cond, bool hasBoss, bool hasStory)
	{
		//vs,vsNoEnemy はノーマルパネル

		//ヒゲ付きパネルのindex
		int addIndex = (hasStory) ? 1 : 0;

		// A boss takes priority over any victory condition; e.g. a boss stage with a talk file
		// gives 8 + 1 = 9.
		if (hasBoss)
		{
			return SPRITE_INDEX_BOSS + addIndex;
		}

		switch (cond)
		{
		case VictoryConditions.REST_ENEMY:    return SPRITE_INDEX_ENEMY + addIndex;
		case VictoryConditions.REST_MINE:	  return SPRITE_INDEX_MINE  + addIndex;
		case VictoryConditions.REST_FLAG:     return SPRITE_INDEX_CORE  + addIndex;
		}
		
		// Any other condition falls back to the plain pair, index 0 or 1.
		return SPRITE_INDEX_NONE + addIndex;
	}
	
	public void OnPointerDown(PointerEventData ev)
	{
		// Recorded even when the panel is disabled, so OnPointerUp always has a start point to
		// compare against.
		touchPos = ev.position;
		if (!_isEnable)
		{
			return;
		}
		_panelImage.color = Color.gray;
		_stageNum.color = Color.gray;
		ScaleTo.Animate(_panelImage.gameObject, 0.1f, Vector3.one * 0.9f);
	}
	
	public void OnPointerUp(PointerEventData ev)
	{
		// Colour and scale are reset before the enabled check, so every release restores the
		// normal look.
		_panelImage.color = Color.white;
		_stageNum.color = Color.white;
		
		ScaleTo.Animate(_panelImage.gameObject, 0.1f, Vector3.one * 1.05f);
		ScaleTo.Animate(_panelImage.gameObject, 0.1f, Vector3.one);
		if (!_isEnable)
		{
			return;
		}

		if ((ev.position - touchPos).magnitude > 10) //指を動かされたらパネルスクロールになるのでNG
			return;

		_stageSelect.OnTapPanel(this);
	}
}
