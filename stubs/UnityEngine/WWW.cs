// Stand-in for UnityEngine.WWW and WWWForm (Unity is not on this machine): a local path or a
// file:// address is read at once; localhost is asked over HTTP; any other address answers with
// an error, as with no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            // The whole load finishes inside the constructor, so isDone is already true when it
            // returns; Unity's WWW loads in the background and keeps a coroutine waiting until it
            // is done.
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsFile)
                    bytes = File.ReadAllBytes(uri != null && uri.IsFile ? uri.LocalPath : url);
                else if (uri.IsLoopback)
                    bytes = Http(uri, postData, headers);
                else
                    error = "Cannot resolve destination host";
            }
            catch (Exception e)
            {
                error = e is IOException || e is UnauthorizedAccessException ? "Cannot open file: " + url : e.Message;
            }
            if (bytes == null) bytes = new byte[0];
            isDone = true;
        }

        static byte[] Http(Uri uri, byte[] postData, Dictionary<string, string> headers)
        {
            using (HttpClient client = new HttpClient())
            using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
            {
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                HttpResponseMessage resp = client.SendAsync(req).Result;
                byte[] body = resp.Content.ReadAsByteArrayAsync().Result;
                if (!resp.IsSuccessStatusCode) throw new Exception((int)resp.StatusCode + " " + resp.ReasonPhrase);
                return body;
            }
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override bool keepWaiting { get { return !isDone; } }
        /// <summary>
        /// Disposing does nothing here; Unity's WWW aborts a request still running and frees its
        /// data.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly StringBuilder _body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (_body.Length > 0) _body.Append('&');
            _body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value));
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(_body.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
