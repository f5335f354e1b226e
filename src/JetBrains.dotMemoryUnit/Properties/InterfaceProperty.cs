/*
 * Singleton TypePropertyBase variant for interfaces. The base class builds the queries, and this
 * class supplies the singleton, the argument check and the expression kinds for open generic,
 * wildcard and plain interface lists.
 */
using System;
using System.Linq;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Properties
{
  public class InterfaceProperty : TypePropertyBase
  {
    public static readonly InterfaceProperty Instance = new InterfaceProperty();

    private InterfaceProperty()
    {
    }

    public static Query operator ==(InterfaceProperty property, Type type)
    {
      if (ReferenceEquals(property, null))
      {
        throw new ArgumentNullException();
      }

      return property.Is(type);
    }

    public static Query operator !=(InterfaceProperty property, Type type)
    {
      if (ReferenceEquals(property, null))
      {
        throw new ArgumentNullException();
      }

      return property.IsNot(type);
    }

    /// <summary>
    /// Target of the generic Is&lt;T&gt; and IsNot&lt;T&gt; calls in the base class.
    /// </summary>
    protected override TypePropertyBase PropertyInstance
    {
      get { return Instance; }
    }

    protected override void AssertArguments(Type[] typeList)
    {
      // A single non-interface type rejects the whole list before any query is built.
      if (typeList.Any(type => !type.IsInterface))
      {
        throw new ArgumentException(Resources.InterfaceProperty_InvalidTypeException);
      }
    }

    protected override ExpressionType OpenGenericExpressionType
    {
      get { return ExpressionType.OpenGenericInterface; }
    }

    protected override ExpressionType LikeExpressionType
    {
      get
      {
        return ExpressionType.InterfaceLike;
      }
    }

    protected override ExpressionType ExpressionType
    {
      get { return ExpressionType.Interface; }
    }
  }
}
