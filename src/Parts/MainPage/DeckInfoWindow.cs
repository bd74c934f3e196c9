/*
 * Shows a window listing the current deck's reflectors in a grid. Open starts the open animation,
 * and then UpdateDeckListView hides the template and every pooled entry. It then fills one pooled
 * entry per deck reflector, each placed relative to the template's position and scale.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using BombsParty.SaveData;

public class DeckInfoWindow : DialogWindowBase
{
	[SerializeField]
	int _widthSpan = 0;

	[SerializeField]
	int _heightSpan = 0;

	[SerializeField]
	DeckReflectorRegular _base = null;

	private List<DeckReflectorRegular> _list = new List<DeckReflectorRegular>();

	[SerializeField]
	int _colsPerLine = 4;

	public static void Show()
	{
		MainCanvas mainCanvas = MainCanvas.GetMainCanvas();
		System.Action invalidLayer = mainCanvas.AddInvalidLayer();

		// generate
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/DeckInfoWindow");
		GameObject obj = GameObject.Instantiate(prefab);
		obj.transform.SetParent(mainCanvas.transform);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.transform.SetAsLastSibling();

		DeckInfoWindow window = obj.GetComponent<DeckInfoWindow>();
		window.Open(invalidLayer);
	}

	public void Open(System.Action callback)
	{
		OpenWindow(callback, 0);

		UpdateDeckListView();
	}

	void UpdateDeckListView()
	{
		// relayout reflector pool
		{
			_base.gameObject.SetActive(false);
			foreach (DeckReflectorRegular slot in _list)
			{
				slot.gameObject.SetActive(false);
			}

			Vector3 basePos = (_base.transform as RectTransform).anchoredPosition3D;
			Vector3 scale = _base.transform.localScale;

			int i = 0;
			foreach (PReflector p in MgrReflector.GetDeckList())
			{
				DeckReflectorRegular obj = PageCommonFunc.GetPooledObject<DeckReflectorRegular>(_list, _base);
				obj.SetReflector(p.mData, false);

				Vector3 pos = basePos;
				// The grid cell comes from the index: column i % _colsPerLine steps right by
				// _widthSpan, and row i / _colsPerLine steps down by _heightSpan. With 4 columns,
				// i = 5 is column 1, row 1. _colsPerLine must not be zero.
				pos.x += _widthSpan * (i % _colsPerLine);
				pos.y -= _heightSpan * (i / _colsPerLine);

				RectTransform rect = obj.transform as RectTransform;
				rect.anchoredPosition3D = pos;
				rect.localScale = scale;

				++i;
			}
		}
	}
}
