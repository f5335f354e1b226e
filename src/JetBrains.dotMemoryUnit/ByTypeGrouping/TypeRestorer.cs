/*
 * Rebuilds Type objects and display names from serialized TypeInfo records by looking up each
 * record's module version id among the modules loaded in the current AppDomain. Restore processes
 * the records in order into a same-sized array, and later records take their generic arguments
 * from earlier slots by index. Generic arguments are applied before array ranks. A record that
 * cannot be resolved keeps its built name with a null Type, and so does any generic or array type
 * built on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;


namespace JetBrains.dotMemoryUnit.ByTypeGrouping
{
  /// <summary>
  /// Pairs a display name with the resolved Type, which is null when the type could not be loaded;
  /// the name is built either way.
  /// </summary>
  internal struct TypeWithName
  {
    public class ChunkArray : Util.ChunkArray<TypeWithName>
    {
      public ChunkArray(int count)
        : base(count)
      {
      }
    }

    private readonly string myFullyQualifiedName;
    private readonly Type myType;

    public TypeWithName(string fullyQualifiedName, Type type)
    {
      myFullyQualifiedName = fullyQualifiedName;
      myType = type;
    }

    public string FullyQualifiedName
    {
      get { return myFullyQualifiedName; }
    }

    public Type Type
    {
      get { return myType; }
    }

    public override string ToString()
    {
      return myFullyQualifiedName;
    }
  }

  internal static class TypeRestorer
  {
    private const char GenericOpenBrace = '[';
    private const char GenericCloseBrace = ']';
    private const char GenericArgumentsSeparator = ',';
    private const char ArrayOpenBrace = '[';
    private const char ArrayCloseBrace = ']';
    private const char ArrayDimensionsSeparator = ',';

    public static TypeWithName.ChunkArray Restore(TypeInfo.ChunkArray typesInfo)
    {
      IDictionary<Guid, Module> modules = GetModules();

      var restored = new TypeWithName.ChunkArray(typesInfo.Count);
      var index = 0;
      foreach (var typeInfo in typesInfo)
      {
        // Each result is stored before the next record is processed, so a generic argument index
        // is only meaningful when it points at an earlier record.
        restored[index++] = RestoreType(typeInfo, restored, modules);
      }

      return restored;
    }

    private static TypeWithName RestoreType(TypeInfo typeInfo,
      TypeWithName.ChunkArray restoredTypes,
      IDictionary<Guid, Module> modules)
    {
      // Any failure, such as an index outside the array or a MakeGenericType that rejects its
      // arguments, is rethrown with the record's ToString text attached.
      try
      {
        var type = FindType(typeInfo.ModuleVersionId, typeInfo.FullName, modules);

        if (typeInfo.GenericArguments != null)
        {
          type = MakeGenericType(type, typeInfo.GenericArguments, restoredTypes);
        }

        if (typeInfo.ArrayRanks != null)
        {
          type = MakeArrayType(type, typeInfo.ArrayRanks);
        }

        return type;
      }
      catch (Exception e)
      {
        throw new Exception("Can't restore type: " + typeInfo, e);
      }
    }

    private static TypeWithName FindType(Guid moduleVersionId, string typeName, IDictionary<Guid, Module> modules)
    {
      Module module;
      // An unknown module version id, or a name the module does not contain (Module.GetType then
      // returns null), leaves Type null but keeps the name.
      if (modules.TryGetValue(moduleVersionId, out module))
      {
        return new TypeWithName(typeName, module.GetType(typeName));
      }

      return new TypeWithName(typeName, null);
    }

    private static TypeWithName MakeArrayType(TypeWithName elementType, IEnumerable<int> arrayRanks)
    {
      var name = new StringBuilder(elementType.FullyQualifiedName);

      Type type = elementType.Type;
      // Ranks are applied last to first, so the first entry becomes the outermost array; for ranks
      // {1, 2} the element becomes T[,] and then a vector of that, and the name becomes "T[,][]".
      foreach (var rank in arrayRanks.Reverse())
      {
        if (type != null)
        {
          // MakeArrayType(1) would create a rank-one multidimensional array type rather than an
          // ordinary vector, so rank 1 uses the parameterless overload.
          type = rank == 1 ? type.MakeArrayType() : type.MakeArrayType(rank);
        }

        name.Append(ArrayOpenBrace);
        // A rank-n level gets n - 1 commas, so rank 3 appends "[,,]".
        for (var i = 0; i < rank - 1; i++)
        {
          name.Append(ArrayDimensionsSeparator);
        }

        name.Append(ArrayCloseBrace);
      }

      return new TypeWithName(name.ToString(), type);
    }

    private static TypeWithName MakeGenericType(TypeWithName genericType, int[] genericArguments,
      TypeWithName.ChunkArray restoredTypes)
    {
      var allTypesRestored = genericType.Type != null;
      var typeArguments = new Type[genericArguments.Length];

      var valueBuilder = new StringBuilder(genericType.FullyQualifiedName);
      valueBuilder.Append(GenericOpenBrace);

      for (int i = 0; i < genericArguments.Length; i++)
      {
        var restoredType = restoredTypes[genericArguments[i]];

        if (restoredType.Type == null)
        {
          allTypesRestored = false;
        }
        else
        {
          typeArguments[i] = restoredType.Type;
        }

        valueBuilder.Append(restoredType.FullyQualifiedName);
        valueBuilder.Append(GenericArgumentsSeparator);
      }

      // The trailing separator is overwritten with the closing bracket, so "List`1[" plus
      // "System.Int32," becomes "List`1[System.Int32]".
      valueBuilder[valueBuilder.Length - 1] = GenericCloseBrace;

      return new TypeWithName(valueBuilder.ToString(),
        allTypesRestored ? genericType.Type.MakeGenericType(typeArguments) : null);
    }

    /// <summary>
    /// Grouping by ModuleVersionId keeps only the first module when the same module is loaded more
    /// than once, so ToDictionary never meets a duplicate key.
    /// </summary>
    private static IDictionary<Guid, Module> GetModules()
    {
      return AppDomain.CurrentDomain.GetAssemblies()
        .SelectMany(assembly => assembly.GetModules())
        .GroupBy(module => module.ModuleVersionId)
        .ToDictionary(group => group.Key, group => group.First());
    }
  }
}
