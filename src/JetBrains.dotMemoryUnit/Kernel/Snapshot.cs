using System;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Kernel
{
    /// <summary>
    /// Snapshot is the opportunity to apply queries to objects that existed (or not existed, lol) at the moment when snapshot was created
    /// </summary>
    [Serializable]
    public class Snapshot : ObjectSetBase
    {
        /// <summary>
        /// Used for Invalid, which has an id of -1.
        /// </summary>
        internal const int InvalidId = -1;
        
        private readonly int myID;

        internal Snapshot(int id)
            : base(new Query[] { QueryBuilder.CreateSnapshotQuery(id) })
        {
            myID = id;
        }
        
        internal int Id
        {
            get { return myID; }
        }

        /// <summary>
        /// Declared after InvalidId; the const is compile-time, so initialization order does not
        /// matter here.
        /// </summary>
        internal static readonly Snapshot Invalid = new Snapshot(InvalidId);
    }
}
