using System;
using JetBrains.dotMemoryUnit.ByTypeGrouping;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Holds number of objects and their size in bytes grouped by object type.
  /// </summary>
  public struct TypeTrafficInfo
  {
    /// <summary>
    /// Holds one type's allocated and collected counts and sizes, with its name and, when it could
    /// be resolved, its Type.
    /// </summary>
    private readonly TrafficInfo myTrafficMemoryInfo;
    private readonly String myTypeFullyQualifiedName;
    private readonly Type myType;
    /// <summary>
    /// Constructs new instance of this type.
    /// </summary>
    /// <param name="trafficMemoryInfo">Aggregated object size and objects count of allocated and collected objects. Size can be rounded down.</param>
    /// <param name="typeFullyQualifiedName">Type full name.</param>
    /// <param name="type">If present, represents type.</param>
    internal TypeTrafficInfo(TrafficInfo trafficMemoryInfo, String typeFullyQualifiedName, Type type)
    {
      myTrafficMemoryInfo = trafficMemoryInfo;
      myTypeFullyQualifiedName = typeFullyQualifiedName;
      // type may be null when the type could not be restored; the name is still set.
      myType = type;
    }

    /// <summary>
    /// Information about number of objects and their size in bytes of allocated objects.
    /// </summary>
    public MemoryInfo AllocatedMemoryInfo
    {
      get { return myTrafficMemoryInfo.Allocated; }
    }

    /// <summary>
    /// Information about number of objects and their size in bytes of collected objects.
    /// </summary>
    public MemoryInfo CollectedMemoryInfo
    {
      get { return myTrafficMemoryInfo.Collected; }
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

    public override string ToString()
    {
      // Includes both the allocated and collected figures from TrafficInfo's own ToString.
      return String.Format("TypeFqn: {0}; {1}", this.TypeFullyQualifiedName, this.myTrafficMemoryInfo);
    }

    /// <summary>
    /// A named subclass, so callers need not spell out the generic chunk array type.
    /// </summary>
    internal class ChunkArray : Util.ChunkArray<TypeTrafficInfo>
    {
      public ChunkArray(int count, System.Collections.Generic.IEnumerable<TypeTrafficInfo> enumerable)
        : base(count, enumerable)
      {
      }
    }
  }
}
