// Stand-in for the relay barcode reader's web API, a device that cannot be had here. It serves, plainly, every route
// that RensaNor.CodeUtilSharp's IRtaRelayApi calls, keeps what it was sent (in RelayReader) and prints each command it gets.
// By hand: dotnet run --project stubs/relay [-- --urls http://127.0.0.1:8080]; tests: await RelayServer.StartAsync().
// manifest.dat: nothing in the client says its format, so this takes the plainest one: UTF-8 text, one file name per
// line (blank lines skipped). Progress events carry RensaNor.CodeUtilSharp's UpdateStage/UpdateError values as JSON numbers.

using System.Text;
using System.Text.Json;

namespace RelayStandIn;

public static class RelayServer
{
    public const string DefaultUrl = "http://127.0.0.1:80";

    public static async Task Main(string[] args)
    {
        var app = Build(args);
        await app.StartAsync();
        Console.WriteLine($"relay stand-in listening on {string.Join(", ", app.Urls)}");
        await app.WaitForShutdownAsync();
    }

    /// <summary>Starts the stand-in and returns it running; stop it with StopAsync/DisposeAsync.</summary>
    public static async Task<WebApplication> StartAsync(string url = DefaultUrl)
    {
        var app = Build(["--urls", url]);
        await app.StartAsync();
        return app;
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseUrls(builder.Configuration["urls"] ?? DefaultUrl);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddSingleton<RelayReader>();
        var app = builder.Build();
        var api = app.MapGroup("/api");

        api.MapGet("/state", (RelayReader r) => Results.Json(new { state = r.State }));
        api.MapPost("/stop", (RelayReader r) => r.Note("stop"));
        api.MapPost("/fw/manifest/validate_and_save", async (HttpRequest q, RelayReader r) =>
            r.SaveManifest(await ReadAsync(q)) is { } names
                ? Results.Json(new { filenames = names })
                : Results.BadRequest(new { error = "unreadable manifest" }));
        api.MapPost("/fw/write", async (HttpRequest q, RelayReader r) =>
            r.WriteFile(await ReadAsync(q)) ? Results.Ok() : Results.Conflict());
        api.MapPost("/fw/begin", (RelayReader r) => r.Begin() ? Results.Ok() : Results.Conflict());
        api.MapPost("/fw/write/abort", (RelayReader r) => r.Abort());
        api.MapGet("/fw/update_error", (RelayReader r) => Results.Json(new { error = r.LastError }));
        api.MapGet("/fw/progress", async (HttpContext http, RelayReader r, IHostApplicationLifetime life) =>
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(http.RequestAborted, life.ApplicationStopping);
            http.Response.ContentType = "text/event-stream";
            await http.Response.StartAsync(cts.Token);
            try
            {
                // Events are paced by the run's clock; a listener that comes late gets the ones already due at once.
                foreach (var (due, data) in await r.WaitForRunAsync(cts.Token))
                {
                    while (due - DateTime.UtcNow is { Ticks: > 0 } wait) await Task.Delay(wait, cts.Token);
                    await http.Response.WriteAsync($"data: {data}\n\n", cts.Token);
                    await http.Response.Body.FlushAsync(cts.Token);
                }
            }
            catch (OperationCanceledException) { }
        });
        api.MapPost("/identify", (string enable, RelayReader r) =>
            enable is "1" or "0" ? r.Identify(enable == "1") : Results.BadRequest());
        api.MapPost("/config/ui", async (string customizations, HttpRequest q, RelayReader r) =>
            Store(r.UiConfig, "config/ui", customizations, Encoding.UTF8.GetString(await ReadAsync(q)), r));
        api.MapPost("/favicon", async (string customizations, HttpRequest q, RelayReader r) =>
            Store(r.Favicon, "favicon", customizations, await ReadAsync(q), r));
        api.MapPost("/logo", async (string customizations, HttpRequest q, RelayReader r) =>
            Store(r.Logo, "logo", customizations, await ReadAsync(q), r));
        return app;
    }

    static IResult Store<T>(Dictionary<string, T> into, string what, string customizations, T content, RelayReader r)
    {
        if (customizations is not ("user" or "factory")) return Results.BadRequest();
        lock (into) into[customizations] = content;
        r.Note($"{what} {customizations}: {(content is byte[] b ? $"{b.Length} bytes" : content)}");
        return Results.Ok();
    }

    static async Task<byte[]> ReadAsync(HttpRequest request)
    {
        using var buffer = new MemoryStream();
        await request.Body.CopyToAsync(buffer);
        return buffer.ToArray();
    }
}

/// <summary>What the stand-in reader holds: the update session, web content, identify state and a journal.</summary>
public sealed class RelayReader
{
    const int Applying = 3, Done = 4, SaveFilesFailed = -2; // RensaNor.CodeUtilSharp's UpdateStage and UpdateError values
    static readonly UTF8Encoding StrictUtf8 = new(false, true);

    readonly object _gate = new();
    readonly List<string> _journal = [];
    UpdateRun? _run;
    TaskCompletionSource<UpdateRun> _nextRun = new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>Time the reader takes per install step.</summary>
    public TimeSpan StepTime { get; set; } = TimeSpan.FromMilliseconds(100);
    public List<string>? Manifest { get; private set; }
    public List<(string Name, byte[] Content)> Files { get; } = [];
    public bool Identifying { get; private set; }
    public int LastError { get; private set; }
    public Dictionary<string, string> UiConfig { get; } = [];
    public Dictionary<string, byte[]> Favicon { get; } = [];
    public Dictionary<string, byte[]> Logo { get; } = [];
    public string[] Journal { get { lock (_gate) return [.. _journal]; } }

    public string State => ActiveRun is null ? "Idle" : "Updating";

    UpdateRun? ActiveRun => _run is { } run && DateTime.UtcNow < run.End ? run : null;

    public IResult Note(string line)
    {
        lock (_gate) _journal.Add(line);
        Console.WriteLine($"relay: {line}");
        return Results.Ok();
    }

    public List<string>? SaveManifest(byte[] manifest)
    {
        List<string> names;
        try
        {
            names = StrictUtf8.GetString(manifest).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }
        catch (DecoderFallbackException)
        {
            names = [];
        }
        if (names.Count == 0 || names.Any(n => n.Any(char.IsControl)))
        {
            Note("fw/manifest refused: unreadable");
            return null;
        }
        lock (_gate)
        {
            Manifest = names;
            Files.Clear();
        }
        Note($"fw/manifest saved: {string.Join(", ", names)}");
        return names;
    }

    public bool WriteFile(byte[] content)
    {
        string name;
        lock (_gate)
        {
            if (Manifest is null || Files.Count >= Manifest.Count) return false;
            name = Manifest[Files.Count];
            Files.Add((name, content));
        }
        Note($"fw/write {name}: {content.Length} bytes");
        return true;
    }

    public bool Begin()
    {
        lock (_gate)
        {
            if (Manifest is null || Files.Count != Manifest.Count || ActiveRun is not null)
            {
                LastError = SaveFilesFailed;
                return false;
            }
            LastError = 0;
            var total = Files.Count;
            var start = DateTime.UtcNow;
            var events = Enumerable.Range(1, total + 1).Select(i => (start + i * StepTime,
                JsonSerializer.Serialize(new { updateStage = i > total ? Done : Applying, current = Math.Min(i, total), total, updateError = 0 })));
            _run = new UpdateRun(start + (total + 1) * StepTime, [.. events]);
            _nextRun.SetResult(_run);
            _nextRun = new(TaskCreationOptions.RunContinuationsAsynchronously);
        }
        Note($"fw/begin: installing {Files.Count} files");
        return true;
    }

    public IResult Abort()
    {
        lock (_gate)
        {
            Manifest = null;
            Files.Clear();
        }
        return Note("fw/write/abort");
    }

    public IResult Identify(bool enable)
    {
        Identifying = enable;
        return Note($"identify {(enable ? "on" : "off")}");
    }

    public Task<UpdateRun> WaitForRunAsync(CancellationToken cancellationToken)
    {
        lock (_gate) return ActiveRun is { } run ? Task.FromResult(run) : _nextRun.Task.WaitAsync(cancellationToken);
    }

    public sealed record UpdateRun(DateTime End, (DateTime Due, string Data)[] Events)
    {
        public IEnumerator<(DateTime Due, string Data)> GetEnumerator() => ((IEnumerable<(DateTime, string)>)Events).GetEnumerator();
    }
}
