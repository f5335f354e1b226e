namespace RensaNor.CodeUtilSharp.Provider.Legacy;

using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Native.Legacy;
using LanguageExt.UnitsOfMeasure;
using Microsoft.Extensions.Logging;
using Nito.AsyncEx;
using System.Text;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Reactive;

/// <summary>
/// Interface to the CodeUtil2 DLL
/// </summary>
/// <param name="handle">CodeUtil2 handle for the open device</param>
internal abstract class CodeUtil2Device(CodeUtil2DeviceHandle handle, ILogger logger, string path) : IDevice, IDisposable
{
    /// <summary>
    /// This starts as false. New subscribers to IsOpen receive the current state at once.
    /// </summary>
    private readonly BehaviorSubject<bool> _isOpen = new(false);

    private ILogger _logger = logger;

    private bool disposedValue;

    public ILogger Logger => this._logger;

    public abstract CommunicationMode CommunicationMode { get; }

    /// <summary>
    /// The id is the native handle value as text.
    /// </summary>
    public string DeviceId => Handle.Handle.ToString();

    public IObservable<bool> IsOpen => this._isOpen;

    /// <summary>
    /// A device the native library lists is available; relay devices tell by polling.
    /// </summary>
    public virtual IObservable<bool> IsAvailable => Observable.Return(true);

    protected bool EnsureIsOpen()
    {
        // The return value is always true. Failure is reported only by the exception.
        if (!this._isOpen.Value) throw new InvalidOperationException("Device is not open");
        return true;
    }


    protected CompositeDisposable Disposables { get; } = [];

    /// <summary>
    /// The (native) CodeUtil2 handle
    /// </summary>
    protected CodeUtil2DeviceHandle Handle { get; } = handle;

    /// <summary>
    /// Entry point to the CodeUtil2 native library
    /// </summary>
    protected ICodeUtil2 CodeUtil2 => this.Handle.CodeUtil2;

    /// <summary>
    /// Lock for sending commands to the device
    /// </summary>
    protected AsyncLock CommandLock { get; } = new();

    /// <summary>
    /// Send a command to the device (without waiting for a response).
    /// This method assumes that the command lock is already held.
    /// </summary>
    protected async Task SendCommandAsync_UnderLock(string command, CancellationToken cancellationToken = default)
    {
        // This still waits for the first received data or the five-second timeout.
        await this.SendCommandForResponseAsync_UnderLock(command, null!, cancellationToken);
    }

    /// <summary>
    /// Send a command to the device (without waiting for a response).
    /// </summary>
    public async Task SendCommandAsync(string command, CancellationToken cancellationToken = default)
    {
        await this.SendCommandForResponseAsync(command, null!, cancellationToken);
    }

    /// <summary>
    /// Send a command to the device and wait for a response.
    /// This method assumes that the command lock is already held (hence named UnderLock).
    /// </summary>
    /// <param name="command">The command to send</param>
    /// <param name="isResponse">A predicate that returns true if the response is the expected response for the given command</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>The binary response from the device</returns>
    protected async Task<byte[]> SendCommandForResponseAsync_UnderLock(string command, Predicate<byte[]> isResponse, CancellationToken cancellationToken = default)
    {
        using var _ = this._logger.BeginScope("Device {DeviceId}, Command {Command}", this.DeviceId, command);
        try
        {
            // Subscribe before sending, because the subject replays nothing and a fast reply would
            // otherwise be lost. The first received data that isResponse accepts (any data when it
            // is null) completes the wait. No such data within five seconds gives a TimeoutException.
            Task<byte[]> r = this.ReceivedDataStream
                .Select(x => Encoding.ASCII.GetBytes(x.Data))
                .FirstAsync(x => isResponse?.Invoke(x) ?? true)
                .Timeout(5.Seconds())
                .ToTask(cancellationToken);

            this._logger.LogInformation("Sending command");
            CodeUtilException.ThrowIfError(CodeUtil2.SendCommand(Handle, command));
            return await r;
        }
        catch (Exception e)
        {
            // Every failure is logged, including timeout and cancellation, and then rethrown
            // unchanged.
            this._logger.LogError(e, "command failed to send");
            throw;
        }
    }


    /// <summary>
    /// Send a command to the device and wait for a response
    /// </summary>
    /// <param name="command">The command to send</param>
    /// <param name="isResponse">A predicate that returns true if the response is the expected response for the given command</param>
    /// <param name="cancellationToken">The cancellation token</param>
    /// <returns>The binary response from the device</returns>
    public async Task<byte[]> SendCommandForResponseAsync(string command, Predicate<byte[]> isResponse, CancellationToken cancellationToken = default)
    {
        // wait until we are the only thread sending a command...(and waiting for a response).
        // This is to prevent response A and response B from being delivered in the wrong order...
        using var _ = await this.CommandLock.LockAsync(cancellationToken);
        // The lock is held for the whole wait, so a command that gets no reply holds up every
        // other sender for up to five seconds.
        return await this.SendCommandForResponseAsync_UnderLock(command, isResponse, cancellationToken);
    }


    private void OnReceiveData(DataType type, string buffer)
    {
        this._logger.LogInformation("Received data of type {Type}: {Data}", type, buffer);
        // This runs on the thread that invokes the native callback, and every subscriber is
        // notified synchronously on that thread.
        this.ReceivedDataSubject.OnNext(new ReceivedData(type, buffer));
    }

    private Subject<ReceivedData> ReceivedDataSubject { get; } = new Subject<ReceivedData>();
    
    /// <summary>
    /// An reactive stream of all received data (not just the data we sent a command for)
    /// </summary>
    protected IObservable<ReceivedData> ReceivedDataStream => this.ReceivedDataSubject;

    protected record ReceivedData(DataType Type, string Data);
    
    
    public record ReceivedImageData(string XmlHeader, byte[] ImageData, int Progress);

    private Subject<ReceivedImageData> ReceivedImageDataSubject { get; } = new Subject<ReceivedImageData>();
    public IObservable<ReceivedImageData> ReceivedImageDataStream => this.ReceivedImageDataSubject;
    private void OnImageProgress(string header, byte[] imageData, int progress)
    {
        this._logger.LogInformation("Received image data of length {ImageDataLength} with progress {Progress} and header {Header}", imageData.Length, progress, header);
        this.ReceivedImageDataSubject.OnNext(new ReceivedImageData(header, imageData, progress));
    }

    public virtual async Task OpenAsync(CancellationToken cancellationToken)
    {
        // Opening again while open does nothing and does not call the native library.
        if (this._isOpen.Value) return; // already open: noop

        // Task.Run only honours the token before the work starts. Once OpenDevice is running, it
        // finishes regardless of cancellation.
        cancellationToken.ThrowIfCancellationRequested();
        CodeUtilException
            .ThrowIfError(
                await Task.Run(() => CodeUtil2.OpenDevice(this.Handle, this.OnReceiveData, this.OnImageProgress),
                    cancellationToken), "Failed to open device");
        // Observers see true only after the native open has succeeded. A failed open leaves the
        // state false.
        this._isOpen.OnNext(true);
    }


    protected void Close()
    {
        
        if (!this._isOpen.Value) return; // noop (already closed...)
        CodeUtilException.ThrowIfError(CodeUtil2.CloseDevice(Handle), "Failed to close");
        // This is reached only if CloseDevice succeeded. A failed close leaves the device marked
        // open, so a later Close tries again.
        this._isOpen.OnNext(false);
    }
    public Task CloseAsync(CancellationToken cancellationToken)
    {
        Close();
        return Task.CompletedTask;
    }

    #region Handle localization

    /// <summary>
    /// Make this device the current "destination" for sending a command
    /// For things like localization, we need to send the command to the base station (not the reader)
    /// Let's see how this works and what it really means to be a destination
    /// </summary>
    public async Task SetCommandDestinationToBaseAsync(CancellationToken cancellationToken)
    {
        // The result is not checked. The call is made for its effect on the command destination.
        await Task.Run(() => CodeUtil2.GetBaseStationInfo(Handle), cancellationToken);
    }

    /// <summary>
    /// Make this device the current "destination" for sending a command
    /// Let's see how this works and what it really means to be a destination
    /// </summary>
    public async Task SetCommandDestinationToReaderAsync(CancellationToken cancellationToken)
    {
        // The result is not checked. The call is made for its effect on the command destination.
        await Task.Run(() => CodeUtil2.GetReaderInfo(Handle), cancellationToken);
    }

    #endregion
    #region IDisposable

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                this.Disposables.Dispose();
            }

            // Close runs on both the Dispose and finalizer paths. The Disposables are released
            // only from Dispose.
            Close();
            // This is set after Close, so if Close throws, a later Dispose repeats the whole
            // cleanup.
            disposedValue = true;
        }
    }

    ~CodeUtil2Device()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
