/*
 * Shows a pop-up describing one treasure box and the actions offered for it. Show instantiates the
 * prefab under the main canvas and calls Open, which stores the WindowSetting that every layout
 * step reads and then starts the open animation. Relayout fills the fixed texts and then passes a
 * running y position through a chain of section setters in a fixed order. Each setter either hides
 * its section and returns y unchanged, or places the section at y and returns the y below it. The
 * final y sets the window height.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using BombsParty.SaveData;

public class ContainerWindow : DialogWindowBase
{
	/// <summary>
	/// Horizontal gap between neighbouring footer buttons, added on top of one button's scaled
	/// width.
	/// </summary>
	public static float BUTTON_SPACE = 8;

	const float MARGIN_TOP = 284;
	const float MARGIN_BOTTOM = 30;

	const float MARGIN_EMPTY_TITLE = 20;

	const float SPACE_SIZE = 30;
	const float SPACE_REWARD = 15;
	const float SPACE_CURRENCY = 10;

	[SerializeField]
	Image _boxImage = null;

	[SerializeField]
	Image _frameImage = null;

	[SerializeField]
	Text _nameText = null;

	[SerializeField]
	Text _coinNumText = null;

	[SerializeField]
	Text _refNumText = null;

	[SerializeField]
	RectTransform _fixFrame = null;

	[SerializeField]
	Text[] _fixNumTexts = null;

	[SerializeField]
	Text _timeText = null;

	[SerializeField]
	RectTransform _warningFrame = null;

	[SerializeField]
	Text _warningText = null;

	[SerializeField]
	DialogCurrencyInfo _currencyInfo = null;

	[SerializeField]
	DialogButtonStone _buttonForStone = null;

	[SerializeField]
	DialogButtonTimeShorten _buttonForTime = null;

	[SerializeField]
	DialogButton _baseButton = null;

	/// <summary>
	/// Input for one window: mBox must be set because Relayout reads it directly, pBox may be null,
	/// and a null stoneButton, timeButton or exButton hides that part.
	/// </summary>
	public class WindowSetting
	{
		public PTreasureBox pBox;

		public MTreasureBox mBox;
		public string warningText;

		public DialogSetting.ButtonForExchange stoneButton;
		public DialogSetting.ButtonForTimeShorten timeButton;

		public DialogSetting.Button exButton;
	}
	WindowSetting _setting;

	public static void Show(WindowSetting setting)
	{
		MainCanvas mainCanvas = MainCanvas.GetMainCanvas();
		// The returned action is passed through Open to OpenWindow as the close callback, so it
		// runs when this window closes.
		System.Action invalidLayer = mainCanvas.AddInvalidLayer();

		GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/ContainerWindow");

		GameObject obj = GameObject.Instantiate(prefab);
		obj.transform.SetParent(mainCanvas.transform);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.SetAsLastSibling();

		ContainerWindow window = obj.GetComponent<ContainerWindow>();
		window.Open(setting, invalidLayer);
	}

	public void Open(WindowSetting setting, System.Action callback)
	{
		_setting = setting;
		Relayout();
		OpenWindow(callback, 0);
	}

	void Relayout()
	{
		string path = SpriteLoadFunc.GetTreasureBoxThumbnailPath(_setting.mBox);
		_boxImage.sprite = SpriteLoadFunc.GetPooledSprite(path);

		_nameText.text = _setting.mBox.name;

		_coinNumText.text = string.Format("x{0}〜{1}", _setting.mBox.coinFrom, _setting.mBox.coinTo);

		_refNumText.text = string.Format("x{0}", _setting.mBox.rewardNum);

		// The order of these calls is the top-to-bottom order of the sections, since each one
		// starts at the y the previous one returned.
		float posY = -MARGIN_TOP;
		posY = FixFrameSetting(posY, _setting.mBox);
		posY = TimeSetting(posY);
		posY = WarningTextSetting(posY, _setting.warningText);
		posY = CurrencyInfoSetting(posY, _setting.stoneButton);
		posY = ExchangeSetting(posY, _setting.stoneButton);
		posY = TimeShortenSetting(posY, _setting.timeButton);
		posY = ButtonSetting(posY, CreateFooterButtons(_setting.exButton));

		RectTransform rect = this.transform as RectTransform;
		Vector2 size = rect.sizeDelta;
		// MARGIN_BOTTOM is added back and SPACE_SIZE taken off. Example: with only an 80-high
		// footer at scale 1, y goes from -284 to -284-80-30 = -394, so the height is 394+30-30 =
		// 394.
		size.y = Mathf.Abs(posY) + MARGIN_BOTTOM - SPACE_SIZE;
		rect.sizeDelta = size;
	}

	/// <summary>
	/// The red cancel button is always first, so ButtonSetting always gets at least one button from
	/// Relayout, and an extra button is placed to its right.
	/// </summary>
	List<DialogSetting.Button> CreateFooterButtons(DialogSetting.Button exButton)
	{
		List<DialogSetting.Button> list = new List<DialogSetting.Button>();

		DialogSetting.Button cancelButton = new DialogSetting.Button();
		cancelButton.color = DialogSetting.ButtonColor.RED;
		cancelButton.text = "閉じる";
		cancelButton.isCancel = true;
		list.Add(cancelButton);

		if (exButton != null)
		{
			list.Add(exButton);
		}

		return list;
	}

	/// <summary>
	/// Sets the element's anchored y and returns the y for the next section: posY minus the
	/// element's scaled height minus spaceSize.
	/// </summary>
	float SetPositionY(RectTransform rect, float posY, float spaceSize)
	{
		Vector2 pos = rect.anchoredPosition;
		pos.y = posY;
		rect.anchoredPosition = pos;

		return posY - rect.sizeDelta.y * rect.localScale.y - spaceSize;
	}

	/// <summary>
	/// Reads fixNums entries 2 to 4, so the array needs at least five items. They map to
	/// _fixNumTexts 0 to 2, and the frame is hidden when all three are zero.
	/// </summary>
	float FixFrameSetting(float posY, MTreasureBox mBox)
	{
		int num2 = mBox.fixNums[2];
		int num3 = mBox.fixNums[3];
		int num4 = mBox.fixNums[4];

		if (num2 == 0 && num3 == 0 && num4 == 0)
		{
			_fixFrame.gameObject.SetActive(false);
			return posY;
		}

		_fixFrame.gameObject.SetActive(true);

		// Each count line is shown only when its count is positive, although all three texts are
		// written.
		_fixNumTexts[0].gameObject.SetActive(num2 > 0);
		_fixNumTexts[1].gameObject.SetActive(num3 > 0);
		_fixNumTexts[2].gameObject.SetActive(num4 > 0);

		_fixNumTexts[0].text = string.Format("x{0}", num2);
		_fixNumTexts[1].text = string.Format("x{0}", num3);
		_fixNumTexts[2].text = string.Format("x{0}", num4);

		return SetPositionY(_fixFrame, posY, 0);
	}

	float TimeSetting(float posY)
	{
		// A box that is being opened shows its remaining time, which is the end time minus now
		// cast to whole seconds. Otherwise the master unlock time is shown, and a value of zero
		// hides the text.
		if (_setting.pBox != null && _setting.pBox.stateIndex == PTreasureBox.StateIndex.OPENING)
		{
			System.DateTime endTime = TimeFunc.ToDateTime(_setting.pBox.openEndTime);
			System.TimeSpan restTime = endTime - TimeFunc.CurrentTime;
			int seconds = (int)restTime.TotalSeconds;
			_timeText.gameObject.SetActive(true);
			_timeText.text = "残り " + TimeFunc.MakeRestTimeStr000000(seconds);

			return SetPositionY(_timeText.rectTransform, posY, 5);
		}
		else
		{
			int seconds = _setting.mBox.openSeconds;

			if (seconds == 0)
			{
				_timeText.gameObject.SetActive(false);
				return posY;
			}

			_timeText.gameObject.SetActive(true);
			_timeText.text = "開錠時間 " + TimeFunc.MakeRestTimeStr000000(seconds);

			return SetPositionY(_timeText.rectTransform, posY, 5);
		}


	}

	float WarningTextSetting(float posY, string text)
	{
		if (text == null || text.Length == 0)
		{
			_warningFrame.gameObject.SetActive(false);
			return posY;
		}

		_warningText.text = text;

		_warningFrame.gameObject.SetActive(true);

		return SetPositionY(_warningFrame, posY, 0);
	}

	/// <summary>
	/// This is keyed on the exchange settings, so the currency balance appears only together with
	/// the exchange button, and it always shows VC_STONE rather than btnSetting.currency.
	/// </summary>
	float CurrencyInfoSetting(float posY, DialogSetting.ButtonForExchange btnSetting)
	{
		if (btnSetting == null)
		{
			_currencyInfo.gameObject.SetActive(false);
			return posY;
		}

		_currencyInfo.gameObject.SetActive(true);
		_currencyInfo.SetSetting(GameCurrency.VC_STONE);

		return SetPositionY(_currencyInfo.transform as RectTransform, posY, SPACE_CURRENCY);
	}

	float ExchangeSetting(float posY, DialogSetting.ButtonForExchange btnSetting)
	{
		if (btnSetting == null)
		{
			_buttonForStone.gameObject.SetActive(false);
			return posY;
		}

		_buttonForStone.gameObject.SetActive(true);
		_buttonForStone.SetSetting(btnSetting, CloseWindow);

		return SetPositionY(_buttonForStone.transform as RectTransform, posY, SPACE_SIZE);
	}

	float TimeShortenSetting(float posY, DialogSetting.ButtonForTimeShorten btnSetting)
	{
		if (btnSetting == null)
		{
			_buttonForTime.gameObject.SetActive(false);
			return posY;
		}

		_buttonForTime.gameObject.SetActive(true);
		_buttonForTime.SetSetting(btnSetting, CloseWindow);

		return SetPositionY(_buttonForTime.transform as RectTransform, posY, SPACE_SIZE);
	}

	/// <summary>
	/// Lays the buttons out in one centred row at y. Here space is one scaled button width plus
	/// BUTTON_SPACE, and the row starts (count-1)/2 spaces left of the base button. Example: two
	/// 200-wide buttons give space 208, placing them 104 left and 104 right.
	/// </summary>
	float ButtonSetting(float posY, List<DialogSetting.Button> buttons)
	{
		if (buttons == null || buttons.Count == 0)
		{
			_baseButton.gameObject.SetActive(false);
			return posY;
		}
		
		RectTransform btnRect = _baseButton.transform as RectTransform;
		float space = BUTTON_SPACE + btnRect.sizeDelta.x * btnRect.localScale.x;
		
		Vector3 pos = btnRect.anchoredPosition3D;
		pos.y = posY;
		pos.x -= space * (buttons.Count - 1) * 0.5f;
		
		int i = 0;
		foreach (var btnSetting in buttons)
		{
			// The first setting reuses the base button, and each later one is a new instance of it
			// under the same parent.
			DialogButton btn = _baseButton;
			if (i > 0)
			{
				btn = GameObject.Instantiate(_baseButton);
				btn.transform.SetParent(_baseButton.transform.parent);
			}

			Vector3 btnPos = pos + new Vector3(space * i, 0, 0);
			RectTransform rect = btn.transform as RectTransform;
			rect.anchoredPosition3D = btnPos;
			rect.localScale = btnRect.localScale;

			btn.SetSetting(btnSetting, CloseWindow);

			++i;
		}

		float height = btnRect.sizeDelta.y * btnRect.localScale.y;
		return posY - height - MARGIN_BOTTOM;
	}
}
