/*
 * Wraps one DataContractSerializer whose root type is object, so any value from the list below can
 * be written. The concrete type is recorded in the output and restored when the value is read
 * back.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Kernel;
using JetBrains.dotMemoryUnit.Properties;

namespace JetBrains.dotMemoryUnit.Client
{
  public class DotMemoryUnitDataContractSerializer
  {
    private readonly DataContractSerializer mySerializer;

    public DotMemoryUnitDataContractSerializer()
    {
      // Because the root is object, each runtime type that can appear at the root or in an
      // object-typed member, such as QueryExpression's argument, has to be listed here. Array
      // types like string[], Query[] and Generation[] need entries of their own.
      var knownTypes = new[]
                         {
                           typeof(Intersection),
                           typeof(Query),
                           typeof(Query[]),
                           typeof(QueryExpression),
                           typeof(Union),
                           typeof(SnapshotPair),
                           typeof(MemoryInfo),
                           typeof(MemoryInfoGroupedByType),
                           typeof(TrafficInfo),
                           typeof(TrafficInfoGroupedByType),
                           typeof(Generation),
                           typeof(Generation[]),
                           typeof(Origin),
                           typeof(Exception),
                           typeof(DotMemoryUnitException),
                           typeof(AssertTrafficException),
                           typeof(AssertTrafficAttribute),
                           typeof(DotMemoryUnitAttribute),
                           typeof(string[])
                         };
      mySerializer = new DataContractSerializer(typeof(object), knownTypes);
    }

    public void Serialize(Stream stream, object @object)
    {
      mySerializer.WriteObject(stream, @object);
    }

    public T Deserialize<T>(Stream stream)
    {
      // The cast throws InvalidCastException when the stream holds a type other than T.
      return (T) mySerializer.ReadObject(stream);
    }
  }
}
