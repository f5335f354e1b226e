namespace RensaNor.CodeUtilSharp.Devices.Features;
/// <summary>
/// This feature is available for Device implementations that have a method of identification or location. 
/// </summary>
public interface ICanLocate : IDeviceFeature {
  /// <summary>
  /// Begins some sort of audible/visual/other mechanism of locating the device
  /// </summary>
  Task StartLocatingAsync( CancellationToken cancellationToken = default );

  /// <summary>
  /// Ends the locate of this device
  /// </summary>
  Task StopLocatingAsync( CancellationToken cancellationToken = default );
}
