/*
 * Name entry dialog together with the shared validation and registration path. CheckUpdateName
 * first checks the input locally: it must be non-empty, contain no half- or full-width spaces, be
 * at most 8 characters long and differ from the current name. It then shows the waiting overlay
 * and runs the server request in a background coroutine. On success the name is stored, a one-time
 * stone reward is granted if it is still unclaimed, and the success and close callbacks run in
 * that order.
 */
using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 名前設定
/// </summary>
public class RegNameWindow : DialogWindowBase {
    /// <summary>
    /// Number of stones granted the first time a name is registered successfully.
    /// </summary>
    private const int REWARD_STONE_NUM = 100;

    [SerializeField]
    private InputField _inputField;

    [SerializeField]
    private Text _rewardText;

    private Action _succCallback;

    public static RegNameWindow Show( Action succCallback = null ) {

        MainCanvas canvas = MainCanvas.GetMainCanvas();
        Action modalCancel = canvas.AddInvalidLayer();

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Parts/RegNameWindow");
        GameObject obj = Instantiate(prefab);
        obj.transform.SetParent(canvas.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        obj.transform.SetAsLastSibling();

        RegNameWindow window = obj.GetComponent<RegNameWindow>();
        window.Open( modalCancel, succCallback );

        return window;
    }

    public void Open( Action callback, Action succCallback ) {
        string currName = MgrUserText.Get( UserTextKey.USER_NAME );

        _inputField.text = currName;
        // The reward note appears only when no name has been set yet, matching the one-time
        // reward.
        _rewardText.gameObject.SetActive( currName.Length == 0 );

        _succCallback = succCallback;

        // When opened through Show, callback is the rollback returned by AddInvalidLayer.
        OpenWindow( callback, 0f );
    }

    public void OnClickDicide() {
        // CloseWindow is passed as the close callback. The dialog therefore stays open on local
        // validation failures and on names the server rejects, so the user can retry.
        CheckUpdateName( _inputField.text, CloseWindow, _succCallback );
    }

    public static void CheckUpdateName( string inputName, Action cbClose, Action cbSucc ) {
        string currName = MgrUserText.Get( UserTextKey.USER_NAME );

        // 名前が入力されていない時はreturn
        if( inputName.Length == 0 ) {
            DialogFunc.AddWarningDialog( "名前を入力してください" );
            return;
        }

        // 空白を含む
        if( inputName.Contains( " " ) || inputName.Contains( "　" ) ) {
            DialogFunc.AddWarningDialog( "スペースは使用できません" );
            return;
        }

        // 名前の文字数制限
        if( inputName.Length > 8 ) {
            DialogFunc.AddWarningDialog( string.Format( "名前に使用できる文字は{0}文字までです", 8 ) );
            return;
        }

        // 現在の名前と同じ
        if( currName.Equals( inputName ) ) {
            DialogFunc.AddWarningDialog( "名前を変更しました" );
            
            if (cbClose != null) {
                cbClose();
            }

            return;
        }

        // StartRegName hides this overlay as soon as the request finishes, before it branches on
        // the result.
        WaitingWindow.Show();

        BackgroundThread.Start(StartRegName(inputName, cbClose, cbSucc));
    }

    private static IEnumerator StartRegName(string inputName, Action cbClose, Action cbSucc) {
        ApiRegUserName api = new ApiRegUserName(inputName);
        yield return BackgroundThread.Start(api.Execute());

        WaitingWindow.Hide();

        // A failed request closes the dialog. The rejections below leave it open instead.
        if (!api.result) {
            DialogFunc.AddWarningDialog("通信に失敗しました。通信環境の良いところで再度登録してください");

            if (cbClose != null) {
                cbClose();
            }
            yield break;
        }

        if (api.response == ApiRegUserName.Response.INVALID_LENGTH) {
            DialogFunc.AddWarningDialog(string.Format("名前に使用できる文字は{0}文字までです", 8));
            yield break;
        }
        if (api.response == ApiRegUserName.Response.INVALID_CODE) {
            DialogFunc.AddWarningDialog("使用できない文字が含まれています");
            yield break;
        }
        if (api.response == ApiRegUserName.Response.INVALID_TEXT) {
            DialogFunc.AddWarningDialog("使用できない文言が含まれています");
            yield break;
        }

        // OK
        SeDefine.BUTTON_OK.Play();

        DialogFunc.AddNoticeDialog("名前を変更しました");
        MgrUserText.Set(UserTextKey.USER_NAME, inputName);
        // The flag is set before the reward is sent, so a stored flag of 1 prevents any second
        // grant.
        if (MgrUserValue.Get(UserValueKey.NAME_REWARD, 0L) == 0L) {
            MgrUserValue.Set(UserValueKey.NAME_REWARD, 1L);
            RewardData reward = RewardData.createStoneReward(REWARD_STONE_NUM);
            RewardFunc.SendReward(reward, ItemChangeHistory.Reason.NAME_FIX_REWARD);
        }

        // The success callback runs before the close callback.
        if (cbSucc != null) {
            cbSucc();
            cbSucc = null;
        }
        if (cbClose != null) {
            cbClose();
        }
    }
}
