using System.Diagnostics.CodeAnalysis;
using DynamicData;
using static LanguageExt.Prelude;

namespace RensaNor.CodeUtilSharp.Devices;

/// <summary>
/// Concrete implementations manage the required communications for devices that use a particular CommunicationMode
/// Concrete implementations will add or remove devices managed by the DeviceExplorer as they are discovered or removed.
/// Devices are keyed by a string, so each device is meant to have one entry per key; adding under
/// an existing key replaces that entry.
/// </summary>
[SuppressMessage("ReSharper", "InconsistentNaming")]
[SuppressMessage("ReSharper", "CommentTypo")]
public interface IDeviceManager : IDisposable {

  /// <summary>
  /// Returns an IObservableCache that provides access to the managed devices.
  /// Concrete implementers of IDeviceManager will provide new snapshots as devices are added and removed.
  /// </summary>
  IObservableCache<IDevice, string> Devices { get; }

  /// <summary>
  /// Asks the manager to look for added or removed devices now; any change should surface through
  /// Devices.
  /// </summary>
  void Refresh();
}
