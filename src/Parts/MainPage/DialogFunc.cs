/*
 * Static helpers that open the standard dialog window. Overloads fill in defaults and pass down to
 * AddOneButtonDialog or build a DialogSetting directly. All of them end in AddDialog, which
 * instantiates the DialogWindow prefab on the main canvas and opens it with the setting. Helpers
 * that return the window let callers keep a handle to it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DialogFunc
{
	/// <summary>
	/// [Debug Only]デバッグ用のダイアログを表示する
	/// </summary>
	public static void AddDebugDialog(string text)
	{
		if (Debug.isDebugBuild)
		{
			// Outside debug builds this does nothing.
			AddWarningDialog(string.Empty, text);
		}
	}

	/// <summary>
	/// 準備中のダイアログを表示する
	/// </summary>
	public static DialogWindow AddDialogComingSoon()
	{
		return AddNoticeDialog("Comming Soon", "現在、準備中です。しばらくお待ちください。");
	}

	/// <summary>
	/// 通知系のメッセージダイアログを表示する
	/// </summary>
	public static DialogWindow AddNoticeDialog(string text)
	{
		return AddNoticeDialog(string.Empty, text);
	}

	/// <summary>
	/// 通知系のメッセージダイアログを表示する
	/// </summary>
	public static DialogWindow AddNoticeDialog(string title, string text)
	{
		return AddNoticeDialog(title, text, (System.Action)null);
	}

	/// <summary>
	/// 通知系のメッセージダイアログを表示する
	/// </summary>
	public static DialogWindow AddNoticeDialog(string text, System.Action callback)
	{
		// This passes a null title, while the text-only overload passes string.Empty.
		return AddNoticeDialog(null, text, callback);
	}

	/// <summary>
	/// 通知系のメッセージダイアログを表示する
	/// </summary>
	public static DialogWindow AddNoticeDialog(string title, string text, System.Action callback)
	{
		return AddOneButtonDialog(DialogSetting.WindowType.NOTICE, title, text, "ＯＫ", callback);
	}

	/// <summary>
	/// 警告系のメッセージダイアログを表示する
	/// </summary>
	public static DialogWindow AddWarningDialog(string text)
	{
		return AddWarningDialog(string.Empty, text);
	}

	/// <summary>
	/// 警告系のメッセージダイアログを表示する
	/// </summary>
	public static DialogWindow AddWarningDialog(string title, string text)
	{
		return AddWarningDialog(title, text, (System.Action)null);
	}

	/// <summary>
	/// 警告系のメッセージダイアログを表示する
	/// </summary>
	public static DialogWindow AddWarningDialog(string title, string text, System.Action callback)
	{
		// Every warning dialog plays the failure sound as it opens, including the debug dialog.
		SeDefine.BUTTON_FAILED.Play();

		return AddOneButtonDialog(DialogSetting.WindowType.WARNING, title, text, "ＯＫ", callback);
	}

	/// <summary>
	/// 通知系のメッセージダイアログを表示する
	/// </summary>
	public static DialogWindow AddBigDataDialog(string title, string text)
	{
		return AddOneButtonDialog(DialogSetting.WindowType.BIG_DATA, title, text, "ＯＫ", null);
	}

	/// <summary>
	/// 報酬ダイアログを表示する
	/// </summary>
	public static DialogWindow AddRewardDialog(string title, string text, List<RewardResult> rewards)
	{
		DialogSetting setting = new DialogSetting();
		setting.windowType = DialogSetting.WindowType.NOTICE;
		setting.title = title;
		setting.text = text;
		setting.rewards = rewards;
		// Same as AddOneButtonDialog's setup, but with a rewards list and no button callback.
		setting.buttons = MakeOneButtonList("ＯＫ", DialogSetting.ButtonColor.BLUE);
		return AddDialog(setting);
	}

	/// <summary>
	/// Returns a new list holding one button whose withClose and isCancel keep their defaults.
	/// </summary>
	public static List<DialogSetting.Button> MakeOneButtonList(string text,
		DialogSetting.ButtonColor color = DialogSetting.ButtonColor.BLUE, System.Action callback = null)
	{
		List<DialogSetting.Button> buttons = new List<DialogSetting.Button>();

		DialogSetting.Button ok = new DialogSetting.Button();
		ok.color = color;
		ok.text = text;
		ok.callback = callback;
		buttons.Add(ok);

		return buttons;
	}

	/// <summary>
	/// Shared by notice, warning and big-data dialogs: one blue button with the given text and
	/// callback.
	/// </summary>
	static DialogWindow AddOneButtonDialog(DialogSetting.WindowType type, string title, string text, string btnText, System.Action callback)
	{
		DialogSetting setting = new DialogSetting();
		setting.windowType = type;
		setting.title = title;
		setting.text = text;
		setting.buttons = MakeOneButtonList(btnText, DialogSetting.ButtonColor.BLUE, callback);
		return AddDialog(setting);
	}

	/// <summary>
	/// Yes/Noダイアログを表示する
	/// </summary>
	public static DialogWindow AddDialogYesNo(string title, string text, System.Action callbackYes)
	{
		return AddDialogYesNo(title, text, callbackYes, null);
	}

	/// <summary>
	/// Yes/Noダイアログを表示する
	/// </summary>
	public static DialogWindow AddDialogYesNo(string title, string text, System.Action callbackYes, System.Action callbackNo)
	{
		// The red cancel button is added first and the green confirm button second. Either
		// callback may be null.
		DialogSetting setting = new DialogSetting();
		setting.windowType = DialogSetting.WindowType.CONFIRM;
		setting.title = title;
		setting.text = text;

		setting.buttons = new List<DialogSetting.Button>();

		DialogSetting.Button cancel = new DialogSetting.Button();
		cancel.color = DialogSetting.ButtonColor.RED;
		cancel.text = "いいえ";
		cancel.callback = callbackNo;
		cancel.isCancel = true;
		setting.buttons.Add(cancel);

		DialogSetting.Button ok = new DialogSetting.Button();
		ok.color = DialogSetting.ButtonColor.GREEN;
		ok.text = "はい";
		ok.callback = callbackYes;
		setting.buttons.Add(ok);

		return AddDialog(setting);
	}

	/// <summary>
	/// エラー系ダイアログを表示する
	/// </summary>
	public static void AddErrorDialog(string text)
	{
		// Error dialogs have no title and a single OK button with no callback.
		AddDialog(new DialogSetting() {
			windowType = DialogSetting.WindowType.ERROR,
			text = text,
			buttons = MakeOneButtonList("ＯＫ")
		});
	}

	/// <summary>
	/// Shows only the exception's message, so e must not be null.
	/// </summary>
	public static void AddErrorDialog(System.Exception e)
	{
		AddErrorDialog(e.Message);
	}

	public static void AddErrorFatal()
	{
		AddErrorFatal(null);
	}

	/// <summary>
	/// Logs e and then shows a fixed message to players. Only debug builds with an exception show
	/// "Error." followed by its message instead.
	/// </summary>
	public static void AddErrorFatal(System.Exception e)
	{
		SeDefine.BUTTON_FAILED.Play();

		Debug.Log(e);

		string str = "致命的なエラーが発生しました。\n再起動してもゲームが行えない場合は、\n大変お手数ではございますが、\nストアのお問い合わせよりご連絡ください";

		if (Debug.isDebugBuild && e != null)
		{
			str = "Error." + e.Message;
		}
		
		AddErrorDialog(str);
	}

	/// <summary>
	/// Mounts the prefab as the last child of the main canvas at local origin and unit scale. The
	/// action from AddInvalidLayer is passed to Open together with the setting.
	/// </summary>
	public static DialogWindow AddDialog(DialogSetting setting)
	{
		MainCanvas mainCanvas = MainCanvas.GetMainCanvas();
		System.Action invalidLayer = mainCanvas.AddInvalidLayer();

		// generate
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/DialogWindow");
		GameObject obj = GameObject.Instantiate(prefab);
		obj.transform.SetParent(mainCanvas.transform);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.SetAsLastSibling();

		DialogWindow window = obj.GetComponent<DialogWindow>();
		window.Open(setting, invalidLayer);

		return window;
	}
}
