/*
 * Estimates connection speed by timing repeated downloads of configured files and maps the result
 * to a speed step from the same configuration. The configuration is read as a JSON object from the
 * settings manager. Files are downloaded from smallest to largest, each a configured number of
 * times, and bytes and milliseconds are summed across every download. A timeout stops all further
 * downloads but keeps the totals gathered so far. Any other error is reported to Sentry and yields
 * an error result with zero speeds.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Dordenor.Ipott.VideoTest.Contracts;
using Dordenor.Sdk.Portable.Sentry;
using Dordenor.Sdk.Portable.Sentry.Data;
using Dordenor.Sdk.Abstractions.Models;
using Dordenor.Sdk.Abstractions.Services;
using Newtonsoft.Json.Linq;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class SpeedTestService : ISpeedTestService
    {
        private readonly ISettingsManager settingsManager;
        private readonly IStringsService stringsService;
        private readonly ISentryClient sentryClient;

        public SpeedTestService(ISettingsManager settingsManager, IStringsService stringsService, ISentryClient sentryClient)
        {
            this.settingsManager = settingsManager;
            this.stringsService = stringsService;
            this.sentryClient = sentryClient;
        }

        public async Task<SpeedTestInfo> MeasureConnectionSpeedAsync()
        {
            var configToken = (JObject) settingsManager.GetSetting("Ipott.VideoTest.Config.VideoTestConfiguration");
            var configuration = configToken?.ToObject<VideoTestConfiguration>();
            // A missing configuration or an empty file list gives the localized error message with
            // zero speeds.
            if (configuration == null || configuration.FileArray?.Any() != true)
                return new SpeedTestInfo
                {
                    Message = stringsService.Format("sdk.errorOccurred"),
                    MeasuredSpeed = 0,
                    SpeedTo = 0
                };

            using (var httpClient = new HttpClient())
            {
                double avg = 0;
                long totalSize = 0;
                long totalTime = 0;
                var watch = new Stopwatch();

                // Ascending size order means a timeout skips only the larger files that come after
                // it.
                var sorted = configuration.FileArray.OrderBy(f => f.FileSize);
                foreach (var file in sorted)
                {
                    try
                    {
                        for (int i = 0; i < configuration.NumberOfIterations; i++)
                        {
                            // Appending the current time to the query makes the URL change from
                            // one second to the next.
                            var link = file.FileUrl + "?nnn=" + DateTime.Now.ToString("yyyyMMddHHmmss");
                            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(configuration.Timeout));

                            watch.Start();
                            var getTask = httpClient.GetByteArrayAsync(link);
                            var delayTask = Task.Delay(TimeSpan.FromSeconds(configuration.Timeout), cts.Token);
                            // Whichever task finishes first decides below whether this iteration
                            // counts as a timeout.
                            var completedTask = await Task.WhenAny(getTask, delayTask);
                            var bytes = await getTask;
                            watch.Stop();
                            cts.Cancel();

                            // The bytes and time are added before the timeout check, so a download
                            // that came in late still counts toward the average.
                            totalSize += bytes.Length;
                            totalTime += watch.ElapsedMilliseconds;

                            if (completedTask == delayTask)
                                throw new TimeoutException();

                            watch.Reset();
                            cts = null;
                        }
                    }
                    catch (TimeoutException)
                    {
                        // Leaves the loop over files, not just the inner loop, so the average uses
                        // only the downloads done so far.
                        break;
                    }
                    catch (Exception e)
                    {
                        await sentryClient.CaptureAsync(new SentryEvent(e));
                        return new SpeedTestInfo
                        {
                            Message = stringsService.Format("sdk.errorOccurred"),
                            MeasuredSpeed = 0,
                            SpeedTo = 0
                        };
                    }
                }

                avg = (double) totalSize / totalTime;
                // Converts bytes per millisecond to KiB per second; for example 2,048,000 bytes in
                // 1,000 ms gives 2,048 bytes/ms, then 2,000 KiB/s.
                avg = avg * (1000 / 1024d);

                var speedSteps = configuration.SpeedSteps.OrderBy(s => s.SpeedTo);
                // Picks the first step whose SpeedTo is at least the average, and otherwise the
                // highest step; with steps 500, 2000 and 5000, an average of 1200 picks 2000 and
                // an average of 6000 picks 5000.
                var speedStep = speedSteps.SkipWhile(s => s.SpeedTo < avg).FirstOrDefault()
                                ?? speedSteps.LastOrDefault();

                return new SpeedTestInfo
                {
                    Message = speedStep.Message,
                    SpeedTo = speedStep.SpeedTo,
                    MeasuredSpeed = avg
                };
            }
        }
    }
}
