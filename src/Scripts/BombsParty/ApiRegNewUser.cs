/*
 * Sends the reg_new_user request and stores the response's user_id string as the user ID.
 */
using System.Text.Json;

/// <summary>
/// ユーザ登録 (ユーザIDの発行)
/// </summary>
public class ApiRegNewUser : ApiRequestBase
{
	public ApiRegNewUser() : base("reg_new_user")
	{
	}

	protected override void OnResponse(JsonElement data)
	{
		MgrUserData.UpdateUserId(data.GetProperty("user_id").GetString());
	}
}
