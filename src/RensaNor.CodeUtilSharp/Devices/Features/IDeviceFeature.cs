namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Marker for every feature a device can offer through <see cref="IDevice.GetFeatureImplementors"/>.
/// </summary>
public interface IDeviceFeature
{
}
