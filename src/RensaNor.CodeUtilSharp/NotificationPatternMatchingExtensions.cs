using System;
using System.Reactive;

/// <summary>
/// Provides extension methods for pattern matching on <see cref="Notification{T}"/> types.
/// </summary>
static class NotificationPatternMatchingExtensions
{
    /// <summary>
    /// Converts a <see cref="Notification{T}"/> to a <see cref="MatchableNotification{T}"/>.
    /// </summary>
    public static MatchableNotification<T> Match<T>(this Notification<T> notification)
    {
        // The value is read only when HasValue is true, because an OnError or OnCompleted
        // notification carries no value. Those kinds get default(T) in its place, so a caller can
        // deconstruct every kind the same way and tell them apart by Kind or Exception.
        return new MatchableNotification<T>(
            notification.HasValue,
            notification.Kind,
            notification.HasValue ? notification.Value : default,
            notification.Exception);
    }

    /// <summary>
    /// Represents a <see cref="Notification{T}"/> that can be pattern-matched or deconstructed.
    /// </summary>
    public record struct MatchableNotification<T>(
        bool HasValue,
        NotificationKind Kind,
        T? Value,
        Exception? Exception);
}
