using System.Diagnostics.CodeAnalysis;

#pragma warning disable CA1720

namespace RensaNor.CodeUtilSharp.Devices;

/// <summary>
/// Communication Mode defines an intended communication mode for the device
/// 
/// Note: Various devices will dynamically change communication modes post-construction (USB)
/// Final properly constructed device will end up with one of these modes.
/// 
/// </summary>
[SuppressMessage( "ReSharper", "InconsistentNaming" )]
public enum CommunicationMode {
  /// <summary>
  /// Device is communicating using USB HID protocol features
  /// </summary>
  UsbHid = 0,
  /// <summary>
  /// Explicit values keep each mode's number fixed, so adding modes or reordering must not renumber
  /// existing members.
  /// </summary>
  Serial = 1,
  Bluetooth = 2,
  Ip = 3,
}
