/*
 * Exercises dotMemoryUnit's public API and test controller, checking snapshot sizes, traffic
 * figures and the text of the saved workspace. Most tests run their body inside Profiler.InTest.
 * The others call TestController's start, fail and end methods directly, or check that calls made
 * outside a test or from another thread throw DotMemoryUnitException. The last test swaps the
 * environment variable and proxy instance that pick the client, then restores both in a finally
 * block so later tests see the usual client.
 */
using System;
using System.Threading;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Controller;
using JetBrains.dotMemoryUnit.Kernel;
using Xunit;

namespace JetBrains.dotMemoryUnit.Tests
{
  public class ApiTests
  {
    [Fact]
    public void ApiTakesSnapshotsComparesThemAndSaves()
    {
      Profiler.InTest(() =>
      {
        Assert.True(dotMemoryApi.IsEnabled);
        dotMemoryApi.CollectAllocations = true;
        Assert.True(dotMemoryApi.CollectAllocations);
        var first = dotMemoryApi.GetSnapshot();
        var buffer = new byte[1 << 20];
        var second = dotMemoryApi.GetSnapshot();
        Assert.Throws<ArgumentException>(() => dotMemoryApi.GetDifference(first, first));
        Assert.Throws<ArgumentException>(() => dotMemoryApi.GetTrafficBetween(second, second));
        Assert.Equal(0, dotMemoryApi.GetDifference(first, second).GetNewObjects().ObjectsCount);
        // The 1 << 20 buffer is 1048576 bytes allocated between the two snapshots, so the
        // allocated-bytes difference between them must reach at least that.
        Assert.True(dotMemoryApi.GetTrafficBetween(first, second).AllocatedMemory.SizeInBytes >= buffer.Length);
        // This checks bytes in use, which only has to grow by half the buffer (524288 bytes).
        Assert.True(second.SizeInBytes - first.SizeInBytes >= buffer.Length / 2);
        Assert.Contains("collect allocations: True", Profiler.SavedWorkspace());
        dotMemoryApi.CollectAllocations = false;
        // Keeping the buffer reachable until here stops the full collection in the second snapshot
        // from reclaiming it before the size checks.
        GC.KeepAlive(buffer);
      });
    }

    [Fact]
    public void ControllerStartsFailsAndEndsTheTest()
    {
      string workspace;
      TestController.TestStart();
      try
      {
        TestController.TestFailed();
        DotMemoryUnitController.TestFailed(false);
        dotMemory.Check();
        workspace = Profiler.SavedWorkspace();
      }
      finally
      {
        // Ending the test in finally closes the started test even when a call inside the try block
        // throws.
        TestController.TestEnd();
      }
      Assert.Contains("start " + typeof(ApiTests).FullName + "." + nameof(ControllerStartsFailsAndEndsTheTest), workspace);
      Assert.Contains("failed " + typeof(ApiTests).FullName, workspace);
    }

    [Fact]
    public void CallsOutsideATestAreRefused()
    {
      Assert.Contains(nameof(EnableDotMemoryUnitSupportAttribute), Assert.Throws<DotMemoryUnitException>(() => dotMemory.Check()).Message);
      Assert.Throws<DotMemoryUnitException>(() => TestController.TestFailed());
      Assert.Throws<DotMemoryUnitException>(() => TestController.TestEnd());
    }

    [Fact]
    public void CallsFromASecondThreadAreRefused()
    {
      Profiler.InTest(() =>
      {
        Exception start = null, end = null;
        var thread = new Thread(() =>
        {
          start = Record.Exception(() => DotMemoryUnitController.TestStart());
          end = Record.Exception(() => DotMemoryUnitController.TestEnd());
        });
        thread.Start();
        // Join makes sure both exceptions are recorded before they are asserted.
        thread.Join();
        Assert.Contains("another thread", start.Message);
        Assert.IsType<DotMemoryUnitException>(end);
      });
    }

    [Fact]
    public void ClientThatCannotBeLoadedFailsTheLibrary()
    {
      var named = Environment.GetEnvironmentVariable(Contract.StandardProxyFactoryId);
      try
      {
        // A value without the ';' separator cannot be split into an assembly path and a type name.
        Environment.SetEnvironmentVariable(Contract.StandardProxyFactoryId, "no type named");
        Assert.Contains("assembly path;type name", new DotMemoryUnitProxyInstance().InitializationIsFailedException.Message);
        Contract.SetDotMemoryUnitFrameworkProxyType(typeof(Widget), Contract.StandardProxyFactoryId);
        DotMemoryUnitProxy.CurrentInstance = new DotMemoryUnitProxyInstance();
        var error = Assert.Throws<DotMemoryUnitException>(() => dotMemoryApi.GetSnapshot().ObjectsCount);
        Assert.Contains("no static Create", error.Message);
      }
      finally
      {
        // Restoring both the variable and the proxy instance keeps later tests on the usual
        // client.
        Environment.SetEnvironmentVariable(Contract.StandardProxyFactoryId, named);
        DotMemoryUnitProxy.CurrentInstance = Profiler.Present;
      }
    }
  }
}
