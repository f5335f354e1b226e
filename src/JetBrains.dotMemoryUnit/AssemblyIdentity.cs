/*
 * Declares an empty public class with no members or behavior.
 */
namespace JetBrains.dotMemoryUnit
{
  public class AssemblyIdentity
  {
  }
}
