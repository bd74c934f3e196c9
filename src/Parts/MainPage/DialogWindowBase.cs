/*
 * Shared open and close behaviour for pop-up windows. OpenWindow squashes the window to zero
 * height and scales it up. CloseWindow acts only once: it scales the window back down, then hands
 * CallFunc a step that runs the open callback, the close callback and destruction.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogWindowBase : MonoBehaviour
{
	System.Action _callback;

	public void OpenWindow(System.Action callback, float delayTime = 0f)
	{
		_callback = callback;

		transform.localScale = new Vector3(1, 0, 1);
		if (delayTime > 0)
		{
			DelayTime.Animate(gameObject, delayTime);
		}
		ScaleTo.Animate(gameObject, 0.15f, Vector3.one);
	}

	public void OnClickCloseButton()
	{
		SeDefine.BUTTON_CANCEL.Play();
		CloseWindow();
	}

	public void CloseWindow()
	{
		CloseWindow(null);
	}

	bool _closed;
	public void CloseWindow(System.Action closeCallback)
	{
		if (_closed)
		{
			return;
		}
		_closed = true;

		ScaleTo.Animate(gameObject, 0.1f, new Vector3(1, 0, 1));

		CallFunc.Animate(gameObject, () =>
		{
			if (_callback != null)
			{
				_callback();
				_callback = null;
			}
			if (closeCallback != null)
			{
				closeCallback();
			}

			Destroy(gameObject);
		});
	}

	public bool isAnimating { get { return AnimeController.IsRunning(gameObject); } }

	public bool isClosed { get { return _closed; } }

	/// <summary>
	/// Returns the index-th direct child that has a DialogButton, counting from zero and skipping
	/// other children, or null if there are not enough.
	/// </summary>
	public DialogButton GetButtonForTutorial(int index)
	{
		foreach (Transform child in transform)
		{
			DialogButton btn = child.GetComponent<DialogButton>();
			if (btn == null)
			{
				continue;
			}

			if (index > 0)
			{
				--index;
				continue;
			}

			return btn;
		}

		return null;
	}
}
