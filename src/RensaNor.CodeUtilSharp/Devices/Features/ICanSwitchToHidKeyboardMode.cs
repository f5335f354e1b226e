using System.Threading;
using System.Threading.Tasks;

namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Interface for devices that can be switched to Hid Keyboard mode.
/// </summary>
public interface ICanSwitchToHidKeyboardMode : IDeviceFeature
{
    /// <summary>
    /// Send a command to the reader to configure the device to use Hid Keyboard mode.
    /// </summary>
    Task SwitchToHidKeyboardModeAsync(CancellationToken cancellationToken = default);
}
