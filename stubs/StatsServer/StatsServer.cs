// Stand-in for the game's stats server (record.php). A game's server is not rebuilt here: this is a small
// HTTP listener on 127.0.0.1 that accepts the form posts at record.php and prints each post's fields.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

public sealed class StatsServer : IDisposable
{
    private readonly HttpListener m_Listener = new HttpListener();

    /// <summary>The fields of every post received, in order.</summary>
    public readonly BlockingCollection<Dictionary<string, string>> Posts = new BlockingCollection<Dictionary<string, string>>();

    public string Url { get; }

    public StatsServer(int port)
    {
        string prefix = "http://127.0.0.1:" + port + "/";
        Url = prefix + "record.php";
        m_Listener.Prefixes.Add(prefix);
        m_Listener.Start();
        Task.Run(Serve);
    }

    private void Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext context;
            try { context = m_Listener.GetContext(); }
            catch (Exception) { return; }
            try
            {
                bool isRecord = context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/record.php";
                if (isRecord)
                {
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    var fields = new Dictionary<string, string>();
                    foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] kv = pair.Split('=', 2);
                        fields[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
                    }
                    Console.WriteLine("record.php: " + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)));
                    Posts.Add(fields);
                }
                context.Response.StatusCode = isRecord ? 200 : 404;
                using (var writer = new StreamWriter(context.Response.OutputStream))
                {
                    writer.Write(isRecord ? "ok" : "not found");
                }
            }
            catch (Exception)
            {
                // A client that gave up (the game's requests time out after 1 s) does not stop the server.
            }
        }
    }

    public void Dispose()
    {
        m_Listener.Close();
    }
}
