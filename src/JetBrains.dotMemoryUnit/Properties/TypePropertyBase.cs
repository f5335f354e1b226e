/*
 * Shared query building for type-based properties. Type lists are checked by the subclass,
 * converted to names by GetTypeName, sorted and wrapped in QueryExpressions. Wildcard strings are
 * stripped of spaces and sorted. Subclasses choose the ExpressionType for plain, open generic and
 * wildcard lists. GetTypeName writes closed generics with angle brackets and arrays with bracket
 * suffixes, outermost first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Properties
{
  public abstract class TypePropertyBase
  {
    private const string GenericDetailsSeparator = "`";
    private const string GenericOpenBrace = "<";
    private const string GenericCloseBrace = ">";
    private const string GenericArgumentDelimeter = ", ";
    public const string ArrayOpenBrace = "[";
    public const string ArrayCloseBrace = "]";
    public const string ArrayRankDelimiter = ",";

    protected abstract TypePropertyBase PropertyInstance { get; }

    public Query Is<T>()
    {
      // Goes through the subclass singleton, so Is<T> gives the same result on any instance.
      return PropertyInstance.Is(typeof(T));
    }

    public Query IsNot<T>()
    {
      return PropertyInstance.IsNot(typeof(T));
    }

    public Query Is(params Type[] typeList)
    {
      return CreateQuery(Operation.Equal, typeList);
    }

    public Query IsNot(params Type[] typeList)
    {
      return CreateQuery(Operation.NotEqual, typeList);
    }

    public Query Like(params string[] typeWildcard)
    {
      return CreateLikeQuery(Operation.Equal, typeWildcard);
    }

    public Query NotLike(params string[] typeWildcard)
    {
      return CreateLikeQuery(Operation.NotEqual, typeWildcard);
    }

    private Query CreateLikeQuery(Operation operation, params string[] typeWildcard)
    {
      if (typeWildcard.Length == 0 || typeWildcard.Any(string.IsNullOrEmpty))
      {
        throw new ArgumentException("Specify type");
      }

      for (int i = 0; i < typeWildcard.Length; i++)
      {
        // Changes the caller's array, so "Foo< Bar >" becomes "Foo<Bar>".
        typeWildcard[i] = typeWildcard[i].Replace(" ", String.Empty);
      }

      Array.Sort(typeWildcard);
      return new QueryExpression(typeWildcard, operation, LikeExpressionType);
    }

    private Query CreateQuery(Operation operation, Type[] typeList)
    {
      if (typeList == null)
      {
        throw new ArgumentNullException("typeList");
      }

      AssertArguments(typeList);

      // Open generic definitions and all other types become separate expressions joined by Union;
      // Is(typeof(List<>), typeof(string)) gives one open generic expression and one plain one.
      return Union.Create(
        typeList
          .GroupBy(type => type.IsGenericTypeDefinition)
          .Select(group => new
            QueryExpression(TypesToNames(group), operation, group.Key ? OpenGenericExpressionType : ExpressionType))
          .Cast<Query>()
          .ToArray()
        );
    }

    protected abstract void AssertArguments(Type[] types);
    protected abstract ExpressionType OpenGenericExpressionType { get; }

    protected abstract ExpressionType LikeExpressionType { get; }

    protected abstract ExpressionType ExpressionType { get; }

    private static string[] TypesToNames(IEnumerable<Type> types)
    {
      var names = types.Select(GetTypeName).ToArray();
      Array.Sort(names);

      return names;
    }

    internal static string GetTypeName(Type type)
    {
      // Checked before IsGenericType, which is also true for definitions; List<> keeps its
      // FullName "System.Collections.Generic.List`1".
      if (type.IsGenericTypeDefinition)
      {
        return GetDefaultTypeName(type);
      }

      if (type.IsGenericType)
      {
        return GetGenericTypeName(type);
      }

      if (type.IsArray)
      {
        return GetArrayTypeName(type);
      }

      return GetDefaultTypeName(type);
    }

    private static string GetDefaultTypeName(Type type)
    {
      return type.FullName;
    }

    private static string GetGenericTypeName(Type type)
    {
      // For List<int>, the FullName is cut at the backtick to "System.Collections.Generic.List"
      // and the arguments are named recursively, giving
      // "System.Collections.Generic.List<System.Int32>".
      return ComposeGenericTypeName(GetGenericTypeDefinition(GetDefaultTypeName(type)),
        type.GetGenericArguments().Select(GetTypeName).ToArray());
    }

    public static string ComposeGenericTypeName(string typeName, string[] genericArgumentNames)
    {
      var builder = new StringBuilder(typeName);
      builder.Append(GenericOpenBrace);
      builder.Append(string.Join(GenericArgumentDelimeter, genericArgumentNames));
      builder.Append(GenericCloseBrace);
      return builder.ToString();
    }

    private static string GetArrayTypeName(Type type)
    {
      var arrayBraces = new List<string>();
      while (type.IsArray)
      {
        var dimensionsDelimiters = new StringBuilder();
        // A rank-n level contributes n - 1 commas, so int[,] gives "[,]".
        for (int i = 1; i < type.GetArrayRank(); i++)
        {
          dimensionsDelimiters.Append(ArrayRankDelimiter);
        }

        // Braces are collected from the outermost array inward. For C# int[][,], the outer vector
        // yields "[]" and its int[,] element yields "[,]", giving "System.Int32[][,]".
        arrayBraces.Add(ArrayOpenBrace + dimensionsDelimiters + ArrayCloseBrace);

        type = type.GetElementType();
      }

      // The innermost element type is named recursively, so a generic element also gets angle
      // brackets.
      var builder = new StringBuilder(GetTypeName(type));
      foreach (var brace in arrayBraces)
      {
        builder.Append(brace);
      }

      return builder.ToString();
    }

    public static string GetGenericTypeDefinition(string typeName)
    {
      // The name must contain a backtick; otherwise IndexOf returns -1 and Substring throws
      // ArgumentOutOfRangeException.
      return typeName.Substring(0, typeName.IndexOf(GenericDetailsSeparator, StringComparison.Ordinal));
    }
  }
}
