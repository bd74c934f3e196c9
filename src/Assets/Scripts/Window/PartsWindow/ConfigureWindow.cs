/*
 * Settings dialog. Show places the prefab on top of the main canvas with a blocking layer, and the
 * layer's removal action is handed to Open. Open fills the fields from stored user values, after
 * which each control saves its change right away or opens an external page.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfigureWindow : DialogWindowBase {
    [SerializeField] InputField _nameField;
    [SerializeField] Toggle _toggleEnergy;
    
    public static void Show() {
        // インスペクター指定のキャンバスにダイアログを追加する
        MainCanvas canvas = MainCanvas.GetMainCanvas();
        // 重なるパネルを追加する
        Action removeLayer = canvas.AddInvalidLayer();
        // ウインドウを生成する
        GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/ConfigureWindow");
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(canvas.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;   
        // Moves the window to the end of the sibling order so it draws above the layer added just
        // before.
        obj.transform.SetAsLastSibling();
        ConfigureWindow window = obj.GetComponent<ConfigureWindow>();    
        window.Open(removeLayer);
    }

    // ウインドウを開く。
    public void Open(Action callback) {
        _nameField.text = MgrUserText.Get(UserTextKey.USER_NAME);
        _toggleEnergy.isOn = MgrUserValue.GetBool(UserValueKey.SETTING_HIDE_ENERGY);
        OpenWindow(callback, 0f);
    }

    // ユーザー名変更ボタンを押したとき
    public void OnClickChangeName() {
        SeDefine.BUTTON_OK.Play();
        // The callback refills the field from the stored name.
        RegNameWindow.CheckUpdateName(_nameField.text, null, delegate {
            _nameField.text = MgrUserText.Get(UserTextKey.USER_NAME);
        });
    }
    
    public void OnToggleEnergy() {
        SeDefine.BUTTON_OK.Play();
        // Saved on every toggle change; there is no separate confirm step.
        MgrUserValue.SetBool(UserValueKey.SETTING_HIDE_ENERGY, _toggleEnergy.isOn);
    }

    // 利用規約ボタンを押したとき
    public void OnClickTos() {
        SeDefine.BUTTON_CANCEL.Play();
        // Opens an external page through the platform's URL handler.
        Application.OpenURL("http://www.gamestudio.example/product/bombsparty/tos.html");
    }

    // プライバシーポリシーボタンを押したとき
    public void OnClickPrivacyPolicy() {
        SeDefine.BUTTON_CANCEL.Play();
        Application.OpenURL("http://www.gamestudio.example/product/bombsparty/privacypolicy.html");
    }

    // クレジットボタンを押したとき
    public void OnClickCredit() {
        SeDefine.BUTTON_CANCEL.Play();
        Application.OpenURL("http://www.gamestudio.example/product/bombsparty/credit.html");
    }
}
