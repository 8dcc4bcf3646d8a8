// Stand-in for the game's other hosts: the video table, downloads, CDN, media files and the story portal.
// Their files are the small data files in Data/<host>/<path> (copied next to the binaries), read at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
    public sealed partial class Server
    {
        // A 2x2 PNG: the default for banners and topic pictures.
        public static readonly byte[] TinyPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAYAAABytg0kAAAAEUlEQVR4nGP4f4LhPwgzwBgAZXoLGcjWvcwAAAAASUVORK5CYII=");
        public static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "GameServer", "Data");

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
            foreach (string file in Directory.GetFiles(DataFolder, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(DataFolder, file).Replace('\\', '/');
                int slash = rel.IndexOf('/');
                PutFile(rel.Substring(0, slash), rel.Substring(slash), File.ReadAllBytes(file));
            }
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
                case "csv": return "text/csv; charset=utf-8";
                case "json": return "application/json";
                case "html": return "text/html; charset=utf-8";
                default: return "application/octet-stream";
            }
        }
    }
}
