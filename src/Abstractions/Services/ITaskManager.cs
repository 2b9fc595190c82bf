/*
 * Schedules a Func<Task> at a start time, either under the caller's key with a bool result or
 * under a returned string key; Cancel takes that key.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Threading.Tasks;

    public interface ITaskManager : IDisposable
    {
        bool Schedule(string key, DateTimeOffset taskStartTime, Func<Task> task);

        string Schedule(DateTimeOffset taskStartTime, Func<Task> task);

        bool Cancel(string key);

        void CancelAll();
    }
}
