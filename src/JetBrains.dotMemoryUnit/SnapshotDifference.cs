using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Kernel;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit
{
    /// <summary>
    /// Provides the ability to get differences between two snapshots
    /// </summary>
    public struct SnapshotDifference
    {
        /// <summary>
        /// The comparison expression always comes first in every object set built below, ahead of
        /// the new, dead or survived selector.
        /// </summary>
        private readonly Query myComparisonExpression;

        /// <summary>
        /// Only the ids are kept, so the snapshots themselves can be dropped once the difference is
        /// built.
        /// </summary>
        internal SnapshotDifference(Snapshot snapshot1, Snapshot snapshot2)
        {
            myComparisonExpression = QueryBuilder.CreateComparisonQuery(new SnapshotPair(snapshot1.Id, snapshot2.Id));
        }
        
        /// <summary>
        /// Returns objects that are new
        /// </summary>
        /// <param name="query">Predicate to filter result</param>
        public ObjectSet GetNewObjects(System.Func<ObjectProperty, Query> query = null)
        {
            // Order matters: comparison, then selector, then the optional filter. A null query
            // returns the unfiltered set.
            var objectSet = new ObjectSet(new Query[] { myComparisonExpression, new QueryExpression(null, Operation.None, ExpressionType.NewMemory) });
            if (query != null)
                return new ObjectSet(Util.Array.Concat(objectSet.Expressions, query.Invoke(ObjectProperty.Instance)));
            return objectSet;
        }

        /// <summary>
        /// Returns objects that are dead
        /// </summary>
        /// <param name="query">Predicate to filter result</param>
        public ObjectSet GetDeadObjects(System.Func<ObjectProperty, Query> query = null)
        {
            // Same layout as GetNewObjects, with DeadMemory as the selector.
            var objectSet = new ObjectSet(new Query[] { myComparisonExpression, new QueryExpression(null, Operation.None, ExpressionType.DeadMemory) });
            if (query != null)
                return new ObjectSet(Util.Array.Concat(objectSet.Expressions, query.Invoke(ObjectProperty.Instance)));
            return objectSet;
        }
        
        /// <summary>
        /// Returns objects that were alive in the new snapshot and survived 
        /// </summary>
        /// <param name="query">Predicate to filter result</param>
        public ObjectSet GetSurvivedObjects(System.Func<ObjectProperty, Query> query)
        {
            return GetSurvivedObjects(Origin.NewSnapshot, query);
        }

        /// <summary>
        /// Returns objects that need to be checked whether they are survived or not.
        /// </summary>
        /// <param name="from">Origin of the objects (could be either old alive or new).</param>
        /// <param name="query">Predicate to filter result</param>
        public ObjectSet GetSurvivedObjects(Origin from = Origin.NewSnapshot, System.Func<ObjectProperty, Query> query = null)
        {
            // The origin is stored as the expression's argument; the default, Origin.NewSnapshot,
            // matches the single-argument overload.
            var objectSet = new ObjectSet(new Query[] { myComparisonExpression, new QueryExpression(from, Operation.None, ExpressionType.SurvivedMemory) });
            if (query != null)
                return new ObjectSet(Util.Array.Concat(objectSet.Expressions, query.Invoke(ObjectProperty.Instance)));
            return objectSet;
        }
    }
}
