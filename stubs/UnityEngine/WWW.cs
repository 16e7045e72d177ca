// Stand-in for Unity's UnityEngine.WWW / WWWForm (engine not available): a real HTTP request (HttpClient, on a background
// task) or a file:// read; isDone, text, bytes, error, progress, texture as Unity gives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName, mimeType));
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", ContentType } }; }
        }

        string boundary;
        string ContentType
        {
            get
            {
                if (files.Count == 0) return "application/x-www-form-urlencoded";
                if (boundary == null) boundary = "stub" + Guid.NewGuid().ToString("N");
                return "multipart/form-data; boundary=\"" + boundary + "\"";
            }
        }

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (var kv in fields)
                    {
                        if (sb.Length > 0) sb.Append('&');
                        sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                string ct = ContentType;
                MemoryStream ms = new MemoryStream();
                Action<string> w = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                foreach (var kv in fields)
                    w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + kv.Key + "\"\r\n\r\n" + kv.Value + "\r\n");
                foreach (var f in files)
                {
                    w("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
                    ms.Write(f.Item2, 0, f.Item2.Length);
                    w("\r\n");
                }
                w("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Any request still running after 30 seconds ends with a "Request timeout" error here,
        /// whereas Unity's WWW sets no timeout of its own.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly object gate = new object();
        volatile bool done;
        byte[] body;
        string err;
        float prog;
        Dictionary<string, string> respHeaders = new Dictionary<string, string>();
        Texture2D tex;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Start(url, postData, headers);
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Download and upload progress read 0 until the request is done and 1 after, since prog is
        /// never assigned; Unity reports progress while the transfer runs.
        /// </summary>
        public float progress { get { return done ? 1f : prog; } }
        public float uploadProgress { get { return done ? 1f : 0f; } }
        public int bytesDownloaded { get { lock (gate) return body == null ? 0 : body.Length; } }
        public override bool keepWaiting { get { return !done; } }

        public string error { get { lock (gate) return done ? err : null; } }

        public byte[] bytes { get { lock (gate) return done && body != null ? body : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) return Encoding.UTF8.GetString(b, 3, b.Length - 3);
                return Encoding.UTF8.GetString(b);
            }
        }

        public Dictionary<string, string> responseHeaders { get { lock (gate) return new Dictionary<string, string>(respHeaders); } }

        public Texture2D texture
        {
            get
            {
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    byte[] b = bytes;
                    if (b.Length > 0) tex.LoadImage(b);
                }
                return tex;
            }
        }

        /// <summary>
        /// Gives the same readable texture as texture, whereas Unity returns one whose pixels
        /// cannot be read from script.
        /// </summary>
        public Texture2D textureNonReadable { get { return texture; } }
        /// <summary>
        /// Returns an empty clip named after the URL and ignores the downloaded bytes and the
        /// threeD and stream flags, whereas Unity decodes the audio data.
        /// </summary>
        public AudioClip GetAudioClip() { return new AudioClip { name = url }; }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(); }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(); }

        public void LoadImageIntoTexture(Texture2D texture)
        {
            byte[] b = bytes;
            if (texture != null && b.Length > 0) texture.LoadImage(b);
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }

        /// <summary>
        /// Does nothing, so a running request carries on to completion; Unity's Dispose aborts it
        /// and frees it.
        /// </summary>
        public void Dispose() { }

        void Finish(byte[] data, string error, Dictionary<string, string> headers)
        {
            lock (gate)
            {
                if (done) return;
                body = data;
                err = error;
                if (headers != null) respHeaders = headers;
                done = true;
            }
            StubEngine.EndWork();
        }

        void Start(string address, byte[] postData, Dictionary<string, string> headers)
        {
            StubEngine.BeginWork();
            Uri uri;
            if (string.IsNullOrEmpty(address) || !Uri.TryCreate(address, UriKind.Absolute, out uri))
            {
                Finish(null, "Malformed URL", null);
                return;
            }
            if (uri.IsFile)
            {
                Task.Run(() =>
                {
                    try { Finish(File.ReadAllBytes(uri.LocalPath), null, null); }
                    catch (Exception e) { Finish(null, "Couldn't open file " + uri.LocalPath + ": " + e.Message, null); }
                });
                return;
            }
            if (uri.Scheme != "http" && uri.Scheme != "https")
            {
                Finish(null, "Unsupported URL scheme: " + uri.Scheme, null);
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                    string contentType = "application/x-www-form-urlencoded";
                    if (headers != null)
                        foreach (var kv in headers)
                        {
                            if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = kv.Value;
                            else req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (HttpResponseMessage resp = await client.SendAsync(req).ConfigureAwait(false))
                    {
                        byte[] data = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        Dictionary<string, string> h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        h["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        foreach (var kv in resp.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                        foreach (var kv in resp.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                        string error = resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        Finish(data, error, h);
                    }
                }
                catch (Exception e)
                {
                    Finish(null, e is TaskCanceledException ? "Request timeout" : e.Message, null);
                }
            });
        }
    }
}
