// Stand-in for the game's web server: its four PHP scripts, answered on a free loopback port.
// The accounts (username,password,ID) come from accounts.csv beside it; the game data and stats
// posted are recorded so that the host can print them and tests can read them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
    readonly HttpListener listener = new HttpListener();
    readonly List<string[]> accounts;
    readonly List<string> records = new List<string>();

    /// <summary>The server's scheme, host and port, e.g. http://127.0.0.1:5080.</summary>
    public string Url { get; }

    public GameServer()
    {
        accounts = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "accounts.csv"))
            .Where(line => line.Trim() != "").Select(line => line.Trim().Split(',')).ToList();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    /// <summary>What send_game_data.php and send_stats.php were posted, e.g. "send_stats.php userID=1 guesses=2 win=True".</summary>
    public List<string> Records
    {
        get { lock (records) return records.ToList(); }
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }
            NameValueCollection form;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            string body = Answer(Path.GetFileName(context.Request.Url.AbsolutePath), form);
            context.Response.StatusCode = body == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "Not Found");
            context.Response.OutputStream.Write(bytes);
            context.Response.Close();
        }
    }

    /// <summary>The script's reply, or null for a script that isn't there.</summary>
    string Answer(string script, NameValueCollection form)
    {
        switch (script)
        {
            case "check_login_username.php":
                return accounts.Any(a => a[0] == form["username"]) ? "true" : "false";
            case "check_login_match.php":
                string[] account = accounts.FirstOrDefault(a => a[0] == form["username"] && a[1] == form["password"]);
                return account == null ? "false" : "true," + account[2] + "," + account[0];
            case "send_game_data.php":
            case "send_stats.php":
                lock (records)
                {
                    records.Add(script + " " + string.Join(" ", form.AllKeys.Select(key => key + "=" + form[key])));
                }
                return "";
            default:
                return null;
        }
    }
}
