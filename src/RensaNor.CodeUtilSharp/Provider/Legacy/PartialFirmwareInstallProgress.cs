/*
 * Immutable progress snapshot for one firmware file, where Progress simply reports PercentDone.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using RensaNor.CodeUtilSharp.Devices.Features;

namespace RensaNor.CodeUtilSharp.Provider.Legacy;

class PartialFirmwareInstallProgress : IFirmwareUpdateProgress
{
    public required string Filename { get; init; }
    public int PercentDone { get; init; }
    public UpdateFirmwareError UpdateError { get; init; }

    public int Progress => PercentDone;
}
