// Stand-in for the Unity engine's web requests: UnityEngine.Networking.UnityWebRequest with its
// upload and download handlers, and UnityEngine.WWWForm. Requests go out through .NET's HttpClient
// on a background thread; the returned AsyncOperation turns done when the reply is in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A form posted as multipart/form-data.</summary>
    public sealed class WWWForm
    {
        readonly List<(string field, byte[] data, string fileName, string mimeType)> parts =
            new List<(string, byte[], string, string)>();
        readonly string boundary = "UnityFormBoundary" + Guid.NewGuid().ToString("N");

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = "file.dat", string mimeType = "application/octet-stream")
            => parts.Add((fieldName, contents ?? Array.Empty<byte>(), fileName ?? "file.dat", mimeType ?? "application/octet-stream"));

        internal string contentType => "multipart/form-data; boundary=" + boundary;

        /// <summary>The multipart body of every part added so far.</summary>
        internal byte[] data
        {
            get
            {
                var body = new MemoryStream();
                void Write(string s) { var b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); }
                foreach (var (name, bytes, fileName, mimeType) in parts)
                {
                    Write("--" + boundary + "\r\n");
                    Write("Content-Disposition: form-data; name=\"" + name + "\"; filename=\"" + fileName + "\"\r\n");
                    Write("Content-Type: " + mimeType + "\r\n\r\n");
                    body.Write(bytes, 0, bytes.Length);
                    Write("\r\n");
                }
                Write("--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        internal byte[] payload = Array.Empty<byte>();

        internal UploadHandler() { }

        /// <summary>The Content-Type sent with the body, unless the request sets that header itself.</summary>
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data ?? Array.Empty<byte>(); }
    }

    public class DownloadHandler
    {
        volatile byte[] received;

        internal DownloadHandler() { }

        internal void Receive(byte[] data) => received = data;

        /// <summary>The reply body read as UTF-8; "" before any reply.</summary>
        public string text => received == null || received.Length == 0 ? "" : Encoding.UTF8.GetString(received);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation { }

    public sealed class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();

        readonly string url;
        readonly string method;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        UnityWebRequestAsyncOperation operation;
        // Written by the background task before operation.done is set; read after isDone.
        long code;
        bool noReply;
        string errorText;

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, "POST");
            request.uploadHandler = new UploadHandlerRaw(formData.data) { contentType = formData.contentType };
            return request;
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            var request = new UnityWebRequest(uri, "PUT");
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(bodyData ?? ""));
            return request;
        }

        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        /// <summary>The HTTP status of the reply; 0 until one is in or when none came.</summary>
        public long responseCode => code;
        /// <summary>No reply: the host could not be reached, or the request failed to go out.</summary>
        public bool isNetworkError => noReply;
        public bool isHttpError => code >= 400;
        /// <summary>What went wrong, in Unity's words; null when nothing did.</summary>
        public string error => errorText;

        public void SetRequestHeader(string name, string value)
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot set request headers");
            headers[name] = value;
        }

        /// <summary>Sends the request in the background; the operation is done when the reply is in.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            operation = new UnityWebRequestAsyncOperation();
            HttpRequestMessage message;
            try { message = BuildMessage(); }
            catch (Exception e)
            {
                Finish(0, true, "Malformed URL (" + e.Message + ")");
                return operation;
            }
            var download = downloadHandler;
            Task.Run(() => Exchange(message, download));
            return operation;
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), new Uri(url, UriKind.Absolute));
            headers.TryGetValue("Content-Type", out string headerType);
            foreach (var pair in headers)
                if (!pair.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    message.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
            if (uploadHandler != null)
            {
                var content = new ByteArrayContent(uploadHandler.payload);
                // A Content-Type header set on the request wins over the upload handler's, as in Unity.
                string type = IsMediaType(headerType) ? headerType
                    : IsMediaType(uploadHandler.contentType) ? uploadHandler.contentType
                    : uploadHandler.contentType != null ? "application/json"
                    : "application/octet-stream";
                content.Headers.ContentType = MediaTypeHeaderValue.Parse(type);
                message.Content = content;
            }
            return message;
        }

        /// <summary>A media type written the way HTTP wants it, e.g. "application/json" but not "application / json".</summary>
        static bool IsMediaType(string value) => !string.IsNullOrEmpty(value)
            && MediaTypeHeaderValue.TryParse(value, out var parsed)
            && value.Split(';')[0].Trim() == parsed.MediaType;

        async Task Exchange(HttpRequestMessage message, DownloadHandler download)
        {
            try
            {
                using var response = await client.SendAsync(message).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                download?.Receive(body);
                int status = (int)response.StatusCode;
                Finish(status, false, status >= 400 ? $"HTTP/{response.Version} {status} {response.ReasonPhrase}" : null);
            }
            catch (HttpRequestException e) when (e.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                Finish(0, true, "Cannot resolve destination host");
            }
            catch (TaskCanceledException)
            {
                Finish(0, true, "Request timeout");
            }
            catch (Exception e)
            {
                Finish(0, true, "Cannot connect to destination host (" + e.Message + ")");
            }
            finally { message.Dispose(); }
        }

        void Finish(long status, bool failed, string message)
        {
            code = status;
            noReply = failed;
            errorText = message;
            operation.progress = 1f;
            operation.done = true;
        }
    }
}
