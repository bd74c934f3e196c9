/*
 * Animates a loading indicator each frame: the icon spins clockwise one full turn per second, and
 * every half second the label cycles through "Loading" followed by one to five dots.
 */
using BombsParty.SaveData;
using UnityEngine;
using UnityEngine.UI;

public class LoadingParts : MonoBehaviour
{
	[SerializeField]
	Image _icon;

	[SerializeField]
	Text _text;

	float _totalTime;

	float _textUpdateTime;
	int _textDotNum;
	string _textBase = "Loading";

	void Update()
	{
		_totalTime += Time.deltaTime;
		float angle = -_totalTime * 360f;
		_icon.rectTransform.localRotation = Quaternion.Euler(0f, 0f, angle);

		_textUpdateTime -= Time.deltaTime;
		if(_textUpdateTime < 0f)
		{
			_textUpdateTime = 0.5f;
			// Counts 0 to 4, and one dot is always added, giving one to five dots.
			_textDotNum = (_textDotNum + 1) % 5;
			string dottedText = _textBase + ".";
			for(int i=0 ; i<_textDotNum ; i++)
			{
				dottedText += ".";
			}
			_text.text = dottedText;
		}
	}
}
