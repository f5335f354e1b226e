using System;
using JetBrains.dotMemoryUnit.ByTypeGrouping;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Holds number of objects and their size in bytes grouped by object type.
  /// </summary>
  public struct TypeMemoryInfo
  {
    /// <summary>
    /// Holds one type's count and size, with its name and, when it could be resolved, its Type.
    /// </summary>
    private readonly MemoryInfo myMemoryInfo;
    private readonly String myTypeFullyQualifiedName;
    private readonly Type myType;
    /// <summary>
    /// Constructs new instance of this type.
    /// </summary>
    /// <param name="memoryInfo">Aggregated object size and objects count. Size can be rounded down.</param>
    /// <param name="typeFullyQualifiedName">Type full name.</param>
    /// <param name="type">If present, represents type.</param>
    internal TypeMemoryInfo(MemoryInfo memoryInfo, String typeFullyQualifiedName, Type type)
    {
      myMemoryInfo = memoryInfo;
      myTypeFullyQualifiedName = typeFullyQualifiedName;
      // type may be null when the type could not be restored; the name is still set.
      myType = type;
    }

    /// <summary>
    /// Aggregated number of managed objects.
    /// </summary>
    public int ObjectsCount
    {
      get { return myMemoryInfo.ObjectsCount; }
    }

    /// <summary>
    /// Size of aggregated managed objects in bytes.
    /// Actual size can be bigger due to rounding.
    /// </summary>
    public long SizeInBytes
    {
      get { return myMemoryInfo.SizeInBytes; }
    }

    /// <summary>
    /// Object type full name, e.g. "System.String", instead of "string".
    /// </summary>
    public String TypeFullyQualifiedName
    {
      get { return myTypeFullyQualifiedName; }
    }

    /// <summary>
    /// <see cref="Type"/>.
    /// </summary>
    public Type Type
    {
      get { return myType; }
    }

    /// <summary>
    /// Same format as the parent MemoryInfo, prefixed with the type name.
    /// </summary>
    public override string ToString()
    {
      return String.Format("TypeFqn: {0}; {1}", this.TypeFullyQualifiedName, this.myMemoryInfo);
    }

    /// <summary>
    /// A named subclass, so callers need not spell out the generic chunk array type.
    /// </summary>
    internal class ChunkArray : Util.ChunkArray<TypeMemoryInfo>
    {
      public ChunkArray(int count, System.Collections.Generic.IEnumerable<TypeMemoryInfo> enumerable)
        : base(count, enumerable)
      {
      }
    }
  }
}
