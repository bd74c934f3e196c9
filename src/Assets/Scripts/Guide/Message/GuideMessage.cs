/*
 * Shows a character's line on the stage select screen, with an optional button. Open activates the
 * object, sets up the actor and its expression from the character name, writes the text and keeps
 * the button callback. The button appears only when button text is given, and OnClickButton calls
 * the stored callback if there is one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ステージ選択画面の案内メッセージ (キャラクターの一言と、案内先へのボタン)
/// </summary>
public class GuideMessage : MonoBehaviour
{
	[SerializeField]
	private ActorModel _actor = null;
	[SerializeField]
	private GuideMessageWindow _msgWindow = null;
	[SerializeField]
	private Button _button = null;
	[SerializeField]
	private Text _buttonText = null;

	private Action _btnCallback;

	/// <summary>
	/// 案内を表示する
	/// </summary>
	public void Open(GuideMessageSetting setting)
	{
		gameObject.SetActive(true);

		_actor.Initialize(setting.charName, ActorSettingMap.GetActorSetting(setting.charName));
		_actor.SetFeeling(ActorSettingMap.GetFeelingName(setting.charName, setting.feeling));
		_msgWindow.SetText(_actor, setting.text);

		_btnCallback = setting.btnCallback;
		_button.gameObject.SetActive(setting.btnText != null);
		_buttonText.text = setting.btnText;
	}

	/// <summary>
	/// 案内を消す
	/// </summary>
	public void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 案内先へのボタン
	/// </summary>
	public void OnClickButton()
	{
		if (_btnCallback != null)
		{
			_btnCallback();
		}
	}
}
