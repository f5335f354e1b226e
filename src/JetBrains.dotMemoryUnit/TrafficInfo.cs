/*
 * Holds one pair of allocated and collected memory figures. It is serialized by data contract, and
 * ToString renders it as two lines.
 */
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit
{
    [DataContract(Name = "TrafficInfo")]
    struct TrafficInfo
    {
        /// <summary>
        /// Fixed contract names keep the serialized form as "Allocated" and "Collected",
        /// independent of the field names.
        /// </summary>
        [DataMember(Name = "Allocated")]
        private readonly MemoryInfo myAllocated;

        [DataMember(Name = "Collected")]
        private readonly MemoryInfo myCollected;

        public TrafficInfo(MemoryInfo allocated, MemoryInfo collected)
        {
            myAllocated = allocated;
            myCollected = collected;
        }

        public MemoryInfo Allocated
        {
            get { return myAllocated; }
        }

        public MemoryInfo Collected
        {
            get { return myCollected; }
        }

        public override string ToString()
        {
            return string.Concat("Allocated: ", myAllocated.ToString(), System.Environment.NewLine,
                "Collected: ", myCollected.ToString());
        }
    }
}
