// Stand-in for the game's PHP backend that GameToPHP posts to (form field functionname): an HTTP
// server on 127.0.0.1. getTreadKey answers a key made at start; verifyGoogleIAP always refuses.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

public static class Backend
{
    static readonly object gate = new object();
    static HttpListener listener;
    static string url;

    public static string Key { get; private set; }

    // Starts the server once and returns its address, "http://127.0.0.1:PORT/".
    public static string Start()
    {
        lock (gate)
        {
            if (url != null)
                return url;
            Key = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Backend" }.Start();
            return url = address;
        }
    }

    static void Serve()
    {
        while (listener.IsListening)
        {
            try
            {
                HttpListenerContext context = listener.GetContext();
                string function = FunctionName(context.Request);
                string text = function == "getTreadKey" ? Key : function == "verifyGoogleIAP" ? "refused" : "unknown function";
                byte[] body = Encoding.UTF8.GetBytes(text);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }
    }

    // The functionname field of an urlencoded or multipart form.
    static string FunctionName(HttpListenerRequest request)
    {
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        if (!(request.ContentType ?? "").StartsWith("multipart/"))
            return HttpUtility.ParseQueryString(body)["functionname"];
        foreach (string part in body.Split("\r\n--"))
        {
            int head = part.IndexOf("\r\n\r\n");
            if (head > 0 && Regex.IsMatch(part.Substring(0, head), "\\bname=\"?functionname\\b"))
                return part.Substring(head + 4);
        }
        return null;
    }
}
