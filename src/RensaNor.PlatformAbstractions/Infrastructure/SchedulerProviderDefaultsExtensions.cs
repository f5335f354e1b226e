using System.Reactive.Concurrency;

namespace RensaNor.PlatformAbstractions.Infrastructure;

/// <summary>
/// Each helper returns a provider member, so a substitute provider changes every operator that uses
/// these helpers.
/// </summary>
public static class SchedulerProviderDefaultsExtensions
{
	#region Extensions to Specialize the Use of Operators

	/// <summary>
	/// This scheduler should be used for any operations that perform a constant amount of work, regardless
	/// of the size of the operation. E.g. changing the value of a property 
	/// </summary>
	/// <returns>The immediate.</returns>
	public static IScheduler ConstantTimeOperations(this ISchedulerProvider s)
	{
		// Immediate runs work synchronously on the calling thread, adding no queueing cost for
		// work of fixed size.
		return s.Immediate;
	}

	/// <summary>
	/// This scheduler should be used for any operations that are tail-recursive.
	/// This is the same as the <c>immediate</c> scheduler.
	/// </summary>
	/// <returns>The immediate.</returns>
	public static IScheduler TailRecursion(this ISchedulerProvider s)
	{
		return s.Immediate;
	}

	/// <summary>
	/// This scheduler should be used for any operations that perform iterative work on a list. (e.g.perform some operation X for each element, in order)
	/// </summary>
	/// <returns>The current thread.</returns>
	public static IScheduler Iteration(this ISchedulerProvider s)
	{
		// CurrentThread queues nested work on the calling thread, so elements run in order without
		// growing the stack.
		return s.CurrentThread;
	}

	/// <summary>
	/// This scheduler should be used for any operations which are dependent on a quantum of time expiring. 
	/// E.g. buffering items for a quarter of a second, then passing them on, or dragging, where you need to sample the mouse position every n ms 
	/// </summary>
	/// <returns>The thread pool.</returns>
	public static IScheduler TimeBasedOperations(this ISchedulerProvider s)
	{
		// Timers need a scheduler that can fire later on another thread, so the immediate and
		// current-thread schedulers are not used here.
		return s.ThreadPool;
	}
	
	/// <summary>
	/// This scheduler should be used when SynchronizationContext.Current is not set and we need to convert an Async operation into a IObservable
	/// When SynchronizationContext.Current is not null, we should just use that instead.
	/// </summary>
	/// <returns>The thread pool.</returns>
	public static IScheduler AsyncConversions(this ISchedulerProvider s)
	{
		return s.ThreadPool;
	}
	#endregion
}
