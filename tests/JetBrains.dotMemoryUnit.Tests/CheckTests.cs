/*
 * Tests dotMemory.Check and the AssertTraffic attribute in two settings. Under Profiler.InTest
 * each body runs between the controller's TestStart and TestEnd with the present proxy, so checks
 * take real snapshots and traffic limits are judged when the test ends. The WithoutProfiler
 * classes swap in the absent proxy for the test's lifetime. There a check either writes a note or
 * throws DotMemoryUnitException, depending on which DotMemoryUnit attribute applies: the method's,
 * the class's or the assembly's.
 */
using System;
using System.Collections.Generic;
using JetBrains.dotMemoryUnit.Kernel;
using Xunit;

namespace JetBrains.dotMemoryUnit.Tests
{
  public class CheckTests
  {
    [Fact]
    public void CheckUnderProfilerRunsTheCheckOnANewSnapshot()
    {
      Profiler.InTest(() =>
      {
        var checkPoint = dotMemory.Check();
        // 1 << 20 is 1,048,576 bytes, so both the snapshot total and the traffic since checkPoint
        // must show it.
        var buffer = new byte[1 << 20];
        long allocated = 0;
        dotMemory.Check(memory =>
        {
          Assert.True(memory.SizeInBytes > buffer.Length);
          allocated = memory.GetTrafficFrom(checkPoint).AllocatedMemory.SizeInBytes;
        });
        // The traffic must include the buffer but stay within twice its size, here between
        // 1,048,576 and 2,097,152 bytes.
        Assert.InRange(allocated, buffer.Length, 2 * buffer.Length);
        // Keeps the buffer reachable until after the check, so it is still in the snapshot.
        GC.KeepAlive(buffer);
      });
    }

    [Fact]
    public void FailedCheckIsRethrownAndReportedToTheProfiler()
    {
      Profiler.InTest(() =>
      {
        var failure = new InvalidOperationException("too much memory");
        // The exception thrown inside the check comes back out as the same instance, not wrapped.
        Assert.Same(failure, Assert.Throws<InvalidOperationException>(() => dotMemory.Check(memory => { throw failure; })));
        Assert.Contains("failed on memory check", Profiler.SavedWorkspace());
      });
    }

    [Fact]
    public void AssertTrafficOnTheTestIsCheckedAtTestEnd()
    {
      // The runtime counts what every thread allocates, so the limit leaves room for the test host's own.
      Profiler.InTest([AssertTraffic(AllocatedSizeInBytes = 1000000)] () => GC.KeepAlive(new byte[1000]));
      // InTest hands the lambda's method to TestStart, so the attribute on the lambda is the one
      // read. The 4,000,000 bytes exceed the limit, and the failure is raised when the test ends
      // rather than at the allocation.
      var error = Assert.Throws<AssertTrafficException>(() =>
        Profiler.InTest([AssertTraffic(AllocatedSizeInBytes = 1000000)] () => GC.KeepAlive(new byte[4000000])));
      Assert.Contains("more than the 1000000 bytes", error.Message);
    }
  }

  /// <summary>
  /// Checks are called straight from the test methods: the library reads [DotMemoryUnit] from the
  /// frames above dotMemory.Check.
  /// </summary>
  public class CheckWithoutProfilerTests : WithoutProfiler
  {
    [Fact]
    public void CheckIsSkippedWithANoteWhenTheAssemblySaysSo()
    {
      var lines = new List<string>();
      DotMemoryUnitTestOutput.SetOutputMethod(lines.Add);
      var ran = false;
      // The assembly-level attribute sets FailIfRunWithoutSupport to false, so neither check runs
      // its body and each one writes one line to the output method.
      dotMemory.Check(memory => ran = true);
      dotMemory.Check();
      Assert.False(ran);
      Assert.Equal(2, lines.Count);
      Assert.Contains("dotMemory Unit: dotMemory.Check was skipped", lines[0]);
    }

    [Fact]
    [DotMemoryUnit(FailIfRunWithoutSupport = true)]
    public void CheckFailsWhenTheMethodSaysSo()
    {
      DotMemoryUnitException error = null;
      try
      {
        dotMemory.Check();
      }
      catch (DotMemoryUnitException e)
      {
        error = e;
      }
      Assert.NotNull(error);
      // The method's attribute overrides the assembly's, and the message names the setting that
      // would let the run go on.
      Assert.Contains("DotMemoryUnitAttribute.FailIfRunWithoutSupport = False", error.Message);
    }

    [Fact]
    [DotMemoryUnit]
    public void AttributeThatSetsNothingIsRefused()
    {
      DotMemoryUnitException error = null;
      try
      {
        dotMemory.Check();
      }
      catch (DotMemoryUnitException e)
      {
        error = e;
      }
      Assert.NotNull(error);
      // An attribute with no property set is refused, and the message names the test method that
      // carries it.
      Assert.Contains(nameof(AttributeThatSetsNothingIsRefused), error.Message);
    }

    [Fact]
    public void ApiReportsDisabledAndIgnoresWrites()
    {
      DotMemoryUnitController.TestStart();
      Assert.False(dotMemoryApi.IsEnabled);
      dotMemoryApi.CollectAllocations = true;
      // Without the profiler the write is ignored rather than stored.
      Assert.False(dotMemoryApi.CollectAllocations);
      var snapshot = dotMemoryApi.GetSnapshot();
      dotMemoryApi.GetDifference(snapshot, dotMemoryApi.GetSnapshot());
      dotMemoryApi.SaveCollectedData();
      // The snapshot object exists but reading its contents throws, while the calls above return
      // without error.
      Assert.Throws<DotMemoryUnitException>(() => snapshot.ObjectsCount);
      DotMemoryUnitController.TestEnd();
    }
  }

  [DotMemoryUnit(FailIfRunWithoutSupport = true)]
  public class StrictCheckWithoutProfilerTests : WithoutProfiler
  {
    [Fact]
    public void CheckFailsWhenTheClassSaysSo()
    {
      var ran = false;
      DotMemoryUnitException error = null;
      try
      {
        // The class-level attribute covers every method in the class, so the check throws before
        // its body runs.
        dotMemory.Check(memory => ran = true);
      }
      catch (DotMemoryUnitException e)
      {
        error = e;
      }
      Assert.NotNull(error);
      Assert.False(ran);
    }
  }
}
