using System;
using System.Linq;
using System.Runtime.CompilerServices;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Kernel;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Provides methods to execute some actions or check conditions related to memory traffic and memory usage.
  /// This methods will be silently ignored when dotMemory is not started or attached.
  /// </summary>
  public static class dotMemory
  {
    /// <summary>
    /// Built by reflection so the text shown to users follows any renaming of Check; it throws at
    /// type init if the parameterless Check goes away.
    /// </summary>
    internal static readonly string CheckMethodName = String.Format("{0}.{1}", typeof(dotMemory).Name, typeof(dotMemory).GetMethod("Check", Type.EmptyTypes).Name);

    /// <summary>
    /// Adds check point.
    /// </summary>
    /// <returns>Check point to be used with GetDifference and (or) GetTrafficFrom methods.</returns>
    public static MemoryCheckPoint Check()
    {
      // Without the profiler an invalid checkpoint is returned, unless the stack asks to fail
      // instead.
      MemoryCheckPoint checkPoint = MemoryCheckPoint.Invalid;

      if (DotMemoryUnitProxy.IsEnabled)
      {
        checkPoint = new MemoryCheckPoint(dotMemoryApi.GetSnapshot());
      }
      else
      {
        // Either throws through AssertWithSupport or only writes a note; it never takes a
        // snapshot.
        if (FailIfRunWithoutSupport())
        {
          DotMemoryUnitProxy.AssertWithSupport();
        }
        else
        {
          DotMemoryUnitTestOutput.WriteLine(string.Format(JetBrains.dotMemoryUnit.Properties.Resources.CheckIsIgnored_Template, CheckMethodName));
        }
        return checkPoint;
      }

      return checkPoint;
    }

    /// <summary>
    /// Adds check point.
    /// </summary>
    /// <param name="check">
    /// Snapshot is saved right after check code is executed.
    /// Use <see cref="Memory.GetDifference"/> and <see cref="Memory.GetTrafficFrom"/> methods
    /// to get snapshot difference and assert memory traffic against this check point.
    /// </param>
    /// <returns>Check point to be used with GetDifference and (or) GetTrafficFrom methods.</returns>
    public static MemoryCheckPoint Check(Action<Memory> check)
    {
      MemoryCheckPoint checkPoint = MemoryCheckPoint.Invalid;

      if (DotMemoryUnitProxy.IsEnabled)
      {
        Memory memory = new Memory(DotMemoryUnitProxy.GetSnapshot());
        checkPoint = new MemoryCheckPoint(memory);

        try
        {
          // Runs the user's assertions on a snapshot taken before the call.
          check(memory);
        }
        catch
        {
          // Marks the test as failed on a memory assert, so snapshot saving can react, and then
          // rethrows the original exception unchanged.
          DotMemoryUnitProxy.Instance.SetTestFailedOnMemoryAssert();
          throw;
        }

      }
      else
      {
        if (FailIfRunWithoutSupport())
        {
          DotMemoryUnitProxy.AssertWithSupport();
        }
        else
        {
          DotMemoryUnitTestOutput.WriteLine(string.Format(JetBrains.dotMemoryUnit.Properties.Resources.CheckIsIgnored_Template, CheckMethodName));
        }
      }

      return checkPoint;
    }

    /// <summary>
    /// NoInlining keeps this frame, and so the fixed count of frames skipped below, stable.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool FailIfRunWithoutSupport() {
      bool? value = null;

      System.Diagnostics.StackFrame[] stackFrames = new System.Diagnostics.StackTrace().GetFrames();

      // Skipping the frame of this method and the frame of dotMemory.Check.
      foreach (var stackFrame in (stackFrames ?? new System.Diagnostics.StackFrame[] { }).Skip(2))
      {
        value = AttributeHelper.GetValue(stackFrame.GetMethod(), attribute => attribute.GetFailIfRunWithoutSupport(), result => result.HasValue);
        if (value.HasValue)
        {
          break;
        }
      }

      // With no setting anywhere on the stack the default is true, so checks fail.
      return value ?? DotMemoryUnitAttribute.Default.FailIfRunWithoutSupport;
    }
  }
}
