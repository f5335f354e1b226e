/*
 * Two values telling whether something comes from the old or the new snapshot.
 */
namespace JetBrains.dotMemoryUnit
{
  public enum Origin
  {
    OldSnapshot, NewSnapshot
  }
}
