/*
 * A union of queries written with |. The constructor is private, so instances come only from
 * Create.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [DataContract(Name = "Union")]
  public class Union : QuerySet<Union>
  {
    private Union(IEnumerable<Query> queries)
      : base(queries)
    {
    }

    protected override string DebugSign => "|";

    /// <summary>
    /// Null or empty input throws. A single query is returned unwrapped, so no one-element union is
    /// ever built; two or more queries become a Union, with nested unions flattened.
    /// </summary>
    internal static Query Create(IList<Query> queries)
    {
      if (queries == null || queries.Count == 0)
        throw new ArgumentNullException(nameof(queries));

      if (queries.Count == 1)
        return queries[0];
      return new Union(queries);
    }
  }
}
