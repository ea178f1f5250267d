// Stand-in for the game server, on this machine: GET of the root answers OK (the connectivity
// check), GET of a table's file name answers that file of the data folder (404 when missing); POST
// an action logs it and answers OK, but globalSettings answers the server clock in Unix seconds,
// and skinUpdate keeps the unit's skin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public class GameServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string dataFolder;

    /// <summary>
    /// The posted actions, in the order they came.
    /// </summary>
    public readonly List<string> requests = new List<string>();
    public readonly Dictionary<int, int> skins = new Dictionary<int, int>();
    public readonly string url;

    /// <summary>
    /// Starts listening on a free port of localhost.
    /// </summary>
    public GameServer(string dataFolder)
    {
        this.dataFolder = dataFolder;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            Answer(context);
        }
    }

    private void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath.Trim('/');
        string answer = "OK";
        if (context.Request.HttpMethod == "POST")
        {
            var fields = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            Console.WriteLine("server: " + path + " " + fields);
            requests.Add(path);
            if (path == "globalSettings")
            {
                answer = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            }
            else if (path == "skinUpdate")
            {
                skins[int.Parse(fields["unitID"])] = int.Parse(fields["skinIndex"]);
            }
        }
        else if (path.Length > 0)
        {
            string file = Path.Combine(dataFolder, path);
            answer = File.Exists(file) ? File.ReadAllText(file) : "Not found";
            context.Response.StatusCode = File.Exists(file) ? 200 : 404;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(answer);
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    public void Dispose()
    {
        listener.Close();
    }
}
