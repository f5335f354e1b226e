using System.Runtime.InteropServices;

namespace RensaNor.CodeUtilSharp.Native.Legacy;

/// <summary>
/// Owns a native reader handle plus the GCHandles pinned for it, and releases both together on
/// Dispose.
/// </summary>
public sealed class CodeUtil2DeviceHandle : IDisposable
{
  private nint _handle;
  private readonly List<GCHandle> _gcHandles;
  private bool _isDisposed;
  private ICodeUtil2 _codeUtil2;
  
  public CodeUtil2DeviceHandle(nint handle, ICodeUtil2 codeUtil2)
  {
    _handle = handle;
    _codeUtil2 = codeUtil2;
    _gcHandles = new List<GCHandle>();
  }

  public nint Handle
  {
    get
    {
      if (_isDisposed) throw new InvalidOperationException("Handle is disposed");
      return _handle;
    }
  }

  public ICodeUtil2 CodeUtil2 => _codeUtil2;
  
  /// <summary>
  /// Returns the same handle so a GCHandle can be allocated and registered in one expression.
  /// </summary>
  public GCHandle TakeOwnershipOf(GCHandle gcHandle)
  {
    if (_isDisposed) throw new InvalidOperationException("Handle is disposed");
    _gcHandles.Add(gcHandle);
    return gcHandle;
  }
  
  public void Dispose()
  {
    // A second Dispose does nothing, so the native device is destroyed and each GCHandle freed at
    // most once.
    if (_isDisposed) return;
    // The device is destroyed first, so the native side stops using the pinned callbacks and
    // buffers before they are freed. This reads the Handle property, which throws once disposed,
    // so the flag must only be set after this call.
    _codeUtil2.DestroyDevice(Handle);

    // The list is copied and cleared before the frees, so the stored list is empty by the time
    // Free runs.
    var gcHandles = _gcHandles.ToArray();
    _gcHandles.Clear();
    foreach (var gcHandle in gcHandles)
    {
      gcHandle.Free();
    }

    _isDisposed = true;
  }
  

  /// <summary>
  /// Lets the wrapper be passed where an IntPtr is expected; it throws if already disposed and a
  /// null wrapper throws NullReferenceException.
  /// </summary>
  public static implicit operator nint(CodeUtil2DeviceHandle handle)
  {
    return handle.Handle;
  }
}
