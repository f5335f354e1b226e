/*
 * Maps each ISchedulerProvider role to a stock Rx scheduler, so code that takes the provider can
 * be handed different schedulers.
 */
using System.Reactive.Concurrency;

namespace RensaNor.PlatformAbstractions.Infrastructure
{
    public class DefaultSchedulerProvider : ISchedulerProvider
    {
        public IScheduler CurrentThread
        {
            get { return Scheduler.CurrentThread; }
        }

        /// <summary>
        /// The only virtual member, it returns Scheduler.Default rather than a UI-thread scheduler,
        /// and a subclass can override it to supply one.
        /// </summary>
        public virtual IScheduler Dispatcher
        {
            get { return Scheduler.Default; }
        }

        public IScheduler Immediate
        {
            get { return Scheduler.Immediate; }
        }

        public IScheduler NewThread
        {
            get { return NewThreadScheduler.Default; }
        }

        public IScheduler ThreadPool
        {
            // This is the same scheduler that Dispatcher returns, unless a subclass overrides
            // Dispatcher.
            get { return Scheduler.Default; }
        }

        public IScheduler TaskPool
        {
            get { return TaskPoolScheduler.Default; }
        }
    }

    

}
