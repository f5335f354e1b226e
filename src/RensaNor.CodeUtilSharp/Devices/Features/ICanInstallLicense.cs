namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// Returns an observable with an Async name: the install is followed by subscribing, with progress
/// values from 1 to 100.
/// </summary>
public interface ICanInstallLicense : IDeviceFeature {
  /// <summary>
  /// Installs the signed license file onto the target platform.
  /// </summary>
  /// <param name="stream"> The signed license contents to copy to the device </param>
  /// <returns> Observable emitting a value of 1-100 as the License is installed. </returns>
  IObservable<int> InstallLicenseAsync( Stream stream );
}
