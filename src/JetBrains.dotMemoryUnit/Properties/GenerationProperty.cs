/*
 * Singleton that turns one or more Generation values into a QueryExpression of type Generation.
 * The == operator and Is give Equal, and the != operator and IsNot give NotEqual.
 */
using System;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Properties
{
  public class GenerationProperty
  {
    public static readonly GenerationProperty Instance = new GenerationProperty();

    private GenerationProperty()
    {
    }

    /// <summary>
    /// A null property operand throws instead of comparing.
    /// </summary>
    public static Query operator ==(GenerationProperty property, Generation generation)
    {
      if (ReferenceEquals(property, null))
      {
        throw new ArgumentNullException();
      }

      return property.Is(generation);
    }

    public static Query operator !=(GenerationProperty property, Generation generation)
    {
      if (ReferenceEquals(property, null))
      {
        throw new ArgumentNullException();
      }

      return property.IsNot(generation);
    }

    public Query Is(params Generation[] generations)
    {
      // An empty list is reported with ArgumentNullException, the same as a null one. The values
      // are passed on unsorted and unchanged.
      if (generations == null || generations.Length == 0)
      {
        throw new ArgumentNullException();
      }

      return new QueryExpression(generations, Operation.Equal, ExpressionType.Generation);
    }

    public Query IsNot(params Generation[] generations)
    {
      if (generations == null || generations.Length == 0)
      {
        throw new ArgumentNullException();
      }

      return new QueryExpression(generations, Operation.NotEqual, ExpressionType.Generation);
    }
  }
}
