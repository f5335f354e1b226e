/*
 * A pair of snapshot ids, both serialized as data members.
 */
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [DataContract(Name = "SnapshotPair")]
  public struct SnapshotPair {
    [DataMember(Name = "Snapshot1Id")]
    private readonly int mySnapshot1Id;

    [DataMember(Name = "Snapshot2Id")]
    private readonly int mySnapshot2Id;

    internal SnapshotPair(int snapshot1Id, int snapshot2Id)
    {
      mySnapshot1Id = snapshot1Id;
      mySnapshot2Id = snapshot2Id;
    }

    public int Snapshot1Id => mySnapshot1Id;

    public int Snapshot2Id => mySnapshot2Id;

    /// <summary>
    /// N0 groups digits according to the current culture, so ids 1234 and 5 give [1,234,5] under
    /// en-US.
    /// </summary>
    public override string ToString()
    {
      return "[" + mySnapshot1Id.ToString("N0")
             + "," + mySnapshot2Id.ToString("N0") + "]";
    }
  }
}
