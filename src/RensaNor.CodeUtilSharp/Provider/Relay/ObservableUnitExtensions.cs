/*
 * Replaces every element of a sequence with Unit.Default, keeping only when notifications arrive.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace RensaNor.CodeUtilSharp.Provider.Relay;

public static class ObservableUnitExtensions
{
    public static IObservable<Unit> OfUnits<T>(this IObservable<T> source) => source.Select(_ => Unit.Default);
}
