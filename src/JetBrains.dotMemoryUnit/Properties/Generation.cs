/*
 * Gen1 is zero, so default(Generation) yields Gen1; LOH is two.
 */
namespace JetBrains.dotMemoryUnit.Properties
{
  public enum Generation
  {
    Gen1,
    Gen2,
    LOH
  }
}
