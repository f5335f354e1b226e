/*
 * Declares the status, data, device and file type codes and the progress delegate shared by the
 * ICodeUtil2 device API, which covers initialisation, opening devices with data callbacks, sending
 * commands, file and firmware transfer, and reader queries. Most calls take a raw IntPtr;
 * CodeUtil2DeviceHandle converts implicitly to nint for them.
 */
using Microsoft.Extensions.Logging;

namespace RensaNor.CodeUtilSharp.Native.Legacy;

/// <summary>
/// FileDownloadError is -1, so the implicit sequence runs from FileDownloading at 0 to
/// FileUploading at 6.
/// </summary>
public enum CodeFileDownloadStatus
{
  FileDownloadError = -1,
  FileDownloading = 0,
  FileInstalling,
  DeviceRebooting,
  DeviceDisconnected,
  DeviceConnected,
  FileComplete,
  FileUploading,
}

public enum DataType
{
  CommandPacket,
  MessagePacket,
  Packet,
  NonPacket,
  Message,
}

/// <summary>
/// Serial through UsbCdc take 0 to 4; the base station values are explicit hex codes, with a gap
/// between 0x2033 and 0x2038.
/// </summary>
public enum DeviceType
{
  Serial,
  UsbKb,
  UsbVendor,
  UsbVcom,
  UsbCdc,
  UsbKbBaseStation = 0x2031,
  UsbBaseStation = 0x2032,
  UsbBaseStationDevice = 0x2033,
  UsbBaseStationA275 = 0x2038,
}

public delegate int DownloadProgressNotification(IntPtr devHandle, CodeFileDownloadStatus status, int progress);

/// <summary>
/// byFileType is implicitly 2, and userCRCCS is set to 4, so no member has the value 3.
/// </summary>
public enum FileType
{
  none = -1,
  Firmware,
  License,
  byFileType,
  userCRCCS = 4,
}

public interface ICodeUtil2
{
  int Init();
  IDisposable Init2(Action<int, string> deviceNotificationCallback);
  /// <summary>
  /// This takes the handle object rather than IntPtr, so an implementation can pass pinned
  /// GCHandles to TakeOwnershipOf; they are freed on disposal, after DestroyDevice.
  /// </summary>
  int DownloadFile(CodeUtil2DeviceHandle devHandle, string fileName, FileType fileType, DownloadProgressNotification progressCallback, bool autoSwitch = true);
  int CloseDevice(IntPtr handle);
  int OpenDevice(CodeUtil2DeviceHandle handle, Action<DataType, string> receiveDataCallback, Action<string, byte[], int> imageProgressCallback);
  int SendCommand(IntPtr handle, string cmd);
  int DestroyDevice(IntPtr handle);
  string GetVersion();
  string GetVersionDate();
  int SwitchHidKeyboardToHidVendor(IntPtr devHandle);
  int SetCommSettings(IntPtr handle, string settings);
  string GetCommSettings(IntPtr devHandle);
  string GetReaderInfo(IntPtr handle);
  string GetReaderBtInfo(IntPtr handle);
  string GetBaseStationInfo(IntPtr handle);
  string GetBtBatteryInfo(IntPtr handle);
  int UploadFile(IntPtr handle, string fileName, byte[] buffer, DownloadProgressNotification progressCallback);
  string GetFileList(IntPtr handle, string options);
  int EraseFile(IntPtr handle, string fileName);
  int PerformDFU(IntPtr handle, string fileDir, DownloadProgressNotification progressCallback);
  string GetDFUDevices();
  int PerformDFURecovery(string comPort, string fileDir, DownloadProgressNotification progressCallback);
  int DownloadFirmware(IntPtr handle, string filename, DownloadProgressNotification progressCallback);
  string DetectDevices(Action<int, string> deviceNotificationCallback);
  string GetDeviceList();
  string GetVersionString();
}
