/*
 * Shows a paged help popup: Show builds the window from a prefab under the main canvas and opens
 * it, and the left and right buttons step a wrapping index through six sprite paths, refreshing
 * the image and the "n / total" label each time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HelpWindow : DialogWindowBase
{
	string[] SPRITES = new string[]
	{
		"Sprites/Popup/tutorial1",
		"Sprites/Popup/tutorial2",
		"Sprites/Popup/tutorial3",
		"Sprites/Popup/tutorial4",
		"Sprites/Popup/tutorial5",
		"Sprites/Popup/tutorial6",
	};

	[SerializeField]
	Image _image;

	[SerializeField]
	Text _label;
	
	int _index = 0;

	public static void Show()
	{
		MainCanvas canvas = MainCanvas.GetMainCanvas();
		Action callback = canvas.AddInvalidLayer();
		GameObject obj = Resources.Load<GameObject>("Prefabs/Parts/HelpWindow");
		var ui = GameObject.Instantiate(obj);
		ui.transform.SetParent(canvas.transform);
		ui.transform.localPosition = Vector3.zero;
		ui.transform.localScale = Vector3.one;
		ui.transform.SetAsLastSibling();
		HelpWindow window = ui.GetComponent<HelpWindow>();
		window.Open(callback);
	}

	public void Open(Action callback)
	{
		UpdateSprite();
		this.OpenWindow(callback, 0f);
	}

	private void UpdateSprite()
	{
		_label.text = String.Format("{0} / {1}", (_index + 1), SPRITES.Length);
		_image.sprite = SpriteLoadFunc.GetPooledSprite(SPRITES[_index]);
	}

	public void OnButtonRight()
	{
		SeDefine.BUTTON_OK.Play();
		_index++;
		_index = _index % SPRITES.Length;
		UpdateSprite();
	}

	public void OnButtonLeft()
	{
		SeDefine.BUTTON_CANCEL.Play();
		// Adding Length-1 and taking the modulo steps back one page without going negative: from
		// index 0 with six sprites, 0+5=5, so it wraps to the last page.
		_index += (SPRITES.Length - 1);
		_index = _index % SPRITES.Length;
		UpdateSprite();
	}
}
