namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Services;

    public class RepeatActionService : IRepeatActionService
    {
        /// <summary>
        /// Awaits the request up to attempts times, waiting delay after each failed attempt; the last
        /// attempt's response or exception is the result. The caller has already started the request.
        /// </summary>
        public async Task<HttpResponseMessage> RepeatHttpRequestAsync(Task<HttpResponseMessage> request, TimeSpan delay, int attempts)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    var response = await request.ConfigureAwait(false);
                    if (response.IsSuccessStatusCode || attempt >= attempts)
                    {
                        return response;
                    }
                }
                catch (HttpRequestException) when (attempt < attempts)
                {
                }

                await Task.Delay(delay).ConfigureAwait(false);
            }
        }
    }
}
