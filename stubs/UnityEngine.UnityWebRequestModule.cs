// Stand-in for Unity's UnityWebRequestModule (namespace UnityEngine.Networking): UnityWebRequest.Get
// doing a real HTTP GET with System.Net.Http on a background task, its async operation and the
// download handler holding the response body.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient();

        private readonly string url;
        private readonly DownloadHandler handler = new DownloadHandler();
        private volatile bool done;
        private bool networkError;
        private bool httpError;
        private string errorText;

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
            Task.Run(Run);
            return new UnityWebRequestAsyncOperation(this);
        }

        private async Task Run()
        {
            try
            {
                using (HttpResponseMessage response = await Client.GetAsync(url).ConfigureAwait(false))
                {
                    handler.SetData(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                    int code = (int)response.StatusCode;
                    if (code >= 400)
                    {
                        httpError = true;
                        errorText = string.Format("HTTP/{0}.{1} {2} {3}", response.Version.Major, response.Version.Minor,
                            code, response.ReasonPhrase);
                    }
                }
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

        // Nothing to release: the response is read whole before the request counts as done.
        public void Dispose()
        {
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
