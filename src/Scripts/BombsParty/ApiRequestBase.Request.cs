/*
 * Builds a GET request from the API name and the added parameters, sends it with WWW and parses
 * the JSON reply. Execute must be yielded to its end before result or data is read. result stays
 * false on a transport error, a status other than ok, or any exception while parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// ゲームサーバへのリクエスト
/// </summary>
public partial class ApiRequestBase
{
	// ゲームサーバのアドレス (環境変数 BOMBSPARTY_SERVER で設定)
	public static string API_SERVER_URL = Environment.GetEnvironmentVariable("BOMBSPARTY_SERVER") ?? "http://127.0.0.1:18080/";

	private string _api;
	private List<KeyValuePair<string, string>> _params = new List<KeyValuePair<string, string>>();

	// 通信に成功し、サーバが受け付けたか
	public bool result { get; private set; }

	// サーバの応答
	public JsonElement data { get; private set; }

	public ApiRequestBase(string api)
	{
		_api = api;
	}

	public ApiRequestBase AddParam(string key, object value)
	{
		// Values become invariant-culture strings, so 1.5 stays 1.5 whatever the device locale is.
		_params.Add(new KeyValuePair<string, string>(key, Convert.ToString(value, CultureInfo.InvariantCulture)));
		return this;
	}

	// 応答の読み取り (各APIで実装)
	protected virtual void OnResponse(JsonElement data)
	{
	}

	public IEnumerator Execute()
	{
		result = false;

		StringBuilder url = new StringBuilder(API_SERVER_URL).Append(_api);
		// Copied so that user_id is not added to _params again on each Execute.
		List<KeyValuePair<string, string>> param = new List<KeyValuePair<string, string>>(_params);
		if (MgrUserData.isRegistered)
		{
			// When the user is registered, user_id is the first parameter.
			param.Insert(0, new KeyValuePair<string, string>("user_id", MgrUserData.userId));
		}
		for (int i = 0; i < param.Count; i++)
		{
			// Example: a=1 and b=x y give ?a=1&b=x%20y.
			url.Append(i == 0 ? '?' : '&').Append(param[i].Key).Append('=').Append(Uri.EscapeDataString(param[i].Value));
		}

		WWW www = new WWW(url.ToString());
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			TraceLog.Log("API " + _api + " : " + www.error);
			yield break;
		}

		result = ReadResponse(www.text);
	}

	private bool ReadResponse(string text)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				JsonElement root = doc.RootElement;
				if (root.GetProperty("status").GetString() != "ok")
				{
					TraceLog.Log("API " + _api + " : " + text);
					return false;
				}
				// Cloned because the document is disposed when the using block ends.
				data = root.Clone();
				OnResponse(data);
				return true;
			}
		}
		catch (Exception e)
		{
			TraceLog.Error(e);
			return false;
		}
	}
}
