// A stand-in for an Xtream Codes IPTV server: it answers the player API (player_api.php) and
// panel_api.php over HTTP on 127.0.0.1 from the small catalogue beside it (catalogue.json).
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public sealed class XtreamServer
{
    private readonly HttpListener _listener = new HttpListener();
    private readonly JObject _catalogue;

    public XtreamServer(int port)
    {
        _catalogue = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.json")));
        _catalogue["server_info"]["port"] = port.ToString();
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new XtreamServer(port).Start();
        Console.WriteLine("Xtream stand-in listening on http://127.0.0.1:{0}/", port);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        _listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        _listener.Close();
    }

    private void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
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
        NameValueCollection query = context.Request.QueryString;
        JToken account = _catalogue["account"];
        JToken body = Find(context.Request.Url.AbsolutePath, query);
        if (query["username"] != (string)account["username"] || query["password"] != (string)account["password"])
            context.Response.StatusCode = 401;
        else if (body == null)
            context.Response.StatusCode = 404;
        else
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        }
        context.Response.Close();
    }

    private JToken Find(string path, NameValueCollection query)
    {
        var info = new JObject { ["user_info"] = _catalogue["account"], ["server_info"] = _catalogue["server_info"] };
        if (path == "/panel_api.php")
            return info;
        if (path != "/player_api.php")
            return null;
        switch (query["action"])
        {
            case null:
            case "get_user_info":
                return info;
            // the catalogue names each list after its action, less "get_"
            case "get_live_categories":
            case "get_vod_categories":
            case "get_series_categories":
                return _catalogue[query["action"].Substring(4)];
            case "get_live_streams":
            case "get_vod_streams":
            case "get_series":
                return Filter(query["action"].Substring(4), "category_id", query["category_id"]);
            case "get_series_info":
                return _catalogue["series_info"][query["series_id"] ?? ""];
            case "get_short_epg":
            case "get_simple_data_table":
                return Filter("epg_listings", "stream_id", query["stream_id"]);
            default:
                return null;
        }
    }

    private JArray Filter(string list, string key, string value)
    {
        return new JArray(_catalogue[list].Where(item => string.IsNullOrEmpty(value) || (string)item[key] == value));
    }
}
