/*
 * Shows a currency's icon and the player's held amount of it each time SetSetting is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogCurrencyInfo : MonoBehaviour
{
	[SerializeField]
	Image _currencyIcon = null;
	[SerializeField]
	Text _value = null;

	public void SetSetting(GameCurrency currency)
	{
		_currencyIcon.sprite = SpriteLoadFunc.GetCurrencyIcon(currency);
		_value.text = FormatFunc.MakeNumberText(ShopFunc.GetCurrencyHavingNum(currency));
	}
}
