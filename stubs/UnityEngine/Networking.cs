// Stand-in for the Unity engine (not Unity itself): UnityWebRequest doing real HTTP on a background task.
// A host ending in ".example" (the vendor's) goes to the setting UNITY_VENDOR_SERVER; without it such a request fails with a connection error.
// (HttpClient, which the scripts call directly, has that setting as its https proxy: PlayerLoop.LoadScene.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? null : Encoding.UTF8.GetString(data); } }
        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's handlers release their native
        /// buffers.
        /// </summary>
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public void Dispose() { }
    }
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        Dictionary<string, string> _headers = new Dictionary<string, string>();
        public string url, method;
        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public Result result { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string url) { return new UnityWebRequest(url, "GET") { downloadHandler = new DownloadHandlerBuffer() }; }
        public void SetRequestHeader(string name, string value) { _headers[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            result = Result.InProgress;
            Task.Run(() =>
            {
                try { Send(); }
                catch (Exception e) { Fail(Result.ConnectionError, e.Message); }
                op._isDone = true;
            });
            return op;
        }

        void Send()
        {
            Uri uri = new Uri(url);
            if (uri.Host.EndsWith(".example"))
            {
                string server = Application.Setting("UNITY_VENDOR_SERVER", null);
                if (server == null) { Fail(Result.ConnectionError, "Cannot resolve destination host"); return; }
                uri = new Uri(server.TrimEnd('/') + uri.PathAndQuery);
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.Method = method;
                foreach (KeyValuePair<string, string> h in _headers)
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) request.ContentType = h.Value;
                    else request.Headers[h.Key] = h.Value;
                if (uploadHandler != null && uploadHandler.data != null)
                {
                    request.ContentLength = uploadHandler.data.Length;
                    using (Stream s = request.GetRequestStream()) s.Write(uploadHandler.data, 0, uploadHandler.data.Length);
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse()) Receive(response);
                result = Result.Success;
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response == null) { Fail(Result.ConnectionError, "Cannot connect to destination host"); return; }
                using (response)
                {
                    Receive(response);
                    Fail(Result.ProtocolError, "HTTP/1.1 " + (int)response.StatusCode + " " + response.StatusDescription);
                }
            }
        }
        void Receive(HttpWebResponse response)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(ms);
                if (downloadHandler != null) downloadHandler.data = ms.ToArray();
            }
        }
        void Fail(Result r, string message) { error = message; result = r; }

        /// <summary>
        /// Dispose does nothing here, unlike Unity, where it frees the request's native resources
        /// and aborts a request still in flight.
        /// </summary>
        public void Dispose() { }
    }
}
