/*
 * Static hooks that forward test start, failure and end to the proxy instance; each one does
 * nothing while the proxy reports it is not enabled.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using JetBrains.dotMemoryUnit.Client;

namespace JetBrains.dotMemoryUnit {
  public static class DotMemoryUnitController {
    /// <summary>
    /// NoInlining keeps this method as its own frame on the call stack.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void TestStart(MethodBase testMethod = null) {
      if (DotMemoryUnitProxy.IsEnabledSilent) {
        DotMemoryUnitProxy.Instance.TestStart(testMethod);
      }
    }

    public static void TestFailed(bool onMemoryAssert = true) {
      if (DotMemoryUnitProxy.IsEnabledSilent) {
        // The flag chooses which failure kind the proxy records; the default marks a memory-assert
        // failure.
        if (onMemoryAssert) {
          DotMemoryUnitProxy.Instance.SetTestFailedOnMemoryAssert();
        }
        else {
          DotMemoryUnitProxy.Instance.SetTestFailed();
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void TestEnd() {
      if (DotMemoryUnitProxy.IsEnabledSilent) {
        DotMemoryUnitProxy.Instance.TestEnd();
      }
    }
  }
}
