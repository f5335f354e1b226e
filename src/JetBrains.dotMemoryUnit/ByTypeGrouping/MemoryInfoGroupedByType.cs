/*
 * Holds the result of an object-set evaluation split by type, in a form DataContractSerializer can
 * carry between the proxy and the client. The total MemoryInfo sits next to a chunk array of
 * per-type entries. Each entry holds an int TypeInfoIndex and its MemoryInfo rather than a
 * TypeInfo, and the TypeInfo values travel once in a separate chunk array. All fields are readonly
 * and are filled either by the constructor or by the serializer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit.ByTypeGrouping
{
  [DataContract(Name = "MemoryInfoGroupedByType", Namespace = "JetBrains.dotMemoryUnit")]
  internal class MemoryInfoGroupedByType
  {
    [DataMember(Name = "TotalMemoryInfo")]
    private readonly MemoryInfo myTotalMemoryInfo;

    [DataMember(Name = "MemoryInfoByTypes")]
    private readonly TypeRefMemoryInfo.ChunkArray myMemoryInfoByTypes;

    [DataMember(Name = "TypesInfo")]
    private readonly TypeInfo.ChunkArray myTypesInfo;

    /// <summary>
    /// Only the two chunk arrays are checked for null, and the total is stored as given.
    /// DataContractSerializer does not run constructors, so deserialized instances never pass
    /// through these checks.
    /// </summary>
    internal MemoryInfoGroupedByType(MemoryInfo totalMemoryInfo, TypeRefMemoryInfo.ChunkArray memoryInfoByTypes, TypeInfo.ChunkArray typesInfo)
    {
      if (memoryInfoByTypes == null)
        throw new ArgumentNullException("memoryInfoByTypes");
      if (typesInfo == null)
        throw new ArgumentNullException("typesInfo");
      myTotalMemoryInfo = totalMemoryInfo;
      myMemoryInfoByTypes = memoryInfoByTypes;
      myTypesInfo = typesInfo;
    }

    public MemoryInfo TotalMemoryInfo => myTotalMemoryInfo;

    public TypeRefMemoryInfo.ChunkArray MemoryInfoByTypes => myMemoryInfoByTypes;

    public TypeInfo.ChunkArray TypesInfo => myTypesInfo;

    [DataContract(Name = "TypeRefMemoryInfo", Namespace = "JetBrains.dotMemoryUnit")]
    internal struct TypeRefMemoryInfo
    {
      [DataMember(Name = "TypeInfoIndex")]
      private readonly int myTypeInfoIndex;

      [DataMember(Name = "MemoryInfo")]
      private readonly MemoryInfo myMemoryInfo;

      public TypeRefMemoryInfo(int typeInfoIndex, MemoryInfo memoryInfo)
      {
        myTypeInfoIndex = typeInfoIndex;
        myMemoryInfo = memoryInfo;
      }

      public int TypeInfoIndex => myTypeInfoIndex;

      public MemoryInfo MemoryInfo => myMemoryInfo;

      /// <summary>
      /// This subclass gives the generic chunk array a fixed data contract name. Its constructor
      /// only forwards the count and the items to the base.
      /// </summary>
      [DataContract(Name = "TypeRefMemoryInfoChunkArray", Namespace = "JetBrains.dotMemoryUnit")]
      internal class ChunkArray : ChunkArray<TypeRefMemoryInfo>
      {
        public ChunkArray(int count, IEnumerable<TypeRefMemoryInfo> enumerable): base(count, enumerable)
        {
        }
      }
    }
  }
}
