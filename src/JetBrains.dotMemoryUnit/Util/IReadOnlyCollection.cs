using System.Collections.Generic;

namespace JetBrains.dotMemoryUnit.Util
{
  /// <summary>
  /// A collection that can be counted, enumerated and read by index, but not changed.
  /// </summary>
  public interface IReadOnlyCollection<T> : IEnumerable<T>
  {
    int Count { get; }
    T this[int index] { get; }
  }
}
