/*
 * Shows the combo count, damage rate, blast range and result score as UI text during battle. Each
 * update method sets its text, shows its panel only for values above zero and restarts a 0.1 s
 * timer. While a timer runs, Update shrinks that text from 1.1 times its base scale back down to
 * the base. Start records the base scales and then calls Reset, which passes zeros and so hides
 * every panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コンボ情報
/// </summary>
public class ComboInfo : MonoBehaviour
{
	/// <summary>
	/// 演出時間
	/// </summary>
	const float EFFECT_TIME = 0.1f;

	/// <summary>
	/// 演出スケール
	/// </summary>
	const float EFFECT_SCALE = 0.1f;

	[SerializeField]
	private RectTransform _comboNumTransform;
	[SerializeField]
	private Text _comboNumText;

	[SerializeField]
	private RectTransform _damageTransform;
	[SerializeField]
	private Text _damageText;

	[SerializeField]
	private RectTransform _rangeTransform;
	[SerializeField]
	private Text _rangeText;

	[SerializeField]
	private RectTransform _resultTransform;
	[SerializeField]
	private Text _resultText;

	private float _effTimeCombo;
	private float _effTimeRange;
	private float _effTimeDamage;

	private Vector3 _baseScaleCombo;	// コンボ表示の初期サイズ
	private Vector3 _baseScaleRange;	// 消去範囲表示の初期サイズ
	private Vector3 _baseScaleDamage;	// ダメージ表示の初期サイズ

	public Text comboText		{ get { return _comboNumText; } }
	public Text damageText		{ get { return _damageText; } }
	public Text rangeText		{ get { return _rangeText; } }

	//------------------------------------------
	// コールバック
	//------------------------------------------
	void Start()
	{
		// The base scales are read only here; while a bounce runs, Update overwrites the text
		// scale with a multiple of them.
		_baseScaleCombo = _comboNumText.transform.localScale;
		_baseScaleDamage = _damageText.transform.localScale;
		_baseScaleRange = _rangeText.transform.localScale;

		_resultTransform.gameObject.SetActive(false);
		Reset();
	}
	
	void Update () {
		// コンボ演出...バウンド Scale 1.1 -> 1
		if (_effTimeCombo > 0)
		{
			_effTimeCombo -= Time.deltaTime;
			// q is the fraction of the bounce left, clamped at 0 so the last frame lands exactly
			// on the base scale; with 0.05 s left, q is 0.5 and the scale is 1.05 times the base.
			float q = Mathf.Max(0, _effTimeCombo / EFFECT_TIME);
			
			float eff = (1 + EFFECT_SCALE * q );
			_comboNumText.transform.localScale = _baseScaleCombo * eff;
		}
		
		// ダメージ演出...バウンド Scale 1.1 -> 1
		if (_effTimeDamage > 0)
		{
			_effTimeDamage -= Time.deltaTime;
			float q = Mathf.Max(0, _effTimeDamage / EFFECT_TIME);
			
			float eff =(1 + EFFECT_SCALE * q );
			_damageText.transform.localScale = _baseScaleDamage * eff;
		}
		
		// 消去範囲演出...バウンド Scale 1.1 -> 1
		if (_effTimeRange > 0)
		{
			_effTimeRange -= Time.deltaTime;
			float q = Mathf.Max(0, _effTimeRange / EFFECT_TIME);

			float eff = (1 + EFFECT_SCALE * q );
			_rangeText.transform.localScale = _baseScaleRange * eff;
		}
	}
	
	//------------------------------------------
	// メソッド
	//------------------------------------------
	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		UpdateComboCount(0);
		UpdateDamageRate(0);
		UpdateRange(0);
		// ShowResult(0) hides the result panel; the duration it returns is ignored here.
		ShowResult(0);
	}

	/// <summary>
	/// コンボ数更新
	/// </summary>
	/// <param name="value">コンボ数</param>
	public void UpdateComboCount(int value)
	{
		_comboNumText.text = string.Format("{0}", value);
		_comboNumTransform.gameObject.SetActive(value > 0);
		_effTimeCombo = EFFECT_TIME;
	}

	/// <summary>
	/// ダメージ率更新
	/// </summary>
	/// <param name="value">ダメージ率</param>
	public void UpdateDamageRate(int value)
	{
		_damageText.text = string.Format("+{0}%", value);
		_damageTransform.gameObject.SetActive(value > 0);
		_effTimeDamage = EFFECT_TIME;
	}
	
	/// <summary>
	/// 消去範囲設定・更新
	/// </summary>
	/// <param name="value">爆弾範囲(ブロック単位)</param>
	public void UpdateRange(int value)
	{
		// The range counts blocks out from the centre in each direction, so a range of 2 gives a
		// 5x5 area.
		int size = (value * 2) + 1;
		_rangeText.text = string.Format("{0}x{0}", size);
		_rangeTransform.gameObject.SetActive(value > 0);
		_effTimeRange = EFFECT_TIME;
	}
	

	/// <summary>
	/// リザルトスコアを表示
	/// </summary>
	/// <param name="value">スコア</param>
	/// <returns>表示にかかる秒数</returns>
	public float ShowResult(int value)
	{
		_resultText.text = string.Format("{0}", value);
		_resultTransform.gameObject.SetActive(value > 0);
		// Always returns 1.3 seconds, whatever the score and even when the panel is hidden.
		return 1.3f; // デザイナーチェック済み
	}
}
