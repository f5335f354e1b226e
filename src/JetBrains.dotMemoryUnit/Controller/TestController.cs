/*
 * Forwards test start, failure and end events to the proxy singleton. At start, it also passes the
 * calling test method, which it finds from the stack.
 */
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using JetBrains.dotMemoryUnit.Client;

namespace JetBrains.dotMemoryUnit.Controller
{
    /// <summary>
    /// Utility class that gives internal methods to interact with dotMemory Unit
    /// </summary>
    public static class TestController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TestStart()
        {
            DotMemoryUnitProxy.Instance.TestStart(GetTestMethod());
        }

        public static void TestFailed()
        {
            DotMemoryUnitProxy.Instance.SetTestFailed();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TestEnd()
        {
            DotMemoryUnitProxy.Instance.TestEnd();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static MethodBase GetTestMethod()
        {
            // Frame 0 is this method, frame 1 is TestStart, and frame 2 is the method that called
            // TestStart. NoInlining on both keeps that frame count correct.
            return new StackTrace().GetFrame(2).GetMethod();
        }
    }
}
