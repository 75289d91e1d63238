// Stand-in for the servers that 文字转语音 talks to, for local runs and tests: the app's server
// (POST ApiUrl + method), WeChat's sign-in API (GET sns/...) and the OSS bucket (PUT/GET of any
// other path). It is not those services: it keeps its state in memory and answers from what it
// was sent. Membership is billing, so every user is answered unpaid.
// Usage: TtsServer <prefix, e.g. http://127.0.0.1:5000/> [AnchorDetailVersion] [newest version]
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

var server = new TtsServer.StubServer(args[0], args.Length > 1 ? args[1] : "1", args.Length > 2 ? args[2] : "1.1.5");
server.Start();
Console.WriteLine("TtsServer listening on " + args[0]);
Thread.Sleep(Timeout.Infinite);

namespace TtsServer
{
    public class StubServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string prefix;
        private readonly string anchorVersion;
        private readonly string newVersion;
        private readonly Dictionary<string, string> authCodes = new();
        private readonly Dictionary<string, JsonObject> usersByUnionid = new();
        private readonly Dictionary<string, JsonObject> usersBySid = new();
        private readonly HashSet<string> usedWechatCodes = new();
        private readonly Dictionary<string, string> openidsByToken = new();
        private readonly Dictionary<string, byte[]> objects = new();
        private readonly List<JsonObject> events = new();

        public StubServer(string prefix, string anchorVersion, string newVersion)
        {
            this.prefix = prefix;
            this.anchorVersion = anchorVersion;
            this.newVersion = newVersion;
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    // One request at a time, so the state needs no lock.
                    Handle(await listener.GetContextAsync());
                }
            });
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath.TrimStart('/'));
            byte[] body;
            using (MemoryStream stream = new MemoryStream())
            {
                request.InputStream.CopyTo(stream);
                body = stream.ToArray();
            }
            JsonObject answer;
            if (request.HttpMethod == "POST")
            {
                answer = Api(path, body.Length == 0 ? new JsonObject() : JsonNode.Parse(body).AsObject());
            }
            else if (path.StartsWith("sns/"))
            {
                answer = Wechat(path, request.QueryString);
            }
            else if (request.HttpMethod == "PUT")
            {
                // The bucket's one key pair is the placeholder pair of App.config; OSS refuses a PUT
                // whose signature (HMAC-SHA1 of verb, MD5, type, date and /bucket/object) is not its own.
                string stringToSign = "PUT\n\n" + request.ContentType + "\n" + request.Headers["Date"] + "\n/" + request.Url.Host.Split('.')[0] + "/" + path;
                // Unlike OSS, this stub does not reject a Date header far from its own clock and
                // signs with an empty Content-MD5, even where OSS would include that header's
                // value.
                byte[] signature = HMACSHA1.HashData(Encoding.UTF8.GetBytes("YOUR_OSS_ACCESS_KEY_SECRET"), Encoding.UTF8.GetBytes(stringToSign));
                if (request.Headers["Authorization"] != "OSS YOUR_OSS_ACCESS_KEY_ID:" + Convert.ToBase64String(signature))
                {
                    Reply(context, 403, Array.Empty<byte>());
                    return;
                }
                objects[path] = body;
                Reply(context, 200, Array.Empty<byte>());
                return;
            }
            else
            {
                bool found = objects.TryGetValue(path, out byte[] data);
                Reply(context, found ? 200 : 404, found ? data : Array.Empty<byte>());
                return;
            }
            if (answer == null)
            {
                Reply(context, 404, Array.Empty<byte>());
                return;
            }
            Reply(context, 200, Encoding.UTF8.GetBytes(answer.ToJsonString()));
        }

        private static void Reply(HttpListenerContext context, int status, byte[] data)
        {
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data);
            context.Response.Close();
        }

        private static JsonObject Refuse(string descinfo)
        {
            return new JsonObject { ["status"] = "1", ["descinfo"] = descinfo };
        }

        private static string Field(JsonObject message, string name)
        {
            return message[name]?.ToString() ?? "";
        }

        private JsonObject Api(string method, JsonObject message)
        {
            switch (method)
            {
                case "GrayControl":
                    return new JsonObject
                    {
                        ["status"] = "0",
                        ["AnchorDetailVersion"] = anchorVersion,
                        ["newversioncode"] = newVersion + "|" + prefix + "文字转语音.exe",
                    };
                case "sendAuthCode":
                    string telephone = Field(message, "telephone");
                    if (telephone.Length != 11 || !telephone.All(char.IsDigit))
                    {
                        return Refuse("手机号格式不正确");
                    }
                    authCodes[telephone] = Random.Shared.Next(10000).ToString("D4");
                    return new JsonObject { ["status"] = "0", ["authcode"] = authCodes[telephone] };
                case "thirdPartyLogin":
                    return ThirdPartyLogin(message);
                case "GetUserInfo":
                    if (!usersBySid.TryGetValue(Field(message, "sid"), out JsonObject user))
                    {
                        return Refuse("登录已失效，请重新登录");
                    }
                    JsonObject info = new JsonObject { ["status"] = "0" };
                    foreach (string key in new[] { "userid", "vipendtime", "vipStatus", "svipendtime", "isinsvip", "upsvipmonths", "viptextnum", "freetextnum", "viptextsize", "freetextsize" })
                    {
                        info[key] = user[key].ToString();
                    }
                    return info;
                case "Advertisement":
                    events.Add(message);
                    return new JsonObject { ["status"] = "0" };
                case "GetBackgroundMusic":
                    JsonArray musics = new JsonArray();
                    foreach (string name in objects.Keys.Where(key => key.StartsWith("music/") && key.EndsWith(".mp3")).Order())
                    {
                        musics.Add(new JsonObject { ["id"] = name, ["name"] = Path.GetFileNameWithoutExtension(name), ["url"] = prefix + name });
                    }
                    return new JsonObject { ["status"] = "0", ["data"] = musics };
                case "GetAnchors":
                    return new JsonObject { ["status"] = "0", ["data"] = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "anchors.json"))) };
            }
            return null;
        }

        private JsonObject ThirdPartyLogin(JsonObject message)
        {
            string unionid = Field(message, "authunionid");
            if (unionid == "")
            {
                return Refuse("缺少authunionid");
            }
            bool isFirstLogin = !usersByUnionid.TryGetValue(unionid, out JsonObject user);
            if (isFirstLogin)
            {
                user = new JsonObject
                {
                    ["userid"] = (usersByUnionid.Count + 1).ToString(),
                    ["telephone"] = Field(message, "telephone"),
                    ["vipendtime"] = "",
                    ["vipStatus"] = "0",
                    ["svipendtime"] = "",
                    ["isinsvip"] = "0",
                    ["upsvipmonths"] = "0",
                    ["viptextnum"] = "0",
                    ["freetextnum"] = "2000",
                    ["viptextsize"] = "20000",
                    ["freetextsize"] = "2000",
                };
                usersByUnionid[unionid] = user;
            }
            string sid = Guid.NewGuid().ToString("N");
            usersBySid[sid] = user;
            return new JsonObject
            {
                ["status"] = "0",
                ["userid"] = user["userid"].ToString(),
                ["sid"] = sid,
                ["telephone"] = user["telephone"].ToString(),
                ["isFirstLogin"] = isFirstLogin ? "true" : "false",
            };
        }

        private JsonObject Wechat(string path, System.Collections.Specialized.NameValueCollection query)
        {
            // WeChat also checks the appid and secret on this endpoint; this stub ignores both and
            // accepts any unused code.
            if (path == "sns/oauth2/access_token")
            {
                // A code is good once, as WeChat's are; the openid is derived from it.
                string code = query["code"] ?? "";
                if (code == "" || !usedWechatCodes.Add(code))
                {
                    return new JsonObject { ["errcode"] = 40029, ["errmsg"] = "invalid code" };
                }
                string token = Guid.NewGuid().ToString("N");
                openidsByToken[token] = "openid-" + code;
                // WeChat's answer also carries refresh_token and scope, which this stub leaves
                // out.
                return new JsonObject { ["access_token"] = token, ["expires_in"] = 7200, ["openid"] = openidsByToken[token] };
            }
            if (path == "sns/userinfo")
            {
                string openid = query["openid"];
                if (!openidsByToken.TryGetValue(query["access_token"] ?? "", out string owner) || owner != openid)
                {
                    return new JsonObject { ["errcode"] = 40001, ["errmsg"] = "invalid credential" };
                }
                // Every user gets the same nickname and sex here, whereas WeChat returns each
                // user's own profile.
                return new JsonObject { ["openid"] = openid, ["nickname"] = "微信用户", ["sex"] = 0, ["unionid"] = "union-" + openid };
            }
            return null;
        }
    }
}
