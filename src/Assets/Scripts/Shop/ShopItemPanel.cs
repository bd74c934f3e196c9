/*
 * One shop item tile, which shows price, name, sold-out state and image, plus rarity frames for
 * reflector items, and runs the purchase flow when tapped. SetShopItemBase stores the item and
 * renders the text at once, while LoadSprite sets the image later as a coroutine. A tap opens a
 * confirmation view chosen by currency and reward type, and each of those views calls BuyAction.
 * BuyAction either starts a store purchase for real money or deducts in-game currency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using BombsParty.SaveData;

public class ShopItemPanel : MonoBehaviour
{
	[SerializeField]
	private Text _priceText;

	[SerializeField]
	private Image _priceIcon;

	[SerializeField]
	private Text _itemNameText;

	[SerializeField]
	private Image _itemImage;

	[SerializeField]
	private Text _soldOutText;

	[SerializeField]
	private Image _rarityImageTop;

	[SerializeField]
	private Image _rarityImageBottom;

	private ShopItemBase _mItem;


	//----------------------------------------------------------------------

	public void SetShopItemBase(ShopItemBase item)
	{
		_mItem = item;

		Rerender();
	}

	public void Rerender()
	{
		//価格関連
		if (_mItem.isSoldOut)
		{
			// Sold-out items show dashes instead of a price but keep the currency icon.
			_priceText.text = "----";
			_priceIcon.sprite = SpriteLoadFunc.GetCurrencyIcon(_mItem.currency);
		}
		else if (_mItem.currency == Currency.MONEY)
		{
			_priceText.text = "¥ " + FormatFunc.MakeNumberText(_mItem.price);
			_priceIcon.gameObject.SetActive(false);
		}
		else
		{
			_priceText.text = FormatFunc.MakeNumberText(_mItem.price);
			_priceIcon.sprite = SpriteLoadFunc.GetCurrencyIcon(_mItem.currency);
		}

		//名前
		_itemNameText.text = _mItem.shortName;

		_soldOutText.gameObject.SetActive(_mItem.isSoldOut);

		if (_mItem.isSoldOut)
		{
			// Disabling the Button stops further taps on a sold-out tile; OnTapped also returns
			// early for sold-out items.
			GetComponent<Button>().enabled = false;
		}

		//レリクイベント
		if (_mItem.isReflector)
		{
			_rarityImageTop.gameObject.SetActive(true);
			_rarityImageBottom.gameObject.SetActive(true);
			_itemNameText.gameObject.SetActive(false);

			// Rarity comes from the first reward, so a reflector item needs at least one reward.
			// The name text is hidden in favour of the rarity frames.
			var rarity = RewardFunc.GetRewardRarity(_mItem.rewardList[0]);
			_rarityImageTop.sprite = SpriteLoadFunc.GetShopRarityFrameTop(rarity);
			_rarityImageBottom.sprite = SpriteLoadFunc.GetShopRarityFrameBottom(rarity);
		}
		else
		{
			_rarityImageTop.gameObject.SetActive(false);
			_rarityImageBottom.gameObject.SetActive(false);
		}
	}

	public IEnumerator LoadSprite()
	{
		yield return SpriteLoadFunc.LoadAsync("");

		//画像関連
		Sprite itemSprite = _mItem.itemSprite;
		if (itemSprite != null)
		{
			float imgWidth = itemSprite.rect.width;
			float imgHeight = itemSprite.rect.height;

			_itemImage.sprite = itemSprite;
			_itemImage.rectTransform.sizeDelta = new Vector2(imgWidth, imgHeight);
			_itemImage.color = Color.white;
			// Final scale is shopSpriteScale times spriteScale when spriteScale is positive, so
			// 0.5 and 2 give 1. A zero or negative spriteScale is ignored.
			_itemImage.rectTransform.localScale = Vector3.one * _mItem.shopSpriteScale;

			if (_mItem.spriteScale > 0)
			{
				_itemImage.rectTransform.localScale *= _mItem.spriteScale;
			}

			if (_mItem.isSoldOut)
			{
				_itemImage.color = Color.gray;
			}
		}
		else
		{
			// With no sprite, the image is made fully transparent rather than deactivated.
			_itemImage.color = Color.clear;
		}
	}

	private DialogSetting.ButtonForExchange CreatePurchaseButtonSetting()
	{
		DialogSetting.ButtonForExchange buttonForExchange = new DialogSetting.ButtonForExchange();
		buttonForExchange.text = "購入する";
		buttonForExchange.imagePath = null;
		buttonForExchange.currency = _mItem.currency;
		buttonForExchange.price = _mItem.price;
		buttonForExchange.callback = this.BuyAction;
		buttonForExchange.clickSe = null;

		return buttonForExchange;
	}

	/// <summary>
	/// Real-money items get a yes/no dialog. Reflector rewards open the reflector view with a
	/// purchase button; if the player does not own the reflector, a level-1 entry with zero held is
	/// shown. Container rewards open the container window. Anything else gets a dialog listing
	/// every reward, with purchase and cancel buttons.
	/// </summary>
	public void OnTapped()
	{
		if (_mItem.isSoldOut)
		{
			return;
		}

		if (_mItem is DailyShopItem && ! MgrDailyData.IsEnableShopItem((DailyShopItem) _mItem))
		{
			DialogFunc.AddWarningDialog("現在は購入することができません");
			return;
		}

		SeDefine.BUTTON_SELECT.Play();

		if (_mItem.currency == Currency.MONEY)
		{
			//購入ダイアログ
			var title = "購入確認";
			var text = string.Format("『{0}』\nを購入します。", _mItem.fullName);

			DialogFunc.AddDialogYesNo(title, text, this.BuyAction);

			return;
		}

		var bonusReflector = _mItem.GetRewardReflector();

		if (bonusReflector != null)
		{
			PReflector pReflector = MgrReflector.Get(bonusReflector);

			if (pReflector == null)
			{
				pReflector = new PReflector();
				pReflector.reflectorId = bonusReflector.reflectorId;
				pReflector.level = 1;
				pReflector.havingNum = 0;
				pReflector.deckPosIndex = 0;
			}

			ReflectorParams.Show(new ReflectorParams.Setting()
			{
				data = pReflector,
				exchange = CreatePurchaseButtonSetting()
			});
			return;
		}

		var treasureBox = _mItem.GetRewardTreasureBox();

		if (treasureBox != null)
		{
			ContainerWindow.Show(new ContainerWindow.WindowSetting()
			{
				mBox = treasureBox,
				stoneButton = CreatePurchaseButtonSetting(),
			});
		}
		else
		{
			var setting = new DialogSetting();
			setting.title = "購入確認";
			setting.text = string.Format("『{0}』\nを購入します。", _mItem.fullName);
			setting.rewards = new List<RewardResult>();

			foreach (var rewardData in _mItem.rewardList)
			{
				var result = new RewardResult();
				result.data = rewardData;

				setting.rewards.Add(result);
			}

			setting.buttonForExchange = CreatePurchaseButtonSetting();

			setting.buttons = new List<DialogSetting.Button>();
			var cancelButton = new DialogSetting.Button();
			cancelButton.color = DialogSetting.ButtonColor.RED;
			cancelButton.text = "キャンセル";
			setting.buttons.Add(cancelButton);

			DialogFunc.AddDialog(setting);
		}
	}

	/// <summary>
	/// Repeats the sold-out and daily-availability checks because it runs later, from a dialog
	/// callback, when that state may have changed.
	/// </summary>
	private void BuyAction()
	{
		if (_mItem.isSoldOut)
		{
			return;
		}

		if (_mItem is DailyShopItem && ! MgrDailyData.IsEnableShopItem((DailyShopItem) _mItem))
		{
			DialogFunc.AddWarningDialog("現在は購入することができません");
			return;
		}

		if (_mItem.currency == Currency.MONEY)
		{
			// A store purchase needs an MShopItem with a product definition; otherwise nothing
			// happens.
			if (! (_mItem is MShopItem))
			{
				return;
			}

			if (((MShopItem) _mItem).productDefine == null)
			{
				return;
			}

			StartCoroutine(PurchaseCoroutine((MShopItem) _mItem));
		}
		else
		{
			//ルビー払い
			var changeInfo = new ItemChangeHistory.ChangeInfo(ItemChangeHistory.Reason.EXCHANGE_ITEM, new int[] { _mItem.itemId });

			var currencyItem = ShopFunc.GetCurrencyItem(_mItem.currency);

			// Subtracts the price from the currency item. On success the purchase is completed and
			// the tile re-rendered, for example to show sold out; otherwise a warning names the
			// missing currency.
			if (MgrPersonalItem.AddItem(currencyItem, -_mItem.price, changeInfo))
			{
				ShopFunc.BoughtComplete(_mItem);

				Rerender();
			}
			else
			{
				DialogFunc.AddWarningDialog(string.Format("{0}が不足しています",
					currencyItem.name));
			}
		}
	}

	/// <summary>
	/// Shows the waiting window, initializes the purchase manager if needed, and requests the
	/// product. If initialization fails, it reports through PurchaseFailedEffect. If the request is
	/// rejected, it warns and hides the window. On success the window stays shown and this
	/// coroutine does nothing more.
	/// </summary>
	private static IEnumerator PurchaseCoroutine(MShopItem mItem)
	{
		WaitingWindow.Show();

		if (! BombsParty.Purchase.PurchaseManager.IsInitialized())
		{
			yield return BombsParty.Purchase.PurchaseManager.StartInitialize();
		}

		if (! BombsParty.Purchase.PurchaseManager.IsInitialized())
		{
			ShopFunc.PurchaseFailedEffect("PurchaseManager Not Initialized.");
			yield break;
		}

		bool result = BombsParty.Purchase.PurchaseManager.BuyProduct(mItem.productDefine);

		if (! result)
		{
			DialogFunc.AddWarningDialog("アイテムIDが正しくありません");
			WaitingWindow.Hide();
		}

		//else we wait for listener
	}
}
