// Stand-in for Unity's UnityEngine.Networking (Unity is not available here): UnityWebRequest.Post sends a real HTTP POST of
// the form (url-encoded) in the background; the operation is done once the reply came or the timeout passed; failures
// become error text, never an exception into the game.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Results appear only after the frame hook has run, never within the SendWebRequest call,
    /// except when building or starting the send throws, in which case the operation is already
    /// done when it is returned.
    /// </summary>
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> s_Running = new List<UnityWebRequest>();

        byte[] m_Body;
        Task<HttpResponseMessage> m_Task;
        CancellationTokenSource m_Cancel;
        UnityWebRequestAsyncOperation m_Operation;

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 means no timeout.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest();
            request.url = uri;
            request.method = "POST";
            request.m_Body = formData != null ? formData.data : new byte[0];
            return request;
        }

#pragma warning disable CA2255 // the stand-in hooks itself into the frame driver when the assembly loads
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            StandIn.Frame += Poll;
        }

        /// <summary>
        /// Nothing checks for a second send: another call starts a new transfer and replaces the
        /// operation, whereas Unity throws InvalidOperationException when a request is sent again.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
                message.Content = new ByteArrayContent(m_Body ?? new byte[0]);
                message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                m_Task = s_Client.SendAsync(message, m_Cancel.Token);
                s_Running.Add(this);
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, e.Message, null);
            }
            return m_Operation;
        }

        /// <summary>Completes finished requests on the game thread, once per frame.</summary>
        static void Poll()
        {
            foreach (UnityWebRequest r in s_Running.ToArray())
            {
                if (!r.m_Task.IsCompleted) continue;
                s_Running.Remove(r);
                r.Collect();
            }
        }

        void Collect()
        {
            if (m_Task.IsCanceled)
            {
                Finish(Result.ConnectionError, "Request timeout", null);
                return;
            }
            if (m_Task.IsFaulted)
            {
                Exception e = m_Task.Exception.GetBaseException();
                Finish(Result.ConnectionError, e.Message, null);
                return;
            }
            HttpResponseMessage response = m_Task.Result;
            responseCode = (long)response.StatusCode;
            string body;
            try
            {
                body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                Finish(Result.DataProcessingError, e.Message, null);
                return;
            }
            if (response.IsSuccessStatusCode) Finish(Result.Success, null, body);
            else Finish(Result.ProtocolError, "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase, body);
        }

        void Finish(Result outcome, string errorText, string body)
        {
            result = outcome;
            error = errorText;
            downloadHandler.text = body ?? "";
            m_Operation.SetDone();
        }

        public void Dispose()
        {
            if (m_Cancel != null) m_Cancel.Dispose();
        }
    }
}
