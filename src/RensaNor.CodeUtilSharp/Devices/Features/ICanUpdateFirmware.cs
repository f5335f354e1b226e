using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Interface for a device with an updateable firmware.
/// </summary>
public interface ICanUpdateFirmware : IDeviceFeature
{
    /// <summary>
    /// The observable of firmware update progress.
    /// </summary>
    IObservable<IFirmwareUpdateProgress> FirmwareUpdateProgress { get; }

    /// <summary>
    /// The file set of files allowed to be used as updated firmware.
    /// </summary>
    IReadOnlySet<string> SupportedFirmwareExtensions { get; }

    /// <summary>
    /// Initiates a Firmware Update with the specified firmware stream.
    /// </summary>
    Task UpdateFirmwareAsync(Stream firmware, string firmwareFileExtension, CancellationToken cancellationToken = default);
}
