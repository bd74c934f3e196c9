/*
 * Collectible energy cell holding 0 to MAX_ENERGY energy, with its level shown by activating one
 * of the child objects Energy1..Energy5. _effectIndex tracks the level currently shown, so
 * UpdateEffect switches children only when the level changes. A ball passing through collects the
 * energy, which empties and deactivates the block.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// エネルギーブロック
/// </summary>
public class EnergyBlock : BlockBase
{
    public const int MAX_ENERGY = 5;

    /// <summary>
    /// エネルギー値
    /// </summary>
    private int _energy;

    /// <summary>
    /// 表示エフェクト
    /// </summary>
    private int _effectIndex;

    /// <summary>
    /// 表示エフェクト参照
    /// </summary>
    private GameObject[] _effects;

    /// <summary>
    /// エネルギー1の表示だけ消すフラグ (場所演出用)
    /// </summary>
    private bool _hideEnergy1 = false;

    /// <summary>
    /// 表示フラグ
    /// </summary>
    private bool _visible = true;

    public EnergyBlock(){}

    /// <summary>
    /// エネルギー1の表示だけ消すかどうか
    /// </summary>
    public void SetHideEnergy1 (bool hide)
    {
        _hideEnergy1 = hide;
        if (_effectIndex == 1) {
            // Applies the flag at once when level 1 is already showing.
            _effects[_effectIndex - 1].SetActive(!hide);
        }
    }

    void Awake ()
    {
        // 参照設定
        _effects = new GameObject[MAX_ENERGY];
        // Children are found by name, so the prefab needs Energy1 to Energy5; index i-1 holds
        // level i.
        for (int i = 1; i <= MAX_ENERGY; ++i) {
            GameObject energy = transform.FindChild("Energy" + i).gameObject;
            energy.SetActive(false);
            _effects[i-1] = energy;
        }
    }
    private void UpdateEffect ()
    {
        if (!_visible) return;
        // Skips when hidden or unchanged; level 0 shows nothing.
        if (_effectIndex == _energy) return;

        if (_effectIndex > 0) {
            _effects[_effectIndex - 1].SetActive(false);
        }

        _effectIndex = _energy;
        if (_effectIndex > 0) {
            // Level 1 stays hidden while SetHideEnergy1(true) is in effect.
            bool hide = (_effectIndex == 1) && _hideEnergy1;
            _effects[_effectIndex - 1].transform.localPosition = Vector3.zero;
            _effects[_effectIndex - 1].SetActive(!hide);
        }
    }
	public void AddEnergy(int addValue){
        SetEnergy(_energy + addValue);
	}

    public void SetEnergy (int value)
    {
        _energy = value;
        // Capped at MAX_ENERGY, so 3 + 4 gives 5; zero or below empties and deactivates the block.
        if (_energy > MAX_ENERGY) {
            _energy = MAX_ENERGY;
        }
        
        if (_energy > 0) {
            gameObject.SetActive(true);
            UpdateEffect();
        } else {
            SetDisable();
        }
    }

    public void SetVisible (bool value)
    {
        if (_visible == value) return;
        _visible = value;
        if (_visible) {
            UpdateEffect();
        } else {
            if (_effectIndex > 0) {
                _effects[_effectIndex - 1].SetActive(false);
            }
            // Resetting the index makes UpdateEffect redraw after SetVisible(true).
            _effectIndex = 0;
        }
    }

	public int energy
	{
		get { return _energy; }
	}

    /// <summary>
    /// 最大エネルギーか
    /// </summary>
    public bool IsMax() {
        return _energy >= MAX_ENERGY;
    }

    public void SetDisable() {
		_energy = 0;
		gameObject.SetActive(false);
    }

    protected override void OnThrough(Ball ball) {
        // A full cell also plays the pickup sound and gives the ball one extra range before the
        // block empties.
        if (_energy == MAX_ENERGY) {
            SeDefine.GET_FIELD_ITEM.Play();
        }
        ball.AddEnergyWithEffect(_energy, transform);
        if (_energy >= MAX_ENERGY) {
            ball.AddRangeWithEffect(1, transform);
        }
        SetDisable();
    }

	/// <summary>
	/// ブロック固有のエフェクトのリストを返す
	/// </summary>
	protected override List<BlockEffect> GetBlockEffectList ()
	{
        return null;
	}
	protected override bool IsEnableIgnition ()
	{
		return false;
	}
	protected override bool IsEnableTransparent (FieldPoint pos, Direction dir)
	{
        // Always passable, whatever the through allowance.
        return true;
    }

	public override bool IsBroken ()
	{
        return _energy == 0;
    }
	public override BlockAttribute GetBlockAttribute ()
	{
		return BlockAttribute.NONE;
	}
	public override bool IsBlockImmortal ()
	{
		return false;
	}

    public override void ForceDestroy ()
    {
        SetEnergy(0);
        BreakAction(null);
    }
}
