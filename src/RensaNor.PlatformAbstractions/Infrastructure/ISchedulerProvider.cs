/*
 * Names six scheduler roles that consumers request by purpose, and DefaultSchedulerProvider
 * supplies a stock Rx scheduler for each.
 */
using System.Reactive.Concurrency;

namespace RensaNor.PlatformAbstractions.Infrastructure;

public interface ISchedulerProvider
{
    IScheduler CurrentThread { get; }
    IScheduler Dispatcher { get; }
    IScheduler Immediate { get; }
    IScheduler NewThread { get; }
    IScheduler ThreadPool { get; }
    IScheduler TaskPool { get; }
}
