/*
 * Wraps the native CodeUtil2 library for .NET callers. Each public method turns managed arguments
 * into the raw form a native export takes, calls it, and turns its output back into managed
 * values. Strings go out as ASCII, either marshalled as LPStr or encoded to byte arrays with an
 * explicit length. Text results come back in zero-initialized byte buffers that are cut at the
 * first zero byte. Callbacks handed to native code are wrapped so that exceptions from user code
 * are logged instead of reaching native frames, and delegates that must outlive a call are held by
 * GCHandles.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;
using Microsoft.Extensions.Logging;
using Nito.Disposables;

#pragma warning disable CA1401 // P/Invokes should not be visible

namespace RensaNor.CodeUtilSharp.Native.Legacy;

public sealed partial class CodeUtil2 : ICodeUtil2
{
    /// <summary>
    /// Receives the errors thrown by wrapped user callbacks and the warning logged when
    /// GetDeviceList is called again.
    /// </summary>
    private readonly ILogger<CodeUtil2> logger;
    public CodeUtil2(ILogger<CodeUtil2> logger) => this.logger = logger;

    /// <summary>
    /// Every import names its library with nameof(CodeUtil2), the string "CodeUtil2", which the
    /// runtime resolves to a platform-specific native library file when the export is first called.
    /// </summary>
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_Init();

    /// <summary>
    /// Returns the native status code unchanged, with no interpretation here.
    /// </summary>
    public int Init() => Code_Init();
    
    public IDisposable Init2(Action<int, string> deviceNotificationCallback)
    {
        // Allocating a GCHandle keeps the wrapper delegate reachable, so the garbage collector
        // cannot reclaim it while native code may still call it back through its function pointer.
        var handlerHandle = GCHandle.Alloc(WrapDeviceChangeNotification(deviceNotificationCallback));
        // The same delegate instance, read back from the handle, is registered; the native status
        // code returned here is discarded.
        Code_Init2((DeviceChangeNotification)handlerHandle.Target!);
        return Disposable.Create(() =>
        {
            // Unregistering uses the identical delegate from the handle and runs before Free, so
            // the delegate stays alive until the native side has been told to drop it.
            Code_UnInit((DeviceChangeNotification)handlerHandle.Target!);
            handlerHandle.Free();
        });
    }
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_Init2(DeviceChangeNotification handler);
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_UnInit(DeviceChangeNotification handler);

    
    public int DownloadFile(CodeUtil2DeviceHandle devHandle, string fileName, FileType fileType, DownloadProgressNotification progressCallback, bool autoSwitch = true)
    {
        // Wraps progressCallback.Invoke in a new delegate and hands its GCHandle to
        // TakeOwnershipOf on the device handle; the returned handle's Target is what native code
        // receives.
        GCHandle gcHandle = devHandle.TakeOwnershipOf(GCHandle.Alloc(new DownloadProgressNotification(progressCallback.Invoke)));
        // The length passed is fileName.Length, the count of UTF-16 characters, while the string
        // itself is marshalled as LPStr; for an ASCII name such as "fw.bin" both counts are 6.
        return Code_DownloadFile(devHandle, fileName, (uint)fileName.Length, fileType, (DownloadProgressNotification)gcHandle.Target!, autoSwitch);
    }

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_DownloadFile(nint devHandle, [MarshalAs(UnmanagedType.LPStr)] string fileName, uint fileNameLength, FileType fileType, DownloadProgressNotification progressCallback, [MarshalAs(UnmanagedType.Bool)] bool autoSwitch);

    public int CloseDevice(nint handle) => Code_CloseDevice(handle);

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_CloseDevice(nint handle);

    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_OpenDevice(nint handle, ReceiveDataNotification receiveDataCallback,
                                               ImageUploadProgressNotification imageProgressCallback);
    
    /// <summary>
    /// Builds both native callbacks, gives their GCHandles to TakeOwnershipOf on the device handle,
    /// and then opens the device with the delegates held by those handles.
    /// </summary>
    public unsafe int OpenDevice(CodeUtil2DeviceHandle handle, Action<DataType, string> receiveDataCallback, Action<string, byte[], int> imageProgressCallback)
    {
        GCHandle receiveDataHandle = handle.TakeOwnershipOf(GCHandle.Alloc(new ReceiveDataNotification((devHandle, type, bufferPtr, bufSize) =>
                                                                                                {
                                                                                                    // The data is length-delimited: exactly bufSize
                                                                                                    // bytes are decoded as ASCII, so no terminating zero
                                                                                                    // is needed.
                                                                                                    var data = Encoding.ASCII.GetString(new ReadOnlySpan<byte>(bufferPtr, (int)bufSize));
                                                                                                    try
                                                                                                    {
                                                                                                        receiveDataCallback(type, data);
                                                                                                    }
                                                                                                    catch (Exception ex)
                                                                                                    {
                                                                                                        logger.LogError(ex, "Error in ReceiveDataCallback");
                                                                                                        // The native caller gets 0 when the user callback
                                                                                                        // threw, after the error is logged, and 1 when it
                                                                                                        // returned normally.
                                                                                                        return 0;
                                                                                                    }

                                                                                                    return 1;
                                                                                                })));
        GCHandle imageProgressHandle = handle.TakeOwnershipOf(GCHandle.Alloc(new ImageUploadProgressNotification((nint devHandle,
                                                                                                       byte* xmlHeaderPtr, uint xmlHeaderLength,
                                                                                                       byte* imageDataPtr, uint imageDataLength,
                                                                                                       int progress) =>
                                                                                                      {
                                                                                                          // A null header pointer becomes an empty string, so
                                                                                                          // the user callback never sees null.
                                                                                                          var xmlHeader = xmlHeaderPtr is not null
                                                                                                                              ? Encoding.ASCII.GetString(new ReadOnlySpan<byte>(xmlHeaderPtr, (int)xmlHeaderLength))
                                                                                                                              : "";
                                                                                                          // A null image pointer becomes an empty span.
                                                                                                          // Otherwise the span views imageDataLength bytes of
                                                                                                          // native memory.
                                                                                                          var imageData = imageDataPtr is not null ? new Span<byte>(imageDataPtr, (int)imageDataLength) : [];
                                                                                                          try
                                                                                                          {
                                                                                                              // ToArray copies the span into a managed array that
                                                                                                              // does not depend on the native buffer; a null image
                                                                                                              // pointer gives an empty array.
                                                                                                              imageProgressCallback(xmlHeader, imageData.ToArray(), progress);
                                                                                                          }
                                                                                                          catch (Exception ex)
                                                                                                          {
                                                                                                              logger.LogError(ex, "Error in ImageProgressCallback");
                                                                                                              return 0;
                                                                                                          }

                                                                                                          return 1;
                                                                                                      }
                                                                                                     )));
        // The returned status is the native result of opening the device, even though both
        // callback handles were created and handed over before this call.
        return Code_OpenDevice(handle, (ReceiveDataNotification)receiveDataHandle.Target!, (ImageUploadProgressNotification)imageProgressHandle.Target!);
    }

    /// <summary>
    /// Passes cmd.Length, the UTF-16 character count, as the size of the LPStr-marshalled command;
    /// for an ASCII command such as "RESET" both are 5.
    /// </summary>
    public int SendCommand(nint handle, string cmd) => Code_SendCommand(handle, cmd, (uint)cmd.Length);
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_SendCommand(nint handle, [MarshalAs(UnmanagedType.LPStr)] string cmd, uint cmdsize);

    public int DestroyDevice(nint handle) => Code_DestroyDevice(handle);

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_DestroyDevice(nint handle);
    
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetVersion([MarshalAs(UnmanagedType.LPStr)] out string version, out uint length);

    /// <summary>
    /// The native status code and the reported length are discarded. The returned string is
    /// whatever the marshaller built from the native char pointer.
    /// </summary>
    public string GetVersion()
    {
        Code_GetVersion(out var version, out _);
        return version;
    }
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetVersionDate([MarshalAs(UnmanagedType.LPStr)] out string version, out uint length);

    /// <summary>
    /// Same pattern as GetVersion: the status and length outputs are ignored.
    /// </summary>
    public string GetVersionDate()
    {
        Code_GetVersionDate(out var version, out _);
        return version;
    }

    

    

    /// <summary>
    /// Passes the device handle straight through and returns the native status code.
    /// </summary>
    public int SwitchHidKeyboardToHidVendor(nint devHandle) => Code_SwitchHidKeyboardToHidVendor(devHandle);
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_SwitchHidKeyboardToHidVendor(nint devHandle);

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_SetCommSettings(nint handle, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] settings, uint length);

    /// <summary>
    /// Encoding.ASCII replaces any non-ASCII character with '?', so the byte count always equals
    /// the character count; "9600,8N1" becomes 8 bytes with length 8 and no trailing zero.
    /// </summary>
    public int SetCommSettings(nint handle, string settings)
    {
        var settingsBytes = Encoding.ASCII.GetBytes(settings);
        return Code_SetCommSettings(handle, settingsBytes, (uint)settingsBytes.Length);
    }

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetCommSettings(nint devHandle, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, uint bufferSize);

    /// <summary>
    /// The native side writes text into a zero-initialized 8192-byte buffer. The result is the
    /// bytes before the first zero, so bytes 'O','K',0,0 give "OK".
    /// </summary>
    public string GetCommSettings(nint devHandle)
    {
        var buffer = new byte[8192];
        const int bufferLength = 8192;
        Code_GetCommSettings(devHandle, buffer, bufferLength);
        // The range ends at the index of the first zero byte, so the terminator and the rest of
        // the buffer are dropped.
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }

    
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetReaderInfo(nint handle, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, uint bufferSize);

    /// <summary>
    /// Same buffer pattern as GetCommSettings: 8192 zeroed bytes in, ASCII text up to the first
    /// zero byte out.
    /// </summary>
    public string GetReaderInfo(nint handle)
    {
        var buffer = new byte[8192];
        const int bufferLength = 8192;
        Code_GetReaderInfo(handle, buffer, bufferLength);
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }

    
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetReaderBtInfo(nint handle, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, uint bufferSize);

    /// <summary>
    /// Same fixed-buffer read as GetReaderInfo, against a different native export.
    /// </summary>
    public string GetReaderBtInfo(nint handle)
    {
        var buffer = new byte[8192];
        const int bufferLength = 8192;
        Code_GetReaderBtInfo(handle, buffer, bufferLength);
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }

    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetBaseStationInfo(nint handle, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, uint bufferSize);

    /// <summary>
    /// Same fixed-buffer read as GetReaderInfo; the native status code is not checked.
    /// </summary>
    public string GetBaseStationInfo(nint handle)
    {
        var buffer = new byte[8192];
        const int bufferLength = 8192;
        Code_GetBaseStationInfo(handle, buffer, bufferLength);
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }

    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetBtBatteryInfo(nint handle, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, uint bufferSize);

    public string GetBtBatteryInfo(nint handle)
    {
        int bufferLength = 8192;
        var buffer = new byte[bufferLength];
        // Reassigning from buffer.Length keeps the passed size equal to the real array size, which
        // is still 8192.
        bufferLength = buffer.Length;
        Code_GetBtBatteryInfo(handle, buffer, (uint)bufferLength);
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }
    
    /// <summary>
    /// The file name is sent as ASCII bytes with an explicit length and the data buffer with its
    /// full length. progressCallback is passed straight to native code, without the GCHandle that
    /// DownloadFile uses.
    /// </summary>
    public int UploadFile(nint handle, string fileName, byte[] buffer, DownloadProgressNotification progressCallback)
    {
        var fileNameBytes = Encoding.ASCII.GetBytes(fileName);
        return Code_UploadFile(handle, fileNameBytes, fileNameBytes.Length, buffer, buffer.Length, progressCallback);
    }

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_UploadFile(nint handle, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] fileName, int fileNameLength, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] byte[] buffer, int bufferLength, DownloadProgressNotification progressCallback);

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetFileList(nint handle, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] options, uint optionsLength, [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] byte[] buffer, uint bufferSize);
    
    /// <summary>
    /// The options string goes out as ASCII bytes with its length, and the listing comes back in an
    /// 8192-byte buffer cut at the first zero byte.
    /// </summary>
    public string GetFileList(nint handle, string options)
    {
        var optionsBytes = Encoding.ASCII.GetBytes(options);
        var buffer = new byte[8192];
        const int bufferSize = 8192;
        Code_GetFileList(handle, optionsBytes, (uint)optionsBytes.Length, buffer, bufferSize);
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }

    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_EraseFile(nint handle, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] fileName, uint fileNameLength);

    /// <summary>
    /// The name is sent as ASCII bytes with an explicit length, so "a.txt" becomes 5 bytes and
    /// length 5.
    /// </summary>
    public int EraseFile(nint handle, string fileName)
    {
        var fileNameBytes = Encoding.ASCII.GetBytes(fileName);
        return Code_EraseFile(handle, fileNameBytes, (uint)fileNameBytes.Length);
    }

    /// <summary>
    /// Both the directory string and the callback are passed straight through, and the string is
    /// marshalled as LPStr.
    /// </summary>
    public int PerformDFU(nint handle, string fileDir, DownloadProgressNotification progressCallback) => Code_PerformDFU(handle, fileDir, progressCallback);
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_PerformDFU(nint handle, [MarshalAs(UnmanagedType.LPStr)] string fileDir, DownloadProgressNotification progressCallback);

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetDFUDevices([In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buffer, uint bufferSize);

    /// <summary>
    /// Needs no device handle: the native export only fills the 8192-byte buffer, which is read up
    /// to its first zero byte.
    /// </summary>
    public string GetDFUDevices()
    {
        var buffer = new byte[8192];
        const int bufferSize = 8192;
        Code_GetDFUDevices(buffer, bufferSize);
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }

    /// <summary>
    /// Takes a port name instead of a device handle. Both strings are marshalled as LPStr and the
    /// callback is passed straight through.
    /// </summary>
    public int PerformDFURecovery(string comPort, string fileDir, DownloadProgressNotification progressCallback) => Code_PerformDFURecovery(comPort, fileDir, progressCallback);
    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_PerformDFURecovery([MarshalAs(UnmanagedType.LPStr)] string comPort, [MarshalAs(UnmanagedType.LPStr)] string fileDir, DownloadProgressNotification progressCallback);

    /// <summary>
    /// The firmware file name is sent as ASCII bytes plus their count, unlike DownloadFile, which
    /// sends an LPStr string.
    /// </summary>
    public int DownloadFirmware(nint handle, string filename, DownloadProgressNotification progressCallback)
    {
        var fileNameBytes = Encoding.ASCII.GetBytes(filename);
        return Code_DownloadFirmware(handle, fileNameBytes, (uint)fileNameBytes.Length, progressCallback);
    }

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_DownloadFirmware(nint handle, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] filename, uint fileNameLength, DownloadProgressNotification progressCallback);

    /// <summary>
    /// A fresh wrapper delegate is made for this call and no GCHandle holds it. The buffer here is
    /// 8196 bytes, and that full size is passed to native code.
    /// </summary>
    public string DetectDevices(Action<int, string> deviceNotificationCallback)
    {
        const int bufferSize = 8196;
        var buffer = new byte[bufferSize];
        Code_DetectDevices(buffer, bufferSize, WrapDeviceChangeNotification(deviceNotificationCallback));
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_DetectDevices([In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buffer, uint bufferSize, DeviceChangeNotification? deviceNotificationCallback);

    /// <summary>
    /// Set once the first GetDeviceList call has returned and never cleared, so every later call
    /// logs the warning.
    /// </summary>
    private bool deviceListHasBeenGotten;

    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetDeviceList([In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] buffer, uint bufferSize);

    /// <summary>
    /// The warning is logged before the native call on every call after the first, but the call
    /// still goes ahead.
    /// </summary>
    public string GetDeviceList()
    {
        if (deviceListHasBeenGotten)
        {
            logger.LogWarning("GetDeviceList was called again, this triggers closing all previously opened devices");
        }

        const int bufferSize = 8192;
        var buffer = new byte[bufferSize];
        Code_GetDeviceList(buffer, bufferSize);
        // The flag is set only after the native call returns, so a first call that throws leaves
        // it unset.
        deviceListHasBeenGotten = true;
        return Encoding.ASCII.GetString(buffer[..(Array.FindIndex(buffer, b => b == 0))]);
    }

    
    [LibraryImport(nameof(CodeUtil2))]
    private static partial int Code_GetVersionString([MarshalAs(UnmanagedType.LPStr)] out string version, out uint length);

    /// <summary>
    /// Same pattern as GetVersion: only the marshalled string is returned; status and length are
    /// ignored.
    /// </summary>
    public string GetVersionString()
    {
        Code_GetVersionString(out var version, out _);
        return version;
    }

    #region Delegates

    /// <summary>
    /// The native side reports a status code and a length-delimited byte string, and this delegate
    /// returns nothing.
    /// </summary>
    public unsafe delegate void DeviceChangeNotification(int status, byte* xmlStringPtr, uint xmlStringLength);
    
    /// <summary>
    /// Adapts a managed Action to the native callback shape by decoding the bytes and shielding
    /// native code from exceptions in the user callback.
    /// </summary>
    private unsafe DeviceChangeNotification WrapDeviceChangeNotification(Action<int, string> deviceNotificationCallback)
    {
        return (status, xmlStringPtr, xmlStringLength) =>
               {
                   // Decodes exactly xmlStringLength bytes as ASCII, so the text needs no
                   // terminating zero.
                   var xmlString = Encoding.ASCII.GetString(new ReadOnlySpan<byte>(xmlStringPtr, (int)xmlStringLength));
                   try
                   {
                       deviceNotificationCallback(status, xmlString);
                   }
                   catch (Exception e)
                   {
                       // The exception is logged and swallowed; the delegate returns void, so
                       // native code gets no failure signal.
                       logger.LogError(e, "Error in DeviceNotificationCallback");
                   }
               };
    }

    /// <summary>
    /// Unlike DeviceChangeNotification, this callback returns an int, which the OpenDevice wrapper
    /// sets to 1 on success and 0 when the user callback throws.
    /// </summary>
    public unsafe delegate int ImageUploadProgressNotification(nint devHandle, byte* xmlHeaderPtr, uint xmlHeaderLength, byte* imageDataPtr, uint imageDataLength, int progress);
    /// <summary>
    /// Same int-returning shape, carrying a DataType tag with a length-delimited data buffer.
    /// </summary>
    public unsafe delegate int ReceiveDataNotification(nint devHandle, DataType type, byte* bufferPtr, uint bufSize);
    #endregion
}
