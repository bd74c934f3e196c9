/*
 * Shows one button per choice text and hides the spare buttons. After a choice it animates the
 * visible buttons, waits SELECTED_WAIT seconds, hides every button and calls back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 会話の選択肢
/// </summary>
public class SelectMode : MonoBehaviour
{
	private const float SELECTED_WAIT = 0.5f;

	[SerializeField]
	private SelectButton[] _buttons;

	private void Awake()
	{
		HideButtons();
	}

	/// <summary>
	/// 選択肢を表示する
	/// </summary>
	public void SetSelectList(TalkWindow talkWindow, List<string> messages)
	{
		// Choices beyond the number of buttons are not shown.
		for (int i = 0; i < _buttons.Length; i++)
		{
			if (i < messages.Count)
			{
				_buttons[i].SetTextData(talkWindow, i, messages[i]);
			}
			else
			{
				_buttons[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 選ばれた演出の後、選択肢を消して callback
	/// </summary>
	public void StartSelectAnimation(int selectedIndex, Action callback)
	{
		foreach (SelectButton button in _buttons)
		{
			if (button.gameObject.activeSelf)
			{
				button.StartSelectAnimation(selectedIndex);
			}
		}
		DelayTime.Animate(gameObject, SELECTED_WAIT);
		// Registered on the same object after the wait, so the hide and callback come after the
		// selection delay.
		CallFunc.Animate(gameObject, () => {
			HideButtons();
			callback();
		});
	}

	private void HideButtons()
	{
		foreach (SelectButton button in _buttons)
		{
			button.gameObject.SetActive(false);
		}
	}
}
