/*
 * Draws an experience gauge whose fill is a RectMask2D width scaled by value over max, with a
 * "cur/max" label. SetValue sets a value instantly, then SetValueTo starts a half-second climb
 * that Update advances; at max, the level-up icon and bars show and a looping glow starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpBar : MonoBehaviour {

	[SerializeField]
	Image _lvUpIcon;

	[SerializeField]
	RectMask2D _mask;		// 経験値を表現するゲージ部分
	[SerializeField]
	Text _expValue;			// 数値表示部分

	[SerializeField]
	Image _maxBar;			// レベルアップが可能になった時に表示
	[SerializeField]
	Image _maxBarAnime;		// 光るアニメーション

	Vector2 _maskSize;		// マスクの最大サイズ

	int _valueCur;			// 現在表示している値
	int _valueFrom;
	int _valueTo;
	float _progress;		// アニメーション中のタイミング

	int _maxValue;			// 満タンの値

	public void Awake()
	{
		// 最大サイズを保持しておく
		_maskSize = _mask.rectTransform.sizeDelta;
	}

	// 次の目的地を設定する
	public void SetValueTo(int value)
	{
		_valueTo = value;
		_valueFrom = _valueCur;
		_progress = 0;
	}
	// 初期化用
	public void SetValue(int curValue, int maxValue)
	{
		_valueCur = curValue;
		_valueTo = curValue;
		_valueFrom = curValue;
		_progress = 1;	// 初期値を設定した場合はアニメーションしない
		_maxValue = maxValue;
		
		UpdateView();
	}

	void Update()
	{
		// Only rising targets animate; a target at or below the current value leaves the view
		// unchanged.
		if(_valueCur < _valueTo)
		{
			_progress += Time.deltaTime / 0.5f;
			_progress = Mathf.Min(_progress, 1);
			// Example: from 20 to 80 at progress 0.5 gives 60*0.5+20 = 50; the int cast truncates.
			_valueCur = (int)((_valueTo - _valueFrom) * _progress) + _valueFrom;

			UpdateView();
		}
	}

	void UpdateView()
	{
		// A max of zero or less, or int.MaxValue, shows "Lv Max" and skips the gauge and icons,
		// which also keeps the division below off zero.
		if((_maxValue <= 0) || (_maxValue == int.MaxValue))
		{
			_expValue.text = "Lv Max";
			return;
		}
		_expValue.text = _valueCur + "/" + _maxValue;

		float value = (_valueTo - _valueFrom) * _progress + _valueFrom;

		Vector2 size = _maskSize;
		size.x *= Mathf.Min(1, value / _maxValue);
		_mask.rectTransform.sizeDelta = size;
		_mask.gameObject.SetActive(false);
		_mask.gameObject.SetActive(true);

		bool isMax = (_valueCur >= _maxValue);
		if(_lvUpIcon != null)
		{
			_lvUpIcon.gameObject.SetActive(isMax);
		}
		if(_maxBar != null)
		{
			_maxBar.gameObject.SetActive(isMax);
		}
		if(_maxBarAnime != null)
		{
			_maxBarAnime.gameObject.SetActive(isMax);
			if((isMax == true) && (AnimeController.IsRunning(_maxBarAnime.gameObject) == false))
			{
				float width = _maxBarAnime.rectTransform.sizeDelta.x;
				float maxSize = _maskSize.x;
				Vector3 pos = _maxBarAnime.rectTransform.anchoredPosition3D;
				// The glow moves right by its own width plus the full bar width; each loop waits
				// 1s, snaps back to the start, then slides for 1s.
				Vector3 tar = pos + new Vector3(width + maxSize, 0.0f, 0.0f);
				AnimeLoop.Animate(_maxBarAnime.gameObject,
				                  -1,
				                  new AnimeBase[]{
					DelayTime.Create(1f),
					MoveTo.Create(0f, pos),
					MoveTo.Create(1f, tar)
				});
			}
		}
	}
}
