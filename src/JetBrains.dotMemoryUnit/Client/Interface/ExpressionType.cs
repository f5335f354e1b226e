/*
 * Int-backed enum of expression kinds; members take implicit values 0 through 17 by position, so
 * reordering or inserting shifts later numbers.
 */
namespace JetBrains.dotMemoryUnit.Client.Interface
{
  public enum ExpressionType : int
  {
    Snapshot,
    EventHandlerAutoInspection,
    Comparison,
    NewMemory,
    DeadMemory,
    SurvivedMemory,
    Traffic,
    Assembly,
    Type,
    TypeLike,
    OpenGenericType,
    Interface,
    OpenGenericInterface,
    InterfaceLike,
    Namespace,
    Generation,
    RetainedObjectSet,
    Dominated
  }
}
