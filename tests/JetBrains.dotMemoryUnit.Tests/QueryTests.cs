/*
 * Tests the query language over snapshots, differences and traffic. Each profiled test runs inside
 * Profiler.InTest and asks its questions inside a dotMemory.Check body. Filters combine with | as
 * union and & as intersection, and chained GetObjects calls narrow a set further. Nothing here
 * creates a Widget, so most assertions expect zero and show that the queries build and run rather
 * than check exact counts.
 */
using System;
using System.Linq;
using JetBrains.dotMemoryUnit.Kernel;
using JetBrains.dotMemoryUnit.Properties;
using Xunit;

namespace JetBrains.dotMemoryUnit.Tests
{
  public class QueryTests
  {
    [Fact]
    public void GenerationsNarrowTheSnapshot()
    {
      Profiler.InTest(() =>
      {
        // 1 << 20 bytes is above the .NET large object threshold of 85,000 bytes, so the array is
        // placed on the large object heap.
        var large = new byte[1 << 20];
        dotMemory.Check(memory =>
        {
          long gen2 = memory.GetObjects(where => where.Generation == Generation.Gen2).SizeInBytes;
          long loh = memory.GetObjects(where => where.Generation.Is(Generation.LOH)).SizeInBytes;
          Assert.True(loh >= large.Length);
          // The union of two generations must equal the sum of their sizes, so the sets are
          // disjoint, and the next line expects their intersection to be empty.
          Assert.Equal(gen2 + loh, memory.GetObjects(where => where.Generation == Generation.Gen2 | where.Generation == Generation.LOH).SizeInBytes);
          Assert.Equal(0, memory.GetObjects(where => where.Generation == Generation.Gen2 & where.Generation == Generation.LOH).SizeInBytes);
          // Excluding Gen1 and then Gen2 is expected to leave exactly the LOH size.
          Assert.Equal(loh, memory.GetObjects(where => where.Generation != Generation.Gen1).GetObjects(where => where.Generation != Generation.Gen2).SizeInBytes);
        });
        GC.KeepAlive(large);
      });
    }

    [Fact]
    public void ObjectSetsByTypeNamespaceInterfaceAndAssemblyAreAnsweredAndGrouped()
    {
      Profiler.InTest(() => dotMemory.Check(memory =>
      {
        var widgets = memory.GetObjects(where => where.Type.Is<Widget>() | where.Interface.Is<IWidget>());
        var grouped = widgets.GroupByType();
        // Grouping yields a row for each type named in the filter even when it has no objects, so
        // sorting by name gives IWidget then Widget.
        Assert.Equal(new[] { typeof(IWidget), typeof(Widget) }, grouped.Select(row => row.Type).OrderBy(type => type.Name));
        Assert.Equal(0, grouped[0].ObjectsCount);
        Assert.Equal(0, widgets.ObjectsCount);
        var ours = memory.GetObjects(where => where.Namespace.Like("JetBrains.dotMemoryUnit.*") & where.Assembly.Is(typeof(Widget).Assembly));
        // A query built on its own with QueryBuilder can be applied to an existing set in the same
        // way as an inline filter.
        Assert.Equal(0, ours.GetObjects(QueryBuilder.GetObjects(where => where.Type.IsNot<Widget>())).SizeInBytes);
        Assert.Equal(0, ours.GetExclusivelyRetainedObjects().SizeInBytes);
      }));
    }

    [Fact]
    public void FiltersRefuseTheWrongKindOfType()
    {
      // Type.Is refuses an interface and Interface.Is refuses a class, each with an
      // ArgumentException whose message mentions interfaces.
      Assert.Contains("interface", Assert.Throws<ArgumentException>(() => ObjectProperty.Instance.Type.Is<IWidget>()).Message);
      Assert.Contains("interface", Assert.Throws<ArgumentException>(() => ObjectProperty.Instance.Interface.Is<Widget>()).Message);
      // An abstract class is a type that objects can be of.
      Assert.NotNull(ObjectProperty.Instance.Type.Is<System.IO.Stream>());
    }

    [Fact]
    public void DifferenceSelectsNewDeadAndSurvivedObjects()
    {
      Profiler.InTest(() =>
      {
        var checkPoint = dotMemory.Check();
        dotMemory.Check(memory =>
        {
          var difference = memory.GetDifference(checkPoint);
          Assert.Equal(0, difference.GetNewObjects(where => where.Type.Is<Widget>()).ObjectsCount);
          Assert.Equal(0, difference.GetDeadObjects().ObjectsCount);
          // Two checks in a row with nothing of interest allocated between them are expected to
          // show no new, dead or survived objects.
          Assert.Equal(0, difference.GetSurvivedObjects(Origin.OldSnapshot).SizeInBytes);
        });
      });
    }

    [Fact]
    public void TrafficIsMeasuredAndFiltered()
    {
      Profiler.InTest(() =>
      {
        var checkPoint = dotMemory.Check();
        var buffer = new byte[1 << 20];
        dotMemory.Check(memory =>
        {
          var traffic = memory.GetTrafficFrom(checkPoint);
          // Grouping unfiltered traffic gives no rows, yet its total still counts the buffer.
          Assert.True(traffic.GroupByType().Count == 0 && traffic.AllocatedMemory.SizeInBytes >= buffer.Length);
          Assert.Equal(0, traffic.Where(where => where.Type.Is<Widget>()).AllocatedMemory.SizeInBytes);
          // A query can be built ahead with QueryBuilder and narrowed with Where before it is
          // applied; the grouping then has exactly one row, for IWidget.
          var query = QueryBuilder.TrafficQuery(where => where.Namespace.Like("JetBrains.*")).Where(where => where.Interface.Is<IWidget>());
          Assert.Equal(typeof(IWidget), traffic.Where(query).GroupByType().Single().Type);
        });
        GC.KeepAlive(buffer);
      });
    }

    [Fact]
    public void AssertTrafficAttributeBuildsItsQuery()
    {
      var attribute = new AssertTrafficAttribute { AllocatedObjectsCount = 0, Types = new[] { typeof(Widget) }, Interfaces = new[] { typeof(IWidget) }, Namespaces = new[] { "JetBrains.*" } };
      Assert.True(attribute.Valid);
      // Type and interface filters are kept as full type names.
      Assert.Equal(new[] { typeof(Widget).FullName }, attribute.TypeNames);
      Assert.Equal(new[] { typeof(IWidget).FullName }, attribute.InterfaceNames);
      Assert.Equal(new[] { "JetBrains.*" }, attribute.Namespaces);
      // An empty namespace list is refused with this exact message, and so is a list that holds an
      // empty pattern.
      Assert.Equal("Give at least one namespace.", Assert.Throws<ArgumentException>(() => attribute.Namespaces = new string[0]).Message);
      Assert.Throws<ArgumentException>(() => attribute.Namespaces = new[] { "" });

      Profiler.InTest(() =>
      {
        var from = dotMemoryApi.GetSnapshot();
        var buffer = new byte[1 << 20];
        var to = dotMemoryApi.GetSnapshot();
        // The attribute's query covers traffic between the two snapshot ids; with the Widget,
        // IWidget and JetBrains.* filters it counts none of the byte buffer.
        Assert.Equal(0, attribute.CreateQuery(from.Id, to.Id).AllocatedMemory.SizeInBytes);
        var unfiltered = new AssertTrafficAttribute { AllocatedSizeInBytes = buffer.Length };
        // Without filters the same window includes the whole buffer, so the allocated size reaches
        // the limit set equal to buffer.Length.
        Assert.True(unfiltered.CreateQuery(from.Id, to.Id).AllocatedMemory.SizeInBytes >= unfiltered.AllocatedSizeInBytes);
        GC.KeepAlive(buffer);
      });
    }
  }
}
