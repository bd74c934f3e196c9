/*
 * Shows a time-shortening button. When enabled, it shows the seconds it removes and runs its
 * callback and the dialog's close action on every click.
 */
using UnityEngine;
using UnityEngine.UI;
using BombsParty.SaveData;

public class DialogButtonTimeShorten : MonoBehaviour
{
	[SerializeField]
	Image _icon = null;

	[SerializeField]
	Text _text = null;
	[SerializeField]
	Text _timeText = null;

	System.Action _buttonCallback;
	System.Action _dialogCallback;

	public void SetSetting(DialogSetting.ButtonForTimeShorten setting, System.Action dialogCallback)
	{
		if (setting.isEnable)
		{
			_buttonCallback = setting.callback;
			_dialogCallback = dialogCallback;

			_text.text = setting.text;
			_timeText.text = "-" + TimeFunc.MakeRestTimeStr000000(setting.decSeconds).Replace(":", " : ");
		}
		else
		{
			// When disabled, no callbacks are stored, so a click only plays the OK sound. The text
			// gets the reason from MovieIncentiveFunc.
			_text.text = "現在広告は利用できません\n";
			_text.text += MovieIncentiveFunc.GetInvalidReason();

			Button button = GetComponent<Button>();
			button.image.sprite = button.spriteState.pressedSprite;

			_icon.gameObject.SetActive(false);
			_timeText.gameObject.SetActive(false);
		}
	}

	public void OnButtonClick()
	{
		if (_buttonCallback != null)
		{
			_buttonCallback();
		}
		if (_dialogCallback != null)
		{
			_dialogCallback();
		}

		SeDefine.BUTTON_OK.Play();
	}
}
