/// <summary>
/// TutorialLock の解放判定
/// </summary>
public class TutorialLockHelper {
	/// <summary>
	/// 解放されるステージ (このステージをクリアすると解放)
	/// </summary>
	static string GetUnlockStageId( TutorialLock lockId ) {
		// Every lock except the two menu locks opens at stage1-3.
		switch( lockId ) {
			// 最初のクリアでコンテナを手に入れ、コンテナとリフレクターのチュートリアル
			case TutorialLock.MENU_CONTAINER:
			case TutorialLock.MENU_DECK:
				return "stage1-1";
			// リフレクターを使うステージを終えるとチュートリアル終了
			default:
				return "stage1-3";
		}
	}

	/// <summary>
	/// まだ使えないか
	/// </summary>
	static public bool Locked( TutorialLock lockId ) {
		int clearedIndex = StageInfoFunc.GetStageIndex( MgrUserData.maxStageId, 0 );
		int unlockIndex = StageInfoFunc.GetStageIndex( GetUnlockStageId( lockId ), 0 );
		// An id missing from the list maps to 0, so with no listed max stage, a lock whose stage
		// is listed stays locked.
		return clearedIndex < unlockIndex;
	}
}
