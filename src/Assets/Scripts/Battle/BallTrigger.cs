/*
 * Turns touch gestures on a pull-down trigger into shot controls. Dragging pulls the trigger down
 * within ENABLE_DRAG_DISTANCE, and moving it more than ENABLE_DRAG_MAG from rest puts the ball
 * into hold; releasing while held starts the shot. Taps rotate the guide direction between turns
 * or request an emergency stop while the ball is moving. Press and release swap the button between
 * stop and rotate sprites.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TouchScript.Gestures;
using System;

public class BallTrigger : MonoBehaviour
{
    [SerializeField]
    private Field _field;

    [SerializeField]
    private Image _buttonSprite;
    public Sprite buttonRotateUp;
    public Sprite buttonRotateDown;
    public Sprite buttonStopUp;
    public Sprite buttonStopDown;

    [SerializeField]
    private RectTransform _triggerTransform;
    // マウスダウン位置
    private Vector3 _posDefaultVec3;
    private bool _dragging;
    private bool _holding;

    // ドラッグ可能な下へ引っ張れる距離
    const float ENABLE_DRAG_MAG = 10;
    const float ENABLE_DRAG_DIFF = 100;
    const float ENABLE_DRAG_DISTANCE = 113f;

    void Awake()
    {
        GetComponent<TransformGesture>().TransformStarted += OnTransformStarted;
        GetComponent<TransformGesture>().Transformed += OnTransformed;
        GetComponent<TransformGesture>().TransformCompleted += OnTransformCompleted;

        GetComponent<TapGesture>().Tapped += OnTapped;

        GetComponent<PressGesture>().Pressed += OnPressed;
        GetComponent<ReleaseGesture>().Released += OnReleased;

        // Resets the sprite to the up state when each turn ends.
        _field.AddTurnEndAction(OnNextTurn);
    }

    void Start() {
        // The rest position is read in Start and is both the drag limit and the return target.
        _posDefaultVec3 = _triggerTransform.anchoredPosition3D;
    }

    public void OnNextTurn() {
        UpdateButtonSprite(false);
    }

    #region ドラッグ操作
    private Vector2 GetLocalPosition(Vector2 screenPosition)
    {
        // ここのMain cameraは存在しない可能性がある。
        // UIの中に。
        Vector2 localPosition = Vector2.zero;
        var rtran = (RectTransform)transform;
        // Converts to the trigger's own local space using the main camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rtran, screenPosition, Camera.main, out localPosition);
        return localPosition;
    }

    private void UpdateDragPosition(System.Object sender)
    {
        TransformGesture gesture = sender as TransformGesture;
        Vector2 pos = GetLocalPosition(gesture.ScreenPosition);

        float maxY = _posDefaultVec3.y;
        float minY = _posDefaultVec3.y - ENABLE_DRAG_DISTANCE;
        // The trigger sits 100 below the finger and stays between rest and rest-113: with rest 0,
        // finger at 50 gives -50, finger at 150 gives 0.
        float dragY = Mathf.Max(minY, Mathf.Min(pos.y - ENABLE_DRAG_DIFF, maxY));

        Vector3 posVec3 = _posDefaultVec3;
        posVec3.y = dragY;

        _triggerTransform.anchoredPosition3D = posVec3;
    }
    #endregion

	/// <summary>
	/// Touch works only while the battle is running and no ball is moving.
	/// </summary>
	bool IsTouchEnable() {
		if (_field.IsEndBattle ()) {
			return false;
		}

		if (_field.IsPlaying ()) {
			return false;
		}

		return true;
	}

    void UpdateButtonSprite(bool down) {
        if (_field.IsPlaying()) {            
            _buttonSprite.sprite = down ? buttonStopDown : buttonStopUp;
        } else {
            _buttonSprite.sprite = down ? buttonRotateDown : buttonRotateUp;
        }
    }


    #region ガジェット　操作
    private void OnTapped(object sender, System.EventArgs e)
    {
        if (!IsTouchEnable()) {
            // While the ball is moving a tap still works, as an emergency stop.
            if (_field.IsPlaying()) {
                _field.EmergencyStop();
            }
            return;
        }

        if (_field.IsEnableRotate()) {
            _field.guideDir = FieldCalc.CalcNextDirection(_field.guideDir, true);
            if (_field.RewriteGuideLines(false)) {
                SeDefine.CHANGE_DIR.Play();
            }
        }
    }
    private void OnPressed(object sender, System.EventArgs e)
    {
        UpdateButtonSprite(true);

        if (!IsTouchEnable()) {
            return;
        }
    }
    private void OnReleased(object sender, System.EventArgs e)
    {
        UpdateButtonSprite(false);

        if (!IsTouchEnable()) {
            return;
        }
    }
    #endregion

    #region ドラッグ操作
    void OnTransformStarted(object sender, System.EventArgs e)
    {
        if (!IsTouchEnable()) {
            return;
        }

        if (!_field.IsEnableShot()) {
            return;
        }

        _dragging = true;
        UpdateDragPosition(sender);

        CheckHold();

        // 位置固定でエネルギーをポップアップ
        _field.HideEnergy1(false);
    }

    void OnTransformed(object sender, System.EventArgs e)
    {
        if (!_dragging) {
            return;
        }
        UpdateDragPosition(sender);
        CheckHold();
    }

    void CheckHold() {
        Vector3 posVec3 = _triggerTransform.anchoredPosition3D;
        float mag = (_posDefaultVec3 - posVec3).magnitude;

        // Hold means pulled more than 10 from rest, e.g. the -50 position above.
        bool hold = (mag > ENABLE_DRAG_MAG);

        // Ball and effects are told only when the hold state changes.
        if (hold != _holding) {
            _holding = hold;
            _field.ball.SetHold(hold);
            _field.TriggerReadyEffects(hold);
        }
    }
    
    void OnTransformCompleted(object sender, System.EventArgs e)
    {
        if (!_dragging) {
            return;
        }
        _dragging = false;

        // エネルギー射出ボタン戻る時間
        float backSecond = 0.05f;

        // A held release shoots and clears hold; otherwise the energy display is hidden unless the
        // energy button is on.
        if (_holding) {
            _field.StartBallShot(backSecond);
            _holding = false;
			_field.ball.SetHold(false);
            _field.TriggerReadyEffects(false);
        } else {
            // エネルギーボタンが有効なら消さない
            if (!_field.energyButton.isButtonOn) {
                _field.HideEnergy1(true);
            }
        }
        // The trigger always animates back to rest over the same 0.05 s passed to StartBallShot.
        MoveTo.Animate(_triggerTransform.gameObject, backSecond, _posDefaultVec3);

        UpdateButtonSprite(false);
    }
    #endregion
}
