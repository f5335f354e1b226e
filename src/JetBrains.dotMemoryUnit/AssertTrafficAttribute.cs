/*
 * A method attribute that sets limits on allocated object count and allocated byte size, and
 * optionally filters the traffic by types, interfaces and namespaces. Each filter setter stores
 * its array and rebuilds one combined query from whichever filters are set. CreateQuery narrows a
 * traffic query between two points with that stored query. The name getters read arguments back
 * out of the stored query rather than out of the arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Several of these attributes can be stacked on one method, and derived overrides inherit them.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
  [DataContract(Name = "AssertTrafficAttribute")]
  public class AssertTrafficAttribute : Attribute
  {
    /// <summary>
    /// Nullable so that "not set" stays distinct from a limit of zero.
    /// </summary>
    [DataMember(Name = "AllocatedSizeInBytes")]
    private long? myAllocatedSizeInBytes;

    [DataMember(Name = "AllocatedObjectCount")]
    private int? myAllocatedObjectCount;

    /// <summary>
    /// The only filter state that is serialized; the three arrays below carry no DataMember and are
    /// kept just to rebuild this query.
    /// </summary>
    [DataMember(Name = "TrafficQuery")]
    private Query myTrafficQuery;
    string[] myNamespaces;
    Type[] myTypes;
    Type[] myInterfaces;

    public bool Valid
    {
      get
      {
        // At least one limit must be set, and any limit that is set must be non-negative; for
        // example, a count of 0 alone is valid, while no limits at all is not.
        if (!myAllocatedObjectCount.HasValue && !myAllocatedSizeInBytes.HasValue)
        {
          return false;
        }

        if (myAllocatedObjectCount.HasValue && myAllocatedObjectCount.Value < 0)
        {
          return false;
        }

        if (myAllocatedSizeInBytes.HasValue && myAllocatedSizeInBytes.Value < 0)
        {
          return false;
        }

        return true;
      }
    }

    public long AllocatedSizeInBytes
    {
      // An unset limit reads back as long.MinValue, so check Valid or the field before trusting
      // this value.
      get { return myAllocatedSizeInBytes ?? long.MinValue; }
      set { myAllocatedSizeInBytes = value; }
    }

    public int AllocatedObjectsCount
    {
      get { return myAllocatedObjectCount ?? int.MinValue; }
      set { myAllocatedObjectCount = value; }
    }

    public Type[] Types
    {
      get { return myTypes; }
      set
      {
        if (value == null)
          throw new ArgumentNullException();
        if (value.Length == 0)
          throw new ArgumentException();
        myTypes = value;
        // Rebuilt on every set, so the query always reflects all three filter arrays together.
        myTrafficQuery = ReCreateQuery();
      }
    }

    public Type[] Interfaces
    {
      get { return myInterfaces; }
      set
      {
        if (value == null)
          throw new ArgumentNullException();
        if (value.Length == 0)
          throw new ArgumentException();
        myInterfaces = value;
        myTrafficQuery = ReCreateQuery();
      }
    }

    public string[] Namespaces
    {
      get
      {
        // Read back from the query's first Namespace expression, so this is null until a namespace
        // filter has been applied.
        return GetQueryArguments(type => type == ExpressionType.Namespace);
      }
      set
      {
        if (value.Length == 0)
        {
          throw new ArgumentException(Resources.AssertTraffic_Attribute_EmptyNamespacesArray);
        }

        // Rejects any null or empty entry, not just an empty array.
        if (value.Any(string.IsNullOrEmpty))
        {
          throw new ArgumentException(Resources.AssertTraffic_Attribute_EmptyNamespaceString);
        }

        myNamespaces = value;
        myTrafficQuery = ReCreateQuery();
      }
    }

    public string[] TypeNames
    {
      get
      {
        return GetQueryArguments(type => type == ExpressionType.Type || type == ExpressionType.OpenGenericType);
      }
    }

    public string[] InterfaceNames
    {
      get
      {
        return GetQueryArguments(type => type == ExpressionType.Interface || type == ExpressionType.OpenGenericInterface);
      }
    }

    /// <summary>
    /// For a union, this takes the first member whose expression type matches the predicate; for a
    /// single query, it tests that query itself. Every member is cast to QueryExpression.
    /// </summary>
    private string[] GetQueryArguments(Predicate<ExpressionType> predicate) 
    {
      if (myTrafficQuery == null)
      {
        return null;
      }

      var unionQuery = myTrafficQuery as Union;
      var queryExpression = unionQuery != null
        ? unionQuery.Queries.Cast<QueryExpression>().FirstOrDefault(expression => predicate(expression.ExpressionType))
        : predicate(((QueryExpression)myTrafficQuery).ExpressionType) ? (QueryExpression)myTrafficQuery : null;

      if (queryExpression != null)
      {
        // Yields null when the matching expression's argument is not a string array.
        return queryExpression.Argument as string[];
      }

      return null;
    }

    /// <summary>
    /// Adds the filters in a fixed order: types, interfaces, namespaces. With types and namespaces
    /// set, the result is a union of two; with only interfaces set, it is that query alone; with
    /// none set, it is null.
    /// </summary>
    private Query ReCreateQuery()
    {
      var queries = new List<Query>();

      if (myTypes != null)
      {
        queries.Add(JetBrains.dotMemoryUnit.Properties.TrafficProperty.Instance.Type.Is(myTypes));
      }

      if (myInterfaces != null)
      {
        queries.Add(JetBrains.dotMemoryUnit.Properties.TrafficProperty.Instance.Interface.Is(myInterfaces));
      }

      if (myNamespaces != null)
      {
        queries.Add(JetBrains.dotMemoryUnit.Properties.TrafficProperty.Instance.Namespace.Like(myNamespaces));
      }

      if (queries.Count == 0)
        return null;
      if (queries.Count == 1)
        return queries[0];
      return Union.Create(queries);
    }

    public Traffic CreateQuery(int from, int to)
    {
      Traffic query = QueryBuilder.CreateTrafficQuery(from, to);
      if (myTrafficQuery != null)
      {
        // The lambda ignores its argument and always supplies the stored combined filter.
        return query.Where(_ => myTrafficQuery);
      }
      return query;
    }
  }
}
