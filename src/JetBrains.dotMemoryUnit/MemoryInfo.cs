using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Holds number of objects and their size in bytes.
  /// </summary>
  [DataContract(Name = "MemoryInfo")]
  public struct MemoryInfo
  {
    [DataMember(Name = "ObjectsCount")]
    readonly int myObjectsCount;

    [DataMember(Name = "SizeInBytes")]
    readonly long mySizeInBytes;

    /// <summary>
    /// Constructs new instance of this type.
    /// </summary>
    /// <param name="sizeInBytes">Size of object in bytes.</param>
    /// <param name="objectsCount">Number of objects counted.</param>
    public MemoryInfo(long sizeInBytes, int objectsCount)
    {
      // The parameter order is size then count, the reverse of the field order; swapping the
      // arguments still compiles.
      myObjectsCount = objectsCount;
      mySizeInBytes = sizeInBytes;
    }

    /// <summary>
    /// Aggregated number of managed objects.
    /// </summary>
    public int ObjectsCount
    {
      get { return myObjectsCount; }
    }

    /// <summary>
    /// Size of aggregated managed objects in bytes.
    /// Actual size can be bigger due to rounding.
    /// </summary>
    public long SizeInBytes
    {
      get { return mySizeInBytes; }
    }

    public override string ToString()
    {
      // N0 adds group separators and depends on the current culture, for example 1,234,567.
      return string.Format("ObjectsCount: {0}; SizeInBytes: {1}", this.ObjectsCount.ToString("N0"), this.SizeInBytes.ToString("N0"));
    }
  }
}
