/*
 * Plays a treasure-box opening for one or more rewards. Show builds the window under the main
 * canvas, and Open stores the box, rewards and callback, routes the anime handler's header events
 * to HideHeader and DisplayHeader, and starts DoAnimation. The coroutine fades in, shows each
 * reward's sprite, name, rarity glow and count, plays a rarity sound and waits for a click before
 * moving on; after the last one it fades out, calls the callback and destroys itself.
 * DisplayHeader slides the header in and fills it from the current reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BombsParty.SaveData;

public class GachaOpenWindow : MonoBehaviour, IPointerClickHandler
{
	[SerializeField]
	Animator _animator;

	[SerializeField]
	GachaAnimeHandler _gachaAnimeHandler;

	[SerializeField]
	SpriteRenderer _containerImage;

	[SerializeField]
	SpriteRenderer _containerOpenImage;

	[SerializeField]
	SpriteRenderer _containerBackImage;

	[SerializeField]
	SpriteRenderer _itemImage;

	[SerializeField]
	SpriteRenderer _gokouImage;

	[SerializeField]
	RectTransform _header;

	[SerializeField]
	Text _itemName;

	[SerializeField]
	GameObject _newIcon;

	[SerializeField]
	ExpBar _expBar;

	[SerializeField]
	Text _level;

	[SerializeField]
	RectTransform _numFrame;

	[SerializeField]
	Text _numText;

	[SerializeField]
	Image _infoFrame;

	[SerializeField]
	Text _infoText;

	[SerializeField]
	Image _infoIcon;

	Vector2 _headerBasePos;

	MTreasureBox _mTreasureBox;
	RewardResult[] _rewards;
	RewardResult _currentReward;
	Action _callback;

	/// <summary>
	/// Set by a pointer click and cleared before each wait, so clicks during a reward's intro delay
	/// do not skip it.
	/// </summary>
	bool _clicked;

	public static GachaOpenWindow Show(MTreasureBox mBox, params RewardResult[] rewardList)
	{
		MainCanvas canvas = MainCanvas.GetMainCanvas();
		Action callback = canvas.AddInvalidLayer();
		GameObject obj = Resources.Load<GameObject>("Prefabs/Gacha/GachaOpenWindow");
		var window = GameObject.Instantiate(obj);
		window.transform.SetParent(canvas.transform);
		window.transform.localPosition = Vector3.zero;
		window.transform.localScale = Vector3.one;
		window.transform.SetAsLastSibling();
		GachaOpenWindow ret = window.GetComponent<GachaOpenWindow>();
		ret.Open(mBox, rewardList, callback);
		return ret;
	}

	public void Open(MTreasureBox mBox, RewardResult[] rewards, Action callback)
	{
		_mTreasureBox = mBox;
		_rewards = rewards;
		_callback = callback;
		_gachaAnimeHandler.onHideHeader = HideHeader;
		_gachaAnimeHandler.onDisplayHeader = DisplayHeader;
		_header.gameObject.SetActive(false);

		StartCoroutine(DoAnimation());
	}

	/// <summary>
	/// Rarities other than WR, SR and R use the N sound.
	/// </summary>
	private static SeDefine getOpenSe(ReflectorRarity rarity)
	{
		switch(rarity){
		case ReflectorRarity.WR:
			return SeDefine.GACHA_OPEN_WR;
		case ReflectorRarity.SR:
			return SeDefine.GACHA_OPEN_SR;
		case ReflectorRarity.R:
			return SeDefine.GACHA_OPEN_R;
		default:
			return SeDefine.GACHA_OPEN_N;
		}
	}

	IEnumerator DoAnimation()
	{
		string path = SpriteLoadFunc.GetTreasureBoxThumbnailPath(_mTreasureBox);
		_containerImage.sprite = SpriteLoadFunc.GetPooledSprite(path);
		_containerOpenImage.sprite= SpriteLoadFunc.GetTreasureBoxThumbnailForOpen(_mTreasureBox);

		var rawImage = GetComponent<RawImage>();
		// The window starts transparent and fades in over 0.5s; the waits add up to 1.9s before
		// the first reward.
		rawImage.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
		ColorTo.Animate(gameObject, 0.5f, Color.white);
		yield return new WaitForSeconds(0.3f);

		SeDefine.GACHA_START.Play();

		yield return new WaitForSeconds(1.6f);

		bool isFirst = true;
		foreach(var rr in _rewards)
		{
			if(isFirst == false)
			{
				// オープンアニメーション入りなおし
				_animator.SetTrigger("NextItem");
			}
			isFirst = false;

			string spritePath = RewardFunc.GetRewardSpritePathForLarge(rr.data);
			_currentReward = rr;
			_itemName.text = RewardFunc.GetRewardName(rr.data);
			_itemImage.sprite = SpriteLoadFunc.GetPooledSprite(spritePath);
			_itemImage.color = new UnityEngine.Color(1f, 1f, 1f, 0f);
			// Scale is 256 divided by the texture height, e.g. 0.5 for a 512-pixel-high texture,
			// so differently sized item art appears at one height.
			_itemImage.transform.localScale = Vector3.one * 256 / _itemImage.sprite.texture.height;

			ReflectorRarity rarity = RewardFunc.GetRewardRarity(rr.data);
			_gokouImage.sprite = RewardFunc.GetGokouSprite(rarity);

			_numText.text = "x" + rr.data.num;

			getOpenSe(rarity).Play();
			if(rr.isNew == true)
			{
				yield return new WaitForSeconds(2f);
			}
			else
			{
				yield return new WaitForSeconds(0.1f);
			}

			_clicked = false;
			// WaitUntil checks the flag each frame, so the next reward or the close waits for a
			// click.
			yield return new WaitUntil(() => _clicked);
		}

		_header.gameObject.SetActive(false);
		float closeTime = 0.5f;
		ColorTo.Animate(gameObject, closeTime, new UnityEngine.Color(1f, 1f, 1f, 0f));
		yield return new WaitForSeconds(closeTime);

		if(_callback != null)
		{
			_callback();
		}
		Destroy(gameObject);
		TutorialFunc.CheckStartTutorialTalk();
	}

	#region element

	public void OnPointerClick(PointerEventData eventData)
	{
		_clicked = true;
	}

	private void HideHeader()
	{
		_header.gameObject.SetActive(false);
	}

	private void DisplayHeader()
	{
		_header.gameObject.SetActive(true);
		_newIcon.SetActive(false);
		_expBar.gameObject.SetActive(false);
		_level.gameObject.SetActive(false);
		_numFrame.gameObject.SetActive(false);
		_infoFrame.gameObject.SetActive(false);
		_itemName.color = new Color(1f, 1f, 1f, 0f);
		// The resting position is captured on the first display, so every display starts 50 units
		// to its right and slides back to the same spot.
		if(_headerBasePos == Vector2.zero)
		{
			_headerBasePos = _header.anchoredPosition;
		}
		_header.anchoredPosition = _headerBasePos + new Vector2(50f,0f);

		ColorTo.Animate(_itemName.gameObject, 0.5f, Color.white);
		MoveTo.Animate(_header.gameObject, 0.5f, _headerBasePos);
		CallFunc.Animate(_header.gameObject, ()=>
		{
			if(this._currentReward.isNew == true)
			{
				this._newIcon.SetActive(true);
			}
			this._numFrame.gameObject.SetActive(true);
			// The count frame pops: it starts at 1.5, eases to 0.9 in 0.1s, then settles at 1.0 in
			// 0.1s.
			this._numFrame.transform.localScale = Vector3.one * 1.5f;
			var action = AnimeController.Get(this._numFrame.gameObject);
			action.Add(EaseOut.Create(ScaleTo.Create(0.1f, Vector3.one * 0.9f)));
			action.Add(EaseIn.Create(ScaleTo.Create(0.1f, Vector3.one * 1.0f)));

			if(this._currentReward.data.type == RewardType.REFLECTOR)
			{
				this._expBar.gameObject.SetActive(true);
				this._level.gameObject.SetActive(true);
				MReflector mReflector = MasterData.GetMReflector(this._currentReward.data.id);
				var pSave = MgrReflector.Get(mReflector);
				// Without save data for this reflector, the bar and level text keep the values
				// they already had.
				if(pSave != null)
				{
					// The bar starts at the pre-gain exp against the next level's requirement and
					// climbs to the post-gain exp.
					this._expBar.SetValue(this._currentReward.beforeNum, pSave.GetNextLevelNeedExp());
					this._expBar.SetValueTo(this._currentReward.afterNum);
					this._level.text = "Lv " + pSave.level;
				}

				AnimeController.Stop(_infoFrame.gameObject);
				_infoFrame.gameObject.SetActive(true);
				// Stop clears any unfinished run from the previous reward; the bar then waits 0.3s
				// and grows from zero height to full over 0.15s.
				_infoFrame.rectTransform.localScale = new Vector3(1f, 0f, 1f);	// バーを伸ばす
				DelayTime.Animate(_infoFrame.gameObject, 0.3f);
				ScaleTo.Animate(_infoFrame.gameObject, 0.15f, Vector3.one);

				int EffectIndex = 1;
				_infoIcon.sprite = mReflector.GetEffectIconSprite(EffectIndex);
				// The icon hides when effect index 1 has no sprite; the text falls back to "なし"
				// when there is no label.
				_infoIcon.gameObject.SetActive(_infoIcon.sprite != null);
				var label = mReflector.GetBlockEffect(EffectIndex).GetEffectLabel();
				_infoText.text = "【特殊能力】" + "\n" + (label != null ? label.explanation : "なし");
			}
		});
	}

	#endregion
}
