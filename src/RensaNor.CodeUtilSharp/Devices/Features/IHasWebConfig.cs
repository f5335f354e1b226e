using System;

namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Interface for devices which respond to a web config request.
/// </summary>
public interface IHasWebConfig : IDeviceFeature
{
    /// <summary>
    /// The URL of the web config page hosted on the device.
    /// </summary>
    Uri WebConfigUrl { get; }
}
