// Stand-in for UnityEngine's WWW and WWWForm over HttpClient: the request starts at once (GET, or
// POST with form fields or raw bytes); text, bytes, error (null on a 2xx answer), isDone; yieldable
// until done. Hosts registered with EngineLoop.RedirectHost go to another base URL.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) =>
            fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value ?? ""));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// A request that has not finished after 30 seconds gets the timeout exception's message as
        /// its error; Unity's WWW has no such timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static readonly Dictionary<string, string> redirects = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        volatile bool done;
        byte[] body = Array.Empty<byte>();
        string err;
        Texture2D tex;

        public WWW(string url) : this(url, (byte[])null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, "application/x-www-form-urlencoded") { }
        public WWW(string url, byte[] postData) : this(url, postData, "application/octet-stream") { }

        WWW(string url, byte[] postData, string contentType)
        {
            this.url = url;
            Task.Run(() => Send(Redirect(url), postData, contentType));
        }

        public string url { get; }
        public bool isDone => done;
        public override bool keepWaiting => !done;
        public byte[] bytes => done ? body : Array.Empty<byte>();
        public string text => done ? Encoding.UTF8.GetString(body) : "";
        public string error => done ? err : null;
        // No image decoding here: a blank texture.
        public Texture2D texture => tex ?? (tex = (Texture2D)Activator.CreateInstance(typeof(Texture2D), true));
        // Releases what the request holds.
        public void Dispose()
        {
            // Unlike Unity's WWW, whose Dispose aborts a running download, this only clears the
            // buffers: the request keeps running, and Send can still set body and done afterwards.
            body = Array.Empty<byte>();
            tex = null;
        }

        static string Redirect(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri u) && (u.Scheme == "http" || u.Scheme == "https"))
                lock (redirects)
                    if (redirects.TryGetValue(u.Host, out string baseUrl))
                        return baseUrl.TrimEnd('/') + u.PathAndQuery;
            return url;
        }

        async Task Send(string target, byte[] postData, string contentType)
        {
            try
            {
                HttpResponseMessage r;
                if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    body = System.IO.File.ReadAllBytes(new Uri(target).LocalPath);
                    done = true;
                    return;
                }
                if (postData == null) r = await client.GetAsync(target);
                else
                {
                    ByteArrayContent content = new ByteArrayContent(postData);
                    content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    r = await client.PostAsync(target, content);
                }
                body = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e)
            {
                err = e.InnerException?.Message ?? e.Message;
            }
            done = true;
        }
    }
}
