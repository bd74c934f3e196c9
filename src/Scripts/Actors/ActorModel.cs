/*
 * A standing actor portrait that slides in and out sideways and fades its image. Appear and Exit
 * start MoveTo, ColorTo and CallFunc animations and return a polling function for the caller to
 * check. Appear returns IsOnAnimation, and Exit returns a check on the object's active flag, which
 * stays true until the object is hidden. Offsets come from the actor setting given to Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

public class ActorModel : ActorModelBase {

	private const float MOVE_ANIME_TIME = 0.3f;

	public override Vector2 imageOffset {
		get{
			return _actorSetting.imageOffset;
		}
	}

	public override Vector2 imagePivot {
		get{
			return _image.rectTransform.pivot;
		}
	}

	public override Vector2 msgOffset {
		get{
			return _actorSetting.msgOffset;
		}
	}

	/// <summary>
	/// Points outward: an actor left of centre gets -30 and any other gets +30, so slides start and
	/// end toward its own side.
	/// </summary>
	private Vector3 GetAppearExitOffset() {
		var x = rectTransform.anchoredPosition3D.x;
		if( x < 0 ){
			return new Vector3(-30,0,0);
		}
		else{
			return new Vector3(30,0,0);
		}
	}

	/// <summary>
	/// On the first appearance no animation runs and null is returned, so there is nothing to wait
	/// on.
	/// </summary>
	public override Func<bool> Appear( bool isFirst ) {
		if( isFirst ){
			return null;
		}
		// Skips a new slide while one is running, so the position is not offset a second time
		// mid-move.
		if( !AnimeController.IsRunning(gameObject) ){
			var time = MOVE_ANIME_TIME;
			var orgPos = rectTransform.anchoredPosition3D;
			// Jumps 30 units outward, then animates back to the recorded position.
			rectTransform.anchoredPosition3D += GetAppearExitOffset();
			MoveTo.Animate( gameObject, time, orgPos );
		}
		return IsOnAnimation;
	}

	public override Func<bool> Exit( ActorExitAction.ExitType exitType ) {
		if( exitType == ActorExitAction.ExitType.EXIT_DOWN ){
			return ExitDown();
		}
		else{
			return ExitNormal();
		}
	}

	private Func<bool> ExitNormal() {
		var time = MOVE_ANIME_TIME;
		if( !AnimeController.IsRunning(gameObject) ){
			var orgPos = rectTransform.anchoredPosition3D + GetAppearExitOffset();
			MoveTo.Animate( gameObject, time, orgPos );
		}
		// The fade runs on the image object while the move runs on the root object.
		ColorTo.Animate( _image.gameObject, time, new Color(1,1,1,0) );
		CallFunc.Animate( _image.gameObject, ()=>{
			gameObject.SetActive(false);
		});
		// The wait holds until the root object has been deactivated.
		return ()=>{
			return gameObject.activeSelf;
		};
	}

	/// <summary>
	/// Eight 0.1 s steps alternate x by ±5 and drop 10 each, ending 80 units down after 0.8 s, the
	/// same length as the fade; a Hide step follows.
	/// </summary>
	private Func<bool> ExitDown() {
		var orgPos = rectTransform.anchoredPosition3D;
		var anime = AnimeController.Get(gameObject);
		anime.Add( MoveTo.Create(0.1f, orgPos+new Vector3(5,-10)) );
		anime.Add( MoveTo.Create(0.1f, orgPos+new Vector3(-5,-20)) );
		anime.Add( MoveTo.Create(0.1f, orgPos+new Vector3(5,-30)) );
		anime.Add( MoveTo.Create(0.1f, orgPos+new Vector3(-5,-40)) );
		anime.Add( MoveTo.Create(0.1f, orgPos+new Vector3(5,-50)) );
		anime.Add( MoveTo.Create(0.1f, orgPos+new Vector3(-5,-60)) );
		anime.Add( MoveTo.Create(0.1f, orgPos+new Vector3(5,-70)) );
		anime.Add( MoveTo.Create(0.1f, orgPos+new Vector3(-5,-80)) );
		anime.Add( Hide.Create() );
		ColorTo.Animate( _image.gameObject, 0.8f, new Color(1,1,1,0) );

		return ()=>{
			return gameObject.activeSelf;
		};
	}
}
