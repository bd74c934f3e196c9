/*
 * Holds the shared registrations for the main canvas, dialog, loading, progress, gacha result and
 * sound setting prefabs, plus the helpers every GameRegistry part uses. AddButton attaches a
 * Button with one listener. ReplaceChildWith swaps a child named after a field for a reference to
 * another object. SetField writes any instance field by name through reflection.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class GameRegistry
{
    static void RegisterCommon()
    {
        // 画面の一番上のキャンバス（ダイアログなどの置き場）
        UnityHost.RegisterPrefab("Prefabs/Parts/MainCanvas", () => {
            var mainCanvas = UnityHost.Create<MainCanvas>("MainCanvas");
            mainCanvas.gameObject.AddComponent<Canvas>();
            // The _invalidLayer child starts inactive.
            mainCanvas.transform.Find("_invalidLayer").gameObject.SetActive(false);
            return mainCanvas.gameObject;
        });

        UnityHost.RegisterPrefab("Prefabs/Parts/DialogWindow", () => {
            var window = UnityHost.Create<DialogWindow>("DialogWindow");
            window.transform.Find("_text").gameObject.AddComponent<ContentSizeFitter>();
            window.transform.Find("_closeButton").GetComponent<Button>().onClick.AddListener(window.OnClickCloseButton);
            // With true, GetComponentInChildren also finds inactive objects, but it returns only
            // the first match. So just one DialogButton and one DialogButtonStone are wired here.
            var button = window.GetComponentInChildren<DialogButton>(true);
            AddButton(button.gameObject, button.OnButtonClick);
            var stone = window.GetComponentInChildren<DialogButtonStone>(true);
            AddButton(stone.gameObject, stone.OnButtonClick);
            return window.gameObject;
        });

        UnityHost.RegisterPrefab("Prefabs/Parts/LoadingParts", () => UnityHost.Create<LoadingParts>("LoadingParts").gameObject);

        UnityHost.RegisterPrefab("Prefabs/Parts/ProgressWindow", () => UnityHost.Create<ProgressWindow>("ProgressWindow").gameObject);

        UnityHost.RegisterPrefab("Prefabs/InGame/Gacha/GachaResultItems", () => {
            var items = UnityHost.Create<GachaResultItems>("GachaResultItems");
            // Moves the reward entry under the list object, keeping its local transform.
            items.GetComponentInChildren<DialogReward>(true).transform.SetParent(items.list.transform, false);
            return items.gameObject;
        });

        UnityHost.RegisterPrefab("Prefabs/Parts/SoundSettingWindow", () => {
            var window = UnityHost.Create<SoundSettingWindow>("SoundSettingWindow");
            // Each new button object starts at the scene root and is then parented under the
            // window with its local values kept.
            AddButton(new GameObject("ButtonDecide"), window.OnClickDecide).transform.SetParent(window.transform, false);
            AddButton(new GameObject("ButtonCancel"), window.OnClickCancel).transform.SetParent(window.transform, false);
            return window.gameObject;
        });
    }

    // Unity のボタンのように、押されたら onClick の処理を呼ぶ
    static Button AddButton(GameObject obj, UnityAction onClick)
    {
        // Returns the Button so callers can chain transform.SetParent onto a freshly made object.
        var button = obj.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    // ホストが field の参照先として作った子を消し、シーンやプレハブの中の別のオブジェクトを参照させる
    static void ReplaceChildWith(Component owner, string field, Component value)
    {
        // The child is looked up by the field's own name; when no such child exists, only the
        // field is set.
        var old = owner.transform.Find(field);
        // Destroyed immediately, so a later Find by the same name no longer returns it.
        if (old != null) Object.DestroyImmediate(old.gameObject);
        SetField(owner, field, value);
    }

    // シーンやプレハブのファイルが持つ参照を、コンポーネントの [SerializeField] に入れる
    static void SetField(Component owner, string field, object value)
    {
        // The field is looked up on owner's runtime type, public or not. An unknown name makes
        // GetField return null and SetValue throw NullReferenceException. Private fields declared
        // only on a base class are not found.
        owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, value);
    }
}
