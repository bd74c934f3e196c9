/*
 * Shop page that shows the player's currency totals and stacks one ShopItemFrame per shelf down a
 * scroll area, followed by info links. It then resizes the scroll content to fit. Each activation
 * refreshes the currency texts. The shelf list is rebuilt only while _dirty is set and no rebuild
 * is running, and the _updating flag blocks overlapping rebuild coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopItemListPage : MonoBehaviour, MainPageInterface
{
	/// <summary>
	/// Set in Awake so SetUpdateFlag can refresh the live page's currency display from elsewhere;
	/// before that, the call does nothing.
	/// </summary>
	private static ShopItemListPage s_instance;

	[SerializeField]
	private int _heightSpan;

	[SerializeField]
	private ShopItemFrame _frameLimited;

	[SerializeField]
	private ShopItemFrame _frameBase;

	[SerializeField]
	private RectTransform _infoLinks;

	[SerializeField]
	private Text _coinNum;

	[SerializeField]
	private Text _stoneNum;

	[SerializeField]
	private Text _payStoneNum;

	private List<ShopItemFrame> _frameList;
	private bool _updating;

	private bool _dirty = true;

	public ShopItemListPage()
	{
		_frameList = new List<ShopItemFrame>();
	}

	public static void SetUpdateFlag()
	{
		if (s_instance != null)
		{
			s_instance.UpdateVcView();
		}
	}

	// Use this for initialization
	private void Awake ()
	{
		s_instance = this;
	}


	//----------------------------------------------------------------------

	public IEnumerator SwitchToActive()
	{
		UpdateVcView();

		if (_dirty && ! _updating)
		{
			_updating = true;
			yield return UpdateShopListView();
		}
	}

	private void UpdateVcView()
	{
		_coinNum.text = string.Format("{0:#,##0}", MgrPersonalItem.coinNum);
		_stoneNum.text = string.Format("{0:#,##0}", MgrPersonalItem.stoneNum);
		// Paid stones come from a user value that defaults to 0 when unset. All three counts use
		// thousands separators, so 12345 shows as 12,345.
		_payStoneNum.text = string.Format("{0:#,##0}", MgrUserValue.Get(UserValueKey.PURCHASED_COIN_NUM, 0L));
	}


	private IEnumerator UpdateShopListView()
	{
		_frameLimited.gameObject.SetActive(false);
		_frameBase.gameObject.SetActive(false);

		foreach (var frame in _frameList)
		{
			frame.gameObject.SetActive(false);
		}

		var list = ShopFunc.GetShelfList();
		Vector3 posBase = (_frameLimited.transform as RectTransform).anchoredPosition3D;
		Vector3 scale = _frameBase.transform.localScale;

		var cnt = 0;
		foreach (var shelf in list)
		{
			ShopItemFrame frame;
			// Limited shelves all reuse the single _frameLimited frame; other shelves take frames
			// from the pool.
			if (shelf.isLimited)
			{
				frame = _frameLimited;
				frame.gameObject.SetActive(true);
			}
			else
			{
				frame = PageCommonFunc.GetPooledObject<ShopItemFrame>(_frameList, _frameBase);
			}

			yield return frame.SetShopShelfItems(shelf);

			Vector3 pos = posBase;

			RectTransform trans = frame.transform as RectTransform;
			trans.anchoredPosition3D = pos;
			trans.localScale = scale;
			
			cnt++;

			// The next frame goes below this one by its height plus the gap. sizeDelta is read
			// after SetShopShelfItems has resized the frame.
			posBase.y -= _heightSpan + trans.sizeDelta.y;
		}

		_infoLinks.anchoredPosition3D = posBase;

		posBase.y -= _heightSpan + _infoLinks.sizeDelta.y;

		var scrollRect = _frameBase.transform.parent as RectTransform;
		// With start y 0, gap 20 and frames 300 and 200 tall, the info links sit at -540. With
		// 100-tall links posBase ends at -660, and the content height is 860, including the 200
		// margin.
		var height = Mathf.Abs(posBase.y) + 200;
		Vector3 size = scrollRect.sizeDelta;
		size.y = height;
		scrollRect.sizeDelta = size;

		_updating = false;
	}

	public void OnClickLinkToTokushoho()
	{
		Application.OpenURL("http://www.studio.example/product/bombsparty/tokushoho.html");
	}

	public void OnClickLinkToShikin()
	{
		Application.OpenURL("http://www.studio.example/product/bombsparty/shikin.html");
	}

	//--------------------------------------
	// インターフェースのメソッド

	GameObject MainPageInterface.gameObject { get { return gameObject; } }
}
