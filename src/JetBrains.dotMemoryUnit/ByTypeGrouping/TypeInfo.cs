/*
 * Serializable description of one type, used as an element of TypeInfo.ChunkArray. The module
 * version id and full name locate the type. GenericArguments holds positions of argument types
 * within the same sequence, and ArrayRanks lists the array levels applied on top. The data
 * contract names fix the serialized member names separately from the field names.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit.ByTypeGrouping
{
  [DataContract(Name = "TypeInfo", Namespace = "JetBrains.dotMemoryUnit")]
  internal struct TypeInfo
  {
    [DataContract(Name = "TypeInfoChunkArray", Namespace = "JetBrains.dotMemoryUnit")]
    internal class ChunkArray : ChunkArray<TypeInfo>
    {
      public ChunkArray(System.Collections.Generic.ICollection<TypeInfo> list)
        : base(list)
      {
      }
    }

    [DataMember(Name = "ModuleVersionId")]
    private Guid myModuleVersionId;
    [DataMember(Name = "FullName")]
    private string myFullName;
    /// <summary>
    /// Null for a non-generic type; otherwise TypeRestorer reads each entry as a position in the
    /// sequence being restored.
    /// </summary>
    [DataMember(Name = "GenericArgumentsIndexes")]
    private int[] myGenericArguments;
    /// <summary>
    /// Null when the type is not an array; otherwise one rank per array level, outermost first as
    /// TypeRestorer applies them.
    /// </summary>
    [DataMember(Name = "ArrayRanks")]
    private int[] myArrayRanks;

    public TypeInfo(Guid moduleVersionId, string fullName, int[] genericArguments, int[] arrayRanks)
    {
      myModuleVersionId = moduleVersionId;
      myFullName = fullName;
      myGenericArguments = genericArguments;
      myArrayRanks = arrayRanks;
    }

    public Guid ModuleVersionId
    {
      get { return myModuleVersionId; }
    }

    public string FullName
    {
      get { return myFullName; }
    }

    public int[] GenericArguments
    {
      get { return myGenericArguments; }
    }

    public int[] ArrayRanks
    {
      get
      { return myArrayRanks; }
    }

    public override string ToString()
    {
      return string.Format("FullName:{0}; Mvid:{1}; ArgumentsCount:{2}; Ranks:{3}",
        myFullName,
        myModuleVersionId,
        GenericArguments == null ? 0 : GenericArguments.Length,
        ArrayRanks == null ? "null" : string.Join(",", ArrayRanks.Select(rank => rank.ToString()).ToArray()));
    }
  }
}
