/*
 * Converts objects to and from byte arrays using one shared DotMemoryUnitDataContractSerializer
 * and one shared MemoryStream, which each operation empties before use. The two Call overloads
 * mirror each other. One serializes an argument, runs a byte function and deserializes its result;
 * the other deserializes incoming bytes, runs a typed function and serializes what it returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit.Client
{
  public static class StandardSerializer
  {
    private static readonly MemoryStream ourStream = new MemoryStream();

    private static readonly DotMemoryUnitDataContractSerializer ourInstance = new DotMemoryUnitDataContractSerializer();

    public static TR Call<T, TR>(T @object, Func<byte[], byte[]> func)
    {
      return Deserialize<TR>(func(Serialize(@object)));
    }

    public static byte[] Call<T, TR>(byte[] data, Func<T, TR> func)
    {
      return Serialize((func(Deserialize<T>(data))));
    }

    public static byte[] Serialize<T>(T @object)
    {
      ourStream.SetLength(0);
      ourInstance.Serialize(ourStream, @object);
      // ToArray copies the buffer, so the returned bytes survive the next reset of the shared
      // stream.
      return ourStream.ToArray();
    }

    public static T Deserialize<T>(byte[] data)
    {
      ourStream.SetLength(0);
      ourStream.Write(data, 0, data.Length);
      ourStream.Seek(0, SeekOrigin.Begin);
      return ourInstance.Deserialize<T>(ourStream);
    }

    public static T Cast<T>(object instance)
    {
      ourStream.SetLength(0);
      // The argument is written by a serializer that knows only its runtime type, then read back
      // as T by the shared serializer. The result is a T whose data contract name and namespace
      // match what was written.
      var knownTypesProvider = new DataContractSerializer(typeof(object), new[] { instance.GetType() });
      knownTypesProvider.WriteObject(ourStream, instance);
      ourStream.Seek(0, SeekOrigin.Begin);
      return ourInstance.Deserialize<T>(ourStream);
    }
  }
}
