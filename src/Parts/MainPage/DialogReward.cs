/*
 * Fills one reward row with a name, an explanation and a picture.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogReward : MonoBehaviour
{
	[SerializeField]
	Image _image = null;

	[SerializeField]
	Text _name = null;

	[SerializeField]
	Text _explanation = null;

	/// <summary>
	/// 報酬設定
	/// </summary>
	public bool SetData(RewardResult result)
	{
		_name.text = RewardFunc.GetRewardNameFull(result.data, true);
		_explanation.text = RewardFunc.GetRewardExplanation(result.data);

		float size = _image.rectTransform.sizeDelta.y;
		Sprite sprite = RewardFunc.GetRewardSprite(result.data);
		_image.sprite = sprite;
		// Returns false when there is no sprite, leaving the width unchanged. Otherwise the width
		// follows the texture's aspect ratio at the current height; for example, height 100 and a
		// 200x100 texture give width 200.
		if (sprite == null)
		{
			return false;
		}

		Vector2 rectSize = _image.rectTransform.sizeDelta;
		rectSize.x = size * sprite.texture.width / sprite.texture.height;
		_image.rectTransform.sizeDelta = rectSize;

		return true;
	}
}
