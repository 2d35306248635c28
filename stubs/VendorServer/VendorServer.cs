// Stand-in for the vendor's web server (update version, prices), not the real server.
// mono VendorServer.exe [port] [datafile] [--seconds N]   (default 8765, vendor.json beside the exe)
// Serves on http://127.0.0.1:PORT/ the answers from the data file, read at each request:
//   GET  /wp-json/vendor/v1/get-win-actual-version/  and  /wp-json/app/v1/get-win-actual-version/
//        -> {"version": ..., "build": ...}
//   POST /wp-json/vendor/v1/get-pricing/  {"subsId": id, "lifeId": id}
//        -> {"subs_sale_price", "subs_tax", "life_sale_price", "life_tax", "currency"}, or {"error": ...} for an unknown id
// Stops when stdin closes, on Ctrl-C, or after N seconds when --seconds N is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public static class VendorServer
{
    static string _dataFile;

    public static void Main(string[] args)
    {
        int limit = 0;
        List<string> rest = new List<string>();
        for (int i = 0; i < args.Length; i++)
            if (args[i] == "--seconds") limit = int.Parse(args[++i]); else rest.Add(args[i]);
        int port = rest.Count > 0 ? int.Parse(rest[0]) : 8765;
        _dataFile = Path.GetFullPath(rest.Count > 1 ? rest[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vendor.json"));

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/ data " + _dataFile);

        if (limit > 0) Thread.Sleep(limit * 1000);
        else Console.In.ReadToEnd();
    }

    static void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath, method = context.Request.HttpMethod;
        JObject data = JObject.Parse(File.ReadAllText(_dataFile));
        JObject answer = null;

        if (method == "GET" && (path == "/wp-json/vendor/v1/get-win-actual-version/" || path == "/wp-json/app/v1/get-win-actual-version/"))
            answer = new JObject { { "version", data["version"] }, { "build", data["build"] } };
        else if (method == "POST" && path == "/wp-json/vendor/v1/get-pricing/")
            answer = Pricing(data, JObject.Parse(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()));

        context.Response.StatusCode = answer == null ? 404 : 200;
        answer = answer ?? new JObject { { "error", "no route" } };
        Console.WriteLine(method + " " + path + " -> " + context.Response.StatusCode + " " + answer.ToString(Newtonsoft.Json.Formatting.None));
        context.Response.ContentType = "application/json; charset=UTF-8";
        byte[] body = Encoding.UTF8.GetBytes(answer.ToString());
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    static JObject Pricing(JObject data, JObject request)
    {
        JToken subs = data["products"][(string)request["subsId"] ?? ""];
        JToken life = data["products"][(string)request["lifeId"] ?? ""];
        if (subs == null || life == null)
            return new JObject { { "error", "unknown product id " + (subs == null ? request["subsId"] : request["lifeId"]) } };

        return new JObject
        {
            { "subs_sale_price", subs["sale_price"] }, { "subs_tax", subs["tax"] },
            { "life_sale_price", life["sale_price"] }, { "life_tax", life["tax"] },
            { "currency", data["currency"] }
        };
    }
}
