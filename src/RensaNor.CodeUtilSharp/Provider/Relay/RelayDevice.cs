using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Devices.Features;
using RensaNor.CodeUtilSharp.Internal;
using RensaNor.CodeUtilSharp.Provider.Legacy;
using RensaNor.PlatformAbstractions.Infrastructure;
using LanguageExt.UnitsOfMeasure;
using Microsoft.Extensions.Logging;
using Refit;

namespace RensaNor.CodeUtilSharp.Provider.Relay;

internal class RelayDevice : CodeUtil2Device, ICanResetReader, ICanUpdateFirmware, IHasWebConfig, ICanConfigureWebContent, ICanLocate
{
    private readonly IPAddress _ip;
    private readonly ISchedulerProvider _scheduler;
    private readonly IRtaRelayApi _rtaRelayApi;

    public RelayDevice(Native.Legacy.CodeUtil2DeviceHandle handle, IPAddress ip, ISchedulerProvider scheduler, ILogger logger,
        IRtaRelayApi rtaRelayApi) : base(handle, logger, ip.ToString())
    {
        _ip = ip;
        _scheduler = scheduler;
        _rtaRelayApi = rtaRelayApi;
        // A relay is updated from the zipped update package that UpdateFirmwareAsync opens.
        SupportedFirmwareExtensions = new HashSet<string> { "*.ufw" };
    }

    private readonly Subject<IFirmwareUpdateProgress> _internalFirmwareUpdateProgress = new();
    private IConnectableObservable<IFirmwareUpdateProgress>? _firmwareUpdateProgress;
    /// <summary>
    /// One shared stream that sits idle until an update is seen, either from the device reporting
    /// Updating or from _updatingFirmware turning true. It then relays the device's progress until
    /// Done reports Current equal to Total. Errors end that pass quietly, and UpdateCompleted is
    /// always appended. The pass is also cut short when _updatingFirmware turns false. Repeat
    /// re-arms the wait, so the next update is tracked again.
    /// </summary>
    private IConnectableObservable<IFirmwareUpdateProgress> ConnectableFirmwareUpdateProgress =>
        _firmwareUpdateProgress ??= _internalFirmwareUpdateProgress
            .Merge(
                DeviceState
                    .Where(static s =>
                        s.Match() is { HasValue: true, Value: { IsSuccessStatusCode: true, Content.State: RensaNor.CodeUtilSharp.Provider.Relay.DeviceState.Updating } })
                    .OfUnits()
                    .Merge(_updatingFirmware.Where(static x => x).OfUnits()) // It appears that it takes up to half a second for the device to get around to update its status, there is a race here that "probably" works
                     .FirstAsync()
                     .Log(Logger, LogLevel.Information, "Firmware update detected, opening progress stream")
                     .SelectMany(_ => _rtaRelayApi.ProgressStream()
                         .TakeUntil(static x => x.UpdateStage == UpdateStage.Done && x.Current == x.Total)
                         .Cast<IFirmwareUpdateProgress>()
                         .Catch(Observable.Empty<IFirmwareUpdateProgress>()) // if an error comes in we want to continue
                         .Append(UpdateCompleted.Instance)
                         .TakeUntil(_updatingFirmware.Where(static x => !x))
                         .Log(Logger, LogLevel.Trace, "Firmware update progress"))
                     .Repeat())
            .Publish();

    public IObservable<IFirmwareUpdateProgress> FirmwareUpdateProgress => ConnectableFirmwareUpdateProgress;

    private readonly BehaviorSubject<bool> _updatingFirmware = new(false);
    private readonly BehaviorSubject<bool> _rebooting = new(false);

    // Emits a status tick every 5 seconds, every second while rebooting, and not at all while a firmware update runs
    private IObservable<Unit>? _statusHeartbeat;

    /// <summary>
    /// CombineLatest emits on every change of either flag, and Switch disposes the running
    /// interval, so a new period applies at once. Both subjects start false, so polling starts at 5
    /// seconds. The first tick comes one full period after subscribing.
    /// </summary>
    private IObservable<Unit> StatusHeartbeat => _statusHeartbeat ??= _updatingFirmware.CombineLatest(_rebooting,
        static TimeSpan? (bool updating, bool rebooting) => (updating, rebooting) switch
        {
            (true, false) => null, // well, sads
            (false, false) => 5.Seconds(),
            (_, true) => 1.Seconds()
        })
        .Select(x => x is { } time 
            ? Observable.Interval(time, _scheduler.TimeBasedOperations()).OfUnits()
            : Observable.Empty<Unit>())
        .Switch();

    private IConnectableObservable<Notification<IApiResponse<StateResponse>>>? _deviceState;
    /// <summary>
    /// Each tick fires one state request. Materialize turns a failed request into an OnError
    /// notification instead of ending the stream. Repeat resubscribes after the completion that
    /// Materialize adds, so polling keeps running. Publish lets all subscribers share one poll.
    /// </summary>
    private IConnectableObservable<Notification<IApiResponse<StateResponse>>> ConnectableDeviceState =>
        _deviceState ??= StatusHeartbeat
            .SelectMany(_ => _rtaRelayApi.GetStateAsync())
            .Select(static r => r.HasRequestError(out var error) ? throw error : r) // Refit returns a failed request as a response
            .Materialize()
            .Repeat() // apparently we must?
            .Publish();

    internal IObservable<Notification<IApiResponse<StateResponse>>> DeviceState => ConnectableDeviceState;

    private bool _isConnected;

    /// <summary>
    /// Connects to the device
    /// </summary>
    /// <param name="cancellationToken">A cancellation token.</param>
    public override async Task OpenAsync(CancellationToken cancellationToken)
    {
        // Polling only while we're monitoring, or we can't detect the device going AWOL.
        // Returns after the first request/response
        await Task.WhenAll(
            base.OpenAsync(cancellationToken),
            ConnectAsync(cancellationToken)
        );
    }

    /// <summary>
    /// Connects to the device and establish a primary status observable
    /// </summary>
    public async Task ConnectAsync(CancellationToken cancellationToken = default)
    {
        using var _ = Logger.BeginScope("Connecting to {Address}", _ip); // cannot be async
        
        // A second call returns without connecting again, so the shared streams are only connected
        // once.
        if (_isConnected)
        {
            Logger.LogWarning("Already connected to device");
            return;
        }
        Logger.LogInformation("Attempting to connect");
        // The wait subscribes before Connect, because the published stream is hot and the first
        // response would otherwise be lost. It normally completes after the first heartbeat
        // period.
        var connection = DeviceState.FirstAsync().ToTask(cancellationToken);
        ConnectableDeviceState.Connect().DisposeWith(Disposables);
        // Connected together with the state poll so an update already running on the device is
        // picked up.
        ConnectableFirmwareUpdateProgress.Connect().DisposeWith(Disposables); // just in case we're in the middle of a fw update, make sure we're keeping track of the update progress
        _isConnected = true;
        await connection;
        Logger.LogInformation("Connected and received status");
    }

    private IObservable<bool>? _isAvailable;
    public override IObservable<bool> IsAvailable =>
        _isAvailable ??= DeviceState
            .Select(static res =>
            {
                // An OnError notification has no value, so a failed request counts as unavailable.
                // So does a non-success status code.
                return res.Match().Value is {IsSuccessStatusCode: true};
            })
            .Publish(false)
            .RefCount();

    public Uri WebConfigUrl => new UriBuilder(_ip.ToString()).Uri;

    public IReadOnlySet<string> SupportedFirmwareExtensions { get; }

    public async Task StopAndConfigure(CancellationToken cancellationToken = default)
    {
        // Synchronize with command or keep-alive otherwise
        // no await
        using var _ = CommandLock.Lock(cancellationToken);
        
        await StopAndConfigure_UnderLock(cancellationToken);
    }

    private async Task StopAndConfigure_UnderLock(CancellationToken cancellationToken = default)
    {
        await _rtaRelayApi.StopAsync(cancellationToken);
    }

    public async Task UpdateFirmwareAsync(Stream firmwareStream, string fileNameExtension = "", CancellationToken cancellationToken = default)
    {
        try
        {
            // Synchronize fw update with command or keep-alive otherwise
            // again, no await
            using var _ = CommandLock.Lock(cancellationToken);
            
            using var __ = Logger.BeginScope("Updating device {Address}", _ip); // cannot be async
            
            // Raised first so the heartbeat stops and the progress stream opens before the device
            // starts rebooting.
            _updatingFirmware.OnNext(true);
            _internalFirmwareUpdateProgress.OnNext(new FirmwareProgressStart());
            Close(); // disconnect as will be rebooting
            await StopAndConfigure_UnderLock(cancellationToken);
            var archive = new ZipArchive(firmwareStream, ZipArchiveMode.Read);
            var manifestStream = archive.GetEntry("manifest.dat")?.Open();
            if (manifestStream is null)
            {
                throw new InvalidDataException("UFW does not contain manifest.dat");
            }

            Task progressTask;
            try
            {
                var validationResult = await _rtaRelayApi.ValidateAndSaveManifestAsync(manifestStream, cancellationToken);
                if (validationResult is not { IsSuccessStatusCode: true, Content: {} manifest })
                {
                    throw new InvalidDataException($"Manifest validation failed ({validationResult.ReasonPhrase})",
                        validationResult.Error);
                }

                // Subscribed before any upload and before BeginUpdate, so neither the completion
                // nor an early error is missed. It completes on UpdateCompleted. It faults with
                // RelayFirmwareUpdateException on the first progress item with an error other than
                // Ok.
                progressTask = FirmwareUpdateProgress
                    .SelectMany(static x => x switch
                    {
                        UpdateCompleted => Observable.Return(Unit.Default),
                        RelayFirmwareInstallProgress { UpdateError: var ex and not UpdateError.Ok }
                         => Observable.Throw<Unit>(new RelayFirmwareUpdateException(ex)),
                        _ => Observable.Empty<Unit>()
                    })
                    .FirstAsync()
                    .ToTask(cancellationToken);
                // ToList opens every entry up front. A file listed in the manifest but absent from
                // the archive fails before anything is uploaded. Upload order follows the
                // manifest, and idx is zero-based.
                var sortedUpdateFiles = manifest.Filenames
                    .Select((f, idx) => (f, archive.GetEntry(f)?.Open() ?? throw new InvalidDataException($"UFW does not contain file {f} from manifest"), idx))
                    .ToList();
                foreach (var (fileName, fileContentStream, index) in sortedUpdateFiles)
                {
                    Logger.LogInformation("Uploading {FileName} ({Index}/{Count})", fileName, index + 1,
                        sortedUpdateFiles.Count);
                    // Index is zero-based, so the last file reports Count-1.
                    _internalFirmwareUpdateProgress.OnNext(new RelayFirmwareUploadProgress(fileName, index,
                        sortedUpdateFiles.Count));
                    await _rtaRelayApi.WriteFirmwareFileAsync(fileContentStream, cancellationToken);
                }
            }
            catch (Exception ex)
            {
                // On any failure the device is told to abort. If that also fails, both exceptions
                // are raised together in an AggregateException. Otherwise the original exception
                // is rethrown.
                try
                {
                    Logger.LogWarning(ex, "Aborting update due to error");
                    // No cancellation token here, so cancelling the update still sends the abort.
                    await _rtaRelayApi.AbortUpdateAsync();
                }
                catch (Exception abortEx)
                {
                    Logger.LogError(abortEx, "Error while aborting update");
                    throw new AggregateException("An error ocurred while cleaning up due to an error", ex, abortEx);
                }

                throw;
            }

            // Only reached after the manifest was accepted and every file was uploaded.
            Logger.LogInformation("Triggering apply update");
            await _rtaRelayApi.BeginUpdateAsync(cancellationToken);
            // wait until we get the progress indicators saying we did it
            Logger.LogInformation("Waiting for update to complete");
            await progressTask;

            Logger.LogInformation("Update completed, waiting for reboot");
            // The lock is still held, so nothing else talks to the device during the reboot.
            await WaitForRespondingAsync_UnderLock(cancellationToken);
            Logger.LogInformation("Reboot completed, device is now available");
        }
        finally
        {
            // Always cleared, even on failure. This ends the current progress pass through its
            // TakeUntil and resumes normal polling.
            _updatingFirmware.OnNext(false);
        }
    }

    private async Task WebConfigurationInstallAsync(CustomizationType customizationType, WebContentStyles webStylesCustomization, CancellationToken cancellationToken = default)
    {
        // Synchronize web config update with command or keep-alive otherwise
        using var _ = CommandLock.Lock(cancellationToken);
        using var __ = Logger.BeginScope("Updating web configuration on device {Address}", _ip); // cannot be async
        // The device is stopped before the styles are applied, as for the favicon and logo.
        await StopAndConfigure_UnderLock(cancellationToken);
        try
        {
            await _rtaRelayApi.SetUiConfigAsync(customizationType, webStylesCustomization, cancellationToken);
            
        }
        catch (Exception e)
        {
            // Logged and rethrown unchanged, so callers see the original exception.
            Logger.LogError("Error while starting web configuration {errorMessage} {errorStack}",  e.Message, e.StackTrace);
            throw;
        }
        Logger.LogInformation("Device Web Interface Configured");
    }

    public sealed record RelayFirmwareUploadProgress(string FileName, int Index, int Count) : IFirmwareUpdateProgress
    {
        /// <summary>
        /// Uploads fill 0 to 49 percent, using integer truncation. For example, Index 1 of 4 gives
        /// 25 / 2 = 12. The last file, Index 3 of 4, gives 37.
        /// </summary>
        public int Progress => (int) ((double)Index / Count * 100) / 2;
    }

    async Task ICanResetReader.ResetReaderAsync(CancellationToken cancellationToken)
    {
        using var _ = CommandLock.Lock(cancellationToken);

        // Both commands are sent in this order under the one lock, before waiting for a possible
        // reboot.
        await SendCommandAsync_UnderLock("CFR[^AL]", cancellationToken);
        await SendCommandAsync_UnderLock("BTESXRS2", cancellationToken);
        
        Logger.LogInformation("Reader reset, waiting to make sure any possible reboot is over");
        await WaitForRespondingAsync_UnderLock(cancellationToken);
    }

    private async Task WaitForRespondingAsync_UnderLock(CancellationToken cancellationToken = default)
    {  
        // sometimes the device takes up to a second before going AWOL, so we're forcing to wait if that "vanishing" hasn't been detected
        try
        {
            // Switches polling to 1 second so the device's return is noticed quickly.
            _rebooting.OnNext(true);
            Close();
            // States from the first second are skipped because they may predate the device
            // dropping off. HasValue accepts any completed response, whatever its status code, but
            // not a failed request.
            await DeviceState
                .SkipUntil(DateTimeOffset.Now + 1.Seconds(), _scheduler.TimeBasedOperations())
                .FirstAsync(static s => s.HasValue)
                .ToTask(cancellationToken);
            // Reopens the connection. The second ConnectAsync inside returns early.
            await OpenAsync(cancellationToken);
        }
        finally
        {
            _rebooting.OnNext(false);
        }
    }

    private class FirmwareProgressStart : IFirmwareUpdateProgress
    {
        public int Progress => 0;
    }

    public Task StartLocatingAsync(CancellationToken cancellationToken = default) => 
        _rtaRelayApi.StartIdentifyAsync(cancellationToken);

    public Task StopLocatingAsync(CancellationToken cancellationToken = default) => 
        _rtaRelayApi.StopIdentifyAsync(cancellationToken);

    /// <summary>
    /// Install a new UI Configuration by itself.
    /// </summary>
    /// <param name="customizationType">Specify the type of customization</param>
    /// <param name="webContentStyles">The UI Config</param>
    /// <param name="cancellationToken">Cancellation Token</param>
    public async Task SetUiConfigAsync(CustomizationType customizationType, WebContentStyles webContentStyles, CancellationToken cancellationToken = default)
    {
        await WebConfigurationInstallAsync(customizationType, webContentStyles, cancellationToken);
    }
    
    /// <summary>
    /// Install new favicon
    /// </summary>
    /// <param name="customizationType">Specify the type of customization</param>
    /// <param name="contentStream">The Logo Stream for the new Favicon</param>
    /// <param name="cancellationToken">Cancellation Token</param>
    public async Task SetFaviconAsync(CustomizationType customizationType, Stream contentStream, CancellationToken cancellationToken = default)
    {
        // Synchronize web config update with command or keep-alive otherwise
        using var _ = CommandLock.Lock(cancellationToken);
        using var __ = Logger.BeginScope("Updating icon on device {Address}", _ip); // cannot be async
        await StopAndConfigure_UnderLock(cancellationToken);
        await _rtaRelayApi.SetFaviconAsync(customizationType, contentStream, cancellationToken);
    }
    
    /// <summary>
    /// Set Logo - LogoDark is not supported on relay.
    /// </summary>
    /// <param name="customizationType">Specify the type of customization</param>
    /// <param name="contentStream">Stream used to install the new logo</param>
    /// <param name="cancellationToken">Cancellation Token</param>
    public async Task SetLogoAsync(CustomizationType customizationType, Stream contentStream, CancellationToken cancellationToken = default)
    {
        // Synchronize web config update with command or keep-alive otherwise
        using var _ = CommandLock.Lock(cancellationToken);
        using var __ = Logger.BeginScope("Updating logo on device {Address}", _ip); // cannot be async
        await StopAndConfigure_UnderLock(cancellationToken);
        
        await _rtaRelayApi.SetLogoAsync(customizationType, contentStream, cancellationToken);
    }

    public override CommunicationMode CommunicationMode => CommunicationMode.Ip;



}
