// Stand-in for the game's exhibition service: paintings (lists, palace, famous, topics, praise, favourite, poll, show flag, create), feedback and notices.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public sealed class Painting
    {
        public int Id, ClassId, TopicId;
        public Account User;
        public string Title = "", Description = "", Orbit = "", ThumbUrl = "";
        public int IfShow = 1;
        // Palace grade 1..3; 0 = from the praise count (GradeOf).
        public int Grade;
        public long CreatedAt;
        public HashSet<int> PraisedBy = new HashSet<int>(), FavoritedBy = new HashSet<int>(), PolledBy = new HashSet<int>();
    }

    public sealed class Topic
    {
        public int Id, Status = 1;
        public string Title = "", Description = "", Thumb = "", Position = "";
        public long StartTime, StopTime;
    }

    sealed class Feedback
    {
        public Account user;
        public string title, content;
        public long created;
    }

    sealed class Notice
    {
        public int id;
        public string title, content;
        public long created;
    }

    public sealed partial class Server
    {
        readonly List<Painting> paintings = new List<Painting>();
        readonly List<Topic> topics = new List<Topic>();
        readonly List<Feedback> feedback = new List<Feedback>();
        readonly Dictionary<int, Notice> notices = new Dictionary<int, Notice>();
        int nextPaintId = 1, nextNoticeId = 1;

        public List<Painting> Paintings
        {
            get { lock (sync) { return new List<Painting>(paintings); } }
        }

        // Grade of a painting or a painter from praises: 1 below 10, 2 below 50, else 3.
        public static int GradeOf(int praise)
        {
            return praise >= 50 ? 3 : praise >= 10 ? 2 : 1;
        }

        public Topic AddTopic(string title, string description = "", int status = 1)
        {
            lock (sync)
            {
                int id = topics.Count == 0 ? 1 : topics[topics.Count - 1].Id + 1;
                Topic t = new Topic { Id = id, Title = title, Description = description, Status = status, Position = "", StartTime = Now, StopTime = Now + 30 * 86400 };
                PutFile(SelfHost, "/uploads/topics/" + id + ".png", TinyPng);
                t.Thumb = BaseUrl + "/uploads/topics/" + id + ".png";
                topics.Add(t);
                return t;
            }
        }

        // The notice /api/announce/detail?type= answers (type 1..3).
        public void SetNotice(int type, string title, string content)
        {
            lock (sync)
            {
                notices[type] = new Notice { id = nextNoticeId++, title = title, content = content, created = Now };
            }
        }

        // A painting as create makes it (thumb null: a small PNG).
        public Painting AddPainting(string userIdOrMobile, int classId, string title = "", byte[] thumb = null, int topicId = 0, string description = "", string orbit = "")
        {
            lock (sync)
            {
                Account a = FindAccount(userIdOrMobile);
                if (a == null)
                {
                    throw new ArgumentException("no account " + userIdOrMobile);
                }
                Painting p = new Painting { Id = nextPaintId++, User = a, ClassId = classId, Title = title, Description = description, Orbit = orbit, TopicId = topicId, CreatedAt = Now };
                string path = "/uploads/paints/" + p.Id + ".jpg";
                PutFile(SelfHost, path, thumb ?? TinyPng);
                p.ThumbUrl = BaseUrl + path;
                paintings.Add(p);
                return p;
            }
        }

        static Dictionary<string, object> PaintEntry(Painting p, Account me, bool topic)
        {
            int uid = me == null ? -1 : me.UserId;
            HashSet<int> mine = topic ? p.PolledBy : p.PraisedBy;
            return O("user", O("user_id", p.User.UserId, "autor", p.User.KidNickname, "avatar", p.User.Avatar),
                "paint", O("thumb", p.ThumbUrl, "id", p.Id, "title", p.Title, "class_id", p.ClassId, "praise", mine.Count,
                    "is_praise", mine.Contains(uid) ? 1 : 0, "is_favorite", p.FavoritedBy.Contains(uid) ? 1 : 0, "if_show", p.IfShow));
        }

        List<Painting> Newest(Predicate<Painting> keep)
        {
            List<Painting> l = paintings.FindAll(keep);
            l.Reverse();
            return l;
        }

        Reply ExhibitionApi(ServerRequest req, string p)
        {
            Account me;
            bool open = p.StartsWith("/api/exhibition/show/") || p == "/api/exhibition/palace" || p == "/api/exhibition/famous"
                || p == "/api/exhibition/topic-paints" || p == "/api/exhibition/topic-show" || p == "/api/exhibition/detail"
                || p == "/api/feedback/lists" || p == "/api/announce/detail";
            bool user = Array.IndexOf(new[] { "getFavorites", "getPaintsByUser", "praise", "favorite", "poll", "setShowFlag", "create" }, p.Replace("/api/exhibition/", "")) >= 0
                || p == "/api/feedback/create";
            if (!open && !user)
            {
                return null;
            }
            Reply fail = Auth(req, !open, out me);
            if (fail != null)
            {
                return fail;
            }
            int cls = Int(req.Get("class")), id = Int(req.Get("id"));
            Painting target = paintings.Find(x => x.Id == id);
            if (p.StartsWith("/api/exhibition/show/"))
            {
                int c = Int(p.Substring("/api/exhibition/show/".Length));
                return Page(req, Newest(x => x.ClassId == c && x.IfShow == 1), x => PaintEntry(x, me, false));
            }
            switch (p)
            {
                case "/api/exhibition/palace":
                {
                    int g = Int(req.Get("grade"), 1);
                    List<Painting> l = Newest(x => x.IfShow == 1 && (x.Grade > 0 ? x.Grade : GradeOf(x.PraisedBy.Count)) == g);
                    l.Sort((a, b) => a.PraisedBy.Count != b.PraisedBy.Count ? b.PraisedBy.Count.CompareTo(a.PraisedBy.Count) : b.Id.CompareTo(a.Id));
                    return Page(req, l, x => PaintEntry(x, me, false));
                }
                case "/api/exhibition/famous":
                {
                    int g = Int(req.Get("garde") ?? req.Get("grade"), 1);
                    List<object[]> rows = new List<object[]>();
                    foreach (Account a in accounts)
                    {
                        List<Painting> own = paintings.FindAll(x => x.User == a && x.IfShow == 1);
                        int praise = 0, favorite = 0;
                        own.ForEach(x => { praise += x.PraisedBy.Count; favorite += x.FavoritedBy.Count; });
                        if (own.Count > 0 && GradeOf(praise) == g)
                        {
                            rows.Add(new object[] { a, praise, own.Count, favorite });
                        }
                    }
                    rows.Sort((a, b) => (int)a[1] != (int)b[1] ? ((int)b[1]).CompareTo((int)a[1]) : ((Account)a[0]).UserId.CompareTo(((Account)b[0]).UserId));
                    return Page(req, rows, r => O("user_id", ((Account)r[0]).UserId, "nickname", ((Account)r[0]).KidNickname,
                        "avatar", ((Account)r[0]).Avatar, "praise_cnt", r[1], "paint_cnt", r[2], "favorite_cnt", r[3]));
                }
                case "/api/exhibition/topic-paints":
                    return Page(req, Newest(x => x.TopicId == id && x.IfShow == 1), x => PaintEntry(x, me, true));
                case "/api/exhibition/topic-show":
                {
                    List<Topic> l = new List<Topic>(topics);
                    l.Reverse();
                    return Page(req, l, t => O("id", t.Id, "title", t.Title, "description", t.Description, "thumb", t.Thumb, "position", t.Position,
                        "start_time", Date(t.StartTime), "stop_time", Date(t.StopTime), "status", t.Status));
                }
                case "/api/exhibition/detail":
                    if (target == null)
                    {
                        return Err("1201000", "作品不存在！");
                    }
                    return Ok(O("user", O("user_id", target.User.UserId, "autor", target.User.KidNickname, "nickname", target.User.KidNickname,
                        "gender", target.User.KidGender, "avatar", target.User.Avatar),
                        "paint", O("id", target.Id, "title", target.Title, "description", target.Description, "thumb", target.ThumbUrl, "orbit", target.Orbit)));
                case "/api/exhibition/getFavorites":
                    return Page(req, Newest(x => x.ClassId == cls && x.FavoritedBy.Contains(me.UserId)), x => PaintEntry(x, me, false));
                case "/api/exhibition/getPaintsByUser":
                    return Page(req, Newest(x => x.ClassId == cls && x.User == me), x => PaintEntry(x, me, false));
                case "/api/exhibition/praise":
                case "/api/exhibition/favorite":
                case "/api/exhibition/poll":
                {
                    if (target == null)
                    {
                        return Err("1201000", "作品不存在！");
                    }
                    bool praise = p.EndsWith("praise"), fav = p.EndsWith("favorite");
                    if (target.User == me)
                    {
                        return praise ? Err("1201005", "不能给自己点赞！") : fav ? Err("1201008", "不能收藏自己作品！") : Err("1201006", "不能给自己投票！");
                    }
                    HashSet<int> set = praise ? target.PraisedBy : fav ? target.FavoritedBy : target.PolledBy;
                    if (!set.Add(me.UserId))
                    {
                        return praise ? Err("1201001", "已经赞过！") : fav ? Err("1201002", "已经收藏过！") : Err("1201010", "您已经投票！");
                    }
                    return Ok(O("id", target.Id, "count", set.Count), praise ? "点赞成功" : fav ? "收藏成功" : "投票成功");
                }
                case "/api/exhibition/setShowFlag":
                    if (target == null || target.User != me)
                    {
                        return Err("1201000", "作品不存在！");
                    }
                    target.IfShow = Int(req.Get("if_show"), target.IfShow) != 0 ? 1 : 0;
                    return Ok(O("id", target.Id, "if_show", target.IfShow), "设置成功");
                case "/api/exhibition/create":
                {
                    byte[] thumb;
                    if (!req.Files.TryGetValue("thumb", out thumb) || thumb.Length == 0)
                    {
                        return Err("1201004", "程序异常作品图片必须上传，请联系客服！");
                    }
                    int c = Int(req.Get("class_id"));
                    if (c < 1 || c > 3)
                    {
                        return Err("1201003", "作品提交失败！");
                    }
                    Painting n = AddPainting(me.Mobile, c, req.Get("title") ?? "", thumb, Int(req.Get("topic_id")), req.Get("description") ?? "", req.Get("orbit") ?? "");
                    return Ok(O("id", n.Id, "thumb", n.ThumbUrl), "作品提交成功");
                }
                case "/api/feedback/lists":
                {
                    List<Feedback> l = new List<Feedback>(feedback);
                    l.Reverse();
                    return Page(req, l, f => O("user", O("gender", f.user.KidGender, "kid_nickname", f.user.KidNickname, "avatar", f.user.Avatar),
                        "info", O("title", f.title, "content", f.content, "created_at", Date(f.created))));
                }
                case "/api/feedback/create":
                    feedback.Add(new Feedback { user = me, title = req.Get("title") ?? "", content = req.Get("content") ?? "", created = Now });
                    return Ok(null, "留言成功");
                case "/api/announce/detail":
                {
                    Notice n;
                    notices.TryGetValue(Int(req.Get("type")), out n);
                    n = n ?? new Notice { id = 0, title = "", content = "" };
                    return Ok(O("id", n.id, "title", n.title, "content", n.content, "created_at", n.created == 0 ? "" : Date(n.created)));
                }
            }
            return null;
        }
    }
}
