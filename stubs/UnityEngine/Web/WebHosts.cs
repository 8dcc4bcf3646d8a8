// Stand-in for the network under Unity's web requests: one HttpClient, and the routing that sends every host the game names to the server stand-in on this machine.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public static class WebHosts
    {
        // Base URL of the server stand-in (e.g. "http://127.0.0.1:5123"). Null: hosts other than loopback are not contacted.
        public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL");

        // No proxy and no automatic redirects, so nothing is sent past the routing below.
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(10) };

        // Where a URL is sent: loopback as written, any other http(s) host to ServerUrl + path and query (host returned for X-Original-Host).
        internal static Uri Route(string url, out string host, out string error)
        {
            host = null;
            error = null;
            string s = (url ?? "").Trim().Replace(" ", "%20");
            if (s.IndexOf("://", StringComparison.Ordinal) < 0)
            {
                s = "http://" + s;
            }
            Uri uri;
            if (!Uri.TryCreate(s, UriKind.Absolute, out uri))
            {
                error = "Malformed URL";
                return null;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                error = "Unsupported protocol";
                return null;
            }
            if (uri.IsLoopback)
            {
                return uri;
            }
            if (string.IsNullOrEmpty(ServerUrl))
            {
                error = "Cannot resolve destination host";
                return null;
            }
            host = uri.Host;
            return new Uri(ServerUrl.TrimEnd('/') + uri.PathAndQuery);
        }

        // One request's state, filled from the thread pool; done is set last.
        internal class Request
        {
            volatile bool finished;
            int startFrame = -1;
            // As in the engine, a request's end is seen in a later frame than the one that started it.
            public bool done { get { return finished && Time.frameCount > startFrame; } }
            public volatile int received;
            public long length = -1;
            public long responseCode;
            public byte[] bytes = new byte[0];
            public string error;
            readonly CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
            volatile bool aborted;

            // Starts at once (body null: GET, else POST); with no network an http(s) request fails without traffic.
            public void Start(string url, HttpContent body)
            {
                startFrame = Time.frameCount;
                // A bare local path is read as a file too, as the phone reads its streaming-assets folder (a jar:file URL there).
                bool file = url != null && (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || Path.IsPathRooted(url));
                if (!file && Application.internetReachability == NetworkReachability.NotReachable)
                {
                    error = "Cannot resolve destination host";
                    finished = true;
                    return;
                }
                EngineHost.TrackPending(Task.Run(() => Run(url, body, file)));
            }

            public void Abort()
            {
                if (!done)
                {
                    aborted = true;
                    cts.Cancel();
                }
            }

            async Task Run(string url, HttpContent body, bool file)
            {
                try
                {
                    if (file)
                    {
                        // "file:///" + an absolute path leaves "//path", which the file system takes; backslashes as Windows would.
                        string path = (Path.IsPathRooted(url) ? url : url.Substring(7)).Replace('\\', '/');
                        if (!File.Exists(path))
                        {
                            error = "Couldn't open file " + path;
                            return;
                        }
                        bytes = await File.ReadAllBytesAsync(path, cts.Token);
                        length = received = bytes.Length;
                        return;
                    }
                    string host, err;
                    Uri target = Route(url, out host, out err);
                    if (target == null)
                    {
                        error = err;
                        return;
                    }
                    HttpRequestMessage req = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, target) { Content = body };
                    if (host != null)
                    {
                        req.Headers.Add("X-Original-Host", host);
                    }
                    using (HttpResponseMessage res = await client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                    {
                        responseCode = (int)res.StatusCode;
                        length = res.Content.Headers.ContentLength ?? -1;
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = await res.Content.ReadAsStreamAsync(cts.Token))
                        {
                            byte[] buf = new byte[65536];
                            int n;
                            while ((n = await s.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0)
                            {
                                ms.Write(buf, 0, n);
                                received += n;
                            }
                        }
                        bytes = ms.ToArray();
                        if (responseCode >= 400)
                        {
                            error = responseCode + " " + res.ReasonPhrase;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    error = aborted ? "Request aborted" : "Request timeout";
                }
                catch (HttpRequestException e)
                {
                    SocketException se = e.InnerException as SocketException;
                    error = se != null && se.SocketErrorCode == SocketError.HostNotFound ? "Cannot resolve destination host" : "Cannot connect to destination host";
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                finally
                {
                    finished = true;
                }
            }
        }
    }
}
