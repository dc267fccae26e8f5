// Stand-in for the Unity engine (UnityEngine.dll): WWW (real HTTP through one HttpClient; file:// and plain paths
// through the file system) and Ping (a TCP connect). Each runs in the background and counts in EngineLoop.Pending
// while it runs; the game sees the result when it next reads isDone on the main thread.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly string url;
        volatile bool done;
        long received, total;
        byte[] data;
        string failure;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            Interlocked.Increment(ref EngineLoop.Pending);
            Interlocked.Increment(ref EngineLoop.Started);
            Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("file://") || Path.IsPathRooted(url)) data = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                    else await Fetch(postData);
                }
                catch (Exception e) { failure = e.Message; }
                finally
                {
                    done = true;
                    Interlocked.Decrement(ref EngineLoop.Pending);
                }
            });
        }

        // Unity posts form data unless told otherwise; a status outside 2xx is an error with the status's standard
        // text, such as "404 Not Found".
        async Task Fetch(byte[] postData)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            using (HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
            {
                total = response.Content.Headers.ContentLength ?? 0;
                var body = new MemoryStream();
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                {
                    var buffer = new byte[65536];
                    int n;
                    while ((n = await stream.ReadAsync(buffer, 0, buffer.Length, cancel.Token)) > 0)
                    {
                        body.Write(buffer, 0, n);
                        Interlocked.Add(ref received, n);
                    }
                }
                data = body.ToArray();
                if (!response.IsSuccessStatusCode)
                    failure = (int)response.StatusCode + " " + Regex.Replace(response.StatusCode.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
            }
        }

        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        public float progress { get { return done ? 1f : total > 0 ? (float)Interlocked.Read(ref received) / total : 0f; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done && data != null ? data : new byte[0]; } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(b, bom, b.Length - bom);
            }
        }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                t.LoadImage(bytes);
                return t;
            }
        }
        public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
        public AudioClip GetAudioClip(bool threeD) { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; }

        public void Dispose() { cancel.Cancel(); }
    }

    // Reachable means a TCP connect within two seconds: to APP_SERVER's port when the address is APP_SERVER's host,
    // else to port 80; time is then the milliseconds it took. A refused connect completes with time -1, as Unity's
    // Ping that fails; no answer at all leaves isDone false, as Unity's Ping that gets no reply.
    public sealed class Ping
    {
        volatile bool done;
        int ms = -1;
        public Ping(string address)
        {
            int port = 80;
            if (Uri.TryCreate(Environment.GetEnvironmentVariable("APP_SERVER") ?? "", UriKind.Absolute, out Uri server) && server.Host == address) port = server.Port;
            Interlocked.Increment(ref EngineLoop.Pending);
            int start = Environment.TickCount;
            Task.Run(() =>
            {
                try
                {
                    using (var tcp = new TcpClient())
                        if (tcp.ConnectAsync(address, port).Wait(2000))
                        {
                            ms = Environment.TickCount - start;
                            done = true;
                        }
                }
                catch (Exception) { done = true; }
                finally { Interlocked.Decrement(ref EngineLoop.Pending); }
            });
        }

        public bool isDone { get { return done; } }
        public int time { get { return done ? ms : -1; } }
    }
}
