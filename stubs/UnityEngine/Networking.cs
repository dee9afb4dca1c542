// Stand-in for Unity's UnityWebRequest: real HTTP through HttpClient (honouring http_proxy), completed inside SendWebRequest.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler : IDisposable { public byte[] data { get; protected set; } public void Dispose() { } }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }
    public abstract class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public partial class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url, method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public int timeout;
        public long responseCode { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public void SetRequestHeader(string name, string value) => headers[name] = value;

        /// <summary>
        /// Blocks until the response or a failure arrives, so the returned operation is already
        /// complete. In Unity the request runs in the background and finishes on a later frame.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var msg = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null) msg.Content = new ByteArrayContent(uploadHandler.data);
            foreach (var h in headers)
                if (h.Key == "Content-Type") { if (msg.Content != null) msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                // A timeout of 0 means 30 seconds here, while Unity applies no timeout for 0.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                using var resp = client.Send(msg, cts.Token);
                responseCode = (long)resp.StatusCode;
                var body = resp.Content.ReadAsByteArrayAsync(cts.Token).Result;
                if (downloadHandler != null) downloadHandler.data = body;
                if (responseCode >= 400) error = "HTTP/1.1 " + responseCode;
            }
            catch (Exception e) { responseCode = 0; error = (e.InnerException ?? e).Message; }
            Debug.Log($"HTTP {method} {url} -> {(error ?? responseCode.ToString())}");
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose() { }
    }
}
