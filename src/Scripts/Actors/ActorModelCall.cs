/*
 * A call-window actor: appearing scales a frame open and then uncovers a mask; exiting closes the
 * mask, collapses the frame and deactivates the object. Both return IsAnimeRunning, which is true
 * from the start of the call until the last step of the mask sequence clears _animeRunning. The
 * image and message offsets are zero, and the pivot comes from the setting's callPivot.
 */
#pragma warning disable 0168, 0414

using UnityEngine;
using UnityEngine.UI;

using System;

public class ActorModelCall : ActorModelBase {

    [SerializeField]
    private Image _frame ;
    [SerializeField]
    private Image _mask ;
    /// <summary>
    /// The mask sequence outlasts the frame's in both directions (1.5 s against 0.35 s on appear,
    /// 1.2 s against 0.8 s on exit), so clearing the flag there covers both.
    /// </summary>
    private bool _animeRunning ;

    public override Vector2 imageOffset {
        get {
            return Vector2.zero;
        }
    }

    public override Vector2 imagePivot {
        get {
            return _actorSetting.callPivot;
        }
    }
    
    public override Vector2 msgOffset {
        get {
            return Vector2.zero;
        }
    }

    public bool IsAnimeRunning(){
        return _animeRunning;
    }

    public override Func<bool> Appear( bool isFirst ) {
		SeDefine.TALK_CALL_OPEN.Play();
        _animeRunning = true;
        // The frame starts collapsed, 0.01 wide and 0 high; it first grows to full height, then to
        // full width.
        _frame.rectTransform.localScale = new Vector3( 0.01f, 0, 1 );
        var frameAnim = AnimeController.Get(_frame.gameObject);
        frameAnim.Add( ScaleTo.Create( 0.1f, new Vector3( 0.01f, 1, 1 ) ) );
        frameAnim.Add( ScaleTo.Create( 0.25f, new Vector3( 1, 1, 1 ) ) );
        _mask.rectTransform.localScale = new Vector3( 1, 0, 1 );
        var maskAnim = AnimeController.Get(_mask.gameObject);
        // The 0.5 s delay lets the frame finish its 0.35 s opening before the mask grows in
        // height.
        maskAnim.Add( DelayTime.Create( 0.5f ) );
        maskAnim.Add( ScaleTo.Create( 0.2f, new Vector3( 1, 1, 1 ) ) );
        // Holds for 0.8 s before reporting the appearance as done.
        maskAnim.Add( DelayTime.Create( 0.8f ) );
        maskAnim.Add( CallFunc.Create( () => {
            _animeRunning = false;
        }) );
        return IsAnimeRunning;
    }

    public override Func<bool> Exit( ActorExitAction.ExitType exitType ) {
        _animeRunning = true;
        var frameAnim = AnimeController.Get(_frame.gameObject);
        // On exit the mask closes first (0.2 s wait plus 0.2 s scale); the frame then narrows at
        // 0.5 s and flattens, finishing at 0.8 s.
        frameAnim.Add( DelayTime.Create( 0.5f ) );
        frameAnim.Add( ScaleTo.Create( 0.2f, new Vector3( 0.01f, 1, 1 ) ) );
        frameAnim.Add(ScaleTo.Create(0.1f, new Vector3(0.01f, 0, 1)));
        var maskAnim = AnimeController.Get(_mask.gameObject);
        maskAnim.Add( DelayTime.Create( 0.2f ) );
        maskAnim.Add( ScaleTo.Create( 0.2f, new Vector3( 1, 0, 1 ) ) );
        maskAnim.Add( DelayTime.Create( 0.8f ) );
        maskAnim.Add( CallFunc.Create( () => {
            _animeRunning = false;
            // Deactivation happens only at the very end, after the last mask step.
            gameObject.SetActive(false);
        } ) );
        return IsAnimeRunning;
    }
}
