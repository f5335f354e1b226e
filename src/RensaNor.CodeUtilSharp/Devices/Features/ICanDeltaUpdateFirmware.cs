namespace RensaNor.CodeUtilSharp.Devices.Features;
/// <summary>
/// Cancellation only covers the initial transfer, and the returned Task can still be cancelled by a
/// failed reboot; the operation can then be retried.
/// </summary>
public interface ICanDeltaUpdateFirmware : IDeviceFeature {
  /// <summary>
  /// This will dispatch the firmware for delta updates.  The final reboot may not actually happen
  /// as it may be triggered by other circumstances and the final state of the reboot may cause a failure
  /// resulting in the failure of the remainder of the automated systems, and cancellation of the returned Task.
  /// In this case, it's safe to retry the operation.
  /// </summary>
  /// <param name="firmware"> firmware image to delta update to the device </param>
  /// <param name="progress"> progress reporting observer </param>
  /// <param name="cancellationToken"> cancellation during initial transfer operation only </param>
  /// <returns></returns>
  Task DeltaUpdateFirmwareAsync( Stream firmware, IProgress<IFirmwareUpdateProgress> progress,
                                 CancellationToken cancellationToken = default );
}
