/*
 * Each test gets a fresh relay server and host, built in InitializeAsync and torn down in
 * DisposeAsync, and then checks what the reader recorded in its Journal, Files and other state
 * after a feature call. The host uses FastSchedulerProvider, so timed work in the relay provider
 * runs fifty times faster. The relay server's StepTime is cut to 100 ms. InitializeAsync waits
 * until the manager publishes a single device and keeps it as _device.
 */
using System.IO.Compression;
using System.Reactive.Linq;
using System.Runtime.InteropServices;
using System.Text;
using DynamicData;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using RelayStandIn;
using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Devices.Features;
using RensaNor.CodeUtilSharp.Provider.Relay;
using RensaNor.PlatformAbstractions.Infrastructure;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RensaNor.CodeUtilSharp.Relay.Tests;

/// <summary>
/// Each job of a relay reader through a host joined by AddDeviceServices, with the native CodeUtil2 stand-in listing
/// a relay reader at 127.0.0.1 and the relay web API stand-in answering there on port 80.
/// </summary>
public sealed class RelayDeviceTests : IAsyncLifetime
{
    /// <summary>
    /// Upper bound for any single awaited step, longer than the five seconds allowed for discovery.
    /// </summary>
    static readonly TimeSpan Patience = TimeSpan.FromSeconds(10);
    WebApplication _relay = null!;
    IHost _host = null!;
    IDevice _device = null!;

    RelayReader Reader => _relay.Services.GetRequiredService<RelayReader>();

    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    public async Task InitializeAsync()
    {
        // setenv reaches the native getenv; this one entry points discovery at the relay server on
        // 127.0.0.1.
        setenv("CODEUTIL2_DEVICES", "WebSocket_Port=127.0.0.1", 1);
        await StartRelayAsync();
        var builder = Host.CreateApplicationBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.AddLogging().AddSingleton<ISchedulerProvider, FastSchedulerProvider>().AddDeviceServices();
        _host = builder.Build();
        await _host.StartAsync();
        try
        {
            // SingleOrDefault gives null while the set is empty, so FirstAsync waits for the first
            // published device; two devices at once would throw instead.
            _device = (await _host.Services.GetRequiredService<IDeviceManager>().Devices.Connect().ToCollection()
                .Select(static devices => devices.SingleOrDefault()).FirstAsync(static device => device is not null)
                .Timeout(TimeSpan.FromSeconds(5)))!;
        }
        catch
        {
            await DisposeAsync(); // xunit does not, when this fails
            throw;
        }
    }

    public async Task DisposeAsync()
    {
        (_device as IDisposable)?.Dispose();
        await _host.StopAsync();
        _host.Dispose();
        await _relay.DisposeAsync();
    }

    async Task StartRelayAsync()
    {
        _relay = await RelayServer.StartAsync();
        // Each start gives a new WebApplication with its own services, so the step time is set
        // again every time.
        Reader.StepTime = TimeSpan.FromMilliseconds(100);
    }

    T Feature<T>() => _device.GetFeatureImplementors().OfType<T>().Single();

    static MemoryStream Package(string? manifest, params (string Name, string Content)[] files)
    {
        var package = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable after the archive is disposed, which is when the
        // zip's central directory is written.
        using (var zip = new ZipArchive(package, ZipArchiveMode.Create, leaveOpen: true))
        {
            // With a manifest, manifest.dat becomes the first entry; without one, the package
            // holds only the given files.
            foreach (var (name, content) in manifest is null ? files : files.Prepend(("manifest.dat", manifest)))
            {
                using var entry = new StreamWriter(zip.CreateEntry(name).Open());
                entry.Write(content);
            }
        }
        package.Position = 0;
        // Rewound so that reading the package starts at its first byte.
        return package;
    }

    [Fact]
    public async Task Discovery_gives_an_ip_reader_that_opens_and_is_available_while_it_answers()
    {
        Assert.Equal(CommunicationMode.Ip, _device.CommunicationMode);
        // The web config address is the reader's IP on the default HTTP port.
        Assert.Equal(new Uri("http://127.0.0.1/"), Feature<IHasWebConfig>().WebConfigUrl);

        await _device.OpenAsync(default).WaitAsync(Patience);

        Assert.True(await _device.IsOpen.FirstAsync());
        await _device.IsAvailable.FirstAsync(available => available).Timeout(Patience);
        await _relay.StopAsync();
        // Stopping the relay server makes the open device report itself unavailable.
        await _device.IsAvailable.FirstAsync(available => !available).Timeout(Patience);
    }

    [Fact]
    public async Task UpdateFirmware_uploads_each_file_installs_and_waits_for_the_reader()
    {
        await _device.OpenAsync(default).WaitAsync(Patience);
        var updater = Feature<ICanUpdateFirmware>();
        var progress = new List<IFirmwareUpdateProgress>();
        // Each add is locked because progress can be reported while the update is still running.
        using var _ = updater.FirmwareUpdateProgress.Subscribe(p => { lock (progress) progress.Add(p); });

        await updater.UpdateFirmwareAsync(Package("app.bin\nfs.bin\n", ("app.bin", "APP"), ("fs.bin", "FS")), ".ufw")
            .WaitAsync(Patience);

        // The journal shows the reader stopped first, then the manifest saved, each file written
        // with its size, and the install started for both files.
        Assert.Equal(["stop", "fw/manifest saved: app.bin, fs.bin", "fw/write app.bin: 3 bytes", "fw/write fs.bin: 2 bytes",
            "fw/begin: installing 2 files"], Reader.Journal);
        // Files keeps the upload order, so index 1 is fs.bin.
        Assert.Equal("FS", Encoding.ASCII.GetString(Reader.Files[1].Content));
        // start, two uploads (0-49 %), the install's steps up to Done (50-100 %), then UpdateCompleted
        Assert.Equal([0, 0, 25, 75, 100, 100, 100], progress.Select(p => p.Progress));
        Assert.IsType<UpdateCompleted>(progress[^1]);
        Assert.True(await _device.IsOpen.FirstAsync());
    }

    [Fact]
    public async Task UpdateFirmware_without_manifest_fails_before_the_reader_gets_any_of_it()
    {
        await Assert.ThrowsAsync<InvalidDataException>(() =>
            Feature<ICanUpdateFirmware>().UpdateFirmwareAsync(Package(null, ("app.bin", "APP")), ".ufw"));

        // Only the stop reached the reader, because the missing manifest is found before any
        // upload.
        Assert.Equal(["stop"], Reader.Journal);
    }

    [Theory]
    [InlineData("app.bin\nfs.bin\n", "fw/manifest saved: app.bin, fs.bin")] // names a file the package lacks
    [InlineData("\u0001", "fw/manifest refused: unreadable")] // the reader refuses the manifest
    public async Task UpdateFirmware_with_a_bad_manifest_fails_and_tells_the_reader_to_abort(string manifest, string readerSaw)
    {
        await Assert.ThrowsAsync<InvalidDataException>(() =>
            Feature<ICanUpdateFirmware>().UpdateFirmwareAsync(Package(manifest, ("app.bin", "APP")), ".ufw"));

        // In both cases the reader is told to abort after seeing the manifest, and no file is
        // kept.
        Assert.Equal(["stop", readerSaw, "fw/write/abort"], Reader.Journal);
        Assert.Empty(Reader.Files);
    }

    [Fact]
    public async Task ResetReader_waits_until_the_reader_answers_again()
    {
        await _device.OpenAsync(default).WaitAsync(Patience);
        await _relay.StopAsync(); // the reader reboots

        // The reset is started while nothing answers at the reader's address.
        var reset = Feature<ICanResetReader>().ResetReaderAsync();
        await Task.Delay(300);
        Assert.False(reset.IsCompleted);
        await _relay.DisposeAsync();
        // Once a new server comes up, the pending reset must complete and leave the device open.
        await StartRelayAsync();

        await reset.WaitAsync(Patience);
        Assert.True(await _device.IsOpen.FirstAsync());
    }

    [Fact]
    public async Task Locate_turns_the_readers_identify_on_and_off()
    {
        var locate = Feature<ICanLocate>();

        await locate.StartLocatingAsync();
        // Identify is on between the two calls, and the journal records one on and one off.
        Assert.True(Reader.Identifying);
        await locate.StopLocatingAsync();

        Assert.Equal(["identify on", "identify off"], Reader.Journal);
    }

    [Fact]
    public async Task WebContent_stops_the_reader_before_each_change()
    {
        var web = Feature<ICanConfigureWebContent>();

        await web.SetUiConfigAsync(CustomizationType.User, new WebContentStyles { ["primaryColor"] = "#123456" });
        await web.SetFaviconAsync(CustomizationType.Factory, new MemoryStream([1, 2, 3]));
        await web.SetLogoAsync(CustomizationType.User, new MemoryStream([4, 5]));

        // Every web content change is preceded by a stop entry; the styles are sent as JSON and
        // the images are recorded by byte count.
        Assert.Equal(["stop", "config/ui user: {\"primaryColor\":\"#123456\"}", "stop", "favicon factory: 3 bytes",
            "stop", "logo user: 2 bytes"], Reader.Journal);
        // The logo is stored under the customization type's lowercase name.
        Assert.Equal([4, 5], Reader.Logo["user"]);
    }
}
