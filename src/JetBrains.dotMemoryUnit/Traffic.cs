/*
 * Holds a list of traffic query expressions and evaluates them through DotMemoryUnitProxy on first
 * use, caching the results in the struct's own fields. Where returns a new Traffic with one more
 * expression and empty caches. AllocatedMemory, CollectedMemory and ToString share one evaluated
 * TrafficInfo. GroupByType evaluates the grouped form and also fills that total if it is still
 * missing.
 */
using System;
using System.Linq;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Client;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit
{
    public struct Traffic
    {
        private readonly Query[] myExpressions;

        /// <summary>
        /// The caches live in this struct value, so a copy taken before evaluation will evaluate
        /// again on its own.
        /// </summary>
        private TrafficInfo? myTrafficInfo;
        private IReadOnlyCollection<TypeTrafficInfo> myTypeTrafficInfo;

        internal Traffic(params Query[] expressions)
        {
            myExpressions = expressions;
            myTrafficInfo = null;
            myTypeTrafficInfo = null;
        }

        public Traffic Where(System.Func<Properties.TrafficProperty, Query> query)
        {
            return new Traffic(Util.Array.Concat(myExpressions, query.Invoke(Properties.TrafficProperty.Instance)));
        }

        public Traffic Where(TrafficQuery predicate)
        {
            return new Traffic(Util.Array.Concat(myExpressions, predicate.Expressions));
        }

        public MemoryInfo AllocatedMemory
        {
            get { return Result.Allocated; }
        }

        public MemoryInfo CollectedMemory
        {
            get { return Result.Collected; }
        }

        public IReadOnlyCollection<TypeTrafficInfo> GroupByType()
        {
            if (myTypeTrafficInfo != null)
                return myTypeTrafficInfo;

            TrafficInfoGroupedByType groupedByTypeTraffic = DotMemoryUnitProxy.EvaluateTrafficGroupedByType(myExpressions);
            myTypeTrafficInfo = GetTypeTrafficInfo(groupedByTypeTraffic);
            // Reuses the grouped result's total, so a later AllocatedMemory or CollectedMemory
            // read makes no second proxy call.
            if (!myTrafficInfo.HasValue)
                myTrafficInfo = groupedByTypeTraffic.TotalTrafficInfo;
            return myTypeTrafficInfo;
        }

        internal static IReadOnlyCollection<TypeTrafficInfo> GetTypeTrafficInfo(TrafficInfoGroupedByType trafficInfoGroupedByType)
        {
            // Types are restored once into a table. Each per-type record then looks up its name
            // and type in that table by TypeInfoIndex.
            TypeWithName.ChunkArray restoredTypes = TypeRestorer.Restore(trafficInfoGroupedByType.TypesInfo);
            return new TypeTrafficInfo.ChunkArray(trafficInfoGroupedByType.TrafficInfoByTypes.Count,
                trafficInfoGroupedByType.TrafficInfoByTypes.Select(x => new TypeTrafficInfo(x.TrafficInfo, restoredTypes[x.TypeInfoIndex].FullyQualifiedName, restoredTypes[x.TypeInfoIndex].Type)));
        }

        internal Query[] Expressions
        {
            get { return myExpressions; }
        }

        private TrafficInfo Result
        {
            get
            {
                if (!myTrafficInfo.HasValue)
                {
                    myTrafficInfo = DotMemoryUnitProxy.EvaluateTraffic(myExpressions);
                }

                return myTrafficInfo.Value;
            }
        }

        public override string ToString()
        {
            return Result.ToString();
        }
    }
}
