// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm - real HTTP through one shared
// HttpClient, done synchronously in the constructor, through the proxy named by http_proxy/https_proxy.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        internal class BinaryField
        {
            public string name;
            public byte[] data;
            public string fileName;
            public string mimeType;
        }

        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<BinaryField> binaryFields = new List<BinaryField>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            binaryFields.Add(new BinaryField { name = fieldName, data = contents, fileName = fileName ?? "file.dat", mimeType = mimeType ?? "application/octet-stream" });
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        // Reads http_proxy / https_proxy at each request, so the host may set them any time.
        class EnvironmentProxy : IWebProxy
        {
            public ICredentials Credentials { get; set; }

            static string Variable(string name)
            {
                string v = Environment.GetEnvironmentVariable(name);
                return string.IsNullOrEmpty(v) ? Environment.GetEnvironmentVariable(name.ToUpperInvariant()) : v;
            }

            public Uri GetProxy(Uri destination)
            {
                string v = Variable(destination.Scheme == "https" ? "https_proxy" : "http_proxy");
                if (string.IsNullOrEmpty(v)) return null;
                return new Uri(v.Contains("://") ? v : "http://" + v);
            }

            public bool IsBypassed(Uri host) => GetProxy(host) == null;
        }

        /// <summary>
        /// Each request gives up after 15 seconds in this stub; Unity's WWW has no such time limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { Proxy = new EnvironmentProxy() }) { Timeout = TimeSpan.FromSeconds(15) };

        byte[] body = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            Send(new HttpRequestMessage(HttpMethod.Get, url));
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            if (form.binaryFields.Count == 0)
            {
                request.Content = new FormUrlEncodedContent(form.fields);
            }
            else
            {
                MultipartFormDataContent content = new MultipartFormDataContent();
                foreach (KeyValuePair<string, string> f in form.fields)
                    content.Add(new StringContent(f.Value, Encoding.UTF8, "text/plain"), f.Key);
                foreach (WWWForm.BinaryField f in form.binaryFields)
                {
                    ByteArrayContent file = new ByteArrayContent(f.data);
                    file.Headers.ContentType = new MediaTypeHeaderValue(f.mimeType);
                    content.Add(file, f.name, f.fileName);
                }
                request.Content = content;
            }
            Send(request);
        }

        void Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = client.Send(request))
                using (MemoryStream data = new MemoryStream())
                {
                    response.Content.ReadAsStream().CopyTo(data);
                    if (response.IsSuccessStatusCode) body = data.ToArray();
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                error = e is OperationCanceledException ? "Request timeout" : "Cannot connect to destination host: " + inner.Message;
            }
            finally
            {
                request.Dispose();
            }
            isDone = true;
        }

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }

        public float progress => isDone ? 1f : 0f;
        public string text => error == null ? Encoding.UTF8.GetString(body) : "";
        public byte[] bytes => body;

        // A new texture with the downloaded image, or null if the bytes are no image.
        public Texture2D texture
        {
            // Bytes that are not an image give null here, while Unity's WWW gives a small
            // question-mark texture.
            get
            {
                Texture2D t = new Texture2D(2, 2);
                return t.LoadImage(body) ? t : null;
            }
        }

        public override bool keepWaiting => !isDone;

        /// <summary>
        /// Empty in this stub because nothing is left to stop or free: Send has already disposed
        /// the request and the response before the constructor returns.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
