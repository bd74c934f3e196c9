/*
 * Builds a dialog from a DialogSetting, stacking title, text, inner image, rewards, child prefabs,
 * currency info, an exchange button and a button row top to bottom, then sizing the window to fit.
 * Open creates the child prefabs and either lays out and opens at once or first loads the inner
 * and header images in a coroutine. In Relayout each step takes the current y, places its element
 * and returns the y below it. Setting text marks the dialog dirty so Update lays it out again.
 * DialogWindowType maps each window type to its frame and title sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BombsParty.SaveData;

public class DialogWindow : DialogWindowBase
{
	private const float MARGIN_TOP = 20f;
	private const float MARGIN_BOTTOM = 30f;
	private const float MARGIN_EMPTY_TITLE = 20f;
	private const float SPACE_SIZE = 30f;
	private const float SPACE_REWARD = 15f;
	private const float SPACE_CURRENCY = 10f;
	private const float SPACE_CLOSE_BUTTON = 26f;

	/// <summary>
	/// Extra horizontal gap between buttons in ButtonSetting; being static, a change applies to
	/// every dialog laid out afterwards.
	/// </summary>
	public static float BUTTON_SPACE = 0;

	[SerializeField]
	Image _frameImage;
	[SerializeField]
	Button _closeButton;
	[SerializeField]
	Image _titleFrame;

	[SerializeField]
	Text _titleText;

	[SerializeField]
	Text _text;

	[SerializeField]
	RawImage _headerImage;

	[SerializeField]
	RawImage _innerImage;

	[SerializeField]
	DialogCurrencyInfo _currencyInfo;

	[SerializeField]
	DialogButtonStone _buttonForStone;

	[SerializeField]
	DialogButton _baseButton;

	[SerializeField]
	DialogReward _baseReward;

	DialogSetting _setting;

	List<RectTransform> _children = new List<RectTransform>();

	// 配置で増やした報酬とボタンの複製 (配置し直す前に消す)
	List<GameObject> _copies = new List<GameObject>();

	bool _dirty = false;

	public string text
	{
		get{ return _setting.text; }
		set
		{
			_setting.text = value;
			_dirty = true;
		}
	}

	void Update()
	{
		if(isClosed == true)
		{
			return;
		}
		if((_setting != null) && (_setting.onUpdate != null))
		{
			// onUpdate runs before the dirty check, so a text change it makes is laid out in the
			// same frame.
			_setting.onUpdate(this);
		}
		if(_dirty == true)
		{
			_dirty = false;
			Relayout();
		}
	}

	public void Open(DialogSetting setting, Action callback)
 {
 _setting = setting;
 _dirty = false;
 if(setting.childs != null) foreach(DialogSetting.Child child in setting.childs) _children.Add(ChildSetting(child));
 transform.localScale = new Vector3(0,0,0);
 // Images must have textures before layout because HeaderImageSetting and ImageSetting size and
 // place them from those textures; with neither path set, layout and opening happen in this frame.
 if(setting.innerImagePath == null && setting.headerImagePath == null)
 {
 Relayout();
 OpenWindow(callback, _setting.displayDelayTime);
 }
 else
 {
 StartCoroutine(this.ResourceLoad(setting, callback));
 }
 }

IEnumerator ResourceLoad(DialogSetting setting, Action callback)
{
// Loads run one after another, inner first, and layout waits for both.
if(setting.innerImagePath != null)
{
yield return ReadImageTexture(this._innerImage, setting.innerImagePath);
}
if(setting.headerImagePath != null)
{
yield return ReadImageTexture(this._headerImage, setting.headerImagePath);
}

Relayout();
OpenWindow(callback, _setting.displayDelayTime);
}

static IEnumerator<object> ReadImageTexture(RawImage image, string path)
{
// Paths starting with "http" are downloaded with WWW behind a waiting window; a failed download
// leaves the texture null, so layout hides that image. Other paths go through the sprite pool and
// use the sprite's texture.
if (path.StartsWith("http")) {
WaitingWindow.Show ();
var www = new WWW (path);
yield return www;

if (www.error == null) {
image.texture = www.textureNonReadable;
} else {
image.texture = null;
}
WaitingWindow.Hide ();
} else {
yield return SpriteLoadFunc.LoadAsync(path);
Sprite sprite = SpriteLoadFunc.GetPooledSprite(path);
image.texture = (sprite == null) ? null : sprite.texture;
}
}

	void Relayout()
	{
		// Copies from the previous layout are removed and the reward template hidden, so the first
		// reward reuses the template again and repeated layouts do not pile up duplicates.
		foreach(GameObject copy in _copies) Destroy(copy);
		_copies.Clear();
		_baseReward.gameObject.SetActive(false);

		HeaderImageSetting();
		float posY = -MARGIN_TOP;
		posY = TitleSetting(posY);
		posY = CloseButtonSetting(posY);
		posY = TextSetting(posY);
		posY = ImageSetting(posY);
		if(_setting.rewards != null)
		{
			foreach(var reward in _setting.rewards)
			{
				posY = RewardSetting(posY, reward);
			}
		}
		// Child prefabs go after rewards, in the order they were created in Open.
		foreach(RectTransform child in _children) posY = SetPositionY(child, posY, SPACE_SIZE);
		posY = CurrencyInfoSetting(posY);
		posY = ExchangeSetting(posY);
		posY = ButtonSetting(posY);
		RectTransform rect = transform as RectTransform;
		Vector2 size = rect.sizeDelta;
		// Height is the distance used plus the bottom margin minus one trailing gap; ending at
		// -400 gives 400 + 30 - 30 = 400.
		size.y = Math.Abs(posY) + MARGIN_BOTTOM - SPACE_SIZE;
		rect.sizeDelta = size;

		DialogWindowProperty property = DialogWindowType.Property(_setting.windowType);
		_frameImage.sprite = SpriteLoadFunc.GetPooledSprite(property.frameImagePath);
		_frameImage.type = property.frameImageType;

		// textCustomizer sees every Text in the hierarchy, inactive ones included, after all text
		// is set.
		if(_setting.textCustomizer != null) foreach(Text text in GetComponentsInChildren<Text>(true)) _setting.textCustomizer(text);
	}

	RectTransform ChildSetting(DialogSetting.Child child)
	{
		// Called only from Open, so each child is created and its setUp run once, not on every
		// relayout.
		GameObject obj = Instantiate(Resources.Load<GameObject>(child.path));
		obj.transform.SetParent(transform);
		obj.transform.localScale = Vector3.one;
		if(child.setUp != null) child.setUp(obj);
		return obj.transform as RectTransform;
	}

	void HeaderImageSetting()
	{
		if(_headerImage.texture == null)
		{
			_headerImage.gameObject.SetActive(false);
			return;
		}
		_headerImage.SetNativeSize();
		Vector2 size = _headerImage.rectTransform.sizeDelta;
		// Fits the header inside 640 by 200 keeping its aspect: a 1280x200 texture gives rx 0.5
		// and ry 1, so scale 0.5. It takes no space in the vertical stack.
		float rx = 640f / size.x;
		float ry = 200f / size.y;
		_headerImage.transform.localScale = Vector3.one * Mathf.Min(rx, ry);
		_headerImage.gameObject.SetActive(true);
	}

	float SetPositionY(RectTransform rect, float posY, float spaceSize)
	{
		Vector2 pos = rect.anchoredPosition;
		pos.y = posY;
		rect.anchoredPosition = pos;

		// A 100-high element at scale 1 placed at -50 with SPACE_SIZE returns -50 - 100 - 30 =
		// -180.
		return posY - rect.sizeDelta.y * rect.transform.localScale.y - spaceSize;
	}

	float TitleSetting(float posY)
	{
		if((_setting.title == null)
		   || (_setting.title == String.Empty))
		{
			_titleText.text = String.Empty;
			_titleFrame.gameObject.SetActive(false);
			return posY - MARGIN_EMPTY_TITLE;
		}
		_titleText.text = _setting.title;

		DialogWindowProperty property = DialogWindowType.Property(_setting.windowType);
		_titleFrame.sprite = SpriteLoadFunc.GetPooledSprite(property.titleImagePath);
		_titleFrame.type = property.titleImageType;
		return SetPositionY(_titleFrame.rectTransform, posY, SPACE_SIZE);
	}

	float CloseButtonSetting(float posY)
	{
		_closeButton.gameObject.SetActive(_setting.closeButton);
		if(_setting.closeButton == false)
		{
			return posY;
		}
		if((_setting.title == null)
		   || (_setting.title == String.Empty))
		{
			// With no title, the close button gets its own vertical space; with a title, no extra
			// space is taken.
			return posY - SPACE_CLOSE_BUTTON;
		}
		return posY;
	}

	float TextSetting(float posY)
	{
		if((_setting.text == null)
		   || (_setting.text == String.Empty))
		{
			_text.text = String.Empty;
			return posY;
		}
		// Literal backslash-n sequences become real line breaks, and the ContentSizeFitter is run
		// now so sizeDelta holds the new height before SetPositionY reads it.
		_text.text = _setting.text.Replace("\\n", "\n");
		_text.GetComponent<ContentSizeFitter>().SetLayoutVertical();
		return SetPositionY(_text.rectTransform, posY, SPACE_SIZE);
	}

	float ImageSetting(float posY)
	{
		if(_innerImage.texture == null)
		{
			_innerImage.gameObject.SetActive(false);
			return posY;
		}
		_innerImage.SetNativeSize();
		// SetPositionY uses the height multiplied by this scale, so the spacing follows the scaled
		// image.
		_innerImage.transform.localScale = Vector3.one * _setting.innerImageScale;
		_innerImage.gameObject.SetActive(true);
		return SetPositionY(_innerImage.rectTransform, posY, SPACE_SIZE);
	}

	float RewardSetting(float posY, RewardResult reward)
	{
		DialogReward baseObj = _baseReward;
		// The first reward reuses the inactive template; each later one is a copy placed beside it
		// and recorded in _copies.
		if(baseObj.gameObject.activeSelf == false)
		{
			baseObj.gameObject.SetActive(true);
		}
		else
		{
			GameObject instObj = GameObject.Instantiate(baseObj.gameObject);
			_copies.Add(instObj);
			instObj.transform.SetParent(_baseReward.transform.parent);
			instObj.transform.localScale = _baseReward.transform.localScale;
			instObj.transform.position = _baseReward.transform.position;
			baseObj = instObj.GetComponent<DialogReward>();
		}
		baseObj.SetData(reward);
		return SetPositionY(baseObj.transform as RectTransform, posY, SPACE_REWARD);
	}

	float CurrencyInfoSetting(float posY)
	{
		if(_setting.buttonForExchange == null)
		{
			_currencyInfo.gameObject.SetActive(false);
			return posY;
		}
		_currencyInfo.gameObject.SetActive(true);
		_currencyInfo.SetSetting(_setting.buttonForExchange.currency);
		return SetPositionY(_currencyInfo.transform as RectTransform, posY, SPACE_CURRENCY);
	}

	float ExchangeSetting(float posY)
	{
		if(_setting.buttonForExchange == null)
		{
			_buttonForStone.gameObject.SetActive(false);
			return posY;
		}
		_buttonForStone.gameObject.SetActive(true);
		_buttonForStone.SetSetting(_setting.buttonForExchange, CloseWindow);
		return SetPositionY(_buttonForStone.transform as RectTransform, posY, SPACE_SIZE);
	}

	float ButtonSetting(float posY)
	{
		if((_setting.buttons == null) || (_setting.buttons.Count == 0))
		{
			_baseButton.gameObject.SetActive(false);
			return posY;
		}
		
		RectTransform baseRect = _baseButton.transform as RectTransform;
		float buttonWidth = BUTTON_SPACE + baseRect.sizeDelta.x * baseRect.localScale.x;
		
		Vector3 pos = baseRect.anchoredPosition3D;
		pos.y = posY;
		// Centres the row on the template's x: three buttons 200 wide with no BUTTON_SPACE shift
		// the first 200 left, giving -200, 0 and +200 relative to it.
		pos.x -= buttonWidth * (_setting.buttons.Count-1) * 0.5f;
		
		int count = 0;
		foreach(DialogSetting.Button button in _setting.buttons)
		{
			GameObject target = _baseButton.gameObject;
			if(count > 0)
			{
				target = GameObject.Instantiate(_baseButton.gameObject);
				// The first button is the template itself; copies are tracked so the next Relayout
				// destroys them.
				_copies.Add(target);
				target.transform.SetParent(_baseButton.transform.parent);
			}
			
			Vector3 targetPos = pos + new Vector3(buttonWidth * count, 0, 0);
			RectTransform rect = target.GetComponent<RectTransform>();
			rect.anchoredPosition3D = targetPos;
			rect.localScale = baseRect.localScale;
			
			DialogButton dialogButton = target.GetComponent<DialogButton>();
			dialogButton.SetSetting(button, CloseWindow);
			
			count++;
		}
		
		float height = baseRect.sizeDelta.y * baseRect.localScale.y;
		// The button row ends the stack with the bottom margin instead of a gap.
		return posY - height - MARGIN_BOTTOM;
	}
}

public class DialogWindowProperty
{
	public readonly string frameImagePath;
	public readonly Image.Type frameImageType;
	public readonly string titleImagePath;
	public readonly Image.Type titleImageType;

	public DialogWindowProperty(string frameImagePath, Image.Type frameImageType, string titleImagePath, Image.Type titleImageType)
	{
		this.frameImagePath = frameImagePath;
		this.frameImageType = frameImageType;
		this.titleImagePath = titleImagePath;
		this.titleImageType = titleImageType;
	}
}

public static class DialogWindowType
{
	private static DialogWindowProperty CONFIRM		= new DialogWindowProperty("Sprites/Dialog/FrameSimple", Image.Type.Sliced, "Sprites/Dialog/FrameOrange", Image.Type.Tiled);
	private static DialogWindowProperty NOTICE		= new DialogWindowProperty("Sprites/Dialog/FrameBlue",   Image.Type.Tiled,  "Sprites/Dialog/FrameOrange", Image.Type.Tiled);
	private static DialogWindowProperty WARNING		= new DialogWindowProperty("Sprites/Dialog/FrameOrange", Image.Type.Tiled,  "Sprites/Dialog/FrameRed",    Image.Type.Tiled);
	private static DialogWindowProperty BIG_DATA	= new DialogWindowProperty("Sprites/Dialog/FrameInfo",   Image.Type.Tiled,  "Sprites/Dialog/FrameOrange", Image.Type.Tiled);
	private static DialogWindowProperty ERROR		= new DialogWindowProperty("Sprites/Dialog/FrameOrange", Image.Type.Tiled,  "Sprites/Dialog/FrameRed",    Image.Type.Tiled);
	
	public static DialogWindowProperty Property(this DialogSetting.WindowType type)
	{
		switch(type)
		{
		case DialogSetting.WindowType.CONFIRM:		return CONFIRM;
		case DialogSetting.WindowType.NOTICE:		return NOTICE;
		case DialogSetting.WindowType.WARNING:		return WARNING;
		case DialogSetting.WindowType.BIG_DATA:		return BIG_DATA;
		case DialogSetting.WindowType.ERROR:		return ERROR;
		}
		
		// Types without a case get null.
		return null;
	}
}
