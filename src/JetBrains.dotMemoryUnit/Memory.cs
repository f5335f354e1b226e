using System;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Kernel;
using JetBrains.dotMemoryUnit.Properties;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Represents memory snapshot.
  /// </summary>
  [Serializable]
  public class Memory : Snapshot
  {
    /// <summary>
    /// id identifies the snapshot on the profiler side.
    /// </summary>
    internal Memory(int id) : base(id)
    {
    }

    /// <summary>
    /// Builds difference from the given checkpoint to this snapshot.
    /// </summary>
    /// <param name="memoryCheckPoint">Check point to build difference from.</param>
    /// <returns>Difference between snapshots.</returns>
    public SnapshotDifference GetDifference(MemoryCheckPoint memoryCheckPoint)
    {
      // The checkpoint is the older end and this snapshot the newer. An invalid checkpoint is
      // passed on as is.
      return dotMemoryApi.GetDifference(memoryCheckPoint.Snapshot, this);
    }


    /// <summary>
    /// Builds traffic from the given checkpoint to this snapshot.
    /// </summary>
    /// <param name="memoryCheckPoint">Check point to build traffic from.</param>
    /// <returns>Difference between snapshots.</returns>
    public Traffic GetTrafficFrom(MemoryCheckPoint memoryCheckPoint)
    {
      // Covers allocations from the checkpoint's snapshot up to this one.
      return dotMemoryApi.GetTrafficBetween(memoryCheckPoint.Snapshot, this);
    }
  }
}
