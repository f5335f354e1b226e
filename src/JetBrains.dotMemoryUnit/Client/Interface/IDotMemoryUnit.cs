/*
 * Internal contract for snapshots, workspace saving, byte-array query evaluation and test
 * lifecycle notifications.
 */
using System.Reflection;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  internal interface IDotMemoryUnit
  {
    void AssertIsActive();

    bool CollectAllocations { get; set; }

    int GetSnapshot();

    void SaveWorkspace(string directoryFullPath);

    /// <summary>
    /// The query and the result are opaque byte arrays; their encoding is left to the implementing
    /// and consuming code.
    /// </summary>
    byte[] EvaluateObjectSet(byte[] queryLine);
    byte[] EvaluateObjectSetGroupedByType(byte[] queryLine);

    byte[] EvaluateTraffic(byte[] queryLine);
    byte[] EvaluateTrafficGroupedByType(byte[] queryLine);

    void TestStart(MethodBase testMethod);

    void TestEnd();

    void SetTestFailed();

    void SetTestFailedOnMemoryAssert();
  }
}
