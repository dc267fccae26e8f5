// Stand-in for the showroom's JSON-over-HTTP backend, answering every endpoint the client knows: the HTTP side.
// POST /jsonapi/v1/<key> takes the request model's JSON as the raw body, whatever the content type, and answers
// what Backend computes; GET /files/<path> serves data/files/ and the uploaded panorama images.
// Options: --urls (loopback only; default http://127.0.0.1:5080), --state DIR, --token-ttl SECONDS (default 7200).
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class ServerApp
{
    public static WebApplication Build(string[] args, string dataDir = null, string stateDir = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        string urls = builder.Configuration["urls"] ?? "http://127.0.0.1:5080";
        foreach (string url in urls.Split(';'))
            if (!new Uri(url).IsLoopback) throw new ArgumentException("the backend stand-in binds to loopback only, not " + url);
        builder.WebHost.UseUrls(urls);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);

        dataDir ??= Path.Combine(AppContext.BaseDirectory, "data");
        stateDir ??= builder.Configuration["state"];
        string uploadDir = stateDir != null ? Path.Combine(stateDir, "files") : Path.Combine(Path.GetTempPath(), "showroom-server-" + Guid.NewGuid().ToString("N"));
        var backend = new Backend(dataDir, stateDir, uploadDir, int.Parse(builder.Configuration["token-ttl"] ?? "7200"));

        var app = builder.Build();
        if (stateDir == null) app.Lifetime.ApplicationStopped.Register(() => { if (Directory.Exists(uploadDir)) Directory.Delete(uploadDir, true); });
        app.MapPost("/jsonapi/v1/{key}", async (HttpContext ctx, string key) =>
        {
            string body = await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync();
            string answer = backend.Answer(key, body, ctx.Request.Scheme + "://" + ctx.Request.Host);
            return Results.Text(answer, "application/json; charset=utf-8");
        });
        var types = new FileExtensionContentTypeProvider();
        app.MapGet("/files/{**path}", (string path) =>
        {
            string file = FindFile(Path.Combine(dataDir, "files"), path) ?? FindFile(uploadDir, path);
            if (file == null) return Results.NotFound();
            return Results.File(file, types.TryGetContentType(file, out string type) ? type : "application/octet-stream");
        });
        return app;
    }

    // The client asks for room and house bundles in lower case and for other files as named, so the path is
    // matched without regard to case, one part at a time.
    static string FindFile(string root, string path)
    {
        string current = root;
        foreach (string part in (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            if (part == ".." || !Directory.Exists(current)) return null;
            current = Directory.EnumerateFileSystemEntries(current).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
            if (current == null) return null;
        }
        return File.Exists(current) ? current : null;
    }
}
