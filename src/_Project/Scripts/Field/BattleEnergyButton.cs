/*
 * Toggles the battle energy button between its off and on sprites. It starts from the inverse of
 * the saved hide-energy setting, and each click tells the field to hide or show energy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleEnergyButton : MonoBehaviour {
	[SerializeField] private Image _image;
	[SerializeField] private Field _field;
	
	private bool _buttonOn;
	private string[] SPRITES = new string[]{
		"Sprites/UIParts/Battle/EneBtnOff",
		"Sprites/UIParts/Battle/EneBtnOn",
	};
	
	public void Awake() {
		// 設定から計算する
		_buttonOn = !MgrUserValue.GetBool(UserValueKey.SETTING_HIDE_ENERGY);
		// Index 1 is the on sprite and index 0 the off sprite.
		_image.sprite = SpriteLoadFunc.GetPooledSprite(SPRITES[_buttonOn ? 1 : 0]);
	}
	
	public bool isButtonOn { get{ return _buttonOn; } }
	
	public void OnClicked() {
		// Clicks count only after the battle has started, before it finishes, and while no play is
		// running.
		if(_field.IsFinished() || !_field.IsStarted() || _field.IsPlaying()) {
			return;
		}
		
		SeDefine.BUTTON_SELECT.Play();
		
		_buttonOn = !_buttonOn;
		_image.sprite = SpriteLoadFunc.GetPooledSprite(SPRITES[_buttonOn ? 1 : 0]);
		_field.HideEnergy1(!_buttonOn);
	}
}
