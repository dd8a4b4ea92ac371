// The news site's answers, by path: posts, threaded comments, the latest comments, sign-in,
// posting a comment, the store's app pages and images. Data from data.json, kept in memory.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace NewsServer
{
    public class Site
    {
        const int PostsPerPage = 20, CommentsPerPage = 10;
        readonly List<JsonObject> posts, comments, users, apps;
        readonly Dictionary<string, JsonObject> sessions = new();

        public Site(string json)
        {
            var data = JsonNode.Parse(json);
            List<JsonObject> Read(string name) => data[name].AsArray().Select(n => n.AsObject()).ToList();
            posts = Read("posts");
            // NEWS_SERVER_POSTS=N publishes only the N oldest posts: the rest are "new" to a later run.
            if (int.TryParse(Environment.GetEnvironmentVariable("NEWS_SERVER_POSTS"), out var published)) posts = posts.Take(published).ToList();
            comments = Read("comments");
            users = Read("users");
            apps = Read("apps");
        }

        public Response Answer(Request request)
        {
            lock (this)
            {
                switch (request.Path)
                {
                    case "/client/get_all.php": return Json(GetAll(request.Query));
                    case "/client/get_comments.php": return Json(GetComments(request.Query.GetValueOrDefault("pid")));
                    case "/client/get_commentlist.php": return Json(GetCommentList(request.Query.GetValueOrDefault("compage")));
                    case "/client/login.php": return Json(Login(request.Form));
                    case "/client/add_comment.php": return Json(AddComment(request.Form));
                    case "/s": return StorePage(request.Query.GetValueOrDefault("appid") ?? "");
                }
                if (request.Path.EndsWith(".jpg") || request.Path.EndsWith(".png") || request.Path.EndsWith(".gif"))
                {
                    // Every image path, whatever its name, gets the same blank PNG sent as
                    // image/png, even for .jpg and .gif, where the real site would return the
                    // stored picture.
                    return new Response(200, "image/png", BlankPng);
                }
                return new Response(404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            }
        }

        static Response Json(JsonNode node) => new(200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(node.ToJsonString()));

        // Newest first: the posts in data.json are oldest first.
        IEnumerable<JsonObject> Newest => Enumerable.Reverse(posts);

        JsonObject GetAll(Dictionary<string, string> query)
        {
            IEnumerable<JsonObject> page;
            if (query.TryGetValue("postid", out var postid))
            {
                page = posts.Where(p => (string)p["pid"] == postid);
            }
            else
            {
                int.TryParse(query.GetValueOrDefault("offset"), out var offset);
                page = Newest.Skip(offset).Take(PostsPerPage);
            }
            return new JsonObject
            {
                ["posts"] = new JsonArray(page.Select(p =>
                {
                    var post = (JsonObject)p.DeepClone();
                    post["comnum"] = comments.Count(c => (string)c["pid"] == (string)p["pid"]).ToString();
                    return (JsonNode)post;
                }).ToArray()),
                ["psuccess"] = 1
            };
        }

        /// <summary>The post's comments in thread order: each comment followed by its replies, depth in clevel.</summary>
        JsonObject GetComments(string pid)
        {
            var thread = new JsonArray();
            void Add(string parent, int level)
            {
                foreach (var c in comments.Where(c => (string)c["pid"] == pid && (string)c["cparent"] == parent))
                {
                    thread.Add(new JsonObject
                    {
                        ["cid"] = (string)c["cid"], ["cauthor"] = (string)c["cauthor"], ["ccontent"] = (string)c["ccontent"],
                        ["cdate"] = (string)c["cdate"], ["cparent"] = parent, ["cavatar"] = Avatar(c),
                        ["clevel"] = level, ["crating"] = (int)c["crating"], ["cvoted"] = 0
                    });
                    Add((string)c["cid"], level + 1);
                }
            }
            Add("0", 0);
            return new JsonObject { ["comments"] = thread, ["csuccess"] = 1 };
        }

        /// <summary>The newest comments, a page at a time, each run of a post's comments after a row of that post.</summary>
        JsonObject GetCommentList(string compage)
        {
            if (!int.TryParse(compage, out var page) || page < 1) page = 1;
            var rows = new JsonArray();
            string lastPid = null;
            foreach (var c in Enumerable.Reverse(comments).Skip((page - 1) * CommentsPerPage).Take(CommentsPerPage))
            {
                var pid = (string)c["pid"];
                var title = (string)posts.First(p => (string)p["pid"] == pid)["title"];
                if (pid != lastPid)
                {
                    rows.Add(new JsonObject { ["pid"] = pid, ["ptitle"] = title, ["itemtype"] = "post", ["compage"] = page });
                    lastPid = pid;
                }
                rows.Add(new JsonObject
                {
                    ["pid"] = pid, ["ptitle"] = title, ["cid"] = (string)c["cid"], ["comauthor"] = (string)c["cauthor"],
                    ["comcontent"] = (string)c["ccontent"], ["comdate"] = (string)c["cdate"], ["comavatar"] = Avatar(c),
                    ["itemtype"] = "comment", ["compage"] = page
                });
            }
            return new JsonObject { ["comments"] = rows, ["csuccess"] = 1 };
        }

        JsonObject Login(Dictionary<string, string> form)
        {
            var user = users.FirstOrDefault(u => (string)u["username"] == form.GetValueOrDefault("username")
                                               && (string)u["password"] == form.GetValueOrDefault("password"));
            if (user == null)
            {
                return new JsonObject { ["code"] = 1, ["msg"] = "неверное имя пользователя или пароль" };
            }
            var auth = (string)user["uid"] + "::" + Convert.ToHexString(RandomNumberGenerator.GetBytes(8)).ToLower();
            sessions[auth] = user;
            return new JsonObject { ["code"] = 0, ["auth_code"] = auth };
        }

        JsonObject AddComment(Dictionary<string, string> form)
        {
            JsonObject Refuse(int code, string msg) => new() { ["code"] = code, ["msg"] = msg };
            if (!sessions.TryGetValue(form.GetValueOrDefault("auth_code") ?? "", out var user)) return Refuse(2, "требуется авторизация");
            var text = form.GetValueOrDefault("comment") ?? "";
            if (text.Trim().Length == 0) return Refuse(3, "пустой комментарий");
            var pid = form.GetValueOrDefault("pid");
            if (!posts.Any(p => (string)p["pid"] == pid)) return Refuse(4, "запись не найдена");
            var parent = form.GetValueOrDefault("parent_cid") ?? "0";
            if (parent != "0" && !comments.Any(c => (string)c["cid"] == parent && (string)c["pid"] == pid)) return Refuse(5, "комментарий не найден");
            var cid = (comments.Max(c => int.Parse((string)c["cid"])) + 1).ToString();
            comments.Add(new JsonObject
            {
                ["cid"] = cid, ["pid"] = pid, ["cparent"] = parent, ["cauthor"] = (string)user["username"],
                ["ccontent"] = WebUtility.HtmlEncode(text), ["cdate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm"), ["crating"] = 0
            });
            return new JsonObject { ["code"] = 0, ["cid"] = cid };
        }

        Response StorePage(string appid)
        {
            var app = apps.FirstOrDefault(a => string.Equals((string)a["id"], appid, StringComparison.OrdinalIgnoreCase));
            if (app == null) return new Response(404, "text/html", Encoding.UTF8.GetBytes("<html><body>not found</body></html>"));
            var name = WebUtility.HtmlEncode((string)app["name"]);
            return new Response(200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(
                $"<html><head><meta property=\"og:title\" content=\"{name}\"/></head><body><h1 itemprop=\"name\">{name}</h1></body></html>"));
        }

        string Avatar(JsonObject comment) => (string)users.FirstOrDefault(u => (string)u["username"] == (string)comment["cauthor"])?["avatar"];

        // A valid 1x1 white PNG.
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
    }
}
