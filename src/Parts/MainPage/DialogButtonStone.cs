/*
 * Shows an exchange button with text, an optional picture, a currency icon and a price. Its sound,
 * callback and dialog close action each run on the first click only, because each one is cleared
 * after use.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogButtonStone : MonoBehaviour
{
	[SerializeField]
	Image _image = null;

	[SerializeField]
	Text _text = null;

	[SerializeField]
	Image _currencyIcon = null;

	[SerializeField]
	Text _priceText = null;

	System.Action _buttonCallback;
	System.Action _dialogCallback;

	SeDefine _clickSe;

	public void SetSetting(DialogSetting.ButtonForExchange setting, System.Action dialogCallback = null)
	{
		_buttonCallback = setting.callback;
		_dialogCallback = dialogCallback;

		_clickSe = setting.clickSe;

		_text.text = setting.text;

		// With no picture, the image is hidden and the text, price and icon move left by half its
		// scaled width. For example, a 60-wide image at scale 1 shifts them 30.
		if (setting.imagePath == null)
		{
			_image.gameObject.SetActive(false);

			float sizeX = _image.rectTransform.sizeDelta.x * _image.transform.localScale.x;
			_text.rectTransform.anchoredPosition3D -= Vector3.right * sizeX / 2;
			_priceText.rectTransform.anchoredPosition3D -= Vector3.right * sizeX / 2;
			_currencyIcon.rectTransform.anchoredPosition3D -= Vector3.right * sizeX / 2;
		}
		else
		{
			_image.sprite = SpriteLoadFunc.GetPooledSprite(setting.imagePath);
		}

		_currencyIcon.sprite = SpriteLoadFunc.GetCurrencyIcon(setting.currency);
		_priceText.text = "" + setting.price;

		// 所持コインの芯が足りなかったら赤くする
		int num = MgrPersonalItem.GetItemNum(ShopFunc.GetCurrencyItem(setting.currency));
		// When the held amount of the currency's item is below the price, the button shows its
		// pressed sprite, but the Button component is not disabled here.
		if (num < setting.price)
		{
			Button button = GetComponent<Button>();
			button.image.sprite = button.spriteState.pressedSprite;
		}
	}

	public void OnButtonClick()
	{
		if (_clickSe != null)
		{
			_clickSe.Play();
			_clickSe = null;
		}

		if (_buttonCallback != null)
		{
			_buttonCallback();
			_buttonCallback = null;
		}

		if (_dialogCallback != null)
		{
			_dialogCallback();
			_dialogCallback = null;
		}
	}
}
