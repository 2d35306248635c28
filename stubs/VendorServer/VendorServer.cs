// Stand-in for the vendor's web server (update version, prices), not the real server.
// mono VendorServer.exe [port] [datafile] [--seconds N] [--cert file.pfx]   (default 8765, vendor.json beside the exe)
// Serves on http://127.0.0.1:PORT/ the answers from the data file, read at each request:
//   GET  /wp-json/vendor/v1/get-win-actual-version/  and  /wp-json/app/v1/get-win-actual-version/
//        -> {"version": ..., "build": ...}
//   POST /wp-json/vendor/v1/get-pricing/  {"subsId": id, "lifeId": id}
//        -> {"subs_sale_price", "subs_tax", "life_sale_price", "life_tax", "currency"}, or {"error": ...} for an unknown id
// With --cert it is also the proxy (https_proxy=http://127.0.0.1:PORT) for https: a CONNECT to any host is
// answered by this server itself, over TLS with that certificate (which the client must trust).
// Stops when stdin closes, on Ctrl-C, or after N seconds when --seconds N is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public static class VendorServer
{
    static string _dataFile;
    static X509Certificate2 _certificate;

    public static void Main(string[] args)
    {
        int limit = 0;
        List<string> rest = new List<string>();
        for (int i = 0; i < args.Length; i++)
            if (args[i] == "--seconds") limit = int.Parse(args[++i]);
            else if (args[i] == "--cert") _certificate = new X509Certificate2(args[++i], "");
            else rest.Add(args[i]);
        int port = rest.Count > 0 ? int.Parse(rest[0]) : 8765;
        _dataFile = Path.GetFullPath(rest.Count > 1 ? rest[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "vendor.json"));

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() => { while (true) { TcpClient c = listener.AcceptTcpClient(); ThreadPool.QueueUserWorkItem(_ => Serve(c)); } }) { IsBackground = true }.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/ data " + _dataFile);

        if (limit > 0) Thread.Sleep(limit * 1000);
        else Console.In.ReadToEnd();
    }

    // One request a connection; a CONNECT is answered with the request that comes over TLS after it.
    static void Serve(TcpClient client)
    {
        using (client)
        try
        {
            Stream stream = client.GetStream();
            string[] request = ReadRequest(stream, out byte[] body);
            if (request[0] == "CONNECT")
            {
                Console.WriteLine("CONNECT " + request[1] + (_certificate == null ? " refused: no --cert" : ""));
                if (_certificate == null) { Write(stream, "HTTP/1.1 502 No certificate\r\n\r\n"); return; }
                Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                SslStream tls = new SslStream(stream);
                tls.AuthenticateAsServer(_certificate);
                stream = tls;
                request = ReadRequest(stream, out body);
            }
            Answer(stream, request[0], new Uri(new Uri("http://127.0.0.1"), request[1]).AbsolutePath, body);
            stream.Flush();
        }
        catch (Exception e) { Console.WriteLine("connection failed: " + e.Message); }
    }

    // The request line's method and target; the body as its Content-Length gives.
    static string[] ReadRequest(Stream stream, out byte[] body)
    {
        string head = "";
        while (!head.EndsWith("\r\n\r\n", StringComparison.Ordinal))
        {
            int b = stream.ReadByte();
            if (b < 0) throw new EndOfStreamException("connection closed in the request");
            head += (char)b;
        }
        string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
        int length = 0;
        foreach (string line in lines)
            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
        body = new byte[length];
        for (int read = 0; read < length; ) read += stream.Read(body, read, length - read);
        return lines[0].Split(' ');
    }

    static void Write(Stream stream, string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    static void Answer(Stream stream, string method, string path, byte[] request)
    {
        JObject data = JObject.Parse(File.ReadAllText(_dataFile));
        JObject answer = null;

        if (method == "GET" && (path == "/wp-json/vendor/v1/get-win-actual-version/" || path == "/wp-json/app/v1/get-win-actual-version/"))
            answer = new JObject { { "version", data["version"] }, { "build", data["build"] } };
        else if (method == "POST" && path == "/wp-json/vendor/v1/get-pricing/")
            answer = Pricing(data, JObject.Parse(Encoding.UTF8.GetString(request)));

        int status = answer == null ? 404 : 200;
        answer = answer ?? new JObject { { "error", "no route" } };
        Console.WriteLine(method + " " + path + " -> " + status + " " + answer.ToString(Newtonsoft.Json.Formatting.None));
        byte[] body = Encoding.UTF8.GetBytes(answer.ToString());
        Write(stream, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: application/json; charset=UTF-8\r\nContent-Length: "
            + body.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(body, 0, body.Length);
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
