/*
 * Drives one dialog button from a DialogSetting.Button. SetSetting stores the settings and the
 * dialog's close action and enables the button, SetEnable switches the Button component and the
 * frame sprite, and OnButtonClick runs the callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogButton : MonoBehaviour
{
	[SerializeField]
	Image _frameImage = null;

	[SerializeField]
	Text _text = null;

	DialogSetting.Button _setting;
	System.Action _dialogCallback;

	public void SetSetting(DialogSetting.Button setting, System.Action dialogCallback)
	{
		_setting = setting;
		_dialogCallback = dialogCallback;

		_text.text = setting.text;

		SetEnable(true);
	}

	bool _isEnable;
	public bool isEnable { get { return _isEnable; } }
	public void SetEnable(bool enable)
	{
		if (_isEnable == enable)
		{
			return;
		}
		_isEnable = enable;

		GetComponent<Button>().enabled = enable;

		// A disabled button shows the INVALID colour sprite instead of its own colour.
		DialogSetting.ButtonColor color = (enable ? _setting.color : DialogSetting.ButtonColor.INVALID);
		_frameImage.sprite = SpriteLoadFunc.GetDialogButton(color);
	}

	public void OnButtonClick()
	{
		if (!_isEnable)
		{
			return;
		}

		// shortcut
		if (!_setting.withClose)
		{
			if (_setting.callback != null)
			{
				_setting.callback();
			}

			return;
		}

		if (_setting.callback != null)
		{
			_setting.callback();
			_setting.callback = null;
		}
		if (_dialogCallback != null)
		{
			_dialogCallback();
			_dialogCallback = null;
		}

		if (_setting.isCancel)
		{
			SeDefine.BUTTON_CANCEL.Play();
		}
		else
		{
			SeDefine.BUTTON_OK.Play();
		}
	}
}
