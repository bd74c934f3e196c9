/*
 * Shows a tappable image popup. Open loads the sprite, widens it from zero width to the configured
 * scale over 0.15 s and records the open time. OnClick ignores taps within WAIT_TIME of opening;
 * later taps play a sound, squeeze the image back to zero width and then deactivate the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalkPopup : MonoBehaviour {

	UnityEngine.UI.Image _image;
	Image image {
		get {
			// The child named Image is looked up once and cached.
			if (_image == null) {
				_image = transform.FindChild("Image").GetComponent<Image>();
			}
			return _image;
		}
	}
	const float WAIT_TIME = 1.0f;

	float _openTime;

	public void Open(PopupNameMap.TalkPopupSetting setting) {
		float scale = setting.imageScale;
		image.sprite = Resources.Load<Sprite>(setting.imagePath);
		image.SetNativeSize();
		image.transform.localScale = new Vector3(0, scale, 0);
		ScaleTo.Animate(image.gameObject, 0.15f, Vector3.one * scale);
		gameObject.SetActive(true);
		_openTime = Time.fixedTime;
	}

	public bool IsOpen() {
		return gameObject.activeSelf;
	}

	public void OnClick() {
		if (Time.fixedTime - _openTime < WAIT_TIME) {
			return;
		}
		SeDefine.BUTTON_OK.Play();
		float scaleY = image.transform.localScale.y;
		ScaleTo.Animate(image.gameObject, 0.15f, new Vector3(0, scaleY, 0));
		CallFunc.Animate(image.gameObject, () => {
			gameObject.SetActive(false);
			});
	}
}
