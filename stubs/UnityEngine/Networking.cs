// Stand-in for the Unity engine: UnityEngine.Networking web requests. A request goes out for real
// over HTTP and is done when SendWebRequest returns. UNITY_WEB_HOST (e.g. http://127.0.0.1:5080)
// replaces the scheme and host of every request URL.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] data = new byte[0];
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = string.Empty;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private string url;

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();

        public static UnityWebRequest Post(string uri, string postData)
        {
            return new UnityWebRequest { url = uri, uploadHandler = new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData)) };
        }

        /// <summary>
        /// SendWebRequest has already read and released the response, so nothing is left to free.
        /// </summary>
        public void Dispose()
        {
        }

        public void SetRequestHeader(string name, string value)
        {
            headers[name] = value;
        }

        /// <summary>
        /// A failed request is logged and leaves the text empty.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string host = Environment.GetEnvironmentVariable("UNITY_WEB_HOST");
            string target = string.IsNullOrEmpty(host) ? url : host.TrimEnd('/') + new Uri(url).PathAndQuery;
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, target) { Content = new ByteArrayContent(uploadHandler.data) };
                foreach (var header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value)) request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using (var response = client.Send(request))
                {
                    downloadHandler.text = response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("web request to " + target + " failed: " + e.Message);
            }
            return new UnityWebRequestAsyncOperation { webRequest = this, isDone = true };
        }
    }
}
