// Stand-in for the game's wish service: create (recorded audio as text), my wishes / my help, the pool (open wishes of
// others) and the wall (answered ones), reserve, fill, comment.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    public sealed class Wish
    {
        public int Id, Star;
        public Account User, Helper;
        public string Audio = "", AudioUrl = "", PaintUrl = "", Orbit = "";
        public long CreatedAt;
        // Star holds the total of every rating (one per user, 0..5 each).
        public HashSet<int> RatedBy = new HashSet<int>();

        // 0 open, 1 reserved by a helper, 2 answered with a painting.
        public int Complete
        {
            get { return PaintUrl != "" ? 2 : Helper != null ? 1 : 0; }
        }
    }

    public sealed partial class Server
    {
        readonly List<Wish> wishes = new List<Wish>();

        public List<Wish> Wishes
        {
            get { lock (sync) { return new List<Wish>(wishes); } }
        }

        // A wish as create makes it; with a helper it is reserved, and with a painting (JPG/PNG bytes) also filled.
        public Wish AddWish(string ownerIdOrMobile, string audio, string helperIdOrMobile = null, byte[] paint = null)
        {
            lock (sync)
            {
                Account owner = FindAccount(ownerIdOrMobile), helper = helperIdOrMobile == null ? null : FindAccount(helperIdOrMobile);
                if (owner == null || helperIdOrMobile != null && helper == null)
                {
                    throw new ArgumentException("no account " + ownerIdOrMobile + " / " + helperIdOrMobile);
                }
                Wish w = NewWish(owner, audio);
                w.Helper = helper;
                if (paint != null)
                {
                    Fill(w, paint, "");
                }
                return w;
            }
        }

        Wish NewWish(Account owner, string audio)
        {
            Wish n = new Wish { Id = wishes.Count + 1, User = owner, Audio = audio, CreatedAt = Now };
            PutFile(SelfHost, "/uploads/wishes/" + n.Id + ".txt", Encoding.UTF8.GetBytes(audio));
            n.AudioUrl = BaseUrl + "/uploads/wishes/" + n.Id + ".txt";
            wishes.Add(n);
            return n;
        }

        void Fill(Wish w, byte[] thumb, string orbit)
        {
            PutFile(SelfHost, "/uploads/wishes/" + w.Id + ".jpg", thumb);
            w.PaintUrl = BaseUrl + "/uploads/wishes/" + w.Id + ".jpg";
            w.Orbit = orbit;
        }

        static Dictionary<string, object> WishUser(Account a)
        {
            return O("user_id", a.UserId, "kid_nickname", a.KidNickname, "kid_gender", a.KidGender, "avatar", a.Avatar);
        }

        // {wish, user[, helper]}: helper is left out while nobody has reserved the wish.
        Dictionary<string, object> WishEntry(Wish w)
        {
            Dictionary<string, object> d = O("wish", O("id", w.Id, "audio_path", w.AudioUrl, "paint_path", w.PaintUrl, "orbit", w.Orbit,
                "star", w.Star, "complete", w.Complete, "created_at", Date(w.CreatedAt)), "user", WishUser(w.User));
            if (w.Helper != null)
            {
                d["helper"] = WishUser(w.Helper);
            }
            return d;
        }

        List<Wish> NewestWishes(Predicate<Wish> keep)
        {
            List<Wish> l = wishes.FindAll(keep);
            l.Reverse();
            return l;
        }

        Reply WishApi(ServerRequest req, string p)
        {
            if (!p.StartsWith("/api/wish/", StringComparison.Ordinal))
            {
                return null;
            }
            bool open = p == "/api/wish/wishList/1" || p == "/api/wish/wishList/2";
            Account me;
            Reply fail = Auth(req, !open, out me);
            if (fail != null)
            {
                return fail;
            }
            int id = Int(req.Get("id"));
            Wish w = wishes.Find(x => x.Id == id);
            switch (p)
            {
                case "/api/wish/create":
                {
                    string audio = req.Get("audio");
                    if (string.IsNullOrEmpty(audio))
                    {
                        return Err("1301002", "愿望录音不能为空！");
                    }
                    return Ok(O("id", NewWish(me, audio).Id), "许愿成功");
                }
                case "/api/wish/myWish":
                    return Page(req, NewestWishes(x => x.User == me), WishEntry, true);
                case "/api/wish/myHelp":
                    return Page(req, NewestWishes(x => x.Helper == me), WishEntry, true);
                case "/api/wish/wishList/1":
                    return Page(req, NewestWishes(x => x.Helper == null && x.User != me), WishEntry, true);
                case "/api/wish/wishList/2":
                    return Page(req, NewestWishes(x => x.Complete == 2), WishEntry, true);
            }
            if (w == null)
            {
                return p == "/api/wish/reserve" || p == "/api/wish/fill" || p == "/api/wish/comment" ? Err("1301000", "愿望不存在！") : null;
            }
            switch (p)
            {
                case "/api/wish/reserve":
                case "/api/wish/fill":
                {
                    if (w.Helper != null && w.Helper != me)
                    {
                        return Err("1301001", "愿望已被认领！");
                    }
                    w.Helper = me;
                    if (p == "/api/wish/reserve")
                    {
                        return Ok(O("id", w.Id), "认领成功");
                    }
                    byte[] thumb;
                    if (!req.Files.TryGetValue("thumb", out thumb) || thumb.Length == 0)
                    {
                        return Err("1201004", "程序异常作品图片必须上传，请联系客服！");
                    }
                    Fill(w, thumb, req.Get("orbit") ?? "");
                    return Ok(O("id", w.Id, "paint_path", w.PaintUrl), "发表成功");
                }
                case "/api/wish/comment":
                    if (!w.RatedBy.Add(me.UserId))
                    {
                        return Err("1301003", "已经评价过！");
                    }
                    w.Star += Math.Max(0, Math.Min(5, Int(req.Get("star"))));
                    return Ok(O("id", w.Id, "star", w.Star), "评价成功");
            }
            return null;
        }
    }
}
