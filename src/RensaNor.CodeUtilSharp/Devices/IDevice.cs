using RensaNor.CodeUtilSharp.Devices.Features;

namespace RensaNor.CodeUtilSharp.Devices;

/// <summary>
/// A reader found by an <see cref="IDeviceManager"/>, keyed by its DeviceId.
/// </summary>
public interface IDevice
{
    string DeviceId { get; }

    CommunicationMode CommunicationMode { get; }

    IObservable<bool> IsOpen { get; }

    IObservable<bool> IsAvailable { get; }

    Task OpenAsync(CancellationToken cancellationToken);

    Task CloseAsync(CancellationToken cancellationToken);

    /// <summary>
    /// The objects that carry this device's features. By default that is the device itself, when it
    /// implements any feature; devices that hand features on to other objects list those instead.
    /// </summary>
    IEnumerable<IDeviceFeature> GetFeatureImplementors()
    {
        if (this is IDeviceFeature feature)
            yield return feature;
    }
}
