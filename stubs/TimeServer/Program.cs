// Stand-in for the game's time server (and the analytics collector): serves the Unix time and takes /collect hits.
using System;
using System.Net;
using System.Text;

class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5123;
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"Time server on http://127.0.0.1:{port}");
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            string path = ctx.Request.Url.AbsolutePath, body = "";
            int status = 200;
            if (ctx.Request.HttpMethod == "GET" && path == "/product/generic/timestamp.php")
                body = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            else if (ctx.Request.HttpMethod == "GET" && path == "/collect")
                Console.WriteLine("collect: " + ctx.Request.QueryString["cd"]);
            else
                status = 404;
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/plain";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
    }
}
