using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Holds number of objects and their size in bytes.
  /// </summary>
  [Serializable]
  public abstract class ObjectSetBase
  {
    /// <summary>
    /// Results are cached per instance; the query array must not change after construction.
    /// </summary>
    private readonly Query[] myExpressions;
    private MemoryInfo? myMemoryInfo;
    private Util.IReadOnlyCollection<TypeMemoryInfo> myTypeMemoryInfo;

    internal ObjectSetBase(params Query[] expressions)
    {
      myExpressions = expressions;
    }

    /// <summary>
    /// Returns set of objects that matches the query.
    /// </summary>
    /// <param name="query">Set of managed objects defined by user.</param>
    /// <returns>A set of managed objects corresponding to given search criteria.</returns>
    public ObjectSet GetObjects(Func<ObjectProperty, Query> query)
    {
      return GetObjects(JetBrains.dotMemoryUnit.QueryBuilder.GetObjects(query));
    }

    /// <summary>
    /// Returns set of objects that matches the query.
    /// </summary>
    /// <param name="objectSetQuery">Set of managed objects defined by user.</param>
    /// <returns>A set of managed objects corresponding to given search criteria.</returns>
    public ObjectSet GetObjects(ObjectSetQuery objectSetQuery)
    {
      // Builds a new set; this one and its cache are left as they are.
      return new ObjectSet(Util.Array.Concat<Query>(Expressions, objectSetQuery.Expressions));
    }

    /// <summary>
    /// Aggregated number of managed objects.
    /// </summary>
    public int ObjectsCount
    {
      get { return MemoryInfo.ObjectsCount; }
    }

    /// <summary>
    /// Size of aggregated managed objects in bytes.
    /// Actual size can be bigger due to rounding.
    /// </summary>
    public long SizeInBytes
    {
      get { return MemoryInfo.SizeInBytes; }
    }

    private MemoryInfo MemoryInfo
    {
      get {
        if (myMemoryInfo == null)
        {
          // Asked of the profiler only on first use; later reads reuse the result.
          myMemoryInfo = DotMemoryUnitProxy.EvaluateObjectSet(myExpressions);
        }

        return myMemoryInfo.Value;
      }
    }

    internal Query[] Expressions
    {
      get { return myExpressions; }
    }

    /// <summary>
    /// Groups inspected objects by its type.
    /// </summary>
    /// <returns>Memory info grouped by type. The key contains an object type and value - memory information about the corresponding type.</returns>
    public Util.IReadOnlyCollection<TypeMemoryInfo> GroupByType()
    {
      if (myTypeMemoryInfo != null)
      {
        return myTypeMemoryInfo;
      }

      MemoryInfoGroupedByType memoryInfoGroupedByType = DotMemoryUnitProxy.EvaluateObjectSetGroupedByType(myExpressions);

      myTypeMemoryInfo = GetTypeMemoryInfo(memoryInfoGroupedByType);

      // Fills the total from the grouped result, which saves a second call; an earlier total is
      // kept.
      if (myMemoryInfo == null)
      {
        myMemoryInfo = memoryInfoGroupedByType.TotalMemoryInfo;
      }

      return myTypeMemoryInfo;
    }

    internal static Util.IReadOnlyCollection<TypeMemoryInfo> GetTypeMemoryInfo(MemoryInfoGroupedByType memoryInfoGroupedByType)
    {
      // Types are shared through an index, so each group looks up its name and Type by
      // TypeInfoIndex.
      TypeWithName.ChunkArray restoredTypes = TypeRestorer.Restore(memoryInfoGroupedByType.TypesInfo);
      return new TypeMemoryInfo.ChunkArray(memoryInfoGroupedByType.MemoryInfoByTypes.Count, memoryInfoGroupedByType.MemoryInfoByTypes.Select(row => new TypeMemoryInfo(row.MemoryInfo, restoredTypes[row.TypeInfoIndex].FullyQualifiedName, restoredTypes[row.TypeInfoIndex].Type)));
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      return this.MemoryInfo.ToString();
    }
  }
}
