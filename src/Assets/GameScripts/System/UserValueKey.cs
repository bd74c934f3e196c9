/// <summary>
/// ユーザーの単発数値データのキー
/// </summary>
public enum UserValueKey {
	TOS_AGREEMENT = 1,		// 利用規約に同意したか
	NAME_REWARD,			// 名前登録の報酬を受け取ったか
	VOLUME_BGM,				// BGM音量
	VOLUME_SE,				// SE音量
	SETTING_HIDE_ENERGY,	// エネルギーボタンを隠す設定
	SCENARIO_PLAY,			// シナリオ再生のための出撃中か
	STAGE_ITEM_USE,			// 出撃時に使うアイテム (IDはアイテムID)
	PURCHASED_COIN_NUM,		// ストアで購入した数
	MOVIE_RESET_TIME,		// 広告回数を補充した時刻
	MOVIE_REST_NUM,			// 広告の残り回数
	BONUS_ALICE_COUNT,		// ボーナスアリスのタッチ回数
	BONUS_ALICE_TOUCH_TIME,	// ボーナスアリスのタッチ時刻
	HIS_STAGE_RESULT_CREATE_ID,	// 出撃履歴の最新ID
	HIS_STAGE_RESULT_SENDED_ID,	// 出撃履歴の送信済みID
	HIS_ITEM_CHANGE_CREATE_ID,	// アイテム増減履歴の最新ID
	TUTORIAL_TALK_READED,	// チュートリアル会話を読んだか (IDはTutorialLock)
	HIS_ITEM_CHANGE_SENDED_ID,	// アイテム増減履歴の送信済みID
}
