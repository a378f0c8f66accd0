using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace MELRAZOUnityFoundation
{
    /// <summary>How a request ended: SUCCESS (0) for a 2xx reply, any other value a failure.</summary>
    public enum HTTPCode { SUCCESS = 0, HTTP_ERROR = 1, TIMEOUT = 2, NETWORK_ERROR = 3 }

    public enum AllowNetWorkType { ALL, WIFI, MOBILE }

    public delegate void FinishedCallBack(HTTPCode code, string content, string error);

    /// <summary>
    /// HTTP 请求: Create().SetUrl(…)….POST() or .UploadFile(…). The request runs on the thread pool,
    /// so no frame waits for it; the finished callback comes back through UnityTask.RunOnMain. One HttpClient serves all; it honours HTTP_PROXY.
    /// </summary>
    public class HTTP
    {
        static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        string _Url;
        int _ConnectTimeout = 30;
        FinishedCallBack _FinishedCallBack;

        public static HTTP Create()
        {
            return new HTTP();
        }

        public HTTP SetUrl(string url)
        {
            _Url = url;
            return this;
        }

        /// <summary>Seconds the whole exchange, connecting included, may take.</summary>
        public HTTP SetConnectTimeout(int seconds)
        {
            _ConnectTimeout = seconds;
            return this;
        }

        /// <summary>The device here reports no network kind, so every connection is allowed.</summary>
        public HTTP SetAllowNetworkType(AllowNetWorkType type)
        {
            return this;
        }

        public HTTP SetFinishedCallBack(FinishedCallBack callback)
        {
            _FinishedCallBack = callback;
            return this;
        }

        /// <summary>Sends a POST with an empty body.</summary>
        public void POST()
        {
            Send(new ByteArrayContent(new byte[0]));
        }

        /// <summary>Sends a multipart/form-data POST holding one file part under fieldName.</summary>
        public void UploadFile(string fieldName, byte[] data, string fileName)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            ByteArrayContent file = new ByteArrayContent(data ?? new byte[0]);
            file.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            form.Add(file, fieldName, fileName);
            Send(form);
        }

        void Send(HttpContent content)
        {
            UnityTask.RememberMainContext();
            Task.Run(async () =>
            {
                HTTPCode code = HTTPCode.SUCCESS;
                string body = null, error = null;
                using (CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromSeconds(_ConnectTimeout)))
                using (content)
                {
                    try
                    {
                        using (HttpResponseMessage response = await Client.PostAsync(_Url, content, timeout.Token))
                        {
                            body = await response.Content.ReadAsStringAsync(timeout.Token);
                            if (!response.IsSuccessStatusCode)
                            {
                                code = HTTPCode.HTTP_ERROR;
                                error = "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
                            }
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        code = HTTPCode.TIMEOUT;
                        error = "timed out after " + _ConnectTimeout + " s: " + _Url;
                    }
                    catch (Exception e)  // refused, unknown host, broken off
                    {
                        code = HTTPCode.NETWORK_ERROR;
                        error = e.Message;
                    }
                }
                if (_FinishedCallBack == null) return;
                UnityTask.RunOnMain(() => _FinishedCallBack(code, body, error));
            });
        }
    }
}
