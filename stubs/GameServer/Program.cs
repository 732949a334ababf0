// Stand-in for the game's web server (not rebuilt): listens on 127.0.0.1, answers every request with status 200
// and prints each request's method, path, query and form fields, so a run shows what the game sent.
// Usage: GameServer [port]   (default 8089)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

public static class Program
{
    public static void Main(string[] args)
    {
        string port = args.Length > 0 ? args[0] : "8089";
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("GameServer listening on http://127.0.0.1:" + port + "/");
        Console.Out.Flush();
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            HttpListenerRequest request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var line = new StringBuilder();
            line.Append(request.HttpMethod).Append(' ').Append(request.Url.AbsolutePath);
            if (request.Url.Query.Length > 0) line.Append(' ').Append(Uri.UnescapeDataString(request.Url.Query));
            if (body.Length > 0)
            {
                var form = HttpUtility.ParseQueryString(body);
                line.Append(" form:");
                foreach (string key in form.AllKeys.Where(k => k != null)) line.Append(' ').Append(key).Append('=').Append(form[key]);
            }
            Console.WriteLine(line);
            Console.Out.Flush();
            byte[] answer = Encoding.UTF8.GetBytes("OK");
            context.Response.StatusCode = 200;
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
