// Stands for the channel server, serving JSON files from a folder on a 127.0.0.1 address:
// GET /api/app/All (any query) answers channels.json, GET /tables/{name} answers {name}.json,
// a missing file answers 404. Files are read at request time.
// Usage: dotnet run --project stubs/ChannelServer -- <folder> <address>
using System.Net;

using var server = ChannelServer.Start(args[0], args[1]);
Console.WriteLine($"listening on {args[1]}");
Thread.Sleep(Timeout.Infinite);

public static class ChannelServer
{
    /// <summary>Starts serving; Stop or Dispose the listener to end it.</summary>
    public static HttpListener Start(string folder, string address)
    {
        folder = Path.GetFullPath(folder);
        var listener = new HttpListener();
        listener.Prefixes.Add(address.TrimEnd('/') + "/");
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); } catch { return; }
                var response = context.Response;
                try
                {
                    var path = Uri.UnescapeDataString(context.Request.Url!.AbsolutePath);
                    var file = path.Equals("/api/app/All", StringComparison.OrdinalIgnoreCase) ? "channels.json"
                        : path.StartsWith("/tables/", StringComparison.OrdinalIgnoreCase) ? Path.GetFileName(path[8..]) + ".json"
                        : null;
                    var full = file == null ? null : Path.Combine(folder, file);
                    if (context.Request.HttpMethod != "GET" || full == null || !File.Exists(full)) { response.StatusCode = 404; continue; }
                    var body = File.ReadAllBytes(full);
                    response.ContentType = "application/json";
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body);
                }
                catch { try { response.StatusCode = 500; } catch { } }
                finally { try { response.Close(); } catch { } }
            }
        });
        return listener;
    }
}
