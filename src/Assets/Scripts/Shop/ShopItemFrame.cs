/*
 * Lays out one shop shelf. It sets the title and, for limited shelves, the expiry text, then fills
 * a grid of pooled item panels. Each panel's sprite is loaded before the panel is positioned.
 * Finally the frame's height grows to fit the rows. Awake must run first, because it hides the
 * template panel and records the default size that the extra height is added to.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ShopItemFrame : MonoBehaviour
{
	[SerializeField]
	private int _baseY;

	[SerializeField]
	private int _heightSpan;

	[SerializeField]
	private int _widthSpan;

	[SerializeField]
	private int _colsPerLine;

	[SerializeField]
	private ShopItemPanel _panelBase;

	[SerializeField]
	private Text _titleText;

	[SerializeField]
	private Text _expireText;

	private List<ShopItemPanel> _panelList;

	private RectTransform _rectTransform;
	private Vector3 _defaultSize;


	// Use this for initialization
	void Awake ()
	{
		_panelBase.gameObject.SetActive(false);

		_panelList = new List<ShopItemPanel>();

		_rectTransform = transform as RectTransform;

		_defaultSize = _rectTransform.sizeDelta;
	}

	public IEnumerator SetShopShelfItems(ShopFunc.ShopShelfItems items)
	{
		_titleText.text = items.name;

		if (items.isLimited && _expireText != null)
		{
			_expireText.text = items.expireTime.ToString("MM/dd HH:mm:ss") + "まで";
		}

		foreach (var panel in _panelList)
		{
			panel.gameObject.SetActive(false);
		}

		_panelBase.transform.SetParent(transform);

		// Centers the grid horizontally: with _widthSpan 200 and 3 columns the first column sits
		// at x -200, so columns land at -200, 0 and 200.
		Vector3 posBase = new Vector3(-_widthSpan * (_colsPerLine - 1) * 0.5f, -_baseY, 0);
		Vector3 scale = _panelBase.transform.localScale;

		var cnt = 0;
		foreach (var item in items.itemList)
		{
			var panel = PageCommonFunc.GetPooledObject<ShopItemPanel>(_panelList, _panelBase);
			panel.SetShopItemBase(item);

			yield return panel.LoadSprite();

			Vector3 pos = posBase;
			pos.x += _widthSpan * (cnt % _colsPerLine);
			pos.y -= _heightSpan * (cnt / _colsPerLine);

			RectTransform trans = panel.transform as RectTransform;
			trans.anchoredPosition3D = pos;
			trans.localScale = scale;
			
			cnt++;
		}

		// Integer division truncates toward zero, so an empty list still gives 1 row and no extra
		// height. Seven items in 3 columns give 3 rows.
		var rows = (cnt - 1) / _colsPerLine + 1;

		var size = _defaultSize;
		size.y += _heightSpan * (rows - 1);
		_rectTransform.sizeDelta = size;
	}
}
