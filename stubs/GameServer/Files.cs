// Stand-in for the game's other hosts: the video table, downloads, CDN, media files and the story portal.
using System;
using System.Collections.Generic;
using System.Text;

namespace GameServer
{
    // One row of http://www.videos.example/kidsVideo/VideoTable1.csv.
    public sealed class Video
    {
        public string Id, Name, VideoUrl, ImgUrl, Kind, NeedPay = "";
    }

    public sealed partial class Server
    {
        // A 2x2 PNG: the default for thumbnails, banners and topic pictures.
        public static readonly byte[] TinyPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAAEUlEQVR4nGP4f4LhPwgzwBgAZXoLGcjWvcwAAAAASUVORK5CYII=");
        public const string VideoHost = "www.videos.example";

        // Rows of the video table, read at each request; a test may replace them.
        public List<Video> Videos = new List<Video>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

        // A file served for GET http://<host><path> (host as the game names it; "127.0.0.1" for this server's own URLs).
        public void PutFile(string host, string path, byte[] bytes)
        {
            lock (sync)
            {
                files[host.ToLowerInvariant() + path] = bytes;
            }
        }

        void SeedDefaults()
        {
            string[] kinds = { "Origami", "Draw", "Speak" };
            for (int i = 0; i < kinds.Length; i++)
            {
                string dir = "/kidsVideo/" + kinds[i] + "/" + (i + 1);
                Videos.Add(new Video { Id = (i + 1).ToString(), Name = kinds[i] + " " + (i + 1), Kind = kinds[i], NeedPay = i == 2 ? "1" : "",
                    VideoUrl = "http://" + VideoHost + dir + ".mp4", ImgUrl = "http://" + VideoHost + dir + ".png" });
                PutFile(VideoHost, dir + ".mp4", Encoding.ASCII.GetBytes("video " + kinds[i]));
                PutFile(VideoHost, dir + ".png", TinyPng);
            }
            PutFile("downloads.example", "/Scenes/Android/jianbihua/mn3.c", Encoding.ASCII.GetBytes("bundle jianbihua/mn3"));
            PutFile("www.melrovik.net", "/Activity/act_3.png", TinyPng);
            AddTopic("Topic 1", "");
        }

        Reply Bytes(byte[] body, string type)
        {
            return new Reply { body = body, type = type };
        }

        Reply ServeFile(ServerRequest req)
        {
            string[] seg = req.Path.Split('/');
            if (req.Host == VideoHost && req.Path == "/kidsVideo/VideoTable1.csv")
            {
                StringBuilder sb = new StringBuilder("id,videoName,videoUrl,imgUrl,kind,needPay\n");
                foreach (Video v in Videos)
                {
                    sb.Append(v.Id + "," + v.Name + "," + v.VideoUrl + "," + v.ImgUrl + "," + v.Kind + (string.IsNullOrEmpty(v.NeedPay) ? "" : "," + v.NeedPay) + "\n");
                }
                return Bytes(Encoding.UTF8.GetBytes(sb.ToString()), "text/csv; charset=utf-8");
            }
            // /app/<code>/<token>/<lang>/<page>
            if (req.Host == "portal.example" && seg.Length == 6 && seg[1] == "app")
            {
                if (seg[5] == "start.json")
                {
                    return Json(O("app", seg[2], "token", seg[3], "lang", seg[4], "time", Now));
                }
                if (seg[5] == "parent.html" || seg[5] == "moreapps.html")
                {
                    string title = seg[5] == "parent.html" ? "Parents" : "More apps";
                    return Bytes(Encoding.UTF8.GetBytes("<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1><p>" + seg[2] + " " + seg[4] + "</p></body></html>"), "text/html; charset=utf-8");
                }
            }
            byte[] bytes;
            if (files.TryGetValue(req.Host + req.Path, out bytes))
            {
                return Bytes(bytes, Type(req.Path));
            }
            // Scene bundles the store buttons name: https://cdn.example/Scenes/Android/<productPath>.c
            if ((req.Host == "cdn.example" || req.Host == "downloads.example") && req.Path.StartsWith("/Scenes/Android/") && req.Path.EndsWith(".c"))
            {
                return Bytes(Encoding.ASCII.GetBytes("bundle " + req.Path.Substring(16)), "application/octet-stream");
            }
            return null;
        }

        static string Type(string path)
        {
            string ext = path.Substring(path.LastIndexOf('.') + 1).ToLowerInvariant();
            switch (ext)
            {
                case "png": return "image/png";
                case "jpg": return "image/jpeg";
                case "mp4": return "video/mp4";
                case "txt": return "text/plain; charset=utf-8";
                case "json": return "application/json";
                case "html": return "text/html; charset=utf-8";
                default: return "application/octet-stream";
            }
        }
    }
}
