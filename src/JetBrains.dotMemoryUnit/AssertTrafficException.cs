/*
 * A serializable exception for traffic assertion failures, with a helper that recognises it by its
 * full type name.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class AssertTrafficException : Exception
{
  protected AssertTrafficException(SerializationInfo info, StreamingContext context)
    : base(info, context)
  {
  }

  public AssertTrafficException(string message)
    : base(message)
  {
  }

  /// <summary>
  /// Matches on FullName, so an instance whose type comes from another loaded copy of this assembly
  /// still counts.
  /// </summary>
  internal static bool VersionSafeIs(object instance)
  {
    return instance != null && instance.GetType().FullName == typeof(AssertTrafficException).FullName;
  }
}
