// Stand-in for UnityEngine's UnityWebRequest, DownloadHandlerBuffer and WWWForm (Unity engine): real HTTP, hosts mapped by StandIn.HostSettings.
using System;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
    /// <summary>Fields posted as application/x-www-form-urlencoded.</summary>
    public class WWWForm
    {
        private readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
            {
                fields.Append('&');
            }
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Done when the request has its answer; the frame loop polls isDone.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal volatile bool finished;

        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone { get { return finished; } }
        public override float progress { get { return finished ? 1f : 0f; } }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly string url;
        private readonly string method;
        private readonly byte[] body;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private UnityWebRequestAsyncOperation operation;

        private UnityWebRequest(string url, string method, byte[] body)
        {
            this.url = url;
            this.method = method;
            this.body = body;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public bool isDone { get { return operation != null && operation.isDone; } }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET", null);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST", formData.data);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call here returns the first operation without sending again, whereas Unity
            // throws an InvalidOperationException for a request that was already sent.
            if (operation == null)
            {
                operation = new UnityWebRequestAsyncOperation { webRequest = this };
                // Answered before the call returns, so a run of the frame loop is repeatable.
                Send().GetAwaiter().GetResult();
            }
            return operation;
        }

        private async Task Send()
        {
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), HostSettings.MapUrl(url)))
                {
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token))
                    {
                        byte[] bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        responseCode = (long)response.StatusCode;
                        if (responseCode >= 400)
                        {
                            error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                        }
                        if (downloadHandler != null)
                        {
                            downloadHandler.data = bytes;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e is OperationCanceledException ? "Request aborted" : "Cannot connect to destination host";
            }
            operation.finished = true;
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
