/*
 * Shows an integer on a TextMesh; the text changes only through the value setter.
 */
using UnityEngine;

/// <summary>
/// フィールド上のオブジェクトに数値を表示する
/// </summary>
public class NumberObject : MonoBehaviour
{
	[SerializeField]
	private TextMesh _text;

	private int _value;

	public int value
	{
		get { return _value; }
		set
		{
			_value = value;
			_text.text = value.ToString();
		}
	}
}
