// Stand-in for UnityEngine.Networking (UnityWebRequest and its handlers): Send answers at once from GameServerStandIn in memory, so no request leaves this machine. Not the real library.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data != null ? (byte[])data.Clone() : null;
        }
    }

    public class DownloadHandler
    {
        private byte[] m_Data;

        public byte[] data
        {
            get { return m_Data; }
        }

        // The reply body as UTF-8 text; null before a reply came.
        public string text
        {
            get { return m_Data != null ? Encoding.UTF8.GetString(m_Data) : null; }
        }

        internal void Receive(byte[] bytes)
        {
            m_Data = bytes;
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer()
        {
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public UnityWebRequest()
        {
            method = "GET";
        }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        private bool isDone;

        // No network here: a request never fails to reach the server stand-in.
        public bool isError { get; private set; }
        public string error { get; private set; }
        // The HTTP status of the reply; 0 before a reply came.
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("Cannot set a request header with a null or empty name");
            headers[name] = value;
        }

        // Answers the request at once; the returned operation is already done.
        public AsyncOperation Send()
        {
            if (isDone)
                throw new InvalidOperationException("UnityWebRequest has already been sent");

            var request = new GameServerStandIn.Request
            {
                Method = method ?? "GET",
                Url = url,
                Path = GameServerStandIn.PathOf(url),
                Headers = new Dictionary<string, string>(headers),
                ContentType = uploadHandler != null ? uploadHandler.contentType : null,
                Body = uploadHandler != null && uploadHandler.data != null ? Encoding.UTF8.GetString(uploadHandler.data) : null,
            };
            var response = GameServerStandIn.Handle(request);

            if (downloadHandler != null)
                downloadHandler.Receive(Encoding.UTF8.GetBytes(response.Body ?? string.Empty));
            isError = false;
            error = null;
            responseCode = response.StatusCode;
            isDone = true;

            return CompletedOperation();
        }

        // Nothing native to release here.
        public void Dispose()
        {
        }

        private static AsyncOperation CompletedOperation()
        {
            return new AsyncOperation();
        }
    }
}
