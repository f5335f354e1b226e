/*
 * Singleton entry point for object queries. It groups the type, interface, namespace, assembly and
 * generation property singletons and offers two parameterless queries.
 */
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Properties
{
  public sealed class ObjectProperty
  {
    public readonly TypeProperty Type = TypeProperty.Instance;

    public readonly InterfaceProperty Interface = InterfaceProperty.Instance;

    public readonly NamespaceProperty Namespace = NamespaceProperty.Instance;

    public readonly AssemblyProperty Assembly = AssemblyProperty.Instance;

    public readonly GenerationProperty Generation = GenerationProperty.Instance;

    private ObjectProperty() {}

    public static readonly ObjectProperty Instance = new ObjectProperty();

    public Query LeakedOnEventHandler()
    {
      // Neither query has operands, so null is passed; only the expression type and the operation
      // tell them apart.
      return new QueryExpression(null, Operation.Equal, ExpressionType.EventHandlerAutoInspection);
    }

    public Query IsNotDominated()
    {
      return new QueryExpression(null, Operation.NotEqual, ExpressionType.Dominated);
    }
  }
}
