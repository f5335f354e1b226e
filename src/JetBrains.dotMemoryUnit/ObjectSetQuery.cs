using System;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Builds a chain of filters without touching a snapshot; it is evaluated only when passed to
  /// ObjectSetBase.GetObjects.
  /// </summary>
  public struct ObjectSetQuery
  {
    private readonly Query[] myExpressions;

    internal ObjectSetQuery(Query[] expressions)
    {
      myExpressions = expressions;
    }

    /// <summary>
    /// Returns set of objects that matches the query.
    /// </summary>
    /// <param name="query">Set of managed objects defined by user.</param>
    /// <returns>A set of managed objects corresponding to given search criteria.</returns>
    public ObjectSetQuery GetObjects(Func<ObjectProperty, Query> query)
    {
      // Returns a new query with the filter added at the end; this one is left as it is.
      return new ObjectSetQuery(Util.Array.Concat<Query>(Expressions, query(ObjectProperty.Instance)));
    }

    internal Query[] Expressions
    {
      get { return myExpressions; }
    }
  }
}
