/*
 * Drives one battle item slot: it shows the item's thumbnail and owned count and lets the player
 * drag a marker onto the field to use it. Drag start builds a per-cell grid of valid targets from
 * an item-specific checker. OnDrag snaps the marker to valid cells, and OnEndDrag either sends the
 * marker back or starts ItemUseEffect. That coroutine asks for confirmation, runs EvalItemEffect,
 * and on success spends one item, records it in the battle history and refreshes the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using BombsParty.SaveData;

public class BattleItem : ExPointerHandler, IDragHandler, IBeginDragHandler, IEndDragHandler, IEventSystemHandler {
    [SerializeField] private Image _itemImage;
    [SerializeField] private Text _numText;
    [SerializeField] private Image _numIcon;

    private Field _field;
    private MgrPersonalItem.PersonalItemId _itemId;
    private int _num;
    /// <summary>
    /// Indexed [x, y] over cols by rows, true where the item may be used; null until first
    /// computed.
    /// </summary>
    private bool[,] _enablePoints;

    public MPersonalItem mItem {
        get { return MgrPersonalItem.GetMItem(_itemId); }
    }

    /// <summary>
    /// Hides the image and count icon while no item has been assigned.
    /// </summary>
    public void Awake() {
        if(_itemId == MgrPersonalItem.PersonalItemId.NONE) {
            _numIcon.gameObject.SetActive(false);
            _itemImage.gameObject.SetActive(false);
        }
    }

    public void SetInfo(Field field, MgrPersonalItem.PersonalItemId itemId) {
        _field = field;
        if(itemId == MgrPersonalItem.PersonalItemId.NONE) {
            _numIcon.gameObject.SetActive(false);
            _itemImage.gameObject.SetActive(false);
            return;
        } else {
            _numIcon.gameObject.SetActive(true);
            _itemImage.gameObject.SetActive(true);
        }
        _itemId = itemId;

        var mItem = MgrPersonalItem.GetMItem(_itemId);
        var path = SpriteLoadFunc.GetPersonalItemThumbnailPath(mItem);
        _itemImage.sprite = SpriteLoadFunc.GetPooledSprite(path);

        _num = MgrPersonalItem.GetItemNum(itemId);
        // The count icon hides at zero, counts of 100 or more show "99+" (150 shows "99+", 99
        // shows "99"), and the thumbnail is grayed when none are owned.
        _numIcon.gameObject.SetActive(_num > 0);
        _numText.text = (_num >= 100) ? "99+" : string.Format("{0}", _num);
        _itemImage.color = (_num > 0) ? Color.white : Color.gray;
    }

    /// <summary>
    /// A long press shows the item's name and explanation in a notice dialog.
    /// </summary>
    public override void OnPointerLongDown() {
        if(_itemId == MgrPersonalItem.PersonalItemId.NONE) {
            return;
        }
        var mItem = MgrPersonalItem.GetMItem(_itemId);
        DialogFunc.AddNoticeDialog(mItem.name, mItem.explanation);
    }

    /// <summary>
    /// Calls the item's checker once for every cell and replaces the whole grid.
    /// </summary>
    private void RecalcEnablePoints() {
        var checker = GetEnablePointChecker();
        int cols = _field.setting.cols;
        int rows = _field.setting.rows;
        bool[,] enablePoints = new bool[cols, rows];
        for(int x=0; x<cols; x++) {
            for(int y=0; y<rows; y++){
                if(checker(x, y)) {
                    enablePoints[x, y] = true;
                }
            }
        }
        _enablePoints = enablePoints;
    }

    /// <summary>
    /// Builds the grid lazily on the first query and answers false if it is still null. Callers
    /// test IsOutOfField first, so the index stays in range.
    /// </summary>
    private bool IsEnablePoint(FieldPoint point) {
        if(_enablePoints == null) {
            RecalcEnablePoints();
        }

        if(_enablePoints != null) {
            return _enablePoints[point.x, point.y];
        }
        return false;
    }

    /// <summary>
    /// Returns a predicate on cell coordinates for the three handled item kinds, and null for any
    /// other kind.
    /// </summary>
    private Func<int, int, bool> GetEnablePointChecker() {
        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_ADD_ENERGY) {
            return (x, y) => {
                return _field.IsEnergyEnableAddPoint(x, y);
            };
        }

        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_SET_PARALIZE) {
            // A cell is valid for paralysis when it holds at least one enemy that is neither
            // broken nor already paralysed.
            return (point_x, point_y) => {
                var blocks = _field.fieldObjects.GetFieldBlockList<EnemyBlock>(point_x, point_y);
                foreach(var block in blocks) {
                    if(block == null || block.IsBroken() || block.IsParalyze()) {
                        continue;
                    }
                    return true;
                }
                return false;
            };
        }

        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_BREAK_OBJECT) {
            // A cell is valid for breaking when any block on it passes IsItemBreakableBlock.
            return (point_x, point_y) => {
                var blocks = _field.fieldObjects.GetFieldBlockList(point_x, point_y);
                foreach(var block in blocks) {
                    if(BattleItemFunc.IsItemBreakableBlock(block)) {
                        return true;
                    }
                }
                return false;
            };
        }

        return null;
    }

    /// <summary>
    /// An iterator can't return a value, so the outcome goes through the callback; it stays false
    /// when no branch acts.
    /// </summary>
    private IEnumerator EvalItemEffect(FieldPoint point, Action<bool> callback) {
        var succeed = false;

        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_ADD_ENERGY) {
            // Adding energy succeeds only when SetFieldEnergy hands back a block.
            var block = _field.SetFieldEnergy(point, EnergyBlock.MAX_ENERGY);
            if(block != null) {
                SeDefine.CREATE_ENERGY.Play();
                FieldEffectFunc.AddFieldEffect("Animation/EnemyEmission", _field.fieldObjectsTransform, block.transform.position);
                succeed = true;
            }
        }

        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_SET_PARALIZE) {
            var blocks = _field.fieldObjects.GetFieldBlockList<EnemyBlock>(point.x, point.y);
            // Every eligible enemy on the cell is paralysed, and the floor effect and sound play
            // once per enemy hit.
            foreach(var block in blocks) {
                if(block == null || block.IsBroken() || block.IsParalyze()) {
                    continue;
                }
                block.SetParalyze();
                FieldGridEffect.THUNDER_FLOOR.Play(_field, point);
                SeDefine.THUNDER_FLOOR.Play();
                succeed = true;
            }
        }

        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_BREAK_OBJECT) {
            var blocks = _field.fieldObjects.GetFieldBlockList(point.x, point.y);
            // The breakable blocks are collected before the missile flies and are destroyed in the
            // callback only after the explosion.
            var breakBlocks = new List<BlockBase>();
            foreach(var block in blocks) {
                if(BattleItemFunc.IsItemBreakableBlock(block)) {
                    breakBlocks.Add(block);
                }
            }
            if(breakBlocks.Count > 0) {
                succeed = true;
                int field_cols = _field.setting.cols;
                // The missile starts over the center column: with 7 columns the start is (3, -5,
                // 7) in grid terms.
                var missileFrom = new Vector3((field_cols - 1) * 0.5f, -5f, 7f);
                yield return MissileExplodeEffect(_field, missileFrom, point, 0f, () => {
                    foreach(var block in breakBlocks) {
                        block.ForceDestroy();
                    }
                });
            }
        }

        callback(succeed);
    }

    /// <summary>
    /// Waits for the delay, flies the missile for 1 second, waits 0.4 seconds, explodes, waits 0.6
    /// more, destroys the missile and only then runs the callback.
    /// </summary>
    public static IEnumerator MissileExplodeEffect(Field field, Vector3 pointFrom, FieldPoint pointTo, float delayTime, Action callback) {
        if(delayTime > 0) {
            yield return new WaitForSeconds(delayTime);
        }

        var posFrom = field.setting.GetGridPosition(pointFrom);
        var posTo = field.setting.GetGridPosition(pointTo.x, pointTo.y, 1);
        // ジャンプ成分を計算
        // 縦に敷き詰められたエフェクトがたくさん出ていると画面全体が見にくくなるので、
        // 現在値をベースに、縦に飛びにくく、横に飛びやすくなる値を取る。
        var jumpDist = (posTo - posFrom).magnitude * 0.5f;
        var randomX = RandomUtils.RandomBetween(-jumpDist, jumpDist);
        var randomY = RandomUtils.RandomBetween(-jumpDist, jumpDist);
        var jumpVec = field.setting.GetGridPosition(randomX, randomY, jumpDist) - field.setting.GetGridPosition(0, 0, 0);

        const float ANIME_TIME = 1f;
        var missile = BattleModelCache.Instantiate("Missile");
        missile.transform.position = posFrom;
        JumpTo.Animate(missile, ANIME_TIME, posTo, jumpVec);
        SeDefine.MISSILE_MOVE.Play();
        float time = 0f;
        // Each frame turns the missile along its movement since the last frame, and skips the turn
        // when it didn't move.
        while(time < ANIME_TIME) {
            var lastPos = missile.transform.position;
            yield return null;
            time += Time.deltaTime;
            var diff = missile.transform.position - lastPos;
            if(diff.magnitude > 0f) {
              missile.transform.rotation = Quaternion.FromToRotation(Vector3.forward, diff);
            }
        }
        SeDefine.MISSILE_HIT.Play();
        yield return new WaitForSeconds(0.4f);
        FieldGridEffect.EXPLODE3.Play(field, pointTo);
        SeDefine.EXPLODE3.Play();
        yield return new WaitForSeconds(0.6f);
        Destroy(missile);
        callback();
    }

    /// <summary>
    /// Refuses to start while a play runs, while reflector placement is off, or when none are
    /// owned. The grid is rebuilt on every drag so it matches the current field.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        if(_field.IsPlaying() || !_field.IsEnableSetReflector()) {
            return;
        }
        if(_num <= 0) {
            return;
        }
        RecalcEnablePoints();
        // DRAG_ICON_DIFF offsets the marker from the touch point so the finger doesn't cover it.
        var dragPos = eventData.position + CardBlock.DRAG_ICON_DIFF;
        _dragPosition = _field.setting.GetWorldPosition(dragPos);
        var iconPrefab = BattlePrefabCache.Get(BattlePrefab.MARKER);
        _dragIcon = Instantiate(iconPrefab, _dragPosition, Quaternion.identity);
        _dragIcon.transform.localScale *= _field.setting.GetObjectScale();
        _dragIcon.transform.localRotation = BattleSetting.OBJECT_QUATERNION_3D;
    }

    /// <summary>
    /// A non-null _dragIcon marks an active drag; OnDrag and OnEndDrag do nothing without one.
    /// </summary>
    private GameObject _dragIcon;
    private Vector3 _dragPosition;

    public void OnDrag(PointerEventData eventData) {
        if(_dragIcon != null) {
            var dragPos = eventData.position + CardBlock.DRAG_ICON_DIFF;
            _dragPosition = _field.setting.GetWorldPosition(dragPos);
            var point = _field.setting.GetNearFieldPoint(_dragPosition);
            // Over an invalid cell the marker follows the pointer at scale one; over a valid cell
            // it snaps to the cell at the field's marker level.
            if(_field.setting.IsOutOfField(point.x, point.y) || !IsEnablePoint(point)) {
                _dragIcon.transform.position = _dragPosition;
                _dragIcon.transform.localScale = Vector3.one;
                return;
            } else {
                var markerPos = _field.setting.GetGridPosition(point.x, point.y, _field.GetMarkerLevel(point.x, point.y));
                _dragIcon.transform.position = markerPos;
                _dragIcon.transform.localScale = Vector3.one * 2; // 目立たせておく
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if(_dragIcon != null) {
            // The field is cleared first so the drag counts as ended even while the confirmation
            // dialog is open.
            var icon = _dragIcon;
            _dragIcon = null;

            // Uses the last position stored by OnDrag rather than the end event's position.
            var point = _field.setting.GetNearFieldPoint(_dragPosition);
            if(_field.setting.IsOutOfField(point.x, point.y) || !IsEnablePoint(point)) {
                // An invalid drop moves the marker back to the slot over 0.1 seconds, then queues
                // its destruction.
                var startPoint = TransformCalc.CalcTargetDepthPosition(transform.position, 0);
                MoveTo.Animate(icon, 0.1f, startPoint);
                CallFunc.Animate(icon, () => {
                    Destroy(icon);
                });
                return;
            }

            StartCoroutine(ItemUseEffect(point, icon));
        }
    }

    private string GetItemConfirmText() {
        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_ADD_ENERGY) {
            return "指定した位置にエネルギーを配置します";
        }
        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_SET_PARALIZE) {
            return "指定した位置の敵をこのターン行動不能にします";
        }
        if(_itemId == MgrPersonalItem.PersonalItemId.BATTLE_BREAK_OBJECT) {
            return "指定した位置のオブジェクトを破壊します";
        }
        return "使用できないアイテムです";
    }

    /// <summary>
    /// Waits until the dialog window is gone, and drops the marker whatever the answer. The item
    /// button is off while the effect runs, and an item is spent only on success, so a failed use
    /// costs nothing. A declined use ends before the guide lines are redrawn.
    /// </summary>
    private IEnumerator ItemUseEffect(FieldPoint point, GameObject marker) {
        bool confirmYes = false;
        var window = DialogFunc.AddDialogYesNo(mItem.name, GetItemConfirmText(), () => {
            confirmYes = true;
        });
        yield return new WaitWhile(() => window != null);

        Destroy(marker);
        if(!confirmYes) {
            yield break;
        }
        _field.itemButton.SetEnable(false);

        var success = false;
        yield return EvalItemEffect(point, result => {
            success = result;
        });

        _field.itemButton.SetEnable(true);
        if(success) {
            // イイ感じにリロードする
            MgrPersonalItem.AddItem(mItem, -1, ItemChangeHistory.Reason.USE_ON_BATTLE);
            BattleHistoryFunc.AddUsedItem(mItem);
            SetInfo(_field, _itemId);
        }
        _field.RewriteGuideLines(true);
    }
}
