using System;
using JetBrains.dotMemoryUnit.Client;

namespace JetBrains.dotMemoryUnit.Kernel
{
    /// <summary>
    /// Gives canonical access to dotMemory API.
    /// </summary>
    public static class dotMemoryApi
    {
        /// <summary>
        /// Evaluates to "dotMemoryApi.IsEnabled"; it follows renames because nameof is used.
        /// </summary>
        internal static readonly string IsEnabledPropertyName = String.Join(".", typeof(dotMemoryApi).Name, typeof(dotMemoryApi).GetProperty(nameof(IsEnabled)).Name); 
        
        /// <summary>
        /// True if the current process is started under dotMemory profiling, false otherwise.
        /// </summary>
        public static bool IsEnabled
        {
            get { return DotMemoryUnitProxy.IsEnabled; }
        }

        /// <summary>
        /// True if object allocation stack traces are collected by dotMemory, false otherwise.
        /// </summary>
        public static bool CollectAllocations
        {
            get { return DotMemoryUnitProxy.CollectAllocations; }
            set { DotMemoryUnitProxy.CollectAllocations = value; }
        }

        /// <summary>
        /// Gets a snapshot of all objects that exists at the moment.
        /// </summary>
        public static Snapshot GetSnapshot()
        {
            return new Snapshot(DotMemoryUnitProxy.GetSnapshot());
        }

        /// <summary>
        /// Differences between two snapshots
        /// </summary>
        /// <param name="snapshot1"> First snapshot </param>
        /// <param name="snapshot2"> Second snapshot </param>
        /// <returns> Specific differences </returns>
        public static SnapshotDifference GetDifference(Snapshot snapshot1, Snapshot snapshot2)
        {
            // Two invalid snapshots may be compared; this is allowed only for InvalidId and no
            // other repeated id.
            if (snapshot1.Id != Snapshot.InvalidId && snapshot1.Id == snapshot2.Id)
                throw new ArgumentException("You are trying to compare the snapshot with itself.");
            
            return new SnapshotDifference(snapshot1, snapshot2);
        }
        
        /// <summary>
        /// Calculates memory traffic between two snapshots
        /// </summary>
        public static Traffic GetTrafficBetween(Snapshot snapshot1, Snapshot snapshot2)
        {
            if (snapshot1.Id != Snapshot.InvalidId && snapshot1.Id == snapshot2.Id)
                throw new ArgumentException("You are trying to compare the snapshot with itself.");

            return QueryBuilder.CreateTrafficQuery(snapshot1.Id, snapshot2.Id);
        }

        /// <summary>
        /// Saves session information to the specified directory.
        /// <param name="directoryPath">Specifies absolute path to the directory into which session information will be saved. If directoryPath is absent or null, dotMemory Unit work directory will be used.</param>
        /// </summary>
        public static void SaveCollectedData(string directoryPath = null)
        {
            // Null selects the work directory of dotMemory Unit.
            DotMemoryUnitProxy.SaveWorkspace(directoryPath);
        }
    }
}
