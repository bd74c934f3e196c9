/// <summary>
/// ゲームサーバへのリクエストの基底
/// (リクエスト処理は別ファイル)
/// </summary>
public partial class ApiRequestBase
{
	/// <summary>
	/// 接続先サーバの識別ID (セーブデータのキーの頭に付けて、接続先ごとにデータを分ける)
	/// </summary>
	public static readonly string API_SERVER_ID = "BombsParty";
}
