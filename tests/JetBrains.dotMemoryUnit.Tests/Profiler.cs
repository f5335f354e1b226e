using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using JetBrains.dotMemoryUnit;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Kernel;
using Xunit;

// The library keeps one proxy and one "inside a test" count for the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
// Checks made without the profiler only write a note, unless a class or method says otherwise.
[assembly: DotMemoryUnit(FailIfRunWithoutSupport = false)]

namespace JetBrains.dotMemoryUnit.Tests
{
  public interface IWidget
  {
  }

  public class Widget : IWidget
  {
  }

  /// <summary>
  /// Does the profiler's part: names the stand-in client before the library is first used, and wraps
  /// a test in the start and end calls that the profiler makes around each test it runs.
  /// </summary>
  internal static class Profiler
  {
    public static IDotMemoryUnitProxyInstance Present;
    public static IDotMemoryUnitProxyInstance Absent;

    [ModuleInitializer]
    internal static void Load()
    {
      Contract.SetDotMemoryUnitFrameworkProxyType(typeof(DotMemoryUnitStandIn.ProfilerClient), Contract.StandardProxyFactoryId);
      Present = DotMemoryUnitProxy.CurrentInstance;
      // An instance made while no client is named stands for a run without the profiler.
      var named = Environment.GetEnvironmentVariable(Contract.StandardProxyFactoryId);
      Contract.RemoveDotMemoryUnitFrameworkProxyType();
      Absent = new DotMemoryUnitProxyInstance();
      Environment.SetEnvironmentVariable(Contract.StandardProxyFactoryId, named);
    }

    public static void InTest(Action body)
    {
      DotMemoryUnitController.TestStart(body.Method);
      try
      {
        body();
      }
      finally
      {
        DotMemoryUnitController.TestEnd();
      }
    }

    /// <summary>
    /// Saves what the profiler collected and returns the text of the saved workspace.
    /// </summary>
    public static string SavedWorkspace()
    {
      var directory = Path.Combine(Path.GetTempPath(), "dmu-tests-" + Guid.NewGuid());
      dotMemoryApi.SaveCollectedData(directory);
      var text = string.Concat(Directory.GetFiles(directory).Select(File.ReadAllText));
      Directory.Delete(directory, true);
      return text;
    }
  }

  /// <summary>
  /// Tests that run as if the profiler were not there.
  /// </summary>
  public abstract class WithoutProfiler : IDisposable
  {
    protected WithoutProfiler()
    {
      DotMemoryUnitProxy.CurrentInstance = Profiler.Absent;
    }

    public void Dispose()
    {
      DotMemoryUnitProxy.CurrentInstance = Profiler.Present;
      DotMemoryUnitTestOutput.SetOutputMethod(null);
    }
  }
}
