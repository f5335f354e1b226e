using System.Threading;
using System.Threading.Tasks;

namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Interface for devices that can be switched to HID Vendor mode.
/// </summary>
public interface ICanSwitchToHidVendorMode : IDeviceFeature
{
    /// <summary>
    /// Send a command to the reader to configure the device to use HID Vendor mode.
    /// </summary>
    Task SwitchToHidVendorModeAsync(CancellationToken cancellationToken = default);
}
