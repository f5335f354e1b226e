/*
 * A single query leaf holding an argument, an operation and an expression type, each serialized as
 * a data member. ToString renders the three as text.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace JetBrains.dotMemoryUnit.Client.Interface
{
  [DataContract(Name = "QueryExpression")]
  public class QueryExpression : Query
  {
    [DataMember(Name = "Argument")]
    private readonly object myArgument;

    [DataMember(Name = "Operation")]
    private readonly Operation myOperation;

    [DataMember(Name = "ExpressionType")]
    private readonly ExpressionType myExpressionType;

    internal QueryExpression(object argument, Operation operation, ExpressionType expressionType)
    {
      myArgument = argument;
      myOperation = operation;
      myExpressionType = expressionType;
    }

    public object Argument => myArgument;

    public Operation Operation => myOperation;

    public ExpressionType ExpressionType => myExpressionType;

    public override string ToString()
    {
      string argumentText;
      // An array is copied into an object[] first because Array is not IEnumerable<object>; that
      // lets Select call ToString on each element. For a string[] of A and B the argument text is
      // A,B, placed after the expression type and operation with spaces between them.
      var array = Argument as Array;
      if (array == null)
        argumentText = Argument == null ? "null" : Argument.ToString();
      else
      {
        var args = new object[array.Length];
        Array.Copy(array, args, array.Length);
        argumentText = string.Join(",", args.Select(@object => @object.ToString()).ToArray());
      }

      return ExpressionType + " " + Operation + " " + argumentText;
    }
  }
}
