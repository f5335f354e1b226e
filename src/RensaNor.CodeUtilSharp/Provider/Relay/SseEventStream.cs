using System.Net.ServerSentEvents;
using System.Reactive.Linq;

namespace RensaNor.CodeUtilSharp.Provider.Relay;

/// <summary>
/// Reads server-sent events as an observable.
/// </summary>
internal static class SseEventStream
{
    /// <summary>
    /// Each subscription opens its own stream and emits every event read from it, completing when the
    /// stream ends; disposing the subscription cancels the read and disposes the stream.
    /// </summary>
    public static IObservable<SseItem<string>> Create(Func<CancellationToken, Task<Stream>> openStream) =>
        Observable.Create<SseItem<string>>(async (observer, cancellationToken) =>
        {
            await using var stream = await openStream(cancellationToken);
            await foreach (var item in SseParser.Create(stream).EnumerateAsync(cancellationToken))
                observer.OnNext(item);
        });
}
