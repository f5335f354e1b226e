/*
 * Builds exception messages that carry the details of wrapped exceptions. A wrapped
 * DotMemoryUnitException lends its message, stack trace and inner chain. Any other exception is
 * placed after a given or default message as each inner exception's full ToString.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

[Serializable]
public class DotMemoryUnitException : Exception
{
  public DotMemoryUnitException(string message)
    : base(message)
  {
  }

  public DotMemoryUnitException(Exception innerException)
    : base(FormatMessage(innerException))
  {
  }

  public DotMemoryUnitException(string message, Exception innerException)
    : base(FormatMessage(message, innerException))
  {
  }

  /// <summary>
  /// The message is formatted from one exception, while a different one is kept in
  /// PreservedException.
  /// </summary>
  internal DotMemoryUnitException(string message, Exception formatException, Exception preserveException)
    : base(FormatMessage(message, formatException))
  {
    PreservedException = preserveException;
  }

  protected DotMemoryUnitException(SerializationInfo info, StreamingContext context)
    : base(info, context)
  {
  }

  internal Exception PreservedException { get; private set; }

  private static string FormatMessage(Exception innerException)
  {
    if (innerException is DotMemoryUnitException)
    {
      var builder = new StringBuilder(innerException.Message);
      builder.AppendLine();
      builder.AppendLine();
      builder.AppendLine("Stack trace:");
      builder.AppendLine();
      builder.AppendLine(innerException.StackTrace);
      // The chain starts below the wrapped exception, because its own message and stack trace are
      // already written above.
      AppendInnerExceptions(innerException.InnerException, builder);
      return builder.ToString();
    }

    return FormatMessage(JetBrains.dotMemoryUnit.Properties.Resources.DotMemoryUnitException_DefaultMessage, innerException);
  }

  private static string FormatMessage(string message, Exception innerException)
  {
    // A wrapped DotMemoryUnitException discards the supplied message and uses its own text
    // instead.
    if (innerException is DotMemoryUnitException)
    {
      return FormatMessage(innerException);
    }

    var builder = new StringBuilder(message);
    builder.AppendLine();
    builder.AppendLine();
    AppendInnerExceptions(innerException, builder);
    return builder.ToString();
  }

  private static void AppendInnerExceptions(Exception innerException, StringBuilder sb)
  {
    // Walks the whole InnerException chain and appends a header and the full ToString for each
    // level; a null start appends nothing.
    for (Exception exception = innerException; exception != null; exception = exception.InnerException)
    {
      sb.AppendLine("Inner exception");
      sb.AppendLine();
      sb.AppendLine(exception.ToString());
      sb.AppendLine();
      sb.AppendLine();
    }
  }
}
