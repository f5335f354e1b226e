/*
 * Int-backed operator; None is zero, so it is the default value.
 */
namespace JetBrains.dotMemoryUnit.Client.Interface
{
  public enum Operation : int
  {
    None,
    Equal,
    NotEqual
  }
}
