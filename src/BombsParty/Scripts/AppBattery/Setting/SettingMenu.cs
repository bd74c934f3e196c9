/*
 * Drives a collapsible settings panel. Start sets it to its closed height, and OnClickOpen toggles
 * between the open and closed heights with a short size animation. The other handlers open the
 * settings, help or sound windows, or ask before returning to the title page. _isAnimating blocks
 * every handler while the resize runs.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0219

/// <summary>
/// 設定メニュー
/// </summary>
public class SettingMenu : MonoBehaviour
{
	//==============================================================
	// variables

	//変数
	private bool _isOpened = false;
	private bool _isAnimating = false;

	//プロパティ設定
	[SerializeField] private Button _openButton = null;
	[SerializeField] private float _openHeight = 0;
	[SerializeField] private float _closeHeight = 0;

	//==============================================================
	// UnityEvent methods

	public void Start()
	{
		RectTransform rtTran = transform as RectTransform;
		// _isOpened is false here, so the panel starts at _closeHeight.
		var size = GetSize(_isOpened);
		rtTran.sizeDelta = size;
	}
	
	//アニメーション終了時の処理
	private void EndAnimation()
	{
		//アニメーションが終わったことを記録
		_isAnimating = false;
	}

	//現在のサイズを取得する
	private Vector2 GetSize(bool isOpen)
	{
		// Keeps the current width and replaces only the height, chosen by _isOpened.
		var size = (transform as RectTransform).sizeDelta;
		if(_isOpened)
		{
			size.y = _openHeight;
		}
		else
		{
			size.y = _closeHeight;
		}
		return size;
	}

	/// <summary>
	/// openボタンクリック
	/// </summary>
	public void OnClickOpen()
	{
		//アニメーション中は何もしない
		if (_isAnimating) return;

		//アニメーションしてますよ
		_isAnimating = true;

		//開閉処理
		_isOpened = !_isOpened;
		// Flips the arrow button half a turn so it points the other way once open.
		_openButton.transform.localRotation = Quaternion.Euler(0f, 0f, _isOpened ? 0f : 180);

		//開きますよ
		EaseOut.Animate(gameObject, SizeTo.Create(0.3f, GetSize(_isOpened)));
		// EndAnimation clears _isAnimating, which re-enables the buttons.
		CallFunc.Animate(gameObject, EndAnimation);

		//選択音
		SeDefine.BUTTON_SELECT.Play();
	}

	//ボタン：ユーザ設定
	public void OnClickUserSetting()
	{
		//アニメーション中は何もしない
		if (_isAnimating) return;

		//選択音
		SeDefine.BUTTON_SELECT.Play();

		//パラメータ設定ウィンドウを開く
		ConfigureWindow.Show();
	}

	//ボタン：ヘルプ
	public void OnClickHelp()
	{
		//アニメーション中は何もしない
		if (_isAnimating) return;

		//選択音
		SeDefine.BUTTON_SELECT.Play();

		//ヘルプウィンドウを開く
		HelpWindow.Show();
	}
	
	//ボタン：音量設定
	public void OnClickSoundSetting()
	{
		//アニメーション中は何もしない
		if (_isAnimating) return;

		//選択音
		SeDefine.BUTTON_SELECT.Play();

		//音量設定ウィンドウを開く
		SoundSettingWindow.Show();
	}


	/// <summary>
	/// 終了
	/// </summary>
	public void OnClickExit()
	{
		//アニメーション中は何もしない
		if (_isAnimating) return;

		//ダイアログを発生
		string notice = "ゲームを終了して\nタイトル画面へ戻ります";
		// SceneLoader.ToTopPage runs only if the player answers yes.
		DialogFunc.AddDialogYesNo(null, notice , SceneLoader.ToTopPage);

		//選択音
		SeDefine.BUTTON_SELECT.Play();
	}
}
