/*
 * Wraps a BestHTTP request in an object that callers poll for text, bytes, texture, error, status
 * and progress. Static factories build 10-second GET and POST requests, resumable streaming
 * downloads and file uploads, some of them from Lua functions. Each constructor configures the
 * request and sends it at once, so callers wait for isDone and then read the results. The library
 * calls back into OnRequestDelegate, which passes streamed fragments to the stream callback and
 * turns the final state into the _error string that isDone and error read. The progress handlers
 * update the counters and the fraction that the getters return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using BestHTTP;

namespace LuaFramework
{
    public sealed class WWWRequest : System.IDisposable
    {
        private Uri uri;
        private HTTPRequest request;

        /// <summary>
        /// Byte counts from the library's progress callbacks; for a resumed download they also
        /// include resumeSize.
        /// </summary>
        private long _downloaded;
        private long _downloadLength;
        private long _uploaded;
        private long _uploadLength;

        /// <summary>
        /// Last fraction computed by whichever progress handler the constructor installed; it stays
        /// 0 until the first progress event.
        /// </summary>
        private float _progress;
        /// <summary>
        /// Set only by OnRequestDelegate. A non-empty value makes isDone true and is what error
        /// returns first; an empty string after success means no error.
        /// </summary>
        private string _error;

        private Action<float, long, long> _progressCallback;
        private Action<byte[]> _streamCallback;

        /// <summary>
        /// Defaults: 30 s timeout, GET, no body, no streaming, no resume.
        /// </summary>
        public WWWRequest(string url) : this(url, 30, null, null, HTTPMethods.Get, null, null, -1) { }
        public WWWRequest(string url, float timeout) : this(url, timeout, null, null, HTTPMethods.Get, null, null, -1) { }
        public WWWRequest(string url, float timeout, Hashtable headers) : this(url, timeout, headers, null, HTTPMethods.Get, null, null, -1) { }

        /// <summary>
        /// Every setting and handler is placed on request before Send at the end, because the
        /// request starts as soon as it is sent. A non-null stream switches on streaming mode. Only
        /// then does a resumeSize above 0 add a Range header and offset the progress counters.
        /// </summary>
        public WWWRequest(string url, float timeout, Hashtable headers, byte[] data, HTTPMethods method, Action<float, long, long> progress, Action<byte[]> stream, long resumeSize = -1)
        {
            _progressCallback = progress;
            _streamCallback = stream;

            uri = new Uri(url);
            request = new HTTPRequest(uri, method, OnRequestDelegate);
            request.ConnectTimeout = TimeSpan.FromSeconds(timeout);
            // The timeout passed bounds both the connect and the whole request.
            request.Timeout = TimeSpan.FromSeconds(timeout);
            request.IsKeepAlive = true;

            if (headers != null)
            {
                foreach (DictionaryEntry header in headers)
                {
                    // Keys and values go through ToString, so any object type can go in the
                    // Hashtable; a null value would throw here.
                    request.AddHeader(header.Key.ToString(), header.Value.ToString());
                }
            }

            if (stream != null && resumeSize > 0)
            {
                // Asks the server for the rest of the file from the given offset. For example,
                // resumeSize 1000 sends "bytes=1000-".
                request.AddHeader("Range", "bytes=" + resumeSize + "-");
            }

            if (data != null)
            {
                request.RawData = data;
            }

            // The lambda parameters shadow the fields, which is why the assignments use an
            // explicit this.
            request.OnProgress = delegate (HTTPRequest _request, long _downloaded, long _downloadLength)
            {
                this._downloaded = _downloaded;
                this._downloadLength = _downloadLength;
                // For a resume, the library counts only the new range, so the offset is added to
                // both values. With 1000 bytes already on disk and 200 of 500 new bytes received,
                // progress reports 1200 of 1500, a fraction of 0.8.
                if (stream != null && resumeSize > 0)
                {
                    this._downloaded += resumeSize;
                    this._downloadLength += resumeSize;
                }
                _progress = (float)this._downloaded / (float)this._downloadLength;
                if (_progressCallback != null)
                {
                    _progressCallback(_progress, this._downloaded, this._downloadLength);
                }
            };

            if (stream != null)
            {
                // The library delivers streamed data in fragments of 51200 bytes to
                // OnRequestDelegate. Caching is turned off for streamed requests and on for all
                // others.
                request.StreamFragmentSize = 1024 * 50;
                request.DisableCache = true;
                request.UseStreaming = true;
            }
            else
            {
                request.DisableCache = false;
                request.UseStreaming = false;
            }

            request.Send();
        }

        /// <summary>
        /// Always a POST whose body is read whole from uploadFile, with no timeout set here.
        /// Progress reports the upload counters rather than the download ones.
        /// </summary>
        public WWWRequest(string url, string uploadFile, Hashtable headers, Action<float, long, long> uploadProgress)
        {
            _progressCallback = uploadProgress;
            uri = new Uri(url);
            request = new HTTPRequest(uri, HTTPMethods.Post, OnRequestDelegate);
            request.IsKeepAlive = true;

            if (headers != null)
            {
                foreach (DictionaryEntry header in headers)
                {
                    request.AddHeader(header.Key.ToString(), header.Value.ToString());
                }
            }

            // The whole file is loaded into memory and sent as the raw body.
            request.RawData = Util.ReadBytes(uploadFile);

            request.OnUploadProgress = delegate (HTTPRequest _request, long _uploaded, long _uploadLength)
            {
                this._uploaded = _uploaded;
                this._uploadLength = _uploadLength;
                _progress = (float)this._uploaded / (float)this._uploadLength;
                if (_progressCallback != null)
                {
                    _progressCallback(_progress, this._uploaded, this._uploadLength);
                }
            };

            request.Send();
        }

        public static WWWRequest WWWSafe(string url)
        {
            return WWWSafe(url, string.Empty);
        }

        /// <summary>
        /// Builds a 10-second GET. A non-empty host adds an explicit Host header; an empty or null
        /// host sends none.
        /// </summary>
        public static WWWRequest WWWSafe(string url, string host)
        {
            Hashtable headers = new Hashtable();
            if (!string.IsNullOrEmpty(host))
            {
                headers.Add("Host", host);
            }
            WWWRequest request = new WWWRequest(url, 10, headers);
            return request;
        }

        public static WWWRequest WWWSafe(string url, byte[] data)
        {
            return WWWSafe(url, data, null);
        }

        /// <summary>
        /// Same as the GET form, but sends data as a POST body under the same 10-second timeout.
        /// </summary>
        public static WWWRequest WWWSafe(string url, byte[] data, string host)
        {
            Hashtable headers = new Hashtable();
            if (!string.IsNullOrEmpty(host))
            {
                headers.Add("Host", host);
            }
            WWWRequest request = new WWWRequest(url, 10, headers, data, HTTPMethods.Post, null, null);
            return request;
        }

        public static WWWRequest Download(string url, LuaFunction progress, LuaFunction stream, long resumeSize)
        {
            return Download(url, progress, stream, resumeSize, null);
        }

        /// <summary>
        /// Wraps the Lua functions in the delegate types the constructor takes. Because
        /// streamAction is never null, every Download runs in streaming mode, and a resumeSize
        /// above 0 resumes from that offset. Counts are cast to int before going to Lua, and
        /// neither Lua function is checked for null.
        /// </summary>
        public static WWWRequest Download(string url, LuaFunction progress, LuaFunction stream, long resumeSize, string host)
        {
            Hashtable headers = new Hashtable();
            if (!string.IsNullOrEmpty(host))
            {
                headers.Add("Host", host);
            }
            Action<float, long, long> progressAction = delegate (float _progress, long _now, long _total)
            {
                progress.Call(_progress, (int)_now, (int)_total);
            };
            Action<byte[]> streamAction = delegate (byte[] _stream)
            {
                stream.Call(_stream);
            };
            WWWRequest request = new WWWRequest(url, 10, headers, null, HTTPMethods.Get, progressAction, streamAction, resumeSize);
            return request;
        }

        public static WWWRequest Upload(string url, string file, LuaFunction progress)
        {
            return Upload(url, file, progress, null);
        }

        /// <summary>
        /// Like Download, this wraps the Lua progress function and casts the counts to int; the
        /// file path goes to the upload constructor.
        /// </summary>
        public static WWWRequest Upload(string url, string file, LuaFunction progress, string host)
        {
            Hashtable headers = new Hashtable();
            if (!string.IsNullOrEmpty(host))
            {
                headers.Add("Host", host);
            }
            Action<float, long, long> progressAction = delegate (float _progress, long _now, long _total)
            {
                progress.Call(_progress, (int)_now, (int)_total);
            };
            WWWRequest request = new WWWRequest(url, file, headers, progressAction);
            return request;
        }

        /// <summary>
        /// Route into Dispose for requests the caller never disposed.
        /// </summary>
        ~WWWRequest()
        {
            Dispose();
        }

        /// <summary>
        /// Streamed fragments go to the callback before the state is checked, so data received
        /// before an error is still delivered; an exception there becomes the request's error.
        /// </summary>
        private void OnRequestDelegate(HTTPRequest req, HTTPResponse resp)
        {
            if (_streamCallback != null)
            {
                try
                {
                    List<byte[]> fragments = resp.GetStreamedFragments();
                    if (fragments != null)
                    {
                        foreach (byte[] stream in fragments)
                        {
                            _streamCallback(stream);
                        }
                    }
                }
                catch (Exception e)
                {
                    _error = e.Message;
                }
            }
            // Maps the final state to _error. States not listed here leave _error as it is.
            switch (req.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess)
                    {
                        // Keeps any message from a failed stream callback; otherwise it sets an
                        // empty string, which isDone and error treat as no error.
                        _error = _error ?? string.Empty;
                    }
                    else
                    {
                        if (req.Response != null)
                        {
                            if(!string.IsNullOrEmpty(req.Response.Message))
                            {
                                Debug.LogWarning("req.Response.Message:" + req.Response.Message);
                            }
                            else
                            {
                                Debug.LogWarning("req.Response.StatusCode:" + req.Response.StatusCode);
                            }
                            // The error text carries the status code whether or not a message came
                            // back; the message itself is only logged.
                            _error = "状态码：" + req.Response.StatusCode;
                        }
                        else
                        {
                            _error = "请求失败";
                        }
                    }
                    break;
                case HTTPRequestStates.Error:
                    // The exception detail goes to the log, while _error gets a fixed message; the
                    // remaining states also set fixed messages.
                    string errMsg = req.Exception != null ? req.Exception.Message : "Request Finished with Error!";
                    Debug.LogError(errMsg);
                    _error = "请求异常";
                    break;
                case HTTPRequestStates.Aborted:
                    _error = "请求终止";
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                    _error = "链接超时";
                    break;
                case HTTPRequestStates.TimedOut:
                    _error = "请求超时";
                    break;
            }
        }

        /// <summary>
        /// text, bytes and texture all return null until the request reaches Finished with a
        /// response, so they stay null after errors and timeouts.
        /// </summary>
        public string text
        {
            get
            {
                if (request.State == HTTPRequestStates.Finished && request.Response != null)
                {
                    return request.Response.DataAsText;
                }
                return null;
            }
            private set { }
        }

        public byte[] bytes
        {
            get
            {
                if (request.State == HTTPRequestStates.Finished && request.Response != null)
                {
                    return request.Response.Data;
                }
                return null;
            }
            private set { }
        }

        public string error
        {
            get
            {
                // Order of precedence: a set _error wins, then the message of a non-success
                // response, else null. After a success, _error is empty and the response
                // succeeded, so the result is null.
                if (!string.IsNullOrEmpty(_error))
                {
                    return _error;
                }
                if (request.Response != null && !request.Response.IsSuccess)
                {
                    return request.Response.Message;
                }
                return null;
            }
            private set { }
        }

        public Texture2D texture
        {
            get
            {
                if (request.State == HTTPRequestStates.Finished && request.Response != null)
                {
                    return request.Response.DataAsTexture2D;
                }
                return null;
            }
            private set { }
        }

        public bool isDone
        {
            get
            {
                // Done on Finished or on any non-empty _error, so timeouts and aborts also end
                // polling.
                if (!string.IsNullOrEmpty(_error))
                {
                    return true;
                }
                return request.State == HTTPRequestStates.Finished;
            }
            private set { }
        }

        public int statusCode
        {
            get
            {
                // Stays 0 until isDone, and whenever there is no response.
                if (isDone && request.Response != null)
                {
                    return request.Response.StatusCode;
                }
                return 0;
            }
            private set { }
        }

        public string url
        {
            get
            {
                return uri.AbsoluteUri;
            }
        }

        public float progress
        {
            get
            {
                return _progress;
            }
        }

        public long downloaded
        {
            get
            {
                return _downloaded;
            }
        }

        public long downloadLength
        {
            get
            {
                return _downloadLength;
            }
        }

        public long uploaded
        {
            get
            {
                return _uploaded;
            }
        }

        public long uploadLength
        {
            get
            {
                return _uploadLength;
            }
        }

        /// <summary>
        /// Clears request after disposing it, so a second call, such as from the finalizer, returns
        /// early. The getters that read request would throw after this.
        /// </summary>
        public void Dispose()
        {
            if (request == null)
            {
                return;
            }
            request.Dispose();
            request = null;
        }
    }
}
