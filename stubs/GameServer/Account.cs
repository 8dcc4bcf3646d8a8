// Stand-in for the game's account service: accounts, api tokens, SMS verification codes, profile, baby info and packages.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GameServer
{
    public sealed class Account
    {
        public int UserId;
        public string Mobile, Password;
        public string Avatar = "1", KidNickname = "", KidBirthday = "";
        public int KidGender, MyIdentity;
        public long CreatedAt, UpdatedAt;
        public List<Package> Packages = new List<Package>();
    }

    public sealed class Package
    {
        public string Pid, Pname;
        public long ExpireTime;
    }

    public sealed partial class Server
    {
        public const string TokenFailText = "身份验证过期或失败";
        public long TokenLifetimeSeconds = 30 * 86400;
        public long CodeLifetimeSeconds = 600;
        public long CodeResendSeconds = 60;

        sealed class TokenInfo
        {
            public Account user;
            public long expires;
        }

        sealed class Code
        {
            public string value;
            public long issued;
        }

        readonly List<Account> accounts = new List<Account>();
        readonly Dictionary<string, TokenInfo> tokens = new Dictionary<string, TokenInfo>();
        readonly Dictionary<string, Code> codes = new Dictionary<string, Code>();
        readonly Dictionary<string, string> lastCodes = new Dictionary<string, string>();
        readonly Random rng = new Random();
        int nextUserId = 1001;

        // A registered account (as register would make it, without a code).
        public Account AddAccount(string mobile, string password)
        {
            lock (sync)
            {
                Account a = new Account { UserId = nextUserId++, Mobile = mobile, Password = password, CreatedAt = Now, UpdatedAt = Now };
                accounts.Add(a);
                return a;
            }
        }

        // A fresh api_token for an account (by mobile or user id), as login hands out.
        public string TokenFor(string userIdOrMobile)
        {
            lock (sync)
            {
                Account a = FindAccount(userIdOrMobile);
                return a == null ? null : Issue(a);
            }
        }

        // The last verification code sent to a mobile (any business), or null.
        public string LastCode(string mobile)
        {
            lock (sync)
            {
                string c;
                return lastCodes.TryGetValue(mobile, out c) ? c : null;
            }
        }

        public void GrantPackage(string userIdOrMobile, string pid, string pname, long expireUnixTime)
        {
            lock (sync)
            {
                Account a = FindAccount(userIdOrMobile);
                if (a == null)
                {
                    throw new ArgumentException("no account " + userIdOrMobile);
                }
                a.Packages.RemoveAll(p => p.Pid == pid);
                a.Packages.Add(new Package { Pid = pid, Pname = pname, ExpireTime = expireUnixTime });
            }
        }

        public void GrantPackage(int userId, string pid, string pname, long expireUnixTime)
        {
            GrantPackage(userId.ToString(), pid, pname, expireUnixTime);
        }

        Account FindAccount(string userIdOrMobile)
        {
            return accounts.Find(a => a.Mobile == userIdOrMobile || a.UserId.ToString() == userIdOrMobile);
        }

        string Issue(Account a)
        {
            string t = Guid.NewGuid().ToString("N");
            tokens[t] = new TokenInfo { user = a, expires = Now + TokenLifetimeSeconds };
            return t;
        }

        // The user the api_token names (null when none was sent and none is required), or a failure reply:
        // none sent where one is required → 1100001; unknown or expired → 100000 with the text the client looks for.
        Reply Auth(ServerRequest req, bool required, out Account user)
        {
            user = null;
            string t = req.Get("api_token");
            if (string.IsNullOrEmpty(t))
            {
                return required ? Err("1100001", "请先登录") : null;
            }
            TokenInfo info;
            if (!tokens.TryGetValue(t, out info) || info.expires <= Now)
            {
                return Err("100000", TokenFailText);
            }
            user = info.user;
            return null;
        }

        static bool ValidMobile(string m)
        {
            return m != null && Regex.IsMatch(m, "^1[0-9]{10}$");
        }

        // Checks and uses up the code sent to mobile for business.
        bool TakeCode(string mobile, string business, string value)
        {
            Code c;
            string key = mobile + "|" + business;
            if (!codes.TryGetValue(key, out c) || c.value != value || Now - c.issued > CodeLifetimeSeconds)
            {
                return false;
            }
            codes.Remove(key);
            return true;
        }

        int KidAge(Account a)
        {
            string[] p = a.KidBirthday.Split('-');
            DateTimeOffset now = DateTimeOffset.FromUnixTimeSeconds(Now);
            int y = Int(p[0], -1), m = p.Length > 1 ? Int(p[1], 1) : 1, d = p.Length > 2 ? Int(p[2], 1) : 1;
            if (y < 1 || y > now.Year)
            {
                return 0;
            }
            int age = now.Year - y;
            if (now.Month < m || (now.Month == m && now.Day < d))
            {
                age--;
            }
            return Math.Max(0, age);
        }

        // Every key ParseUserData reads, none null.
        Dictionary<string, object> Profile(Account a)
        {
            return O("user_id", a.UserId, "username", a.Mobile, "name", "", "id_card", "", "email", "", "mobile", a.Mobile,
                "avatar", a.Avatar, "nickname", a.KidNickname, "balance", 0, "age", 0, "gender", 0, "integral", 0, "level", 1,
                "status", 1, "my_identity", a.MyIdentity, "kid_age", KidAge(a), "kid_nickname", a.KidNickname,
                "kid_birthday", a.KidBirthday, "kid_realname", "", "kid_gender", a.KidGender, "remember_token", "",
                "created_at", Date(a.CreatedAt), "updated_at", Date(a.UpdatedAt), "error", 0);
        }

        Reply AccountApi(ServerRequest req, string p)
        {
            Account user;
            Reply fail;
            string mobile = req.Get("mobile"), password = req.Get("password"), vcode = req.Get("vcode");
            switch (p)
            {
                case "/tokens":
                {
                    Account a = FindAccount(req.Get("user_id") ?? "");
                    if (a == null)
                    {
                        return Err("1101102", "账号不存在！");
                    }
                    return Json(O("error", "0", "message", "成功", "api_token", Issue(a), "data", null));
                }
                case "/api/sms/getVerifyCode":
                {
                    string business = req.Get("business");
                    if (!ValidMobile(mobile))
                    {
                        return Err("1101203", "手机号格式不正确！");
                    }
                    if (business != "1" && business != "2")
                    {
                        return Err("1101405", "短信业务类型不存在！");
                    }
                    bool known = FindAccount(mobile) != null;
                    if (business == "1" && known)
                    {
                        return Err("1101201", "手机号已存在！");
                    }
                    if (business == "2" && !known)
                    {
                        return Err("1101202", "手机号不存在！");
                    }
                    Code old;
                    if (codes.TryGetValue(mobile + "|" + business, out old) && Now - old.issued < CodeResendSeconds)
                    {
                        return Err("1101402", "验证码已经发送请稍后再试！");
                    }
                    string value = rng.Next(0, 10000).ToString("D4");
                    codes[mobile + "|" + business] = new Code { value = value, issued = Now };
                    lastCodes[mobile] = value;
                    // No SMS is sent here: the code is only passed to Write and kept in lastCodes,
                    // and LastCode returns it from there.
                    Write("sms code for " + mobile + " (business " + business + "): " + value);
                    return Ok(null, "验证码已发送");
                }
                case "/api/account/register":
                    if (string.IsNullOrEmpty(mobile) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(vcode))
                    {
                        return Err("1100001", "账号、密码、验证码不能为空！");
                    }
                    if (!ValidMobile(mobile))
                    {
                        return Err("1101203", "手机号格式不正确！");
                    }
                    if (FindAccount(mobile) != null)
                    {
                        return Err("1101201", "手机号已存在！");
                    }
                    if (!TakeCode(mobile, "1", vcode))
                    {
                        return Err("1101401", "验证码不正确！");
                    }
                    return Ok(O("user_id", AddAccount(mobile, password).UserId), "注册成功");
                case "/api/account/login":
                {
                    if (string.IsNullOrEmpty(mobile) || string.IsNullOrEmpty(password))
                    {
                        return Err("1100001", "账号、密码、验证码不能为空！");
                    }
                    Account a = FindAccount(mobile);
                    if (a == null || a.Mobile != mobile)
                    {
                        return Err("1101102", "账号不存在！");
                    }
                    if (a.Password != password)
                    {
                        return Err("1101001", "密码错误！");
                    }
                    return Json(O("error", "0", "message", "登录成功", "api_token", Issue(a), "data", Profile(a)));
                }
                case "/api/account/resetPwd":
                {
                    if (string.IsNullOrEmpty(mobile) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(vcode))
                    {
                        return Err("1100001", "账号、密码、验证码不能为空！");
                    }
                    Account a = FindAccount(mobile);
                    if (a == null || a.Mobile != mobile)
                    {
                        return Err("1101202", "手机号不存在！");
                    }
                    if (!TakeCode(mobile, "2", vcode))
                    {
                        return Err("1101401", "验证码不正确！");
                    }
                    a.Password = password;
                    a.UpdatedAt = Now;
                    return Ok(null, "密码修改成功");
                }
                case "/api/account/getProfile":
                    return Auth(req, true, out user) ?? Ok(Profile(user));
                case "/api/account/setAvatar":
                    if ((fail = Auth(req, true, out user)) != null)
                    {
                        return fail;
                    }
                    user.Avatar = req.Get("avatar") ?? user.Avatar;
                    user.UpdatedAt = Now;
                    return Ok(null, "头像设置成功");
                case "/api/account/babyInfo":
                    if ((fail = Auth(req, true, out user)) != null)
                    {
                        return fail;
                    }
                    user.KidBirthday = req.Get("kid_birthday") ?? user.KidBirthday;
                    user.KidGender = Int(req.Get("kid_gender"), user.KidGender);
                    user.KidNickname = req.Get("kid_nickname") ?? user.KidNickname;
                    user.MyIdentity = Int(req.Get("my_identity"), user.MyIdentity);
                    user.UpdatedAt = Now;
                    return Ok(null, "设置宝宝信息成功");
                case "/api/package":
                {
                    if ((fail = Auth(req, true, out user)) != null)
                    {
                        return fail;
                    }
                    List<object> list = user.Packages.ConvertAll(k => (object)O("pid", k.Pid, "pname", k.Pname, "expire_time", k.ExpireTime));
                    return Ok(O("time", Now, "packages", list));
                }
            }
            return null;
        }
    }
}
