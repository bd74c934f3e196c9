/// <summary>
/// UserValueKey の補助
/// </summary>
public class UserValueKeyHelper {
	/// <summary>
	/// ID付きのキーを作る
	/// </summary>
	public static MgrUserValue.UserValueKeyWithId WithId(UserValueKey key, int id) {
		MgrUserValue.UserValueKeyWithId keyId;
		keyId.key = key;
		keyId.id = id;
		return keyId;
	}
}
