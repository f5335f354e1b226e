/*
 * Singleton that turns namespace wildcard strings into Namespace QueryExpressions, with Equal for
 * Like and NotEqual for NotLike.
 */
using System;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Properties
{
  public class NamespaceProperty
  {
    public static readonly NamespaceProperty Instance = new NamespaceProperty();

    private NamespaceProperty()
    {
    }

    public Query Like(params string[] namespaceWildcard)
    {
      // Empty input also throws ArgumentNullException. Unlike the type and assembly properties,
      // the wildcards are neither sorted nor stripped of spaces.
      if (namespaceWildcard == null || namespaceWildcard.Length == 0)
      {
        throw new ArgumentNullException();
      }

      return new QueryExpression(namespaceWildcard, Operation.Equal, ExpressionType.Namespace);
    }

    public Query NotLike(params string[] namespaceWildcard)
    {
      if (namespaceWildcard == null || namespaceWildcard.Length == 0)
      {
        throw new ArgumentNullException();
      }

      return new QueryExpression(namespaceWildcard, Operation.NotEqual, ExpressionType.Namespace);
    }
  }
}
