// Stand-in for UnityEngine's WWWForm and UnityWebRequest (POST of a form only). The request is a real
// HTTP POST, sent to the form receiver named by FORM_SERVER_URL (default http://127.0.0.1:8765) in place
// of the scheme, host and port of the address in the code; path and query are kept.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Stubs;

namespace UnityEngine
{
    public class WWWForm
    {
        // The same name may be added more than once; every pair is sent.
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string uri;
        readonly WWWForm form;
        UnityWebRequestAsyncOperation operation;

        public Result result { get; private set; }
        public string error { get; private set; }

        UnityWebRequest(string uri, WWWForm form)
        {
            this.uri = uri;
            this.form = form;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, formData);
        }

        // Sends at once on a background task; the outcome is applied at the start of the next frame
        // (waiting there for the answer if need be), so the coroutine resumes on the main thread.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation();
            result = Result.InProgress;
            Task<HttpResponseMessage> send;
            try
            {
                var content = new FormUrlEncodedContent(form == null ? new List<KeyValuePair<string, string>>() : form.fields);
                send = Task.Run(() => client.PostAsync(Target(uri), content));
            }
            catch (Exception e)
            {
                send = Task.FromException<HttpResponseMessage>(e);
            }
            Engine.Later(() => Finish(send));
            return operation;
        }

        void Finish(Task<HttpResponseMessage> send)
        {
            try
            {
                using (HttpResponseMessage response = send.GetAwaiter().GetResult())
                {
                    long responseCode = (long)response.StatusCode;
                    if (responseCode >= 400)
                    {
                        result = Result.ProtocolError;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                    else
                    {
                        result = Result.Success;
                    }
                }
            }
            catch (Exception e)
            {
                if (e is AggregateException && e.InnerException != null) e = e.InnerException;
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")";
            }
            operation.isDone = true;
        }

        static Uri Target(string uri)
        {
            string server = Environment.GetEnvironmentVariable("FORM_SERVER_URL");
            var to = new Uri(string.IsNullOrEmpty(server) ? "http://127.0.0.1:8765" : server);
            var from = new Uri(uri);
            var b = new UriBuilder(from) { Scheme = to.Scheme, Host = to.Host, Port = to.Port };
            return b.Uri;
        }

        public void Dispose()
        {
        }
    }
}
