/// <summary>
/// ユーザーの単発テキストデータのキー
/// </summary>
public enum UserTextKey {
	USER_NAME = 1,	// ユーザー名
}
