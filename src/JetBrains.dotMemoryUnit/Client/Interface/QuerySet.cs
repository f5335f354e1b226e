/*
 * Common base of Intersection and Union. The constructor copies the given queries into a list,
 * inlining the members of any nested set of the same kind. ToString joins the members with the
 * subclass's DebugSign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.dotMemoryUnit.Properties;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [DataContract(Name = "QuerySet")]
  public abstract class QuerySet<T> : Query where T : QuerySet<T>
  {
    private string myStringPresentation;

    [DataMember(Name = "Queries")]
    public readonly IEnumerable<Query> Queries;

    protected QuerySet(IEnumerable<Query> queries)
    {
      if (queries == null)
        throw new ArgumentNullException(nameof(queries));

      var queryList = new List<Query>();

      foreach (var query in queries)
      {
        if (query == null)
          throw new ArgumentNullException(nameof(queries), Resources.QuerySet_Exception);
        // Only a set of the same T is inlined. So (a & b) & c holds three queries, but (a | b) & c
        // keeps the union as one element.
        var querySet = query as QuerySet<T>;
        if (querySet != null)
          queryList.AddRange(querySet.Queries);
        else
          queryList.Add(query);
      }

      // Empty input is also rejected with ArgumentNullException rather than ArgumentException.
      if (queryList.Count == 0)
        throw new ArgumentNullException(nameof(queries));

      Queries = queryList;
    }

    public override string ToString()
    {
      // The joined text is built on the first call and cached for later calls.
      return myStringPresentation ?? (myStringPresentation = string.Join(DebugSign, Queries.Select(query => query.ToString()).ToArray()));
    }

    protected abstract string DebugSign { get; }
  }
}
