/*
 * Keeps only the children of a RectTransform that are near a scroll position active, so a long
 * scrolling layout does not render everything at once. create flattens the hierarchy, deactivates
 * every child and builds three arrays sorted by top edge, bottom edge and centre, each starting
 * with a null entry. SetPosition is then called repeatedly with a position and a margin. It moves
 * a pair of indices through each array, calling IncRef on elements whose edge or centre enters the
 * window and DecRef on those that leave. An element stays active while it holds at least one
 * reference, and the display callback runs each time it is activated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScrollObjectHandler
{
	//==============================================================
	// variables

	//前Update時点でのスクロール最上部/最下部位置
	private float _lastPosFrom = 0;
	private float _lastPosTo = 0;

	//今現在present状態なobjのindex（i_from,i_to]
	private int _topIndexFrom = 0;
	/// <summary>
	/// Each pair brackets the elements of its array that lie inside the window. The From index is
	/// the first element past the lower bound, and the To index is the last element at or below the
	/// upper bound. Index 0 is the null entry, so 0/0 means nothing is included.
	/// </summary>
	private int _topIndexTo = 0;
	private int _bottomIndexFrom = 0;
	private int _bottomIndexTo = 0;
	private int _middleIndexFrom = 0;
	private int _middleIndexTo = 0;

	//列ごとの配列
	private RectTransform[] _topDataArray;
	private RectTransform[] _bottomDataArray;
	private RectTransform[] _middleDataArray;
	/// <summary>
	/// Holds only the references beyond the first. Activating an object counts as its first
	/// reference, so an active object with no entry here has exactly one.
	/// </summary>
	private Dictionary<RectTransform, int> _refCounter;
	/// <summary>
	/// Called just before an inactive element is activated; may be null.
	/// </summary>
	private Action<RectTransform> _displayAction;
	
	//==============================================================
	// functions

	//指定したトランスフォーム以下にあるトランスフォーム要素を
	//ぜんぶ同じ階層にする
	public static ScrollObjectHandler create(RectTransform parentTransform, 
		int maxDepth, float sizeForMiddle, Action<RectTransform> displayAction = null)
	{
		ScrollObjectHandler handler = new ScrollObjectHandler();
		handler.Init(parentTransform, maxDepth, sizeForMiddle, displayAction);
		return handler;
	}

	//指定したトランスフォーム以下にあるトランスフォーム要素を
	//ぜんぶ同じ階層にする
	private void Init(RectTransform parentTransform, 
		int maxDepth, float sizeForMiddle, Action<RectTransform> displayAction)
	{
		//親子関係を入れ替える
		if(maxDepth > 1)
		{
			foreach (RectTransform tran in parentTransform)
			{
				// Lifts descendants below each direct child up to parentTransform. With maxDepth 2
				// the grandchildren are moved up, and anything deeper stays under its lifted
				// parent.
				ReplaceObjectParents(parentTransform, tran, maxDepth - 1);
			}
		}
		
		//配列を用意
		List<RectTransform> topList = new List<RectTransform>();
		List<RectTransform> middleList = new List<RectTransform>();
		// The null entries sort first because the position functions return float.MinValue for
		// null. This gives each array a sentinel at index 0 that stops the downward scans and is
		// ignored by IncRef and DecRef.
		topList.Add(null);
		middleList.Add(null);

		//listの奴をsorted Arrayにする
		foreach (RectTransform tran in parentTransform)
		{
			//アクティブを切る
			tran.gameObject.SetActive(false);

			//配列追加
			topList.Add(tran);

			//高さのあるもの
			if (ToTopPos(tran) - ToBottomPos(tran) > sizeForMiddle)
			{
				// Only elements taller than sizeForMiddle are tracked by centre, so a tall element
				// can stay referenced while its centre is in the window even when both its edges
				// are outside it.
				middleList.Add(tran);
			}
		}

		//要素が無ければ諦める
		if (topList.Count == 1)
		{
			// With no children the arrays stay null and SetPosition returns immediately on every
			// call.
			return;
		}

		//使用する素データを作る
		_topDataArray = topList.OrderBy(t => ToTopPos(t)).ToArray();
		// Built from the same list as the top array, so every element appears in both the top and
		// bottom arrays.
		_bottomDataArray = topList.OrderBy(t => ToBottomPos(t)).ToArray();
		_middleDataArray = middleList.OrderBy(t => ToMiddlePos(t)).ToArray();

		//参照カウンタを作る
		_refCounter = new Dictionary<RectTransform, int>();

		//表示関数を記録
		_displayAction = displayAction;
	}

	//指定したトランスフォーム以下にあるトランスフォーム要素を
	//ぜんぶ同じ階層に入るのを再帰的に実施する
	public static void ReplaceObjectParents(RectTransform parent, RectTransform tran, int maxDepth)
	{
		//コピーを作る
		List<RectTransform> tmp = new List<RectTransform>();
		// Children are copied first because reparenting them while enumerating tran would change
		// the collection being iterated.
		foreach (RectTransform child in tran)
		{
			tmp.Add(child);
		}

		//つけかえる
		foreach (RectTransform child in tmp)
		{
			if (maxDepth > 1)
			{
				// Descendants are lifted before their own parent, depth-first, until maxDepth
				// reaches 1.
				ReplaceObjectParents(parent, child, maxDepth - 1);
			}
			// SetParent without a second argument keeps the child's world placement, so its
			// anchoredPosition is recomputed relative to the new parent.
			child.SetParent(parent);
		}
	}

	//上端のposを求める
	private static float ToTopPos(RectTransform t)
	{
		if(t == null)
		{
			return float.MinValue;
		}

		//近似式で十分だろう
		// 回転は localEulerAngles.z (度) から
		float angle = t.localEulerAngles.z * Mathf.Deg2Rad;
		// Projects the rotated, scaled rect onto the vertical axis and takes the larger of the two
		// contributions as the height, treating anchoredPosition.y as the centre. For a 100x40
		// rect the top is y+20 unrotated and y+50 at 90 degrees.
		float aw2 = Mathf.Abs(Mathf.Sin(angle)) * t.sizeDelta.x * t.localScale.x;
		float ah2 = Mathf.Abs(Mathf.Cos(angle)) * t.sizeDelta.y * t.localScale.y;
		return t.anchoredPosition3D.y + 0.5f * Mathf.Max(aw2, ah2);
	}

	//下端のposを求める
	private static float ToBottomPos(RectTransform t)
	{
		if (t == null)
		{
			return float.MinValue;
		}

		float angle = t.localEulerAngles.z * Mathf.Deg2Rad;
		float aw2 = Mathf.Abs(Mathf.Sin(angle)) * t.sizeDelta.x * t.localScale.x;
		float ah2 = Mathf.Abs(Mathf.Cos(angle)) * t.sizeDelta.y * t.localScale.y;
		return t.anchoredPosition3D.y - 0.5f * Mathf.Max(aw2, ah2);
	}

	//中央のposを求める
	private static float ToMiddlePos(RectTransform t)
	{
		if(t == null)
		{
			return float.MinValue;
		}
		return t.anchoredPosition3D.y;
	}

	//次状態に更新
	//変化がまばらなことは無視する方針でいく
	public void SetPosition(float pos, float margin)
	{
		//準備ができていなければスキップ
		if(_topDataArray == null)
		{
			return;
		}
		
		// The window spans pos - margin to pos + margin; with pos 500 and margin 300 it covers 200
		// to 800.
		float from = pos - margin;
		float to = pos + margin;

		//to -> from -> toの順がベスト
		//逆の場合には最大でも１フレーム初期化コストが掛かってるので
		//そんなもんかという話
		if(_lastPosTo < to)
		{
			// When both bounds move the same way, increments run before decrements: the upper
			// bound first when rising, the lower bound first when falling. An element that stays
			// in view through another of its edges is therefore not deactivated and reactivated
			// within one call.
			CalcPositionTo(to);
			CalcPositionFrom(from);
		}
		else
		{
			CalcPositionFrom(from);
			CalcPositionTo(to);
		}

		//前Update時点の記録
		_lastPosTo = to;
		_lastPosFrom = from;
	}

	private void CalcPositionFrom(float posFrom)
	{
		//下方向へ移動
		if (_lastPosFrom < posFrom)
		{
			_topIndexFrom = CalcPositionFromAsc(_topIndexFrom, _topDataArray, ToTopPos, posFrom);
			_bottomIndexFrom = CalcPositionFromAsc(_bottomIndexFrom, _bottomDataArray, ToBottomPos, posFrom);
			_middleIndexFrom = CalcPositionFromAsc(_middleIndexFrom, _middleDataArray, ToMiddlePos, posFrom);
		}
		//上方向へ移動
		else
		{
			_topIndexFrom = CalcPositionFromDesc(_topIndexFrom, _topDataArray, ToTopPos, posFrom);
			_bottomIndexFrom = CalcPositionFromDesc(_bottomIndexFrom, _bottomDataArray, ToBottomPos, posFrom);
			_middleIndexFrom = CalcPositionFromDesc(_middleIndexFrom, _middleDataArray, ToMiddlePos, posFrom);
		}

		_lastPosFrom = posFrom;
	}

	private void CalcPositionTo(float posTo)
	{
		//下方向へ移動
		if (_lastPosTo < posTo)
		{
			// Moving a bound in one direction only adds or only removes elements, so each call
			// scans onward from the stored index instead of making a full pass.
			_topIndexTo = CalcPositionToAsc(_topIndexTo, _topDataArray, ToTopPos, posTo);
			_bottomIndexTo = CalcPositionToAsc(_bottomIndexTo, _bottomDataArray, ToBottomPos, posTo);
			_middleIndexTo = CalcPositionToAsc(_middleIndexTo, _middleDataArray, ToMiddlePos, posTo);
		}
		//上方向へ移動
		else
		{
			_topIndexTo = CalcPositionToDesc(_topIndexTo, _topDataArray, ToTopPos, posTo);
			_bottomIndexTo = CalcPositionToDesc(_bottomIndexTo, _bottomDataArray, ToBottomPos, posTo);
			_middleIndexTo = CalcPositionToDesc(_middleIndexTo, _middleDataArray, ToMiddlePos, posTo);
		}
	}

	//参照を増やす
	private void IncRef(RectTransform t)
	{
		if(t == null)
		{
			return;
		}

		//参照前にアクティブでなかった場合には
		//表示関数を呼び出してアクティブにする
		if (!t.gameObject.activeSelf)
		{
			// The display callback runs before SetActive, so it can prepare the element while it
			// is still hidden.
			if(_displayAction != null)
			{
				_displayAction(t);
			}
			t.gameObject.SetActive(true);
			// Activation counts as the first reference and creates no counter entry.
			return;
		}

		//さんしょカウンタが無ければ作る
		if (!_refCounter.ContainsKey(t))
		{
			_refCounter[t] = 0;
		}
		// Example: an element whose top and bottom are both in range is activated by the first
		// IncRef and gets a counter of 1 from the second.
		_refCounter[t]++;
	}

	//参照を減らす
	private void DecRef(RectTransform t)
	{
		if(t == null)
		{
			return;
		}

		//参照カウンタがあれば一つ減らす
		if (_refCounter.ContainsKey(t))
		{
			int count = _refCounter[t] - 1;

			//参照がなくなったらカウンタを消す
			if (count <= 0)
			{
				_refCounter.Remove(t);
			}
			//あと１つでもあるなら一つ少なくしてね
			else
			{
				_refCounter[t] = count;
			}
		}
		//参照カウンタが無い それはアクティブを消してOKということです
		else if(t.gameObject.activeSelf)
		{
			// No counter means this was the last reference, the one held by activation, so the
			// element is hidden. Continuing the example, two DecRef calls first remove the
			// counter, then deactivate.
			t.gameObject.SetActive(false);
		}
		//なんか変
		else
		{
			Debug.LogError("Invaid ref Count");
		}
	}

	//昇順な配列に対する増加分を処理する
	private int CalcPositionFromAsc(int indexFrom, RectTransform[] array, Func<RectTransform,float> posFunc, float posFrom)
	{
		//情報がないのは即終わりましょう
		if(array == null || array.Length == 0)
		{
			return indexFrom;
		}

		//ループ中に使う
		int indexFromPre = indexFrom;

		// Advances past every element whose position is at or below posFrom, stopping on the first
		// element above it or at array.Length.
		for (; indexFrom < array.Length; indexFrom++)
		{
			RectTransform t_from = array[indexFrom];
			if (posFrom < posFunc(t_from))
			{
				break;
			}
		}

		//すでに使われているやつデクリメントループ
		for (int i = indexFromPre; i < indexFrom; i++)
		{
			// Each element the lower bound passed has left the window at this edge and loses one
			// reference; the null sentinel, when passed, is ignored by DecRef.
			DecRef(array[i]);
		}

		//おわり
		return indexFrom;
	}
	
	//昇順な配列に対する増加分を処理する
	private int CalcPositionToAsc(int indexTo, RectTransform[] array, Func<RectTransform,float> posFunc, float posTo)
	{
		//情報がないのは即終わりましょう
		if(array == null || array.Length == 0)
		{
			return indexTo;
		}

		//ループ中に使う
		int indexToPre = indexTo;

		// Looks one ahead so indexTo ends on the last element whose position is at or below posTo.
		// With positions null, 10, 20, 30, indexTo 0 and posTo 25, it stops at 2 and the loop
		// below gives references to indices 1 and 2.
		for (; indexTo + 1 < array.Length; indexTo++)
		{
			RectTransform t_to = array[indexTo + 1];
			if (posTo < posFunc(t_to))
			{
				break;
			}
		}

		//使われる可能性が出たやつをインクリメントする
		for (int i = indexToPre + 1; i <= indexTo; i++)
		{
			IncRef(array[i]);
		}

		//おわり
		return indexTo;
	}

	//降順な配列に対する初期化と計算処理
	private int CalcPositionFromDesc(int indexFrom, RectTransform[] array, Func<RectTransform,float> posFunc, float posFrom)
	{
		//情報がないのは即終わりましょう
		if (array == null || array.Length == 0)
		{
			return indexFrom;
		}

		//ループ中に使う
		int indexFromPre = indexFrom;

		// Moves back while the element before indexFrom is at or above posFrom, so those elements
		// re-enter the window. The sentinel at index 0 sits below any real bound and stops the
		// scan.
		for (; 0 <= indexFrom -1; indexFrom--)
		{
			RectTransform t_from = array[indexFrom-1];
			if (posFrom > posFunc(t_from))
			{
				break;
			}
		}

		//使われる可能性が出たやつをインクリメントする
		for (int i = indexFromPre - 1; i >= indexFrom; i--)
		{
			// The newly included range runs from the new indexFrom up to the old one minus one.
			IncRef(array[i]);
		}

		//おわり
		return indexFrom;
	}

	//降順な配列に対する初期化と計算処理
	private int CalcPositionToDesc(int indexTo, RectTransform[] array, Func<RectTransform,float> posFunc, float posTo)
	{
		//情報がないのは即終わりましょう
		if (array == null || array.Length == 0)
		{
			return indexTo;
		}

		//ループ中に使う
		int indexToPre = indexTo;

		// Stops on the last element still below posTo; the sentinel at 0 keeps indexTo from going
		// negative for any posTo above float.MinValue.
		for (; 0 <= indexTo; indexTo--)
		{
			RectTransform t_from = array[indexTo];
			if (posTo > posFunc(t_from))
			{
				break;
			}
		}

		//もう使われない可能性が出たやつをデクリメントしてもいいです
		for (int i = indexToPre; i > indexTo; i--)
		{
			// Elements between the new and the old indexTo have moved above the upper bound, and
			// each loses one reference.
			DecRef(array[i]);
		}

		//おわり
		return indexTo;
	}
}
