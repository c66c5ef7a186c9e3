// Replacement for the BestHTTP client (used by WWWRequest) over System.Net.Http; callbacks run on the main thread at FrameDriver.Tick.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using StandIns;

namespace BestHTTP
{
    public class HTTPRequest : IDisposable
    {
        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;
        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private readonly CancellationTokenSource abort = new CancellationTokenSource();
        private volatile bool disposed;

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            Timeout = TimeSpan.FromSeconds(60);
            IsKeepAlive = true;
            StreamFragmentSize = 4 * 1024;
            State = HTTPRequestStates.Initial;
        }

        public TimeSpan ConnectTimeout { get; set; }
        public TimeSpan Timeout { get; set; }
        public bool IsKeepAlive { get; set; }
        /// <summary>
        /// Never read here, so responses are neither cached nor kept out of a cache; BestHTTP can
        /// cache responses, and this flag turns that off.
        /// </summary>
        public bool DisableCache { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; }
        public byte[] RawData { get; set; }
        public OnDownloadProgressDelegate OnProgress;
        public OnUploadProgressDelegate OnUploadProgress;

        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public HTTPRequestStates State { get; private set; }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Send()
        {
            if (State != HTTPRequestStates.Initial)
            {
                return;
            }
            State = HTTPRequestStates.Queued;
            int generation = FramePump.Generation;
            Task.Run(() => Run(generation));
        }

        /// <summary>Aborts a request in flight; its callback is not called any more.</summary>
        public void Dispose()
        {
            disposed = true;
            abort.Cancel();
        }

        private void Deliver(int generation, Action action)
        {
            FramePump.Post(delegate
            {
                if (!disposed)
                {
                    action();
                }
            }, generation);
        }

        private void Finish(int generation, HTTPRequestStates state, HTTPResponse response, Exception error)
        {
            Deliver(generation, delegate
            {
                Response = response;
                Exception = error;
                State = state;
                if (callback != null)
                {
                    callback(this, response);
                }
            });
        }

        private async Task Run(int generation)
        {
            Deliver(generation, delegate { State = HTTPRequestStates.Processing; });
            // UseCookies = false means no cookie is stored or sent, while BestHTTP handles cookies
            // by default.
            SocketsHttpHandler handler = new SocketsHttpHandler
            {
                ConnectTimeout = ConnectTimeout,
                UseCookies = false,
                AutomaticDecompression = DecompressionMethods.All
            };
            using (HttpClient client = new HttpClient(handler))
            using (CancellationTokenSource timeout = new CancellationTokenSource(Timeout))
            using (CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(timeout.Token, abort.Token))
            {
                client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                try
                {
                    HttpRequestMessage message = BuildMessage();
                    using (HttpResponseMessage answer = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, linked.Token))
                    {
                        // Upload progress comes once, after the response headers arrive, with
                        // uploaded equal to length; BestHTTP reports it while the body is being
                        // sent.
                        if (RawData != null)
                        {
                            long sent = RawData.Length;
                            Deliver(generation, delegate
                            {
                                if (OnUploadProgress != null)
                                {
                                    OnUploadProgress(this, sent, sent);
                                }
                            });
                        }
                        HTTPResponse response = await ReadBody(answer, generation, linked.Token);
                        Finish(generation, HTTPRequestStates.Finished, response, null);
                    }
                }
                catch (Exception e)
                {
                    HTTPRequestStates state = HTTPRequestStates.Error;
                    if (abort.IsCancellationRequested)
                    {
                        state = HTTPRequestStates.Aborted;
                    }
                    else if (timeout.IsCancellationRequested)
                    {
                        state = HTTPRequestStates.TimedOut;
                    }
                    else if (e is OperationCanceledException || e.InnerException is TimeoutException)
                    {
                        state = HTTPRequestStates.ConnectionTimedOut;
                    }
                    Finish(generation, state, null, state == HTTPRequestStates.Error ? e : null);
                }
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpMethod httpMethod = method == HTTPMethods.Post ? HttpMethod.Post
                : method == HTTPMethods.Put ? HttpMethod.Put
                : method == HTTPMethods.Delete ? HttpMethod.Delete
                : method == HTTPMethods.Head ? HttpMethod.Head
                : method == HTTPMethods.Patch ? HttpMethod.Patch
                : HttpMethod.Get;
            HttpRequestMessage message = new HttpRequestMessage(httpMethod, uri);
            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            if (!IsKeepAlive)
            {
                message.Headers.ConnectionClose = true;
            }
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (string.Equals(header.Key, "Host", StringComparison.OrdinalIgnoreCase))
                {
                    message.Headers.Host = header.Value;
                }
                else if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    if (message.Content == null)
                    {
                        message.Content = new ByteArrayContent(new byte[0]);
                    }
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private async Task<HTTPResponse> ReadBody(HttpResponseMessage answer, int generation, CancellationToken token)
        {
            long length = answer.Content.Headers.ContentLength ?? 0;
            int fragmentSize = Math.Max(1, StreamFragmentSize);
            bool streaming = UseStreaming;
            MemoryStream body = new MemoryStream();
            List<byte[]> fragments = streaming ? new List<byte[]>() : null;
            byte[] buffer = new byte[streaming ? fragmentSize : 16 * 1024];
            long received = 0;
            using (Stream stream = await answer.Content.ReadAsStreamAsync(token))
            {
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                {
                    body.Write(buffer, 0, read);
                    received += read;
                    if (streaming && body.Length >= fragmentSize)
                    {
                        fragments.Add(body.ToArray());
                        body.SetLength(0);
                    }
                    long now = received;
                    long total = Math.Max(length, 0);
                    Deliver(generation, delegate
                    {
                        if (OnProgress != null)
                        {
                            OnProgress(this, now, total);
                        }
                    });
                }
            }
            if (streaming && body.Length > 0)
            {
                fragments.Add(body.ToArray());
            }
            // With UseStreaming the callback still runs only once, at the end, with all fragments
            // gathered; BestHTTP calls it again as new fragments arrive.
            return new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, streaming ? null : body.ToArray(), fragments);
        }
    }
}
