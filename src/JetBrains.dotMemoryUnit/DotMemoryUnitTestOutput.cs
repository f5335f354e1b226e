/*
 * Sends library output lines to a replaceable writer that defaults to Console.WriteLine, and
 * tracks whether a custom writer has been installed.
 */
using System;
using System.Reflection;

namespace JetBrains.dotMemoryUnit
{
  public static class DotMemoryUnitTestOutput
  {
    /// <summary>
    /// The full name of SetOutputMethod, resolved by reflection once when the type loads.
    /// </summary>
    internal static readonly string SetOutputMethodName = String.Format("{0}.{1}", typeof(DotMemoryUnitTestOutput).FullName, typeof(DotMemoryUnitTestOutput).GetMethod("SetOutputMethod").Name);

    private static Action<string> ourWriteLine = Console.WriteLine;

    internal static void AppendLine(string message)
    {
      ourWriteLine(message);
    }

    internal static void WriteLine(string message)
    {
      // Starts each message on a new line and adds the resource prefix.
      ourWriteLine(Environment.NewLine + Properties.Resources.TestOutput_Prefix + message);
    }

    internal static bool IsOverrided { get; private set; }

    /// <summary>
    /// Sets output method for details like saved snapshots and customer calls results..
    /// </summary>
    public static void SetOutputMethod(Action<string> writeLine)
    {
      // Passing null restores the console writer and clears IsOverrided.
      IsOverrided = writeLine != null;
      ourWriteLine = writeLine ?? Console.WriteLine;
    }
  }
}
