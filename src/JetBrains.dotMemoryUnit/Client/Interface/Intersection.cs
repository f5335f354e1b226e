/*
 * A query set built by the & operator. The base flattens nested intersections, and ToString joins
 * the parts with &.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [DataContract(Name = "Intersection")]
  public class Intersection : QuerySet<Intersection>
  {
    internal Intersection(IEnumerable<Query> queries)
      : base(queries)
    {
    }

    protected override string DebugSign => "&";
  }
}
