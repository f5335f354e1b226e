using System;
using JetBrains.dotMemoryUnit.Client.Interface;
using JetBrains.dotMemoryUnit.Properties;
using JetBrains.dotMemoryUnit.Util;

namespace JetBrains.dotMemoryUnit
{
  /// <summary>
  /// Represents set of managed objects at particular memory snapshot (does not nessassary represent all of them). 
  /// </summary>
  [Serializable]
  public class ObjectSet : ObjectSetBase
  {
    /// <summary>
    /// Each query narrows the one before it, in array order.
    /// </summary>
    internal ObjectSet(params Query[] expressions)
      : base(expressions)
    {
    }

    /// <summary>
    /// Returns objects that are directly and indirectly referenced by root objects
    /// from the set and that are not referenced by any other objects in the memory snapshot.
    /// </summary>
    /// <returns>A set of exclusively retained objects.</returns>
    public ObjectSet GetExclusivelyRetainedObjects()
    {
      // Adds a retained-set step after the current filters, so the order of steps decides what set
      // is retained.
      return new ObjectSet(Util.Array.Concat<Query>(Expressions, new QueryExpression(null, Operation.None, ExpressionType.RetainedObjectSet)));
    }
  }
}
