/// <summary>
/// メイン画面のチュートリアル会話
/// </summary>
public class TutorialFunc {
	/// <summary>
	/// 機能が解放されたときに一度だけ流す会話 (TalkData/tutorial_[機能名])
	/// </summary>
	static readonly TutorialLock[] TUTORIAL_TALKS = {
		TutorialLock.MENU_CONTAINER,
		TutorialLock.MENU_DECK,
	};

	/// <summary>
	/// MENU_CONTAINER gives tutorial_menu_container.
	/// </summary>
	static string GetTalkFileName( TutorialLock lockId ) {
		return "tutorial_" + lockId.ToString().ToLower();
	}

	/// <summary>
	/// 解放されたのにまだ読んでいないチュートリアル会話があれば開始
	/// </summary>
	static public void CheckStartTutorialTalk() {
		// 会話中
		if( TalkWindow.GetInstance() != null ) {
			return;
		}
		// ステージクリアの演出中 (次のステージの会話が終わってから)
		PageSelecter pageSelecter = PageSelecter.GetInstance();
		// With no page selector the stage-select check is skipped.
		StageSelect stageSelect = pageSelecter == null ? null : (StageSelect)pageSelecter.GetMainPage( PageSelecter.PageIndex.STAGE_SELECT );
		if( stageSelect != null && ! stageSelect.isStageSelectEnable ) {
			return;
		}

		// Each call handles at most the first talk in list order that is unlocked and unread; any
		// later talk waits for another call.
		foreach( TutorialLock lockId in TUTORIAL_TALKS ) {
			if( TutorialLockHelper.Locked( lockId ) ) {
				continue;
			}
			var key = UserValueKeyHelper.WithId( UserValueKey.TUTORIAL_TALK_READED, (int)lockId );
			if( MgrUserValue.Get( key, 0L ) != 0L ) {
				continue;
			}
			// リフレクターの会話はコンテナを開けてから
			if( lockId == TutorialLock.MENU_DECK && MgrReflector.GetArrayCount() == 0 ) {
				// This returns instead of continuing, so no entry after MENU_DECK is checked until
				// a reflector exists.
				return;
			}

			if( TalkFunc.CheckStartTalk( GetTalkFileName( lockId ), 0, true, null ) != null ) {
				// The talk is marked read only if it actually started, so a failed start is tried
				// again on the next call.
				MgrUserValue.Set( key, 1L );
			}
			return;
		}
	}
}
