/*
 * Volume dialog with BGM and SE sliders. Opening loads the saved volumes, stored as integer
 * percents, into the bars. Moving a bar applies the volume to the sound manager straight away
 * without saving it. Decide saves both bar values as rounded percents when the window closes.
 * Cancel restores the manager to the saved values, so unsaved changes are dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSettingWindow : DialogWindowBase {

    public const int DEFAULT_VALUE_BGM = 70;
    public const int DEFAULT_VALUE_SE = 100;

    public const int MAX_VOLUME_VALUE = 100;

    [SerializeField]
    private SoundSettingBar _barBgm;

    [SerializeField]
    private SoundSettingBar _barSe;

    public static void Show() {

        MainCanvas canvas = MainCanvas.GetMainCanvas();
        System.Action modalCancel = canvas.AddInvalidLayer();

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/SoundSettingWindow");
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(canvas.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.SetAsLastSibling();

        SoundSettingWindow window = obj.GetComponent<SoundSettingWindow>();
        window.Open( modalCancel );
    }

    public void Open( System.Action callback ) {

        // Assigning value does not fire the change callback, so opening the window leaves the
        // current volumes untouched.
        _barBgm.value = GetCurrentBgmVolume();
        _barBgm.SetChangeCallback( ( float rate ) => {
            SoundMgr.Instance.SetBgmVolume( rate );
        } );

        _barSe.value = GetCurrentSeVolume();
        // Only the SE bar plays a sound on release, which lets the user hear the new effect
        // volume.
        _barSe.SetDecideCallback( () => {
            SeDefine.BUTTON_OK.Play();
        } );
        _barSe.SetChangeCallback( ( float rate ) => {
            SoundMgr.Instance.SetSeVolume( rate );
        } );

        OpenWindow( callback, 0f );
    }

    public void OnClickDecide() {
        SeDefine.BUTTON_OK.Play();

        CloseWindow(() => {
            // 値を保存
            MgrUserValue.Set( UserValueKey.VOLUME_BGM, (long)Mathf.Round( _barBgm.value * 100f ) );
            MgrUserValue.Set( UserValueKey.VOLUME_SE, (long)Mathf.Round( _barSe.value * 100f ) );
        } );
    }

    public void OnClickCancel() {
        SeDefine.BUTTON_CANCEL.Play();

        CloseWindow(() => {
            // 保存されている値に戻す
            SoundMgr.Instance.SetBgmVolume( GetCurrentBgmVolume() );
            SoundMgr.Instance.SetSeVolume( GetCurrentSeVolume() );
        } );
    }

    /// <summary>
    /// Converts the stored percent to 0..1. A missing value uses the default of 70, which gives
    /// 0.7.
    /// </summary>
    public static float GetCurrentBgmVolume() {
        return 0.01f * MgrUserValue.Get( UserValueKey.VOLUME_BGM, DEFAULT_VALUE_BGM );
    }

    public static float GetCurrentSeVolume() {
        return 0.01f * MgrUserValue.Get( UserValueKey.VOLUME_SE, DEFAULT_VALUE_SE );
    }
}
