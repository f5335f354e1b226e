/*
 * Singleton that lets tests write "Type == typeof(X)" and get back a Query instead of a bool,
 * rejecting interface types and supplying the expression kinds that the base class uses when it
 * builds queries.
 */
using System;
using System.Linq;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Properties
{
  public class TypeProperty : TypePropertyBase
  {
    /// <summary>
    /// The private constructor keeps this the only instance, and PropertyInstance returns it too.
    /// </summary>
    public static readonly TypeProperty Instance = new TypeProperty();

    private TypeProperty()
    {
    }

    /// <summary>
    /// A null left operand throws before any query is built; otherwise the work is passed to Is,
    /// which is inherited.
    /// </summary>
    public static Query operator ==(TypeProperty property, Type type)
    {
      if (ReferenceEquals(property, null))
      {
        throw new ArgumentNullException();
      }

      return property.Is(type);
    }

    public static Query operator !=(TypeProperty property, Type type)
    {
      if (ReferenceEquals(property, null))
      {
        throw new ArgumentNullException();
      }

      return property.IsNot(type);
    }

    protected override TypePropertyBase PropertyInstance
    {
      get { return Instance; }
    }

    /// <summary>
    /// Any interface in the list rejects the whole call, even if the other types are classes.
    /// </summary>
    protected override void AssertArguments(Type[] typeList)
    {
      // Interfaces go through the Interface property; abstract classes are accepted here.
      if (typeList.Any(type => type.IsInterface))
      {
        throw new ArgumentException(Resources.TypeProperty_NotTypeException);
      }
    }

    protected override ExpressionType OpenGenericExpressionType
    {
      get { return ExpressionType.OpenGenericType; }
    }

    protected override ExpressionType LikeExpressionType
    {
      get { return ExpressionType.TypeLike; }
    }

    /// <summary>
    /// Closed types use this kind, and open generic definitions use OpenGenericExpressionType.
    /// </summary>
    protected override ExpressionType ExpressionType
    {
      get { return ExpressionType.Type; }
    }
  }
}
