/*
 * On click, if the field allows retiring, plays a select sound and shows a yes/no dialog whose yes
 * callback fails the stage with RETIRE.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BattleBackButton : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    [SerializeField]
    private Field _field;

    public void OnPointerClick(PointerEventData eventData)
	{
        if (!_field.IsEnableRetire()) {
            return;
        }
        SeDefine.BUTTON_SELECT.Play();

        System.Action callFunc = (() => {
            _field.StageClearFailed(BattleResult.RETIRE);
        });
        DialogFunc.AddDialogYesNo(string.Empty, "あきらめますか？", callFunc);
    }
}
