/*
 * Keeps an integer and copies it into a UI Text whenever it is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI に数値を表示する
/// </summary>
public class NumberObjectImage : MonoBehaviour
{
	[SerializeField]
	private Text _text;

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
