// Stand-in for the Bombs Party game server (not game code).
// A small HTTP server on loopback only: keeps users, names, stage results and rankings, item change
// histories and reflectors, hands out the daily login bonus, the day's shop items and the server time.
// The game's Api* classes talk to it through UnityEngine.WWW (GET, answers in JSON: {"status":"ok",...} or {"status":"error","message":...}).
// Start it in-process: GameServerStandIn.Start("http://127.0.0.1:18080/") (saveFile keeps the data across runs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class GameServerStandIn
{
    public class User
    {
        public string name = "";
        public long purchasedStoneNum;
        public Dictionary<string, int> bestScores = new Dictionary<string, int>();
        public List<int> bonusDates = new List<int>();
        /// <summary>item change history by his_index</summary>
        public Dictionary<int, ItemChange> itemChanges = new Dictionary<int, ItemChange>();
        /// <summary>reflectors by reflector id</summary>
        public Dictionary<int, Reflector> reflectors = new Dictionary<int, Reflector>();
    }

    public class ItemChange
    {
        public string reason;
        public string targetIds;
        public int itemId, changeNum, afterNum;
        public long time;
    }

    public class Reflector
    {
        public int level, havingNum, deckPosIndex;
    }

    class State
    {
        public int lastUserNo = 100000000;
        public Dictionary<string, User> users = new Dictionary<string, User>();
    }

    static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { IncludeFields = true };
    static readonly string[] NG_WORDS = { "admin", "運営", "死ね" };
    // the day's limited-time shop items (the same every day): an energy pack and a container at a daily price, 1 and 2 a day
    static readonly object[] DAILY_SHOP_ITEMS =
    {
        ShopItem(1, "VC_STONE", 50, 1, Reward("PERSONAL_ITEM", 11, 1)),
        ShopItem(2, "VC_STONE", 100, 2, Reward("TREASURE_BOX", 12, 1)),
    };

    static HttpListener _listener;
    static State _state = new State();
    static string _saveFile;
    static readonly object _lock = new object();

    /// <summary>Starts listening on baseUrl (loopback only; null = a free port). Returns the base url.</summary>
    public static string Start(string baseUrl = null, string saveFile = null)
    {
        Stop();
        if (baseUrl == null)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            baseUrl = "http://127.0.0.1:" + port + "/";
        }
        var uri = new Uri(baseUrl);
        if (!IPAddress.TryParse(uri.Host, out var ip) || !IPAddress.IsLoopback(ip))
        {
            throw new ArgumentException("the game server stand-in listens on loopback only: " + baseUrl);
        }
        lock (_lock)
        {
            _saveFile = saveFile;
            _state = (saveFile != null && File.Exists(saveFile))
                ? JsonSerializer.Deserialize<State>(File.ReadAllText(saveFile), JSON)
                : new State();
        }
        var listener = new HttpListener();
        listener.Prefixes.Add(uri.GetLeftPart(UriPartial.Authority) + "/");
        listener.Start();
        _listener = listener;
        var thread = new Thread(() => Serve(listener)) { IsBackground = true, Name = "GameServerStandIn" };
        thread.Start();
        return uri.GetLeftPart(UriPartial.Authority) + "/";
    }

    public static void Stop()
    {
        if (_listener == null) return;
        try { _listener.Close(); } catch (Exception) { }
        _listener = null;
    }

    /// <summary>What the server keeps about a user (null if unknown). For tests.</summary>
    public static User GetUser(string userId)
    {
        lock (_lock)
        {
            return _state.users.TryGetValue(userId ?? "", out var u) ? u : null;
        }
    }

    /// <summary>Registers a user with a name and a best score (other players of a ranking). For tests.</summary>
    public static string AddPlayer(string name, string stageId, int score)
    {
        lock (_lock)
        {
            string id = NewUser();
            _state.users[id].name = name;
            _state.users[id].bestScores[stageId] = score;
            Save();
            return id;
        }
    }

    static void Serve(HttpListener listener)
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
        }
    }

    static void Answer(HttpListenerContext ctx)
    {
        int code = 200;
        object body;
        try
        {
            var q = ctx.Request.QueryString;
            string api = ctx.Request.Url.AbsolutePath.Trim('/');
            lock (_lock)
            {
                body = Handle(api, q, ref code);
                if (code == 200) Save();
            }
        }
        catch (Exception e)
        {
            code = 400;
            body = Error(e.Message);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body, JSON));
        try
        {
            ctx.Response.StatusCode = code;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
        catch (Exception) { }
    }

    static object Handle(string api, System.Collections.Specialized.NameValueCollection q, ref int code)
    {
        if (api == "time")
        {
            return Ok(new Dictionary<string, object> { { "time", DateTimeOffset.UtcNow.ToUnixTimeSeconds() } });
        }
        if (api == "reg_new_user")
        {
            return Ok(new Dictionary<string, object> { { "user_id", NewUser() } });
        }

        User user;
        if (!_state.users.TryGetValue(q["user_id"] ?? "", out user))
        {
            code = 404;
            return Error("unknown user");
        }

        switch (api)
        {
            case "reg_user_name":
            {
                string name = q["name"] ?? "";
                string response = "OK";
                if (name.Length == 0 || name.Length > 8) response = "INVALID_LENGTH";
                else if (name.Any(c => char.IsControl(c) || char.IsWhiteSpace(c) || char.IsSurrogate(c))) response = "INVALID_CODE";
                else if (NG_WORDS.Any(w => name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)) response = "INVALID_TEXT";
                if (response == "OK") user.name = name;
                return Ok(new Dictionary<string, object> { { "response", response } });
            }
            case "reg_stage_result":
            {
                string stageId = q["stage_id"];
                int score = int.Parse(q["score"]);
                if (!user.bestScores.TryGetValue(stageId, out int best) || best < score)
                {
                    user.bestScores[stageId] = score;
                }
                return Ok(new Dictionary<string, object>());
            }
            case "get_ranking":
            {
                string stageId = q["stage_id"];
                int score = int.Parse(q["score"]);
                string self = q["user_id"];
                // 各ユーザのベストスコア (自分は送られてきたスコアとの高い方)
                var entries = _state.users
                    .Select(p => new { id = p.Key, p.Value.name, score = Best(p.Value, stageId, p.Key == self ? score : 0) })
                    .Where(e => e.score > 0)
                    .OrderByDescending(e => e.score).ThenBy(e => e.id)
                    .ToList();
                var top = entries.Take(5).Select(e => Rank(1 + entries.Count(o => o.score > e.score), e.name, e.id, e.score)).ToList();
                int mineScore = Best(user, stageId, score);
                int mineRank = mineScore > 0 ? 1 + entries.Count(o => o.score > mineScore) : 0;
                return Ok(new Dictionary<string, object> { { "top", top }, { "mine", Rank(mineRank, user.name, q["user_id"], mineScore) } });
            }
            case "daily_data":
            {
                int dateIndex = int.Parse(q["date_index"]);
                var bonus = new List<object>();
                if (!user.bonusDates.Contains(dateIndex))
                {
                    user.bonusDates.Add(dateIndex);
                    // 本日のログインボーナス: ワンダーコイン 500 枚とワンダーストーン 10 個
                    bonus.Add(new Dictionary<string, object> { { "rewards", new[] { Reward("PERSONAL_ITEM", 2, 500), Reward("PERSONAL_ITEM", 1, 10) } } });
                }
                return Ok(new Dictionary<string, object>
                {
                    { "date_index", dateIndex },
                    { "login_bonus", bonus },
                    { "shop_items", DAILY_SHOP_ITEMS },
                    { "movie_ads_incentive", 5 },
                });
            }
            case "sync_data":
            {
                if (q["purchased_stone_num"] != null) user.purchasedStoneNum = long.Parse(q["purchased_stone_num"]);
                // reflectors: "id:level:havingNum:deckPosIndex,..."
                foreach (string r in (q["reflectors"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
                {
                    int[] v = r.Split(':').Select(int.Parse).ToArray();
                    user.reflectors[v[0]] = new Reflector { level = v[1], havingNum = v[2], deckPosIndex = v[3] };
                }
                return Ok(new Dictionary<string, object>());
            }
            case "reg_item_change":
            {
                user.itemChanges[int.Parse(q["his_index"])] = new ItemChange
                {
                    reason = q["reason"],
                    targetIds = q["target_ids"] ?? "",
                    itemId = int.Parse(q["item_id"]),
                    changeNum = int.Parse(q["change_num"]),
                    afterNum = int.Parse(q["after_num"]),
                    time = long.Parse(q["time"]),
                };
                return Ok(new Dictionary<string, object>());
            }
        }
        code = 404;
        return Error("unknown api: " + api);
    }

    static int Best(User user, string stageId, int score)
    {
        return user.bestScores.TryGetValue(stageId, out int best) ? Math.Max(best, score) : score;
    }

    static string NewUser()
    {
        string id = (++_state.lastUserNo).ToString();
        _state.users[id] = new User();
        return id;
    }

    static Dictionary<string, object> Rank(int rank, string name, string icon, int score)
    {
        return new Dictionary<string, object> { { "rank", rank }, { "name", name }, { "icon", icon }, { "score", score } };
    }

    static Dictionary<string, object> Reward(string type, int id, int num)
    {
        return new Dictionary<string, object> { { "type", type }, { "id", id }, { "num", num } };
    }

    static Dictionary<string, object> ShopItem(int itemId, string currency, int price, int limit, params object[] rewards)
    {
        return new Dictionary<string, object> { { "item_id", itemId }, { "currency", currency }, { "price", price }, { "limit", limit }, { "rewards", rewards } };
    }

    static Dictionary<string, object> Ok(Dictionary<string, object> body)
    {
        body["status"] = "ok";
        return body;
    }

    static Dictionary<string, object> Error(string message)
    {
        return new Dictionary<string, object> { { "status", "error" }, { "message", message } };
    }

    static void Save()
    {
        if (_saveFile == null) return;
        File.WriteAllText(_saveFile, JsonSerializer.Serialize(_state, JSON));
    }
}
