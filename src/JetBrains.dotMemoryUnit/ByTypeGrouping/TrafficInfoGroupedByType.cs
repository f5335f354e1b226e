/*
 * Holds allocation traffic split by type, in the same shape as the grouped memory result: a total
 * TrafficInfo, a chunk array of per-type entries, and a separate chunk array of TypeInfo values.
 * Each per-type entry pairs an int TypeInfoIndex with a TrafficInfo instead of embedding a
 * TypeInfo. The whole graph is readonly and serializable with DataContractSerializer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit.ByTypeGrouping
{
  [DataContract(Name = "TrafficInfoGroupedByType", Namespace = "JetBrains.dotMemoryUnit")]
  internal class TrafficInfoGroupedByType
  {
    [DataMember(Name = "TotalTrafficInfo")]
    private readonly TrafficInfo myTotalTrafficInfo;

    [DataMember(Name = "TrafficInfoByTypes")]
    private readonly TypeRefTrafficInfo.ChunkArray myTrafficInfoByTypes;

    [DataMember(Name = "TypesInfo")]
    private readonly TypeInfo.ChunkArray myTypesInfo;

    /// <summary>
    /// Only the two chunk arrays are rejected when null. Instances produced by
    /// DataContractSerializer skip constructors, so deserialized objects get none of these checks.
    /// </summary>
    internal TrafficInfoGroupedByType(TrafficInfo totalTrafficInfo, TypeRefTrafficInfo.ChunkArray trafficInfoByTypes, TypeInfo.ChunkArray typesInfo)
    {
      if (trafficInfoByTypes == null)
        throw new ArgumentNullException("trafficInfoByTypes");
      if (typesInfo == null)
        throw new ArgumentNullException("typesInfo");
      myTotalTrafficInfo = totalTrafficInfo;
      myTrafficInfoByTypes = trafficInfoByTypes;
      myTypesInfo = typesInfo;
    }

    public TrafficInfo TotalTrafficInfo => myTotalTrafficInfo;

    public TypeRefTrafficInfo.ChunkArray TrafficInfoByTypes => myTrafficInfoByTypes;

    public TypeInfo.ChunkArray TypesInfo => myTypesInfo;

    [DataContract(Name = "TypeRefTrafficInfo", Namespace = "JetBrains.dotMemoryUnit")]
    internal struct TypeRefTrafficInfo
    {
      [DataMember(Name = "TypeInfoIndex")]
      private readonly int myTypeInfoIndex;

      [DataMember(Name = "TrafficInfo")]
      private readonly TrafficInfo myTrafficInfo;

      public TypeRefTrafficInfo(int typeInfoIndex, TrafficInfo trafficInfo)
      {
        myTypeInfoIndex = typeInfoIndex;
        myTrafficInfo = trafficInfo;
      }

      public int TypeInfoIndex => myTypeInfoIndex;

      public TrafficInfo TrafficInfo => myTrafficInfo;

      /// <summary>
      /// This subclass names the generic chunk array's contract TypeRefTrafficInfoChunkArray.
      /// Construction is passed straight to the base.
      /// </summary>
      [DataContract(Name = "TypeRefTrafficInfoChunkArray", Namespace = "JetBrains.dotMemoryUnit")]
      internal class ChunkArray : ChunkArray<TypeRefTrafficInfo>
      {
        public ChunkArray(int count, IEnumerable<TypeRefTrafficInfo> enumerable): base(count, enumerable)
        {
        }
      }
    }
  }
}
