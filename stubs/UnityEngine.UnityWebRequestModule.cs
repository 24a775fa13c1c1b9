// Stand-in for Unity's UnityWebRequestModule (namespace UnityEngine.Networking): UnityWebRequest.Get
// doing a real HTTP GET with System.Net.Http on a background task, its async operation and the
// download handler holding the response body.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient();

        private readonly string url;
        private readonly DownloadHandler handler = new DownloadHandler();
        private CancellationTokenSource cancel;
        private UnityWebRequestAsyncOperation operation;
        private volatile bool done;
        private bool networkError;
        private bool httpError;
        private string errorText;
        private long code;
        private bool disposed;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        // True once the request has finished, whether it succeeded or failed.
        internal bool IsFinished
        {
            get { return done; }
        }

        public bool isNetworkError
        {
            get { return done && networkError; }
        }

        public bool isHttpError
        {
            get { return done && httpError; }
        }

        public string error
        {
            get { return done ? errorText : null; }
        }

        public DownloadHandler downloadHandler
        {
            get { return handler; }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; a request can only be sent once.");
            }
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(UnityWebRequest));
            }
            operation = new UnityWebRequestAsyncOperation(this);
            cancel = new CancellationTokenSource();
            CancellationToken token = cancel.Token;
            Task.Run(() => Run(token));
            return operation;
        }

        private async Task Run(CancellationToken token)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
                {
                    networkError = true;
                    errorText = "Cannot resolve destination host";
                    return;
                }
                using (var request = new HttpRequestMessage(HttpMethod.Get, uri))
                using (HttpResponseMessage response = await Client.SendAsync(request, token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    handler.SetData(body);
                    code = (long)response.StatusCode;
                    if (code >= 400)
                    {
                        httpError = true;
                        errorText = string.Format("HTTP/{0}.{1} {2} {3}", response.Version.Major, response.Version.Minor,
                            code, response.ReasonPhrase ?? response.StatusCode.ToString());
                    }
                }
            }
            catch (OperationCanceledException)
            {
                networkError = true;
                errorText = token.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException e)
            {
                networkError = true;
                errorText = DescribeConnectionFailure(e);
            }
            catch (Exception e)
            {
                networkError = true;
                errorText = e.Message;
            }
            finally
            {
                done = true;
            }
        }

        private static string DescribeConnectionFailure(HttpRequestException e)
        {
            for (Exception inner = e; inner != null; inner = inner.InnerException)
            {
                var socket = inner as SocketException;
                if (socket != null)
                {
                    if (socket.SocketErrorCode == SocketError.HostNotFound || socket.SocketErrorCode == SocketError.NoData
                        || socket.SocketErrorCode == SocketError.TryAgain)
                    {
                        return "Cannot resolve destination host";
                    }
                    return "Cannot connect to destination host";
                }
            }
            if (e.HttpRequestError == HttpRequestError.NameResolutionError)
            {
                return "Cannot resolve destination host";
            }
            return "Cannot connect to destination host";
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (cancel != null && !done)
            {
                cancel.Cancel();
            }
        }
    }

    // The operation a coroutine yields on; it is done when its request has finished.
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            this.request = request;
        }

        public override bool isDone
        {
            get { return request.IsFinished; }
        }
    }

    // Holds the downloaded body of a request.
    public class DownloadHandler
    {
        private volatile byte[] bytes;

        internal void SetData(byte[] data)
        {
            bytes = data;
        }

        public string text
        {
            get
            {
                byte[] b = bytes;
                return b == null ? "" : Encoding.UTF8.GetString(b);
            }
        }
    }
}
