/*
 * Runs async jobs once at a given time, each kept as a cancellable Rx subscription in a concurrent
 * map under a string key. Scheduling subscribes a one-second tick stream that waits for the start
 * time, takes one tick and runs the job. Disposing that subscription, by Cancel, CancelAll or
 * Dispose, stops a job that has not started and flags the cancellation token of one in progress.
 * Scheduling under a key already in use first cancels the old entry, and a job's entry is dropped
 * once it finishes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Dordenor.Sdk.Abstractions.Services;
using Dordenor.Sdk.Portable.Extensions;
using Dordenor.Sdk.Portable.Sentry.Data;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class TaskManager : ITaskManager
    {
        private readonly ConcurrentDictionary<string, IDisposable> tasks;
        /// <summary>
        /// Each schedule subscribes its own timer, which ticks one second after subscribing and
        /// every second after that, so a job starts on the first tick at or after its start time.
        /// Subscribed at t=0.3 s for a start of t=2.0 s, ticks come at 1.3 and 2.3 and the job runs
        /// at 2.3; a start time already past runs the job on the first tick.
        /// </summary>
        private IObservable<long> runnerObservable;
        private bool isDisposed;

        public TaskManager()
        {
            this.tasks = new ConcurrentDictionary<string, IDisposable>();
            this.runnerObservable = Observable.Interval(TimeSpan.FromSeconds(1));
        }

        public bool Schedule(string key, DateTimeOffset taskStartTime, Func<Task> task)
        {
            // An unknown key counts as cancellable; if the existing entry can't be removed, this
            // returns false and the old job stays in place.
            var canBeScheduled = Cancel(key);

            if (canBeScheduled)
            {
                this.ScheduleInternal(key, taskStartTime, task);
            }

            return canBeScheduled;
        }

        public string Schedule(DateTimeOffset taskStartTime, Func<Task> task)
        {
            var key = Guid.NewGuid().ToString();
            this.ScheduleInternal(key, taskStartTime, task);
            return key;
        }

        public bool Cancel(string key)
        {
            var canCancel = true;
            // A missing key leaves canCancel true, so "nothing to cancel" is reported as success.
            if (this.tasks.TryGetValue(key, out _))
            {
                try
                {
                    // Another thread may remove the entry between the lookup and here, which gives
                    // false without disposing anything.
                    canCancel = this.tasks.TryRemove(key, out var removedSubscription);

                    if (canCancel)
                    {
                        removedSubscription.Dispose();
                    }
                }
                catch (Exception)
                {
                    canCancel = false;
                }
            }

            return canCancel;
        }

        public void CancelAll()
        {
            this.DisposeAllTasks();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    this.DisposeAllTasks();
                }

                this.isDisposed = true;
            }
        }

        private void DisposeAllTasks()
        {
            try
            {
                foreach (var task in this.tasks)
                {
                    task.Value.Dispose();
                }

                this.tasks.Clear();
            }
            catch (Exception)
            {
                // Ignored
            }
        }

        private void ScheduleInternal(string key, DateTimeOffset taskStartTime, Func<Task> task)
        {
            this.tasks.TryAdd(
                key,
                this.runnerObservable
                    .SkipUntil(taskStartTime)
                    .Take(1)
                    .Select(x => Observable.FromAsync(async cancellationToken =>
                    {
                        try
                        {
                            await task();
                        }
                        catch (Exception e)
                        {
                            // A failing job is reported; thrown on the timer thread, it would end the app.
                            await e.SendToSentryAsync(ErrorLevel.Error);
                        }

                        // A finished job removes its own entry, so the same key can be scheduled
                        // again without cancelling it first. A job cancelled or replaced while it
                        // ran no longer owns the entry under its key, and leaves it.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            this.tasks.TryRemove(key, out _);
                        }
                    }))
                    .Concat()
                    .Subscribe());
        }
    }
}
