/*
 * Static helpers for the main pages: object pooling, the checks before entering a stage, and the
 * dialogs that start or shorten unlocking a treasure box and then open it. CheckStartStage runs a
 * storage check, an item check and a stamina check in that order. Each dialog choice that resolves
 * a problem calls CheckStartStage again with the storage check off, so a stage starts only after
 * the remaining checks pass. The unlock helpers fill ContainerWindow settings whose buttons start
 * or shorten unlocking through MgrTreasureBox, after a rewarded ad or a stone payment. They finish
 * through OpenTreasureBox, which collects the rewards and shows the opening window.
 */
using System.Collections.Generic;
using BombsParty.SaveData;
using UnityEngine;
using UnityEngine.UI;

//--------------------------------

public class PageCommonFunc {

    static System.Action gachaPageCallback;

    //--------------------------------

    static public T GetPooledObject<T>( List<T> pooledList, T baseObj ) where T : MonoBehaviour {
        // Reuses the first inactive pooled object; an item returns to the pool by being
        // deactivated.
        foreach( T pooled in pooledList ) {
            if( ! pooled.gameObject.activeSelf ) {
                pooled.gameObject.SetActive(true);
                return pooled;
            }
        }

        // With none free, clones baseObj under the same parent with the same scale and adds the
        // clone to the pool; baseObj itself is never added.
        var obj = GameObject.Instantiate( baseObj.gameObject );
        obj.SetActive( true );
        var trans = (RectTransform) obj.transform;
        trans.SetParent( baseObj.transform.parent );
        trans.localScale = baseObj.transform.localScale;

        var inst = obj.GetComponent<T>();
        pooledList.Add( inst );
        return inst;
    }

    //--------------------------------

    // ステージに行く前のチェックを行い、OKならシーン遷移
    static public void CheckStartStage( StageFileInfo fileInfo, bool withBoxCheck, List<MPersonalItem> useItems = null, System.Action failedCallback = null ) {
        // Callers pass withBoxCheck, but every retry passes false, so the full-storage warning
        // shows at most once per attempt.
        if( withBoxCheck && MgrTreasureBox.IsMax() ) {
            // 倉庫がいっぱいなのでコンテナを得られない
            DialogSetting data = new DialogSetting();
            data.windowType = DialogSetting.WindowType.WARNING;
            data.innerImagePath = "Sprites/Extra/box_x";
            data.innerImageScale = 1.5f;
            data.title = string.Empty;
            data.text = "格納庫がいっぱいのため、この出撃ではコンテナを得ることができません。\nこのまま出撃しますか？";
            data.closeButton = true;

            data.buttons = new List<DialogSetting.Button>();

            // このまま出撃
            {
                var btn = new DialogSetting.Button();
                btn.color = DialogSetting.ButtonColor.RED;
                btn.text = "このまま出撃";
                // Retries with the storage check off, so the item and stamina checks still run.
                btn.callback = () => {
                    CheckStartStage( fileInfo, false, useItems, failedCallback );
                };
                data.buttons.Add(btn);
            }


            // ガチャ表示画面にはステージ選択画面から来ていれば移動する
            if( PageSelecter.GetInstance() != null ) {
                // コンテナ確認
                var btn = new DialogSetting.Button();
                // When the main page selector exists, this offers a jump to the gacha page and
                // leaves the dialog open. Elsewhere it offers a cancel that runs failedCallback.
                btn.color = DialogSetting.ButtonColor.GREEN;
                btn.text = "コンテナを確認";
                btn.callback = () => {
                    // ダイアログを閉じない
                    PageSelecter.GetInstance().OnClickMenuGacha();
                };
                data.buttons.Add(btn);
            } else {
                // 出撃しない
                var btn = new DialogSetting.Button();
                btn.color = DialogSetting.ButtonColor.GREEN;
                btn.text = "出撃しない";
                btn.callback = failedCallback;
                btn.isCancel = true;
                data.buttons.Add(btn);
            }

            // 表示
            DialogFunc.AddDialog( data );

            return;
        }

        // 選んだアイテムを所持しているか
        if( useItems != null ) {
            foreach( var item in useItems ) {
                // Any listed item with a count of 0 stops the start here with a notice, before any
                // stamina is spent.
                if( MgrPersonalItem.GetItemNum(item) == 0 ) {
					DialogFunc.AddNoticeDialog(item.name + "を所持していません");
                    return;
                }
            }
        }

        // スタミナを1消費
        bool succUseLife = MgrUserData.AddLife(-1);
        // AddLife(-1) both checks and spends one stamina. If it fails, a recovery dialog appears
        // and the stage does not start.
        if( succUseLife == false ) {
            // 消費できませんでした
            System.Action funcUse5Stamina = () => {
                // 石でスタミナ回復
                System.Func<bool> funcWonder = () => {
                    // Stone recovery adds 5 stamina for 100 stones and then reruns the checks,
                    // which spend one of them; the result goes back to CheckUseStone.
                    if( MgrUserData.AddLife( 5 ) ) {
                        // 再チェックして遷移OKならシーン遷移
                        CheckStartStage( fileInfo, false, useItems, failedCallback );
                        return true;
                    } else {
                        return false;
                    }
                };

                ItemChangeHistory.ChangeInfo changeInfo = new ItemChangeHistory.ChangeInfo( ItemChangeHistory.Reason.RECOVER_LIFE );
                WonderStoneFunc.CheckUseStone( 100, changeInfo, funcWonder );
            };

            System.Action funcWatchMovie = () => {
                // DecCount uses up one ad reward. The stage is retried only when both it and
                // AddLife(1) succeed.
                if( MovieIncentiveFunc.DecCount() ) {
                    if( MgrUserData.AddLife( 1 ) ) {
                        // 再チェックして遷移OKならシーン遷移
                        CheckStartStage( fileInfo, false, useItems, failedCallback );
                    }
                }
            };


            DialogSetting data = new DialogSetting();
            data.text = "バッテリーの残量が不足しています";

            // ウォンダーストーン所持数が足りていれば選択肢を追加
            if( MgrPersonalItem.stoneNum >= 100 ) {
                // This option is offered only when the player holds at least 100 stones, the same
                // 100 that funcUse5Stamina charges.
                var btnSetting = new DialogSetting.ButtonForExchange();
                btnSetting.text = "補充して出撃";
                btnSetting.imagePath = "Sprites/Extra/IconBattery";
                btnSetting.currency = GameCurrency.VC_STONE;
                btnSetting.price = 100;
                btnSetting.callback = funcUse5Stamina;

                data.buttonForExchange = btnSetting;
            }

            data.buttons = new List<DialogSetting.Button>();

            // ライフの獲得条件を満たしていれば選択肢を追加
            if( MovieIncentiveFunc.isEnable ) {
                var btn = new DialogSetting.Button();
                btn.color = DialogSetting.ButtonColor.BLUE;
                btn.text = "広告見て出撃(残" + MovieIncentiveFunc.restCount + ")";
                // MakeUnityAdsRewardFunc wraps funcWatchMovie for the ad button.
                btn.callback = AdsManager.MakeUnityAdsRewardFunc( funcWatchMovie );
                data.buttons.Add(btn);
            }

            // 閉じる
            {
                var btn = new DialogSetting.Button();
                btn.color = DialogSetting.ButtonColor.RED;
                btn.text = "閉じる";
                btn.callback = failedCallback;
                btn.isCancel = true;
                data.buttons.Add(btn);
            }

            // 表示
            DialogFunc.AddDialog( data );

            return;
        }

        // アイテムの消費
        Debug.Log( string.Format( "LoadStage:{0:000}:{1}", fileInfo.stageIndex, fileInfo.fileName ) );
        // Stamina is already spent at this point. The chosen stage is recorded, and each used item
        // is flagged in user values before switching to battle.
        StageInfoFunc.SetCurrentStageInfo( fileInfo );

        if( useItems != null ) {
            foreach( var item in useItems ) {
                // One key per item id, built from STAGE_ITEM_USE.
                var key = UserValueKeyHelper.WithId(UserValueKey.STAGE_ITEM_USE, item.itemId);
                MgrUserValue.Set(key, 1);
            }
        }

        // シーン切り替え
        SceneLoader.ToBattle();
    }

    // コンテナ開錠導線ダイアログ(時短なし)
    static public void UnlockTreasureBoxStart( BombsParty.SaveData.PTreasureBox pTreasureBox, System.Action callback ) {

        // Starts unlocking without any time cut, then runs the caller's callback if one was given.
        System.Action funcStart = () => {
            // 時短なし開始
            MgrTreasureBox.StartOpenAction(pTreasureBox);
            if (callback != null)
            {
                callback();
            }
        };


        DialogSetting.Button btnData = new DialogSetting.Button();
        btnData.text = "開錠開始";
        btnData.color = DialogSetting.ButtonColor.BLUE;
        btnData.callback = () => {
            funcStart();
        };

        // ウィンドウ呼び出し
        DialogSetting.ButtonForTimeShorten btnTime = new DialogSetting.ButtonForTimeShorten();

        // 広告動画を見て開錠開始 ボタン
        if( MovieIncentiveFunc.isEnable ) {
            // The ad start cuts 3*60*60 = 10800 seconds off the unlock time.
            int decSeconds = 3 * 60 * 60;  // 3時間
            btnTime.isEnable = true;
            btnTime.text = "広告を見て開錠開始(残り" + MovieIncentiveFunc.restCount + "回)";
            btnTime.decSeconds = decSeconds;
            btnTime.callback = AdsManager.MakeUnityAdsRewardFunc( ()=> {
                if( MovieIncentiveFunc.DecCount() ) {
                    // 開錠開始
                    MgrTreasureBox.StartOpenAction( pTreasureBox, decSeconds );

                    // 動画終了で終了してしまった場合
                    if(pTreasureBox.stateIndex == BombsParty.SaveData.PTreasureBox.StateIndex.FINISHED) {
                        // If the cut covers the whole unlock time, the box is already finished and
                        // is opened at once.
                        OpenTreasureBox(pTreasureBox);
                    }

                    if( callback != null ) {
                        callback();
                    }
                }
            } );
        }


        // ダイアログ表示
        ContainerWindow.WindowSetting windowData = new ContainerWindow.WindowSetting();
        windowData.mBox = pTreasureBox.mData;
        windowData.pBox = pTreasureBox;
        windowData.timeButton = btnTime;
        windowData.exButton = btnData;
        ContainerWindow.Show( windowData );
    }

    // 石時短ダイアログ(時短あり)
    static public void UnlockTreasureBoxWithWp( BombsParty.SaveData.PTreasureBox pTreasureBox, string addInfo ) {
        UnlockTreasureBoxWithWp(pTreasureBox, addInfo, null);
    }

    // 石時短ダイアログ(時短あり)
    static public void UnlockTreasureBoxWithWp( BombsParty.SaveData.PTreasureBox pTreasureBox, string addInfo, System.Action succCallback ) {

        // For a box already unlocking, the end time is its stored openEndTime.
        System.DateTime openEndTime = TimeFunc.ToDateTime( pTreasureBox.openEndTime );

        bool isPending = (pTreasureBox.stateIndex == BombsParty.SaveData.PTreasureBox.StateIndex.PENDING);
        if( isPending ) {
            // 待機中であれば、現在斡旋から開錠にかかる予定の時刻を利用することになる
            var baseTime = TimeFunc.CurrentTime;
            // A pending box has not started yet, so its end time is now plus the master open time,
            // and the stone price is based on that.
            openEndTime = baseTime.AddSeconds( pTreasureBox.mData.openSeconds );
        }

        // wonder石
        int stoneNum = WonderStoneFunc.CalcStoneForShortenTime( openEndTime );


        // 広告動画を見て時短 ボタン
        DialogSetting.ButtonForTimeShorten btnTime = new DialogSetting.ButtonForTimeShorten();
        if( MovieIncentiveFunc.isEnable ) {
            // The ad cuts one hour (3600 s). For a pending box the button text reads as a start
            // instead, since the same action starts it first.
            int decSeconds = 60 * 60;  // 1時間
            btnTime.isEnable = true;
            btnTime.text = "広告を見て時短(残り" + MovieIncentiveFunc.restCount + "回)";
            if( isPending ) {
                btnTime.text = "広告を見て開錠開始(残り" + MovieIncentiveFunc.restCount + "回)";
            }
            btnTime.decSeconds = decSeconds;
            btnTime.callback = AdsManager.MakeUnityAdsRewardFunc( ()=> {
                if( MovieIncentiveFunc.DecCount() ) {
                    // 時短
                    MgrTreasureBox.StartOpenAction( pTreasureBox );
                    // StartOpenAction runs first, so a pending box is started before decSeconds is
                    // taken off.
                    MgrTreasureBox.DecOpenTime( pTreasureBox, decSeconds );

                    // 動画終了で終了してしまった場合
                    if(pTreasureBox.stateIndex == BombsParty.SaveData.PTreasureBox.StateIndex.FINISHED) {
                        OpenTreasureBox(pTreasureBox);
                    }
                }
            } );
        }


        // wonder石で時短 ボタン
        System.Action funcUseWonder = () => {
            System.Func<bool> funcWonder = () => {

                // 時短なし開始
                MgrTreasureBox.StartOpenAction(pTreasureBox);

                // Sets the end time to now. A false result stops before opening; true is returned
                // only after the box opens and succCallback runs.
                bool succeed = MgrTreasureBox.UpdateOpenTime( pTreasureBox, TimeFunc.CurrentTime );
                if( ! succeed ) {
                    return false;
                }

                // コンテナ開封
                OpenTreasureBox(pTreasureBox);

                if( succCallback != null ) {
                    succCallback();
                }
                return true;
            };

            ItemChangeHistory.ChangeInfo changeInfo = new ItemChangeHistory.ChangeInfo(
                                                                ItemChangeHistory.Reason.BOX_TIME_SHORTEN,
                                                                pTreasureBox.treasureBoxId );
            // stoneNum was priced when the dialog was built, not when the button is clicked.
            WonderStoneFunc.CheckUseStone( stoneNum, changeInfo, funcWonder);
        };

        // ウォンダーストーンで時短というボタン情報
        var btnWp = new DialogSetting.ButtonForExchange();
        btnWp.text = "WSで今すぐ開く";
        btnWp.imagePath = "Sprites/Extra/IconContainerKey";
        btnWp.currency = GameCurrency.VC_STONE;
        btnWp.price = stoneNum;
        btnWp.callback = funcUseWonder;


        // ダイアログ表示
        ContainerWindow.WindowSetting windowData = new ContainerWindow.WindowSetting();
        windowData.mBox = pTreasureBox.mData;
        windowData.pBox = pTreasureBox;
        windowData.warningText = addInfo;
        windowData.timeButton = btnTime;
        windowData.stoneButton = btnWp;
        ContainerWindow.Show( windowData );
    }

    // 開錠開始から開封まで
    static public GachaOpenWindow OpenTreasureBox( BombsParty.SaveData.PTreasureBox pTreasureBox ) {
        // 開封完了 & 報酬獲得
        var resultList = MgrTreasureBox.FinishOpenAction( pTreasureBox );
        // A null reward list shows the fatal error and makes this return null, so callers must
        // handle null.
        if( resultList == null ) {
            // エラー
            DialogFunc.AddErrorFatal();
            return null;
        }

        // Passes the rewards as an array to the opening window and returns that window.
        return GachaOpenWindow.Show( pTreasureBox.mData, resultList.ToArray() );
    }

    //--------------------------------

    static private void OnClickNoStone() {
        // ガチャ表示画面に移動する
        PageSelecter.GetInstance().OnClickMenuGacha();
    }

}
