// Stand-in for the game server's initial-values page (get_initial_values.php), which can't be had
// here: on 127.0.0.1 at the given port it takes the POST of controlStart.loadInitialData, prints
// did, aid and pid, and answers 200, or 400 when one of them is missing.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;

public static class InitialValues
{
    public const string Path = "/Apps/Crosswords/API/get_initial_values.php";

    public static void Main(string[] args)
    {
        Serve(int.Parse(args[0]), Console.WriteLine);
        Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + Path);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Answers on a background thread until the listener is stopped; print gets one line a request.</summary>
    public static HttpListener Serve(int port, Action<string> print)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                context.Response.StatusCode = Answer(context.Request, print);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static int Answer(HttpListenerRequest request, Action<string> print)
    {
        if (request.HttpMethod != "POST" || request.Url.AbsolutePath != Path) return 404;
        var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
        if (form["did"] == null || form["aid"] == null || form["pid"] == null) return 400;
        print("did=" + form["did"] + " aid=" + form["aid"] + " pid=" + form["pid"]);
        return 200;
    }
}
