/*
 * Asks the store which products from ProductDefine.ALL are on sale and keeps that list. Purchases
 * are started only for listed products, and the outcome is decided by the store's paid or unpaid
 * answer.
 */
using System.Collections;
using System.Collections.Generic;

namespace BombsParty.Purchase
{
	/// <summary>
	/// ストア課金の管理
	/// 購入結果はストアの返答で確定する (支払われていなければ何も付与しない)
	/// </summary>
	public class PurchaseManager
	{
		// ストアが販売中と答えた商品 (null = 未初期化)
		private static List<ProductDefine> _products;

		public static bool IsInitialized()
		{
			return _products != null;
		}

		//----- ストアの商品確認 -----//
		public static IEnumerator StartInitialize()
		{
			// Once the store has answered, later calls finish at once.
			if (IsInitialized())
			{
				yield break;
			}

			List<string> ids = new List<string>();
			foreach (ProductDefine product in ProductDefine.ALL)
			{
				ids.Add(product.productId);
			}

			bool answered = false;
			BillingStore.FetchProducts(ids.ToArray(), (availableIds) =>
			{
				List<ProductDefine> products = new List<ProductDefine>();
				foreach (ProductDefine product in ProductDefine.ALL)
				{
					// Filters ALL rather than copying the store's IDs, so the list keeps the order
					// of ALL and ignores IDs it does not define.
					if (System.Array.IndexOf(availableIds, product.productId) >= 0) products.Add(product);
				}
				_products = products;
				answered = true;
			});
			yield return new UnityEngine.WaitUntil(() => answered);
		}

		//----- 購入開始 (結果はストアの返答を待つ) -----//
		public static bool BuyProduct(ProductDefine product)
		{
			if (product == null || !IsInitialized() || !_products.Contains(product))
			{
				return false;
			}

			BillingStore.Purchase(product.productId, (paid) => OnPurchaseAnswer(product, paid));
			// True only means the request was sent; the result arrives later in OnPurchaseAnswer.
			return true;
		}

		private static void OnPurchaseAnswer(ProductDefine product, bool paid)
		{
			if (!paid)
			{
				ShopFunc.PurchaseFailedEffect("Purchase not paid : " + product.productId);
				return;
			}

			// Reached only after payment; a product ResolveStorePurchase does not handle is
			// reported as unknown.
			if (!ShopFunc.ResolveStorePurchase(product))
			{
				ShopFunc.PurchaseFailedEffect("Unknown product : " + product.productId);
			}
		}
	}
}
