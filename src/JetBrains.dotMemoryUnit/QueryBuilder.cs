using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Properties;

namespace JetBrains.dotMemoryUnit
{
    /// <summary>
    /// Entry points that turn a lambda over the property singletons into query expression arrays;
    /// the query engine evaluates the arrays lazily through DotMemoryUnitProxy.
    /// </summary>
    public static class QueryBuilder
    {
        /// <summary>
        /// Create query based on the specific object properties
        /// </summary>
        /// <param name="query">Named properties that describe query</param>
        public static ObjectSetQuery GetObjects(System.Func<ObjectProperty, Query> query)
        {
            // The lambda is invoked once, right away, so whatever it reads is captured when the
            // query is built, not when it runs.
            return new ObjectSetQuery(new[] { query.Invoke(ObjectProperty.Instance) });
        }
        
        /// <summary>
        /// Create query for allocated/collected traffic based on the specific object properties
        /// </summary>
        /// <param name="query">Named properties that describe query</param>
        public static TrafficQuery TrafficQuery(System.Func<TrafficProperty, Query> query)
        {
            return new TrafficQuery(new[] { query.Invoke(TrafficProperty.Instance) });
        }

        /// <summary>
        /// Every query chain built from a snapshot starts with this expression, which carries only
        /// the snapshot id.
        /// </summary>
        internal static Query CreateSnapshotQuery(int id)
        {
            return new QueryExpression(id, Operation.None, ExpressionType.Snapshot);
        }

        internal static Query CreateComparisonQuery(SnapshotPair snapshotPair)
        {
            return new QueryExpression(snapshotPair, Operation.None, ExpressionType.Comparison);
        }
        
        /// <summary>
        /// The traffic expression holds the ordered pair (from, to), so swapping the arguments
        /// gives a different query.
        /// </summary>
        internal static Traffic CreateTrafficQuery(int from, int to)
        {
            return new Traffic(new QueryExpression(new SnapshotPair(from, to), Operation.None, ExpressionType.Traffic));
        }

        /// <summary>
        /// Kept with this signature because an older client finds and calls it; removing or
        /// renaming it breaks that caller.
        /// </summary>
        [System.Obsolete("Need for <= 2.2 where DotMemoryUnitClient calls this method to create query based on AssertTrafficAttribute")]
        internal static Traffic CreateTrafficQuery(int from, int to, AssertTrafficAttribute attribute)
        {
            return attribute.CreateQuery(from, to);
        }
    }
}
