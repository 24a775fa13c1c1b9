/*
 * Serves the fake version endpoint for the version tests on its own thread-pool loop, counting
 * requests so that a test can see whether a check reached the network.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Answers every GET on 127.0.0.1 with {"latest":Latest}, or 404 while Latest is null.
/// </summary>
public sealed class VersionServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public volatile string Latest;
    public int Requests;
    public readonly string Url;

    public VersionServer()
    {
        // Port 0 lets the OS pick a free port, which is released again so HttpListener can bind
        // it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            var context = await listener.GetContextAsync();
            Interlocked.Increment(ref Requests);
            // Latest is read once so that the status and the body agree; with null, the body is
            // {"latest":""}.
            string latest = Latest;
            context.Response.StatusCode = latest == null ? 404 : 200;
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"latest\":\"" + latest + "\"}"));
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Close();
    }
}
