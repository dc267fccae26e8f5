// Stand-in for the showroom's backend: the answers of every endpoint key of src/com/sytelor/InterfacesResponseModel.cs,
// computed from the sample data (data/accounts.json, data/common.json, data/stores/<store_id>.json) and from the
// state (tokens, trial-code accounts, clients, trial codes, favourites, panoramas, share records, usage reports),
// which starts as data/seed.json or as the saved DIR/state.json. Field names are the client models' own (LitJson).
// Texts given as {"zh":…,"en":…,"es":…} are answered in the request's lang; "{base}" becomes this server's address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

sealed class Backend
{
    sealed class Fail : Exception
    {
        public readonly int Code;
        public Fail(int code, string message) : base(message) { Code = code; }
    }

    // Error codes: 40303 means an unknown or expired access token, 40304 an unknown refresh token (the client logs out
    // on both); the others are shown to the user as they are.
    const int BadRequest = 40001, BadLogin = 40301, TrialClosed = 40302, TokenExpired = 40303, RefreshInvalid = 40304,
        NotFound = 40401, NoPanoramaLeft = 40501, BadSignature = 40601;

    static readonly string[] Keys =
    {
        "check_update", "token", "unbind", "record_login", "time", "apply_official_xtryout", "apply_xtryout", "goods_class",
        "goods_common", "goods_favorite", "add_goods_favorite", "del_goods_favorite", "xguest", "add_xguest", "xtryout",
        "set_xtryout_status", "record_scheme_share", "area", "faq", "company_info", "company_resource",
        "company_resource_category", "company_agency", "company_panorama", "smart_home_info", "smart_home_category",
        "smart_home_product", "smart_home_video", "official_info", "official_resource_dir", "paving_category", "paving_type",
        "product_type", "house_type", "style_type", "room_type", "house_scene", "room_scene", "store_info", "user_resource",
        "delete_guest", "panorama", "panorama_add", "panorama_delete", "panorama_unused", "panorama_title", "city",
        "real_estate", "seam", "seam_category", "analysis_product", "analysis_scene", "analysis_login", "product_fitting", "cases",
    };
    static readonly string[] StoreKeys =
    {
        "user_resource", "company_info", "smart_home_info", "goods_class", "goods_common", "paving_category", "paving_type",
        "house_scene", "room_scene", "city", "real_estate", "seam", "seam_category", "product_fitting", "cases", "company_resource",
        "company_resource_category", "company_agency", "company_panorama", "smart_home_category", "smart_home_product", "smart_home_video",
    };
    static readonly string[] CommonKeys = { "product_type", "house_type", "room_type", "style_type", "area", "faq", "panorama_title", "official_info", "official_resource_dir" };
    static readonly string[] Langs = { "zh", "en", "es" };
    static readonly string[] Faces = { "Thumbnail", "Front", "Back", "Left", "Right", "Up", "Down" };
    static readonly string[] GuestFields = { "guest_id", "guest_name", "guest_mobile", "guest_sex", "guest_addtime" };
    static readonly string[] TryoutFields = { "tryout_id", "seller_id", "guest_id", "tryout_name", "tryout_status" };
    static readonly string[] PanoramaFields = { "id", "product_ids", "seam_ids", "room_type_id", "style_type_id", "name", "clicks", "dir", "creation_time", "url" };
    static readonly JsonSerializerOptions Output = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly string stateDir, uploadDir;
    readonly int tokenTtl;
    readonly JsonArray accounts;
    readonly JsonObject common, state;
    readonly Dictionary<string, JsonObject> stores;
    readonly Dictionary<string, Func<JsonObject, JsonNode>> handlers;

    public Backend(string dataDir, string stateDir, string uploadDir, int tokenTtl)
    {
        this.stateDir = stateDir;
        this.uploadDir = uploadDir;
        this.tokenTtl = tokenTtl;
        accounts = Load(Path.Combine(dataDir, "accounts.json")).AsArray();
        common = Load(Path.Combine(dataDir, "common.json")).AsObject();
        stores = Directory.GetFiles(Path.Combine(dataDir, "stores"), "*.json").ToDictionary(Path.GetFileNameWithoutExtension, f => Load(f).AsObject());
        string saved = stateDir == null ? null : Path.Combine(stateDir, "state.json");
        state = Load(saved != null && File.Exists(saved) ? saved : Path.Combine(dataDir, "seed.json")).AsObject();
        foreach (string list in new[] { "sessions", "accounts", "guests", "tryouts", "favorites", "panoramas", "shares", "reports" })
            state[list] ??= new JsonArray();
        state["next_id"] ??= 100;

        handlers = new Dictionary<string, Func<JsonObject, JsonNode>>
        {
            ["token"] = Token,
            ["unbind"] = b => { Arr("sessions").Remove(Session(b)); return Saved(Done()); },
            ["time"] = b => new JsonObject { ["time"] = Now.ToString() },
            ["check_update"] = CheckUpdate,
            ["store_info"] = StoreInfo,
            ["xguest"] = b => Mine("guests", "seller_id", User(b), GuestFields),
            ["add_xguest"] = AddGuest,
            ["delete_guest"] = DeleteGuest,
            ["xtryout"] = b => Mine("tryouts", "seller_id", User(b), TryoutFields),
            ["apply_xtryout"] = ApplyTryout,
            ["set_xtryout_status"] = SetTryoutStatus,
            ["apply_official_xtryout"] = ApplyOfficialTryout,
            ["goods_favorite"] = b => Mine("favorites", "user_id", User(b), "goods_commonid"),
            ["add_goods_favorite"] = b => ChangeFavorites(b, true),
            ["del_goods_favorite"] = b => ChangeFavorites(b, false),
            ["panorama"] = b => Project(Arr("panoramas").Where(p => S(p, "user_id") == S(b, "user_id") && S(p, "store_id") == S(b, "store_id")), PanoramaFields),
            ["panorama_add"] = AddPanorama,
            ["panorama_delete"] = DeletePanorama,
            ["panorama_unused"] = b => new JsonObject { ["count"] = Unused(AccountOf(S(b, "user_id"))).ToString() },
            ["record_scheme_share"] = b => Keep("shares", b, S(Session(b), "user_id")),
        };
        foreach (string key in StoreKeys) handlers[key] = b => Localize(Store(b)[key], Lang(b));
        handlers["room_scene"] = RoomScenes;
        foreach (string key in CommonKeys) handlers[key] = b => Localize(common[key], Lang(b));
        foreach (string key in new[] { "analysis_login", "analysis_scene", "analysis_product", "record_login" }) handlers[key] = b => Keep("reports", b, key);
    }

    public string Answer(string key, string body, string baseUrl)
    {
        JsonNode answer;
        lock (state)
        {
            try
            {
                JsonObject request = Parse(body);
                if (key == "interfaces") answer = new JsonObject(Keys.Select(k => KeyValuePair.Create(k, (JsonNode)("{base}/jsonapi/v1/" + k))));
                else if (handlers.TryGetValue(key, out var handler)) answer = handler(request) ?? throw new Fail(NotFound, "没有数据: " + key);
                else throw new Fail(NotFound, "没有这个接口: " + key);
            }
            catch (Fail f) { answer = new JsonObject { ["errcode"] = f.Code, ["errmsg"] = f.Message }; }
        }
        return answer.ToJsonString(Output).Replace("{base}", baseUrl);
    }

    // Accounts and tokens

    static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    IEnumerable<JsonNode> Accounts => accounts.Concat(Arr("accounts"));
    JsonNode AccountOf(string userId) => Accounts.FirstOrDefault(a => S(a, "user_id") == userId) ?? throw new Fail(NotFound, "用户不存在");

    JsonNode Token(JsonObject b)
    {
        JsonNode account, old = null;
        if (S(b, "grant_type") == "refresh_token")
        {
            old = Arr("sessions").FirstOrDefault(s => S(s, "refresh_token") == S(b, "refresh_token")) ?? throw new Fail(RefreshInvalid, "登录信息已失效，请重新登录");
            account = Accounts.FirstOrDefault(a => S(a, "user_id") == S(old, "user_id")) ?? throw new Fail(RefreshInvalid, "登录信息已失效，请重新登录");
            Arr("sessions").Remove(old);
        }
        else account = Accounts.FirstOrDefault(a => S(a, "user_name") == S(b, "username") && string.Equals(S(a, "password"), S(b, "password"), StringComparison.OrdinalIgnoreCase))
            ?? throw new Fail(BadLogin, "账号或密码不正确");
        string tryoutId = S(account, "tryout_id");
        if (tryoutId != null && S(Arr("tryouts").FirstOrDefault(t => S(t, "tryout_id") == tryoutId), "tryout_status") != "1")
            throw new Fail(TrialClosed, "体验码已关闭");
        var session = new JsonObject
        {
            ["access_token"] = NewToken(), ["refresh_token"] = NewToken(), ["expires_in"] = Now + tokenTtl, ["user_id"] = S(account, "user_id"),
            ["device"] = S(b, "device"), ["series"] = S(b, "series") ?? S(old, "series"),
        };
        Arr("sessions").Add(session);
        var answer = Pick(account, "user_type", "user_id", "store_id", "user_name", "panorama_count");
        answer["access_token"] = S(session, "access_token");
        answer["refresh_token"] = S(session, "refresh_token");
        answer["expires_in"] = S(session, "expires_in");
        return Saved(answer);
    }

    JsonNode Session(JsonObject b)
    {
        return Arr("sessions").FirstOrDefault(s => S(s, "access_token") == S(b, "access_token") && (long)s["expires_in"] > Now)
            ?? throw new Fail(TokenExpired, "您的登录信息已失效，请重新登录");
    }

    string User(JsonObject b) => S(Session(b), "user_id");

    static string NewToken() => Guid.NewGuid().ToString("N");
    static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text ?? "")));

    // A trial code is a six-digit account name whose password is the client's mobile number.
    string AddTrial(string sellerId, string guestId, string mobile, string storeId)
    {
        string code;
        do code = Random.Shared.Next(100000, 1000000).ToString(); while (Accounts.Any(a => S(a, "user_name") == code));
        string id = NextId();
        Arr("tryouts").Add(new JsonObject { ["tryout_id"] = id, ["seller_id"] = sellerId, ["guest_id"] = guestId, ["tryout_name"] = code, ["tryout_status"] = "1" });
        Arr("accounts").Add(new JsonObject
        {
            ["user_id"] = "t" + id, ["user_name"] = code, ["password"] = Md5(mobile), ["user_type"] = "2", ["store_id"] = storeId,
            ["panorama_count"] = "1", ["tryout_id"] = id,
        });
        return id;
    }

    // Store data

    JsonObject Store(JsonObject b) => StoreOf(S(b, "store_id"));
    JsonObject StoreOf(string id) => stores.TryGetValue(id ?? "", out JsonObject store) ? store : throw new Fail(NotFound, "门店不存在");
    static string Lang(JsonObject b) => S(b, "lang") ?? "zh";

    JsonNode StoreInfo(JsonObject b)
    {
        var info = Localize(Store(b)["store_info"], Lang(b)).AsObject();
        info["posters"] = info["posters"]?[S(b, "is_widescreen") == "true" ? "wide" : "narrow"]?.DeepClone();
        return info;
    }

    // A room's use count is the number of analysis_scene reports of it from its store (a house's is its rooms' sum).
    JsonNode RoomScenes(JsonObject b)
    {
        JsonNode scenes = Localize(Store(b)["room_scene"], Lang(b));
        foreach (JsonNode room in scenes.AsArray().SelectMany(h => h["room_list"].AsArray()))
            room["use_num"] = Arr("reports").Count(r => S(r, "kind") == "analysis_scene" && S(r, "store_id") == S(b, "store_id") && S(r, "room_scene_id") == S(room, "id")).ToString();
        return scenes;
    }

    JsonNode CheckUpdate(JsonObject b)
    {
        JsonNode latest = common["check_update"];
        bool newer = Version.TryParse(S(b, "app_version"), out Version have) && Version.TryParse(S(latest, "version"), out Version last) && have < last;
        var answer = Pick(latest, "url", "desc", "force_update");
        answer["status"] = newer ? 1 : 0;
        return answer;
    }

    // Clients and trial codes

    JsonNode AddGuest(JsonObject b)
    {
        string seller = User(b);
        if (string.IsNullOrWhiteSpace(S(b, "guest_name")) || string.IsNullOrWhiteSpace(S(b, "guest_mobile"))) throw new Fail(BadRequest, "请填写客户姓名和手机号");
        var guest = Pick(b, "guest_name", "guest_mobile", "guest_sex", "guest_client_type");
        guest["guest_id"] = NextId();
        guest["seller_id"] = seller;
        guest["guest_addtime"] = Now.ToString();
        Arr("guests").Add(guest);
        return Saved(Pick(guest, GuestFields));
    }

    JsonNode DeleteGuest(JsonObject b)
    {
        JsonNode guest = Owned("guests", "guest_id", S(b, "guest_id"), "seller_id", User(b));
        Arr("guests").Remove(guest);
        foreach (JsonNode tryout in Arr("tryouts").Where(t => S(t, "guest_id") == S(guest, "guest_id")).ToList())
        {
            Arr("tryouts").Remove(tryout);
            Arr("accounts").Remove(Arr("accounts").FirstOrDefault(a => S(a, "tryout_id") == S(tryout, "tryout_id")));
        }
        return Saved(new JsonObject { ["status"] = true });
    }

    JsonNode ApplyTryout(JsonObject b)
    {
        string seller = User(b);
        JsonNode guest = Owned("guests", "guest_id", S(b, "guest_id"), "seller_id", seller);
        JsonNode tryout = Arr("tryouts").FirstOrDefault(t => S(t, "guest_id") == S(guest, "guest_id"));
        if (tryout == null)
        {
            string id = AddTrial(seller, S(guest, "guest_id"), S(guest, "guest_mobile"), S(AccountOf(seller), "store_id"));
            tryout = Arr("tryouts").First(t => S(t, "tryout_id") == id);
        }
        SetStatus(tryout, "1");
        return Saved(Pick(tryout, TryoutFields));
    }

    JsonNode SetTryoutStatus(JsonObject b)
    {
        JsonNode tryout = Owned("tryouts", "tryout_id", S(b, "tryout_id"), "seller_id", User(b));
        string status = S(b, "status");
        if (status != "0" && status != "1") throw new Fail(BadRequest, "状态只能是0或1");
        SetStatus(tryout, status);
        return Saved(new JsonObject { ["tryoutItem"] = Pick(tryout, TryoutFields), ["errcode"] = 0, ["errmsg"] = status == "0" ? "关闭体验成功！" : "开启体验成功！" });
    }

    // Closing a code ends its account's sessions; it cannot be opened again within 24 hours of its closing.
    void SetStatus(JsonNode tryout, string status)
    {
        if (status == "1" && Now - ((long?)tryout["closed_at"] ?? 0) < 86400) throw new Fail(BadRequest, "关闭体验权后，24小时之内不得再次向该客户发出体验邀请！");
        tryout["tryout_status"] = status;
        if (status == "1") return;
        tryout["closed_at"] = Now;
        string user = S(Accounts.First(a => S(a, "tryout_id") == S(tryout, "tryout_id")), "user_id");
        Arr("sessions").RemoveAll(s => S(s, "user_id") == user);
    }

    // The official trial form signs its request with md5(time + "official")[10..18] of a server time at most ten
    // minutes old; the code it gets opens the first store.
    JsonNode ApplyOfficialTryout(JsonObject b)
    {
        string time = S(b, "time") ?? "";
        if (!long.TryParse(time, out long sent) || Math.Abs(Now - sent) > 600 || S(b, "token") != Md5(time + "official").Substring(10, 8))
            throw new Fail(BadSignature, "请求签名无效");
        if (string.IsNullOrWhiteSpace(S(b, "guest_name")) || string.IsNullOrWhiteSpace(S(b, "guest_mobile"))) throw new Fail(BadRequest, "请填写姓名和手机号");
        string id = AddTrial("0", "", S(b, "guest_mobile"), stores.Keys.Min());
        return Saved(new JsonObject { ["tryout_name"] = S(Arr("tryouts").First(t => S(t, "tryout_id") == id), "tryout_name") });
    }

    // Favourites

    JsonNode ChangeFavorites(JsonObject b, bool add)
    {
        string user = User(b);
        var products = StoreOf(S(AccountOf(user), "store_id"))["goods_common"].AsArray()
            .SelectMany(c => c["goods_list"].AsArray()).Select(p => S(p, "goods_commonid")).ToList();
        var ids = (b["favorite_list"] as JsonArray ?? new JsonArray()).Select(f => S(f, "goods_commonid")).ToList();
        string missing = ids.FirstOrDefault(id => !products.Contains(id));
        if (missing != null) throw new Fail(NotFound, "商品不存在: " + missing);
        foreach (string id in ids)
        {
            JsonNode kept = Arr("favorites").FirstOrDefault(f => S(f, "user_id") == user && S(f, "goods_commonid") == id);
            if (add && kept == null) Arr("favorites").Add(new JsonObject { ["user_id"] = user, ["goods_commonid"] = id });
            if (!add && kept != null) Arr("favorites").Remove(kept);
        }
        return Saved(Done());
    }

    // Panoramas: the seven uploaded faces are kept as <upload dir>/panoramas/<id>/<Face>.jpg and served under /files.

    int Unused(JsonNode account) => int.Parse(S(account, "panorama_count") ?? "0") - Arr("panoramas").Count(p => S(p, "user_id") == S(account, "user_id"));

    JsonNode AddPanorama(JsonObject b)
    {
        JsonNode account = AccountOf(S(b, "user_id"));
        if (Unused(account) <= 0 && S(account, "tryout_id") == null) throw new Fail(NoPanoramaLeft, "全景图数量已用完");
        var images = Faces.Select(face => Image(S(b, face.ToLower()))).ToList();
        // A trial-code account with none left: the new panorama takes the place of its oldest.
        while (Unused(account) <= 0) Drop(Arr("panoramas").First(p => S(p, "user_id") == S(account, "user_id")));
        string id = NextId(), dir = Path.Combine(uploadDir, "panoramas", id);
        Directory.CreateDirectory(dir);
        for (int i = 0; i < Faces.Length; i++) File.WriteAllBytes(Path.Combine(dir, Faces[i] + ".jpg"), images[i]);
        var panorama = Pick(b, "product_ids", "seam_ids", "room_type_id", "style_type_id", "room_scene_id", "name");
        panorama["id"] = id;
        panorama["user_id"] = S(account, "user_id");
        panorama["store_id"] = S(account, "store_id");
        panorama["clicks"] = "0";
        panorama["creation_time"] = Now.ToString();
        panorama["dir"] = "{base}/files/panoramas/" + id + "/";
        panorama["url"] = "{base}/files/panoramas/" + id + "/";
        Arr("panoramas").Add(panorama);
        return Saved(Pick(panorama, PanoramaFields));
    }

    static byte[] Image(string dataUri)
    {
        try { return Convert.FromBase64String(dataUri.Substring(dataUri.IndexOf(',') + 1)); }
        catch (Exception e) when (e is FormatException || e is NullReferenceException) { throw new Fail(BadRequest, "全景图片无效"); }
    }

    JsonNode DeletePanorama(JsonObject b)
    {
        Drop(Owned("panoramas", "id", S(b, "panorama_id"), "user_id", User(b)));
        return Saved(new JsonObject { ["status"] = true });
    }

    void Drop(JsonNode panorama)
    {
        Arr("panoramas").Remove(panorama);
        string dir = Path.Combine(uploadDir, "panoramas", S(panorama, "id"));
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    // Share records and usage reports are kept as sent, with who and when.

    JsonNode Keep(string list, JsonObject b, string kindOrUser)
    {
        var record = b.DeepClone().AsObject();
        record.Remove("access_token");
        record[list == "shares" ? "user_id" : "kind"] = kindOrUser;
        record["time"] = Now.ToString();
        Arr(list).Add(record);
        return Saved(Done());
    }

    // State

    JsonArray Arr(string list) => state[list].AsArray();

    string NextId()
    {
        int id = (int)state["next_id"];
        state["next_id"] = id + 1;
        return id.ToString();
    }

    JsonArray Mine(string list, string ownerKey, string owner, params string[] fields) => Project(Arr(list).Where(x => S(x, ownerKey) == owner), fields);

    JsonNode Owned(string list, string idKey, string id, string ownerKey, string owner)
    {
        return Arr(list).FirstOrDefault(x => S(x, idKey) == id && S(x, ownerKey) == owner) ?? throw new Fail(NotFound, "记录不存在: " + id);
    }

    JsonNode Saved(JsonNode answer)
    {
        if (stateDir != null)
        {
            Directory.CreateDirectory(stateDir);
            File.WriteAllText(Path.Combine(stateDir, "state.json"), state.ToJsonString(new JsonSerializerOptions(Output) { WriteIndented = true }));
        }
        return answer;
    }

    // JSON helpers

    static JsonNode Load(string path) => JsonNode.Parse(File.ReadAllText(path));

    static JsonObject Parse(string body)
    {
        try { return JsonNode.Parse(body) as JsonObject ?? new JsonObject(); }
        catch (JsonException) { return new JsonObject(); }
    }

    static JsonObject Done() => new JsonObject { ["errcode"] = 0, ["errmsg"] = "ok" };

    static string S(JsonNode node, string key)
    {
        return node is JsonObject o && o[key] is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : null;
    }

    static JsonObject Pick(JsonNode node, params string[] keys)
    {
        return new JsonObject(keys.Where(k => node.AsObject().ContainsKey(k)).Select(k => KeyValuePair.Create(k, node[k]?.DeepClone())));
    }

    static JsonArray Project(IEnumerable<JsonNode> items, params string[] keys) => new JsonArray(items.Select(i => (JsonNode)Pick(i, keys)).ToArray());

    static JsonNode Localize(JsonNode node, string lang)
    {
        switch (node)
        {
            case JsonObject o when o.Count > 0 && o.All(p => Langs.Contains(p.Key)):
                return S(o, lang) ?? S(o, "en") ?? S(o, "zh");
            case JsonObject o:
                return new JsonObject(o.Select(p => KeyValuePair.Create(p.Key, Localize(p.Value, lang))));
            case JsonArray a:
                return new JsonArray(a.Select(x => Localize(x, lang)).ToArray());
            default:
                return node?.DeepClone();
        }
    }
}
