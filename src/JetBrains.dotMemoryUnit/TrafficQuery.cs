/*
 * Builds a traffic filter as a growing array of query expressions. Each Where returns a new value
 * with one more expression and leaves the original unchanged.
 */
using System;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit
{
    public struct TrafficQuery
    {
        private readonly Query[] myExpressions;
        
        internal TrafficQuery(Query[] expressions)
        {
            myExpressions = expressions;
        }

        public TrafficQuery Where(System.Func<Properties.TrafficProperty, Query> query)
        {
            // A null lambda is rejected here, before any array is built.
            if (query == null)
                throw new ArgumentNullException("query");
            
            return new TrafficQuery(Util.Array.Concat(myExpressions, query.Invoke(Properties.TrafficProperty.Instance)));
        }
        
        internal Query[] Expressions
        {
            get { return myExpressions; }
        }
    }
}
