/*
 * Sends a name to register and reads the result string into Response by member name; an unknown
 * string makes Enum.Parse throw.
 */
using System;
using System.Text.Json;

/// <summary>
/// ユーザ名登録
/// </summary>
public class ApiRegUserName : ApiRequestBase
{
	public enum Response
	{
		OK,
		INVALID_LENGTH, // 文字数
		INVALID_CODE,   // 使用できない文字
		INVALID_TEXT,   // 使用できない文言
	}

	public Response response { get; private set; }

	public ApiRegUserName(string name) : base("reg_user_name")
	{
		AddParam("name", name);
	}

	protected override void OnResponse(JsonElement data)
	{
		response = (Response)Enum.Parse(typeof(Response), data.GetProperty("response").GetString());
	}
}
