using System.Collections.Immutable;
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Internal;
using RensaNor.CodeUtilSharp.Native.Legacy;
using RensaNor.CodeUtilSharp.Provider.Legacy.Protocol.Discovery;
using RensaNor.CodeUtilSharp.Provider.Relay;
using RensaNor.PlatformAbstractions.Infrastructure;
using DynamicData;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using Unit = LanguageExt.Unit;

namespace RensaNor.CodeUtilSharp.Provider.Legacy;

/// <summary>
/// codeUtil2 implementation of <see cref="IDeviceManager"/>
/// <para>This wraps the native library and polls the result from the calls to init2 and getDeviceList.</para>
/// </summary>
internal class CodeUtil2DeviceManager(
    ILoggerFactory loggerFactory,
    ICodeUtil2 codeUtil2,
    ISchedulerProvider scheduler,
    IRtaRelayApiClientFactory apiClientFactory)
    : BackgroundService, IDeviceManager
{
    private readonly ICodeUtil2 _codeUtil2 = codeUtil2;
    private readonly ISchedulerProvider _scheduler = scheduler;
    private readonly IRtaRelayApiClientFactory _apiClientFactory = apiClientFactory;
    private readonly ILogger<CodeUtil2DeviceManager> logger = loggerFactory.CreateLogger<CodeUtil2DeviceManager>();
    private IObservableCache<IDevice, string>? _devices;
    private readonly Subject<Unit> _refresh = new();
    private readonly TaskCompletionSource _devicesBuilt = new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Indexed cache for the located devices.
    /// </summary>
    public IObservableCache<IDevice, string> Devices
    {
        // Reading before ExecuteAsync has built the cache throws, so consumers must wait for the
        // hosted service to start.
        get => _devices ?? throw new InvalidOperationException("Must be initialized first");
        internal set => _devices = value;
    }

    protected ICodeUtil2 CodeUtil2 => _codeUtil2;

    protected IDevice CreateRelayDevice(string ipString, nint handle)
    {
        // IPAddress.Parse throws FormatException when the relay path is not a literal IP address.
        var ipAddress = IPAddress.Parse(ipString);
        var uriBuilder = ipAddress.BuildUri();
        var uri = uriBuilder.Uri;
        var apiClient = _apiClientFactory.CreateClient(uri);
        return new RelayDevice(new CodeUtil2DeviceHandle(handle, CodeUtil2),
            ipAddress,
            _scheduler,
            logger,
            apiClient);
    }

    protected virtual Task<IDevice> ParseDeviceResponse(Device response,
        CancellationToken cancellationToken = default)
    {
        // Any type other than keyboard, serial or websocket falls through to the default HID
        // vendor device, so new library types never fail the switch.
        IDevice device = response switch
        {
            // official docs states we should receive codeDevices object in the response, but we always seem to get
            // just this
            { Type: CommunicationType.HidKeyboard } d => new CodeUtil2HidKeyboard(
                new CodeUtil2DeviceHandle(d.DevHandlePtr, CodeUtil2),
                logger,
                d.Path),
            { Type: CommunicationType.SerialPort } d => new CodeUtil2SerialPort(
                new CodeUtil2DeviceHandle(d.DevHandlePtr, CodeUtil2),
                logger,
                d.Path),
            { Type: CommunicationType.Websocket } d => CreateRelayDevice(d.Path, d.DevHandlePtr),
            { } d => new CodeUtil2DefaultHidVendorDevice(
                new CodeUtil2DeviceHandle(d.DevHandlePtr, CodeUtil2),
                logger, d.Path),
        };

        return Task.FromResult(device);
    }


    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        logger.LogInformation("Device Discovery Service Started");

        // wrap callbacks with init2 into an observable for subscription below
        var init2Callback = Observable.Create<Cu2EventArgs>(observer =>
        {
            // The disposable returned by Init2 is handed back to Rx, so disposing the last
            // subscription ends the native callback registration.
            return CodeUtil2.Init2((status, data) =>
            {
                // console will be in pieces if we don't check this here
                if (stoppingToken.IsCancellationRequested) return;
                observer.OnNext(new Cu2EventArgs(status, data));
            });
        });

        // The BehaviorSubject replays the latest message to late subscribers; its null seed is
        // dropped by WhereNotNull, and RefCount shares one Init2 registration across the error and
        // device pipelines.
        var messages = init2Callback
            // any time we receive a manual refresh request, check for devices
            .Merge(_refresh.Select(a => new Cu2EventArgs(0, CodeUtil2.GetDeviceList())))
            .Multicast(new BehaviorSubject<Cu2EventArgs?>(null))
            .RefCount()
            .WhereNotNull();

        // subscribe to the error cases
        var errors = messages.Where(e => e.Status < 0);
        errors.Subscribe(e => logger.LogError("Error in CodeUtil2({Status}): {Message}", e.Status, e.Message),
            stoppingToken);

        var discoveredDevices = messages
            .Log(logger, LogLevel.Trace, "parsing cu2 message")
            .SelectMany(async (Cu2EventArgs e, CancellationToken cancellationToken) =>
            {
                // Raw ampersands in device paths would make the XML invalid, so they are escaped
                // before parsing; an already-escaped entity would be double-escaped.
                return await e.Message
                    .Replace("&", "&amp;")
                    .ParseAsXml<CodeDevices>(logger)
                    .Devices
                    .ToAsyncEnumerable()
                    .SelectAwaitWithCancellation(async (discoveredDevice, a) =>
                        await ParseDeviceResponse(discoveredDevice, a))
                    .ToListAsync(stoppingToken);
            });

        // EditDiff keys on DeviceId, so a device seen again is kept rather than replaced, and
        // DisposeMany disposes devices once they drop out of the list.
        Devices = discoveredDevices
            .EditDiff(a => a.DeviceId,
                EqualityComparer<IDevice>.Create((x, y) => x?.DeviceId == y?.DeviceId, x => x?.DeviceId.GetHashCode() ?? 0))
            .Log(logger, "devices changed")
            .DisposeMany()
            .AsObservableCache();

        // The first refresh must come after the pipeline is subscribed, or the initial device list
        // would be lost.
        Refresh();
        _devicesBuilt.TrySetResult();

        // Keeps the service alive until shutdown; the cancellation then surfaces as
        // TaskCanceledException.
        await Task.Delay(Timeout.Infinite, stoppingToken);
    }

    /// <summary>
    /// The host runs ExecuteAsync in the background, so starting waits until Devices is built (a
    /// failed start is thrown here), and consumers can read Devices once the host has started.
    /// </summary>
    public override async Task StartAsync(CancellationToken cancellationToken)
    {
        await base.StartAsync(cancellationToken);
        if (await Task.WhenAny(_devicesBuilt.Task, ExecuteTask!) != _devicesBuilt.Task) await ExecuteTask!;
    }

    public void Refresh()
    {
        _refresh.OnNext(Unit.Default);
    }

    protected record Cu2EventArgs(int Status, string Message);
}
