using System.Threading;
using System.Threading.Tasks;

namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Interface for a reader responding to a "Reset Reader" command.
/// </summary>
public interface ICanResetReader : IDeviceFeature
{
    /// <summary>
    /// Restarts the reader.
    /// </summary>
    Task ResetReaderAsync(CancellationToken cancellationToken = default);
}
