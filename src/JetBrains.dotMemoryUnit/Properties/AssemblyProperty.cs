/*
 * Singleton that builds assembly filters as Query objects. Assembly values are reduced to their
 * FullName and take the same path as string patterns. That path ends in a QueryExpression of type
 * Assembly, with Equal for the positive forms and NotEqual for the negative ones.
 */
using System;
using System.Linq;
using System.Reflection;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Properties
{
  public class AssemblyProperty
  {
    public static readonly AssemblyProperty Instance = new AssemblyProperty();

    private AssemblyProperty()
    {
    }

    /// <summary>
    /// Returns a Query instead of a bool, so "property == assembly" builds a filter; a null left
    /// operand throws.
    /// </summary>
    public static Query operator ==(AssemblyProperty property, Assembly assembly)
    {
      if (ReferenceEquals(property, null))
      {
        throw new ArgumentNullException();
      }

      return property.Is(assembly);
    }

    public static Query operator !=(AssemblyProperty property, Assembly assembly)
    {
      if (ReferenceEquals(property, null))
      {
        throw new ArgumentNullException();
      }

      return property.IsNot(assembly);
    }

    public Query Is(params Assembly[] assemblies)
    {
      return Like(assemblies.Select(assembly => assembly.FullName).ToArray());
    }

    public Query IsNot(params Assembly[] assemblies)
    {
      return NotLike(assemblies.Select(assembly =>  assembly.FullName).ToArray());
    }

    public Query Like(params string[] assemblyPattern)
    {
      if (assemblyPattern.Length == 0)
      {
        throw new ArgumentException();
      }

      // Sorts the caller's array in place, after an empty list has already been rejected.
      Array.Sort(assemblyPattern);
      return new QueryExpression(assemblyPattern, Operation.Equal, ExpressionType.Assembly);
    }

    public Query NotLike(params string[] assemblyPattern)
    {
      if (assemblyPattern.Length == 0)
      {
        throw new ArgumentException();
      }

      Array.Sort(assemblyPattern);
      return new QueryExpression(assemblyPattern, Operation.NotEqual, ExpressionType.Assembly);
    }
  }
}
