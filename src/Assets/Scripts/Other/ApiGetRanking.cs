/*
 * Requests a stage ranking, sending the player's score, and reads the response into the top
 * entries and the player's own entry. OnResponse expects a top array and a mine object. Each entry
 * must have rank, name, icon and score, and a missing property makes GetProperty throw
 * KeyNotFoundException.
 */
using System.Text.Json;

/// <summary>
/// ステージのスコアランキング取得
/// </summary>
public class ApiGetRanking : ApiRequestBase
{
	public class RankingData
	{
		public int rank;     // 0以下は圏外
		public string name;
		public string icon;
		public int score;
	}

	public RankingData[] topRanks { get; private set; }

	public RankingData myRank { get; private set; }

	public ApiGetRanking(string stageId, int score) : base("get_ranking")
	{
		AddParam("stage_id", stageId);
		AddParam("score", score);
	}

	protected override void OnResponse(JsonElement data)
	{
		JsonElement top = data.GetProperty("top");
		topRanks = new RankingData[top.GetArrayLength()];
		for (int i = 0; i < topRanks.Length; i++)
		{
			topRanks[i] = ToRankingData(top[i]);
		}
		myRank = ToRankingData(data.GetProperty("mine"));
	}

	private static RankingData ToRankingData(JsonElement json)
	{
		RankingData ranking = new RankingData();
		ranking.rank = json.GetProperty("rank").GetInt32();
		ranking.name = json.GetProperty("name").GetString();
		ranking.icon = json.GetProperty("icon").GetString();
		ranking.score = json.GetProperty("score").GetInt32();
		return ranking;
	}
}
