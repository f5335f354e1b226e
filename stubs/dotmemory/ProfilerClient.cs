// Stand-in for the memory profiler's in-process client, the host side of JetBrains.dotMemoryUnit
// (the profiler itself is a program not to be had here). The library finds this class through the
// environment variable named by Contract.StandardProxyFactoryId ("assembly path;type name"), calls
// the static Create() and then reaches every member below by name through DotMemoryUnitProxy.
//
// It walks no heap. At each GetSnapshot it forces a full garbage collection and records what the
// .NET runtime itself reports: bytes in use, bytes allocated so far by the process, and the sizes of
// generation 1, generation 2 and the large object heap. Queries are answered from those figures:
//   - a snapshot's objects: its bytes in use, or the sizes of the generations a Generation filter keeps;
//   - traffic between two snapshots: bytes allocated between them, and bytes collected
//     (in use before + allocated - in use after).
// What the runtime cannot measure is answered as 0: every object count, any set or traffic narrowed
// by type, interface, namespace or assembly, the new/dead/survived objects of a difference, retained
// objects. Grouped by type, it gives a row of zeros for each loaded type that a filter names.
//
// It also does the profiler's part for [AssertTraffic]: at TestStart it keeps the test method's valid
// AssertTrafficAttributes and, when there are any, takes a snapshot; at TestEnd it takes another,
// evaluates each attribute's query between the two and throws AssertTrafficException when a size
// limit that is set is exceeded (object counts answer 0, so an object-count limit never is).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.dotMemoryUnit;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Properties;

namespace DotMemoryUnitStandIn
{
  public class ProfilerClient
  {
    private static readonly Generation[] ourAllGenerations = { Generation.Gen1, Generation.Gen2, Generation.LOH };
    private static readonly MemoryInfo ourZero = new MemoryInfo(0, 0);

    private readonly List<Snapshot> mySnapshots = new List<Snapshot>();
    private readonly List<string> myEvents = new List<string>();
    private Version myLibraryVersion;
    private string myTest;
    private List<AssertTrafficAttribute> myTrafficLimits = new List<AssertTrafficAttribute>();
    private int myTrafficStart;
    private int mySaveCount;

    private class Snapshot
    {
      public int Id;
      public string Test;
      public long InUse;
      public long Allocated;
      public long[] Generations;

      public override string ToString()
      {
        return string.Format("snapshot {0} in {1}: {2} bytes in use, {3} bytes allocated so far, gen1 {4}, gen2 {5}, LOH {6}",
          Id, Test, InUse, Allocated, Generations[0], Generations[1], Generations[2]);
      }
    }

    public static ProfilerClient Create()
    {
      return new ProfilerClient();
    }

    /// <summary>
    /// This client lives in the process it measures, so once created it is active.
    /// </summary>
    public void AssertIsActive()
    {
    }

    public void InitialVersionHandshake(Version version)
    {
      if (version.Major != DotMemoryUnitConstants.Version.Major)
        throw new NotSupportedException("This client speaks version " + DotMemoryUnitConstants.Version + ", not " + version + ".");
      myLibraryVersion = version;
    }

    public bool CollectAllocations { get; set; }

    public void TestStart(System.Reflection.MethodBase testMethod)
    {
      myTest = testMethod == null ? "(unnamed test)" : testMethod.DeclaringType + "." + testMethod.Name;
      myEvents.Add("start " + myTest);
      myTrafficLimits = testMethod == null
        ? new List<AssertTrafficAttribute>()
        : testMethod.GetCustomAttributes(typeof(AssertTrafficAttribute), true).Cast<AssertTrafficAttribute>().Where(limit => limit.Valid).ToList();
      if (myTrafficLimits.Count > 0)
        myTrafficStart = GetSnapshot();
    }

    public void SetTestFailed()
    {
      myEvents.Add("failed " + myTest);
    }

    public void SetTestFailedOnMemoryAssert()
    {
      myEvents.Add("failed on memory check " + myTest);
    }

    public void TestEnd()
    {
      myEvents.Add("end " + myTest);
      if (myTrafficLimits.Count == 0)
        return;
      var end = GetSnapshot();
      var limits = myTrafficLimits;
      myTrafficLimits = new List<AssertTrafficAttribute>();
      foreach (var limit in limits)
      {
        var allocated = EvaluateTrafficLine(limit.CreateQuery(myTrafficStart, end).Expressions).Allocated;
        if (limit.AllocatedSizeInBytes >= 0 && allocated.SizeInBytes > limit.AllocatedSizeInBytes)
          throw new AssertTrafficException(string.Format("{0}: allocated {1} bytes, more than the {2} bytes that [AssertTraffic] allows.",
            myTest, allocated.SizeInBytes, limit.AllocatedSizeInBytes));
      }
    }

    public int GetSnapshot()
    {
      var snapshot = new Snapshot { Id = mySnapshots.Count, Test = myTest, InUse = GC.GetTotalMemory(true), Allocated = GC.GetTotalAllocatedBytes(true) };
      // The full collection just made is the last one, so its generation sizes describe this moment.
      var generations = GC.GetGCMemoryInfo().GenerationInfo;
      snapshot.Generations = new long[ourAllGenerations.Length];
      for (int i = 0; i < snapshot.Generations.Length; i++)
        snapshot.Generations[i] = generations[i + 1].SizeAfterBytes - generations[i + 1].FragmentationAfterBytes;
      mySnapshots.Add(snapshot);
      return snapshot.Id;
    }

    public void SaveWorkspace(string directory)
    {
      directory = directory ?? Path.Combine(Path.GetTempPath(), "dotMemoryUnit");
      Directory.CreateDirectory(directory);
      var text = new StringBuilder();
      text.AppendLine("dotMemory Unit stand-in workspace; library " + myLibraryVersion + "; collect allocations: " + CollectAllocations);
      foreach (var line in myEvents.Concat(mySnapshots.Select(snapshot => snapshot.ToString())))
        text.AppendLine(line);
      var name = string.Format("workspace-{0:yyyyMMdd-HHmmss}-{1}.txt", DateTime.Now, ++mySaveCount);
      File.WriteAllText(Path.Combine(directory, name), text.ToString());
    }

    public byte[] EvaluateObjectSet(byte[] queryLine)
    {
      return StandardSerializer.Call<Query[], MemoryInfo>(queryLine, EvaluateObjects);
    }

    public byte[] EvaluateObjectSetGroupedByType(byte[] queryLine)
    {
      return StandardSerializer.Call<Query[], MemoryInfoGroupedByType>(queryLine, line =>
      {
        var types = NamedTypes(line);
        var rows = types.Select((type, index) => new MemoryInfoGroupedByType.TypeRefMemoryInfo(index, ourZero));
        return new MemoryInfoGroupedByType(EvaluateObjects(line),
          new MemoryInfoGroupedByType.TypeRefMemoryInfo.ChunkArray(types.Count, rows), Describe(types));
      });
    }

    public byte[] EvaluateTraffic(byte[] queryLine)
    {
      return StandardSerializer.Call<Query[], TrafficInfo>(queryLine, EvaluateTrafficLine);
    }

    public byte[] EvaluateTrafficGroupedByType(byte[] queryLine)
    {
      return StandardSerializer.Call<Query[], TrafficInfoGroupedByType>(queryLine, line =>
      {
        var types = NamedTypes(line);
        var rows = types.Select((type, index) => new TrafficInfoGroupedByType.TypeRefTrafficInfo(index, new TrafficInfo(ourZero, ourZero)));
        return new TrafficInfoGroupedByType(EvaluateTrafficLine(line),
          new TrafficInfoGroupedByType.TypeRefTrafficInfo.ChunkArray(types.Count, rows), Describe(types));
      });
    }

    private Snapshot Find(int id)
    {
      if (id < 0 || id >= mySnapshots.Count)
        throw new ArgumentException("No snapshot " + id + " was taken.");
      return mySnapshots[id];
    }

    /// <summary>
    /// The line starts with a snapshot, or with a comparison and its new/dead/survived selector;
    /// every later query narrows the set.
    /// </summary>
    private MemoryInfo EvaluateObjects(Query[] line)
    {
      var head = (QueryExpression) line[0];
      if (head.ExpressionType == ExpressionType.Comparison)
      {
        var pair = (SnapshotPair) head.Argument;
        Find(pair.Snapshot1Id);
        Find(pair.Snapshot2Id);
        return ourZero;
      }

      var snapshot = Find((int) head.Argument);
      if (line.Length == 1)
        return new MemoryInfo(snapshot.InUse, 0);

      var kept = new HashSet<Generation>(ourAllGenerations);
      foreach (var query in line.Skip(1))
      {
        var generations = Generations(query);
        if (generations == null)
          return ourZero;
        kept.IntersectWith(generations);
      }
      return new MemoryInfo(kept.Sum(generation => snapshot.Generations[(int) generation]), 0);
    }

    /// <summary>
    /// The generations a filter keeps, or null for a filter on anything else.
    /// </summary>
    private static HashSet<Generation> Generations(Query query)
    {
      var expression = query as QueryExpression;
      if (expression != null)
      {
        if (expression.ExpressionType != ExpressionType.Generation)
          return null;
        var named = (Generation[]) expression.Argument;
        return new HashSet<Generation>(expression.Operation == Operation.Equal ? named : ourAllGenerations.Except(named));
      }

      var union = query as Union;
      var parts = (union != null ? union.Queries : ((Intersection) query).Queries).Select(Generations).ToList();
      if (parts.Contains(null))
        return null;
      var result = parts[0];
      foreach (var part in parts.Skip(1))
      {
        if (union != null)
          result.UnionWith(part);
        else
          result.IntersectWith(part);
      }
      return result;
    }

    private TrafficInfo EvaluateTrafficLine(Query[] line)
    {
      var pair = (SnapshotPair) ((QueryExpression) line[0]).Argument;
      var from = Find(pair.Snapshot1Id);
      var to = Find(pair.Snapshot2Id);
      if (line.Length > 1)
        return new TrafficInfo(ourZero, ourZero);
      long allocated = to.Allocated - from.Allocated;
      return new TrafficInfo(new MemoryInfo(allocated, 0), new MemoryInfo(Math.Max(0, from.InUse + allocated - to.InUse), 0));
    }

    /// <summary>
    /// Loaded types that a Type or Interface filter of the line asks for by name.
    /// </summary>
    private static List<Type> NamedTypes(Query[] line)
    {
      var names = new List<string>();
      AddNames(line, names);
      return names.Distinct()
        .Select(name => AppDomain.CurrentDomain.GetAssemblies().Select(assembly => assembly.GetType(name, false)).FirstOrDefault(type => type != null))
        .Where(type => type != null)
        .ToList();
    }

    private static void AddNames(IEnumerable<Query> queries, List<string> names)
    {
      foreach (var query in queries)
      {
        var expression = query as QueryExpression;
        var union = query as Union;
        if (expression == null)
          AddNames(union != null ? union.Queries : ((Intersection) query).Queries, names);
        else if (expression.Operation == Operation.Equal
                 && (expression.ExpressionType == ExpressionType.Type || expression.ExpressionType == ExpressionType.Interface))
          names.AddRange((string[]) expression.Argument);
      }
    }

    private static TypeInfo.ChunkArray Describe(List<Type> types)
    {
      return new TypeInfo.ChunkArray(types.Select(type => new TypeInfo(type.Module.ModuleVersionId, type.FullName, null, null)).ToList());
    }
  }
}
