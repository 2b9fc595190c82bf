/*
 * Takes an HTTP request task, a delay and an attempt count, and returns an HTTP response task.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    public interface IRepeatActionService
    {
        Task<HttpResponseMessage> RepeatHttpRequestAsync(Task<HttpResponseMessage> request, TimeSpan delay, int attempts);
    }
}
