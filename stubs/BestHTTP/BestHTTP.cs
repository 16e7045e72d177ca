// Stand-in for BestHTTP (HTTPRequest, HTTPResponse, OnRequestFinishedDelegate, Caching.HTTPCacheService; plug-in not
// available): a GET sent through HttpClient on a worker thread, the callback delivered on the main thread at the next
// frame (StubEngine.Post). As in BestHTTP, a request that gets no answer (connection refused, time-out) calls back with
// a null response.
using System;
using System.Net.Http;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            this.callback = callback;
        }

        internal Uri Uri { get; private set; }
        Exception exception;

        public HTTPRequest Send()
        {
            StubEngine.BeginWork(); // the game's time waits for the answer, as it would on a device
            System.Threading.Tasks.Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (HttpResponseMessage m = await client.GetAsync(Uri).ConfigureAwait(false))
                    {
                        byte[] data = await m.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        response = new HTTPResponse((int)m.StatusCode, data);
                    }
                }
                catch (Exception e)
                {
                    exception = e;
                }
                StubEngine.Post(() =>
                {
                    if (response == null) Debug.LogError("BestHTTP: request to " + Uri + " failed: " + (exception == null ? "" : exception.Message));
                    if (callback != null) callback(this, response);
                });
                StubEngine.EndWork();
            });
            return this;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        internal int StatusCode { get; private set; }
        public byte[] Data { get; private set; }
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
    }
}

namespace BestHTTP.Caching
{
    // Nothing is cached by this stand-in, so there is nothing to clear.
    public static class HTTPCacheService
    {
        public static void BeginClear() { }
    }
}
