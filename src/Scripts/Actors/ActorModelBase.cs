/*
 * Shared base for actor portraits in talk scenes: it holds the names, current feeling, settings
 * and message window type, and handles sprite swaps, positioning and speaker highlighting.
 * actorName, baseColor and the sprite path read _actorSetting, which Initialize assigns. An object
 * that has not been initialized by the time Awake runs hides itself. Subclasses supply the appear
 * and exit animations and the image offset, pivot and message offset.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public abstract class ActorModelBase : MonoBehaviour {
	private const float FADE_ANIME_TIME = 0.1f;
	protected string _displayName ;
	protected string _feeling;
	[SerializeField]
	protected Image _image;
	[SerializeField]
	protected Image _switchImage;
	/// <summary>
	/// Captured in Awake; every sprite swap places the image at this value plus imageOffset, so
	/// offsets never pile up.
	/// </summary>
	protected Vector2 _imagePosition ;
	protected ActorSettingMap.ActorSetting _actorSetting ;
	protected Type _msgWindowType ;
	protected int _index;
	/// <summary>
	/// Grey tint for actors who are not speaking.
	/// </summary>
	protected Color INACTIVE_COLOR = new Color(0.5f,0.5f,0.5f);
	/// <summary>
	/// Initialize sets this before calling SetActive(true), so an Awake triggered by that first
	/// activation sees true and does not hide the object again.
	/// </summary>
	private bool _initialized;

	public string actorName{
		get{
			return _actorSetting.name;
		}
	}

	public string displayName {
		get{
			return _displayName;
		}
		set{
			_displayName = value;
		}
	}

	public Color baseColor {
		get{
			return _actorSetting.color;
		}
	}

	public Type msgWindowType {
		get{
			return _msgWindowType;
		}
	}

	public int index {
		get{
			return _index;
		}
		set{
			_index = value;
		}
	}

	public RectTransform rectTransform {
		get{
			return (RectTransform)transform;
		}
	}

	public abstract Func<bool> Appear( bool isFirst );
	public abstract Func<bool> Exit( ActorExitAction.ExitType exitType );
	public abstract Vector2 imageOffset {get;}
	public abstract Vector2 imagePivot {get;}
	public abstract Vector2 msgOffset {get;}

	private void Awake(){
		_imagePosition = _image.rectTransform.anchoredPosition;
		if( _initialized == false ) {
			gameObject.SetActive(false);
		}
	}

	public void Initialize( string displayName, ActorSettingMap.ActorSetting setting ) {
		_initialized = true;
		gameObject.SetActive(true);
		_actorSetting = setting;
		_displayName = displayName;
		_image.color = Color.white;
		// An empty feeling marks the first sprite, so the next SetFeeling skips fading out an old
		// one.
		_feeling = string.Empty;
	}

	public void SetFeeling( string feeling ) {
		// Repeating the same feeling does nothing, which avoids reloading the sprite and
		// restarting the fades.
		if( _feeling == feeling ){
			return ;
		}

		var first = _feeling == string.Empty;
		_feeling = feeling;
		// For actor "A" and feeling "smile", the path is "Sprites/Actors/A_smile".
		var path = "Sprites/Actors/" + actorName + "_" + feeling;
		var spr = Resources.Load<Sprite>(path);
		var colorClear = new Color(1,1,1,0);
		var color = Color.white;
		// If no sprite loads, _feeling is already updated but the image is unchanged, so the same
		// feeling is not retried.
		if(spr){
			// Crossfade: _image fades in with the new sprite, while _switchImage takes the old
			// sprite and fades out; the first swap has nothing to fade out.
			if( _switchImage != null ) {
				_image.color = colorClear;
				EaseOut.Animate( _image.gameObject, ColorTo.Create( FADE_ANIME_TIME, color ) );

				if( !first ) {
					_switchImage.color = color;
					// The old sprite is copied here, before it is replaced below.
					_switchImage.sprite = _image.sprite;
					_switchImage.SetNativeSize();
					_switchImage.rectTransform.pivot = imagePivot;
					_switchImage.rectTransform.anchoredPosition = _imagePosition + imageOffset;
					EaseIn.Animate( _switchImage.gameObject, ColorTo.Create( FADE_ANIME_TIME, colorClear ) );
				}
			}
			_image.sprite = spr;
			_image.SetNativeSize();
			_image.rectTransform.pivot = imagePivot;
			_image.rectTransform.anchoredPosition = _imagePosition + imageOffset;
		}
	}

	/// <summary>
	/// A duration of zero or less snaps to the position instead of animating.
	/// </summary>
	public void SetPosition( float duration, Vector3 position ) {
		if(duration <= 0){
			rectTransform.anchoredPosition3D = position;
			return ;
		}
		MoveTo.Animate( gameObject, duration, position );
	}

	public bool IsOnAnimation() {
		// Checks both objects because fades run on the image object and moves run on the root
		// object.
		return AnimeController.IsRunning(_image.gameObject) || AnimeController.IsRunning(gameObject);
	}

	public void SetMsgWindowType( Type type ) {
		_msgWindowType = type;
	}

	public void SetTalkActive(bool active){
		// Ignored during animations so the highlight colour does not fight an ongoing fade.
		if(IsOnAnimation()){
			return ;
		}
		if( active ){
			_image.color = Color.white;
			// Sibling index 5 draws the speaker above the other actors; index 0 puts a listener
			// behind them.
			rectTransform.SetSiblingIndex(5);
		}
		else{
			_image.color = INACTIVE_COLOR;
			rectTransform.SetSiblingIndex(0);
		}
	}
}
