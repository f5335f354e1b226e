/*
 * Singleton entry point for traffic queries. It exposes the same type, interface, namespace and
 * assembly singletons as ObjectProperty, but no generation property.
 */
using JetBrains.dotMemoryUnit.Client.Interface;

namespace JetBrains.dotMemoryUnit.Properties
{
  public class TrafficProperty
  {
    public readonly TypeProperty Type = TypeProperty.Instance;

    public readonly InterfaceProperty Interface = InterfaceProperty.Instance;

    public readonly NamespaceProperty Namespace = NamespaceProperty.Instance;

    public readonly AssemblyProperty Assembly = AssemblyProperty.Instance;

    private TrafficProperty() {}

    public static readonly TrafficProperty Instance = new TrafficProperty();
  }
}
