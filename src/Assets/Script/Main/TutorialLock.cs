/// <summary>
/// チュートリアルが終わるまで使えない機能
/// (解放されるステージは TutorialLockHelper)
/// </summary>
public enum TutorialLock {
	/// <summary>
	/// Values are cast to int as ids for TUTORIAL_TALK_READED keys. Reordering members changes
	/// which saved flag each one reads.
	/// </summary>
	MENU_CONTAINER,		// コンテナページ
	MENU_DECK,			// リフレクターページ
	CONTAINER_UNLOCK,	// コンテナの自由な開錠
	MENU_SHOP,			// ショップページ (利用規約・ユーザー登録もここから)
	INPUT_NAME,			// 名前入力
	LOGIN_BONUS,		// ログインボーナス
	MOVIE_INCENTIVE,	// 広告視聴の報酬
}
