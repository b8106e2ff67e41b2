// Stand-in for UnityEngine.Networking: UnityWebRequest (real HTTP through one HttpClient),
// UnityWebRequestAsyncOperation, DownloadHandler and DownloadHandlerAssetBundle. Requests to the
// scripts' *.example hosts go to GAME_SERVER (read at each request), path and query kept; without
// it they fail as on a device offline. A request's result is taken on the player loop's frame
// after its answer arrives.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        WWWForm form;
        Hash128? bundleHash;
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        internal Task<(long code, string error, bool network, byte[] data)> Task;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public long responseCode { get; private set; }
        public DownloadHandler downloadHandler { get; private set; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri, method = "GET" }; }

        public static UnityWebRequest Post(string uri, WWWForm form) { return new UnityWebRequest { url = uri, method = "POST", form = form }; }

        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            // The crc argument is ignored here, so a downloaded bundle is never checked against
            // it, unlike Unity, which fails the request when a non-zero crc does not match the
            // bundle's.
            return new UnityWebRequest { url = uri, method = "GET", bundleHash = hash };
        }

        public void SetRequestHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Sending a request a second time hands back its first operation in this stub, unlike
            // Unity, which throws because a request can be sent only once.
            if (operation != null)
                return operation;
            operation = new UnityWebRequestAsyncOperation();
            cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            Task = System.Threading.Tasks.Task.Run(() => Fetch(cancel.Token));
            lock (PlayerLoop.Requests)
                PlayerLoop.Requests.Add(this);
            return operation;
        }

        public AsyncOperation Send() { return SendWebRequest(); }

        public void Abort() { cancel?.Cancel(); }

        public void Dispose()
        {
            lock (PlayerLoop.Requests)
                PlayerLoop.Requests.Remove(this);
            cancel?.Cancel();
        }

        // The address a request really goes to; null when its host cannot be reached here.
        static string Target(string uri)
        {
            var u = new Uri(uri);
            if (!u.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase))
                return uri;
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            return string.IsNullOrEmpty(server) ? null : server.TrimEnd('/') + u.PathAndQuery;
        }

        async Task<(long, string, bool, byte[])> Fetch(CancellationToken token)
        {
            try
            {
                var target = Target(url);
                if (target == null)
                    return (0, "Cannot resolve destination host", true, null);
                using (var msg = new HttpRequestMessage(new HttpMethod(method), target))
                {
                    if (form != null)
                        msg.Content = new FormUrlEncodedContent(form.Fields);
                    foreach (var h in headers)
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value))
                        {
                            msg.Content ??= new ByteArrayContent(new byte[0]);
                            msg.Content.Headers.Remove(h.Key);
                            msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (var res = await Client.SendAsync(msg, token))
                    {
                        var data = await res.Content.ReadAsByteArrayAsync(token);
                        int code = (int)res.StatusCode;
                        return (code, code >= 400 ? "HTTP/1.1 " + code + " " + res.ReasonPhrase : null, false, data);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return (0, "Request timeout", true, null);
            }
            catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError
                || e.HttpRequestError == HttpRequestError.ConnectionError || e.InnerException is SocketException)
            {
                return (0, "Cannot resolve destination host", true, null);
            }
            catch (Exception)
            {
                return (0, "Unknown Error", true, null);
            }
        }

        // Called by the player loop once the answer has arrived.
        internal void Complete()
        {
            var r = Task.Result;
            responseCode = r.code;
            error = r.error;
            isNetworkError = r.network;
            if (r.data != null)
            {
                downloadHandler = bundleHash.HasValue ? new DownloadHandlerAssetBundle(r.data, url) : new DownloadHandler(r.data);
                if (bundleHash.HasValue && r.error == null)
                    Caching.Add(url, bundleHash.Value);
            }
            else
                downloadHandler = new DownloadHandler(new byte[0]);
            isDone = operation.isDone = true;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        internal DownloadHandler(byte[] data) { this.data = data; }

        public byte[] data { get; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string bundleName;

        internal DownloadHandlerAssetBundle(byte[] data, string url) : base(data)
        {
            bundleName = url.Substring(url.LastIndexOf('/') + 1);
        }

        // The downloaded bundle, as a blank bundle named after its file (its assets are blank too).
        public static AssetBundle GetContent(UnityWebRequest www)
        {
            var h = www.downloadHandler as DownloadHandlerAssetBundle;
            return h == null || www.error != null ? null : Object.Blank<AssetBundle>(h.bundleName);
        }
    }
}
