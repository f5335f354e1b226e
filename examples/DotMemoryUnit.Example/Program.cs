using System;
using System.IO;
using JetBrains.dotMemoryUnit;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Kernel;
using JetBrains.dotMemoryUnit.Properties;

namespace DotMemoryUnit.Example
{
  /// <summary>
  /// Runs one memory check under the profiler stand-in (stubs/dotmemory) and saves what it collected
  /// to the folder given as the first argument, or to a temporary folder.
  /// </summary>
  public static class Program
  {
    public static void Main(string[] args)
    {
      // The profiler's part: name the client before the library is first used.
      Contract.SetDotMemoryUnitFrameworkProxyType(typeof(DotMemoryUnitStandIn.ProfilerClient), Contract.StandardProxyFactoryId);

      DotMemoryUnitController.TestStart();
      var checkPoint = dotMemory.Check();
      var buffer = new byte[1000000];
      dotMemory.Check(memory =>
      {
        Console.WriteLine("Allocated since the check point: " + memory.GetTrafficFrom(checkPoint).AllocatedMemory.SizeInBytes + " bytes");
        Console.WriteLine("Objects on the large object heap: " + memory.GetObjects(where => where.Generation == Generation.LOH).SizeInBytes + " bytes");
      });
      GC.KeepAlive(buffer);

      var directory = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "dotMemoryUnit-example");
      dotMemoryApi.SaveCollectedData(directory);
      DotMemoryUnitController.TestEnd();
      Console.WriteLine("Saved to " + directory);
    }
  }
}
