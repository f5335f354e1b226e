/*
 * Base of all queries. & always builds an Intersection, while | treats a null side as absent, so
 * null | q gives q and two nulls give null.
 */
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [DataContract(Name = "Query")]
  public abstract class Query
  {
    public static Query operator &(Query left, Query right) {
      return new Intersection(new[] { left, right });
    }

    public static Query operator | (Query left, Query right)
    {
      if (left == null)
        return right;
      if (right == null)
        return left;
      return Union.Create(new[] { left, right });
    }
  }
}
