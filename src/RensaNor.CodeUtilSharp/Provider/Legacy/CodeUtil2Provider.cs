/*
 * Wraps legacy CodeUtil2 native device handles as device objects for HID keyboard, serial and HID
 * vendor communication modes, each reporting its CommunicationMode and the features it offers. The
 * HID vendor device carries most of the behaviour: it switches to keyboard mode by a text command,
 * installs licenses and updates firmware. The license and firmware flows both hold CommandLock,
 * copy the caller's stream to a temporary file and pass that path to CodeUtil2.DownloadFile. The
 * native status callback turns into progress. License progress goes to a per-call observable,
 * while firmware progress goes through the shared UpdateFirmwareProgress subject, which also
 * decides when the update task finishes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;

using RensaNor.CodeUtilSharp.Devices;
using RensaNor.CodeUtilSharp.Devices.Features;
using RensaNor.CodeUtilSharp.Native.Legacy;

using LanguageExt;

using Microsoft.Extensions.Logging;

namespace RensaNor.CodeUtilSharp.Provider.Legacy;

#region CodeUtil2 HID Keyboard Device
internal class CodeUtil2HidKeyboard(CodeUtil2DeviceHandle handle, ILogger<CodeUtil2DeviceManager> logger, string path)
    : CodeUtil2Device(handle, logger, path), ICanSwitchToHidVendorMode
{
    public override CommunicationMode CommunicationMode => CommunicationMode.UsbHid;

    public Task SwitchToHidVendorModeAsync(CancellationToken cancellationToken = default)
    {
        // ThrowIfError turns a failing native result into an exception carrying this message. The
        // switch runs synchronously, so the task returned is already complete and the cancellation
        // token is never checked.
        CodeUtilException.ThrowIfError(CodeUtil2.SwitchHidKeyboardToHidVendor(Handle), "Failed to switch to HID vendor mode");
        return Task.CompletedTask;
    }
}
#endregion

#region CodeUtil2 Serial Device
internal class CodeUtil2SerialPort(CodeUtil2DeviceHandle handle, ILogger<CodeUtil2DeviceManager> logger, string path)
    : CodeUtil2Device(handle, logger, path), IDevice
{
    public override CommunicationMode CommunicationMode => CommunicationMode.Serial;

    IEnumerable<IDeviceFeature> IDevice.GetFeatureImplementors()
    {
        // The serial device offers image capture only, with the dual-field flag fixed to false.
        yield return CaptureImageBehavior.Create(this, Logger, false);
    }
}
#endregion

#region CodeUtil2 HID Vendor Device
[SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
internal abstract class CodeUtil2HidVendorDevice(
    CodeUtil2DeviceHandle handle,
    ILogger<CodeUtil2DeviceManager> logger,
    string path
) : CodeUtil2Device(handle, logger, path), IDevice,
    ICanSwitchToHidKeyboardMode, ICanUpdateFirmware, ICanInstallLicense
{
    /// <summary>
    /// Kept as a field because the native DownloadFile calls take the handle object itself.
    /// Handle.Handle is used here only in log scopes and messages.
    /// </summary>
    private readonly CodeUtil2DeviceHandle _handle = handle;

    protected abstract bool IsDualField { get; }

    public override CommunicationMode CommunicationMode => CommunicationMode.UsbHid;

    public async Task SwitchToHidKeyboardModeAsync(CancellationToken cancellationToken = default)
        => await SendCommandAsync("CMMOSCMUK", cancellationToken);

    IEnumerable<IDeviceFeature> IDevice.GetFeatureImplementors()
    {
        // Yielding the device itself exposes its mode switch, firmware and license capabilities as
        // features, next to image capture configured by IsDualField.
        yield return this;
        yield return CaptureImageBehavior.Create(this, Logger, IsDualField);
    }

    /// <summary>
    /// A new set is built on every read. The entries are file patterns, not bare extensions.
    /// </summary>
    public IReadOnlySet<string> SupportedFirmwareExtensions => new System.Collections.Generic.HashSet<string>
    {
        "*.crcaz", "*.crvfw", "*.bin"
    };

    /// <summary>
    /// One subject serves every firmware update on this device. UpdateFirmwareAsync and
    /// ReportProgress push into it, and UpdateFirmwareAsync also subscribes to it to learn when the
    /// update ends.
    /// </summary>
    public Subject<IFirmwareUpdateProgress> UpdateFirmwareProgress { get; } = new();
    public IObservable<IFirmwareUpdateProgress> FirmwareUpdateProgress => UpdateFirmwareProgress;

    /// <summary>
    /// The observable is cold, so nothing runs until it is subscribed. Each subscription writes its
    /// own .crb temp file and gets the callback's progress values through OnNext. FileComplete
    /// completes the sequence and FileDownloadError faults it.
    /// </summary>
    public IObservable<int> InstallLicenseAsync(Stream stream)
        => Observable.Create<int>(async (observer, cancellationToken) =>
        {
            var tempFile = new FileInfo(Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.crb"));
            try
            {
                using (CommandLock.Lock(cancellationToken))
                using (Logger.BeginScope("Installing license in device {Handle}", Handle.Handle))
                {
                    using (var fileWriteStream = tempFile.Create())
                    {
                        await stream.CopyToAsync(fileWriteStream, cancellationToken);
                    }

                    CodeUtilException.ThrowIfError(CodeUtil2.DownloadFile(_handle, tempFile.FullName,
                        FileType.License,
                        (_, status, p) =>
                        {
                            if (status == CodeFileDownloadStatus.FileComplete)
                                observer.OnCompleted();
                            else if (status == CodeFileDownloadStatus.FileDownloadError)
                                observer.OnError(new Exception("Failed to install license"));
                            else
                                observer.OnNext(p);

                            // The callback returns 0 for every status, including errors.
                            return 0;
                        }),
                        $"There is a problem installing the license file {tempFile} to the device with handle {Handle.Handle}"
                    );
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed to install the license file");
                // Rethrowing lets Observable.Create deliver the exception to the subscriber's
                // OnError after it has been logged.
                throw;
            }
            finally
            {
                // Runs even when the copy or download throws. FileInfo.Delete does not throw if
                // the file was never created.
                tempFile.Delete();
            }
        });

    async Task ICanUpdateFirmware.UpdateFirmwareAsync(Stream firmware, string firmwareFileName,
        CancellationToken cancellationToken)
    {
        // An already cancelled call returns before taking the lock, so no temp file is created and
        // no progress is published.
        if (cancellationToken.IsCancellationRequested)
            return;
        var tempFile = string.Empty;
        var reservedFile = string.Empty;
        Task progressTask;
        try
        {
            using (CommandLock.Lock(cancellationToken))
            using (Logger.BeginScope("Updating device {Handle}", Handle.Handle))
            {
                // GetTempFileName creates an empty file that reserves the name, and the name
                // actually used appends firmwareFileName to it; finally removes both.
                reservedFile = Path.GetTempFileName();
                tempFile = Path.Combine(Path.GetDirectoryName(reservedFile)!,
                    Path.GetFileName(reservedFile) + firmwareFileName);
                var updateProgress = new PartialFirmwareInstallProgress
                {
                    PercentDone = 0,
                    UpdateError = UpdateFirmwareError.None,
                    Filename = tempFile
                };

                // The initial 0% entry carries the temp path. Later entries from ReportProgress
                // carry the fixed name "firmware".
                UpdateFirmwareProgress.OnNext(updateProgress);
                // The StreamWriter is used only for its BaseStream, so the firmware bytes are
                // copied unchanged.
                using (var fileWriteStream = new StreamWriter(tempFile))
                {
                    await firmware.CopyToAsync(fileWriteStream.BaseStream,
                        cancellationToken);
                }

                // This subscribes before DownloadFile starts because a Subject does not replay. An
                // UpdateCompleted raised earlier would be missed and the await would hang.
                // UpdateCompleted maps to one value, an error entry maps to a thrown
                // FirmwareUpdateException, and other entries are dropped. FirstAsync then ends the
                // task on the first outcome.
                progressTask = FirmwareUpdateProgress
                    .SelectMany(x => x switch
                    {
                        UpdateCompleted =>
                            Observable.Return(Unit.Default),
                        PartialFirmwareInstallProgress
                        {
                            // For example, the ErrorDidNotInstall entry from
                            // CreateErrorPartialUpdateInfo matches here and faults progressTask.
                            UpdateError: not UpdateFirmwareError.None
                        } error => Observable.Throw<Unit>(new FirmwareUpdateException(
                            error.UpdateError, "Firmware update exception")),
                        _ => Observable.Empty<Unit>()
                    })
                    .FirstAsync()
                    .ToTask(cancellationToken);

                // The native call runs on the thread pool so that it does not block the caller. A
                // failing result throws here, before progressTask is awaited.
                CodeUtilException.ThrowIfError(await Task.Run(() =>
                        CodeUtil2.DownloadFile(_handle, tempFile, FileType.Firmware, ReportProgress)),
                    $"There is a problem downloading the file {tempFile} to the device with handle {Handle.Handle}");
                // The method finishes only once the subject has reported completion or an error.
                await progressTask;
            }
        }
        catch (FirmwareUpdateException ex)
        {
            // Only FirmwareUpdateException is logged. Other exceptions pass through unlogged, but
            // the finally block still runs.
            Logger.LogError(ex, "Failed to update firmware");
            throw;
        }
        finally
        {
            // The paths are still empty when the lock or GetTempFileName throws; File.Exists returns
            // false for an empty path, so nothing is deleted.
            if (File.Exists(tempFile))
                File.Delete(tempFile);
            if (File.Exists(reservedFile))
                File.Delete(reservedFile);
        }
    }

    /// <summary>
    /// A progress of 100 counts as completion even without FileComplete. For example, progress 45
    /// in any other status publishes a 45% entry and returns 45.
    /// </summary>
    private int ReportProgress(IntPtr deviceId, CodeFileDownloadStatus status, int progress)
    {
        if (status == CodeFileDownloadStatus.FileComplete || progress == 100)
            return CreateFinishedUpdateInfo();
        if (status == CodeFileDownloadStatus.FileDownloadError)
            return CreateErrorPartialUpdateInfo();
        var updateProgress = new PartialFirmwareInstallProgress
        {
            Filename = "firmware",
            PercentDone = progress,
            UpdateError = UpdateFirmwareError.None
        };
        UpdateFirmwareProgress.OnNext(updateProgress);
        return progress;
    }

    private int CreateFinishedUpdateInfo()
    {
        var success = new UpdateCompleted();
        UpdateFirmwareProgress.OnNext(success);
        // The native callback receives the Progress value of UpdateCompleted.
        return success.Progress;
    }

    private int CreateErrorPartialUpdateInfo()
    {
        var error = new PartialFirmwareInstallProgress
        {
            Filename = "firmware",
            PercentDone = 0,
            UpdateError = UpdateFirmwareError.ErrorDidNotInstall
        };
        UpdateFirmwareProgress.OnNext(error);
        // Reports 0% with ErrorDidNotInstall and returns -1 to the native callback.
        return -1;
    }
}
#endregion

#region CodeUtil2 Default HID Vendor Device
internal sealed class CodeUtil2DefaultHidVendorDevice(
    CodeUtil2DeviceHandle handle,
    ILogger<CodeUtil2DeviceManager> logger,
    string path
) : CodeUtil2HidVendorDevice(handle, logger, path)
{
    /// <summary>
    /// The default vendor device always creates its image capture in dual-field form.
    /// </summary>
    protected override bool IsDualField => true;
}
#endregion
