/*
 * Gives the relay tests a scheduler provider whose ThreadPool entry divides every delay and period
 * by 50. Every other property returns the standard Rx scheduler, and Now stays real time.
 */
using System.Reactive.Concurrency;
using RensaNor.PlatformAbstractions.Infrastructure;

namespace RensaNor.CodeUtilSharp.Relay.Tests;

/// <summary>
/// Rx's own schedulers, except that timed work (the relay's state heartbeat, the reboot wait) runs 50 times faster.
/// </summary>
sealed class FastSchedulerProvider : ISchedulerProvider
{
    public IScheduler CurrentThread => Scheduler.CurrentThread;
    public IScheduler Dispatcher => Scheduler.Default;
    public IScheduler Immediate => Scheduler.Immediate;
    public IScheduler NewThread => NewThreadScheduler.Default;
    public IScheduler ThreadPool { get; } = new FastScheduler();
    public IScheduler TaskPool => TaskPoolScheduler.Default;

    sealed class FastScheduler : IScheduler, ISchedulerPeriodic, IServiceProvider
    {
        const int Speed = 50;
        static readonly IScheduler Inner = Scheduler.Default;

        public DateTimeOffset Now => Inner.Now;

        /// <summary>
        /// Actions receive this scheduler, so any work they schedule in turn is also sped up.
        /// </summary>
        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
            Inner.Schedule(state, (_, s) => action(this, s));

        /// <summary>
        /// A relative delay of 5 seconds becomes 100 ms.
        /// </summary>
        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Inner.Schedule(state, dueTime / Speed, (_, s) => action(this, s));

        /// <summary>
        /// An absolute time is first turned into a delay from Now, so a time 10 seconds ahead
        /// becomes 200 ms.
        /// </summary>
        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, dueTime - Now, action);

        public IDisposable SchedulePeriodic<TState>(TState state, TimeSpan period, Func<TState, TState> action) =>
            Inner.SchedulePeriodic(state, period / Speed, action);

        /// <summary>
        /// Rx looks up ISchedulerPeriodic through GetService; returning this sends periodic work to
        /// SchedulePeriodic, where the period is shortened too.
        /// </summary>
        public object? GetService(Type serviceType) => serviceType == typeof(ISchedulerPeriodic) ? this : null;
    }
}
