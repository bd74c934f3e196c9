/*
 * Shows the player's current lives as icons and the time left until lives are fully recovered,
 * refreshing both from the user data on each scheduler tick.
 */
using BombsParty.SaveData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ一覧のバッテリー
/// </summary>
public class StageBattery : MonoBehaviour
{
	//==============================================================
	// variables

	private TimeScheduler _timeScheduler = new TimeScheduler();

	//プロパティ
	[SerializeField]
	private Text _timeText = null;
	[SerializeField]
	private Image[] _lifeImages = null;

	//変数
	private StageFileInfo _fileInfo = null;
	private bool _isEnable = false;
	private bool _isCleared = false;

	// Use this for initialization
	void Start()
	{
		_timeScheduler.SetUpdatePerSecond(UpdatePerSecond);
		_timeScheduler.Start();

		// Called once directly so the display is filled before the first tick.
		UpdatePerSecond();
	}

	// Update is called once per frame
	void Update()
	{
		//経過で書き換わっちゃうタイマー
		_timeScheduler.Update();
	}

	//１秒更新
	public void UpdatePerSecond()
	{
		//所有ライフ
		PUserData opd = MgrUserData.Get();
		int lifeCurrent = opd.GetCurrentLife();
		for(int i = 0; i < _lifeImages.Length; i++)
		{
			// Shows the first lifeCurrent icons; with 3 lives and 5 icons, icons 0 to 2 are
			// visible.
			_lifeImages[i].gameObject.SetActive(i < lifeCurrent );
		}

		if(opd.IsLifeMax)
		{
			_timeText.text = string.Empty;
			return;
		}

		//全回復時刻まで
		long restSec = (long)(opd.CalcMaxRecoverTime() - TimeFunc.CurrentTime).TotalSeconds;
		_timeText.text = "あと " + TimeFunc.MakeRestTimeStr000000(restSec);
	}
}
