// Stand-in for the network-time page that GetNetTime reads (http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=2):
// a tiny HTTP server on 127.0.0.1 that answers every GET, as that page does, with "0=" and the current Unix
// time in milliseconds. Start: dotnet run --project stubs/TimeServer -- PORT
using System;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class TimeServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine("time server on http://127.0.0.1:" + args[0] + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context = listener.GetContext();
                byte[] body = Encoding.UTF8.GetBytes("0=" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        return listener;
    }
}
