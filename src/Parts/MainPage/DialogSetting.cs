/*
 * Plain settings for one dialog, plus the nested button setting types that ContainerWindow and the
 * dialog buttons also read.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogSetting
{
	// ダイアログのタイプ
	public enum WindowType
	{
		NOTICE,
		WARNING,
		CONFIRM,
		BIG_DATA,
		ERROR,
	}
	public WindowType windowType;

	// ダイアログタイトル
	public string title;

	// ダイアログの本文
	public string text;

	// ヘッダー画像
	public string headerImagePath;

	// 内部に表示する画像
	public string innerImagePath;

	// 内部に表示する画像のスケール
	public float innerImageScale;

	// 報酬
	public List<RewardResult> rewards;

	// ボタン設定
	public enum ButtonColor
	{
		/// <summary>
		/// DialogButton uses INVALID for the sprite of a disabled button.
		/// </summary>
		INVALID,
		BLUE,
		GREEN,
		RED,
	}

	public class Button
	{
		// ボタンの色
		public ButtonColor color;

		// ボタンの表示テキスト
		public string text;

		// クリック時のコールバック
		public System.Action callback;
		/// <summary>
		/// When false, a DialogButton click only runs the callback. It neither clears the callback,
		/// calls the close action nor plays a sound.
		/// </summary>
		public bool withClose = true;

		/// <summary>
		/// Selects the cancel sound instead of the OK sound in DialogButton.
		/// </summary>
		public bool isCancel;
	}
	public List<Button> buttons;

	// 交換ボタン設定
	public class ButtonForExchange
	{
		public string text;
		public string imagePath;
		public GameCurrency currency;
		public int price;
		public System.Action callback;
		/// <summary>
		/// Played once, on the first click.
		/// </summary>
		public SeDefine clickSe;
	}
	public ButtonForExchange buttonForExchange;

	public class ButtonForTimeShorten
	{
		public string text;
		public int decSeconds;
		public System.Action callback;
		/// <summary>
		/// When false, the button shows an unavailable message and stores no callbacks.
		/// </summary>
		public bool isEnable;
	}

	// 毎秒呼ばれるダイアログ更新処理
	public System.Action<DialogWindow> onUpdate;

	// 閉じるボタンが有効か
	public bool closeButton;

	// カウントが０になったらダイアログを表示する時間
	public float displayDelayTime;

	// ダイアログ内のテキストの見た目を変える処理
	public System.Action<Component> textCustomizer;

	// ダイアログ内に置く部品
	public class Child
	{
		// 部品のプレハブ
		public string path;

		// 生成した部品の設定処理
		public System.Action<GameObject> setUp;
	}
	public List<Child> childs;

	// 閉じるだけのボタンを追加する
	public void SetupBtnClose(string text)
	{
		// buttons must already hold a list, since this appends to it.
		Button button = new Button();
		button.color = ButtonColor.BLUE;
		button.text = text;
		buttons.Add(button);
	}
}
