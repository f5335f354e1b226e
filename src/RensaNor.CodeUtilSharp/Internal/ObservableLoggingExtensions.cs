using System.Reactive.Linq;
using Microsoft.Extensions.Logging;

namespace RensaNor.CodeUtilSharp.Internal;

internal static class ObservableLoggingExtensions
{
    /// <summary>
    /// Logs each element as it passes, with the message, at the given level.
    /// </summary>
    public static IObservable<T> Log<T>(this IObservable<T> source, ILogger logger, LogLevel logLevel, string message) =>
        source.Do(x => logger.Log(logLevel, "{Message}: {Value}", message, x));

    /// <summary>
    /// Logs each element as it passes, with the message, at debug level.
    /// </summary>
    public static IObservable<T> Log<T>(this IObservable<T> source, ILogger logger, string message) =>
        source.Log(logger, LogLevel.Debug, message);
}
