using JetBrains.dotMemoryUnit.Kernel;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Represents marker for generating result of comparison.
  /// </summary>
  public struct MemoryCheckPoint
  {
    /// <summary>
    /// Only the snapshot is held; all comparison is done later against it.
    /// </summary>
    internal readonly Snapshot Snapshot;

    internal MemoryCheckPoint(Snapshot snapshot)
    {
      Snapshot = snapshot;
    }

    /// <summary>
    /// Returned when no profiler is attached, so callers always get a value.
    /// </summary>
    internal static MemoryCheckPoint Invalid = new MemoryCheckPoint(Kernel.Snapshot.Invalid);
  }
}
