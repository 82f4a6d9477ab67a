// Stand-in for the online feedback form: listens on FORM_SERVER_URL (default http://127.0.0.1:8765/),
// accepts a POST of form fields on any path, prints each field as `form: NAME = VALUE` (line breaks as
// \n), appends the same lines to the file FORM_SERVER_LOG when it is set, and answers 200.
using System;
using System.IO;
using System.Net;
using System.Text;

static class Program
{
    static void Main()
    {
        string url = Environment.GetEnvironmentVariable("FORM_SERVER_URL");
        if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8765/";
        if (!url.EndsWith("/")) url += "/";
        string log = Environment.GetEnvironmentVariable("FORM_SERVER_LOG");

        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Console.WriteLine("form server: listening on " + url);

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            HttpListenerRequest request = context.Request;
            int status = 405;
            if (request.HttpMethod == "POST")
            {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                var lines = new StringBuilder();
                foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                    lines.Append("form: " + name + " = " + value.Replace("\r", "").Replace("\n", "\\n") + "\n");
                }
                Console.Write(lines.ToString());
                if (!string.IsNullOrEmpty(log)) File.AppendAllText(log, lines.ToString());
                status = 200;
            }
            context.Response.StatusCode = status;
            context.Response.Close();
        }
    }
}
