/*
 * Tests the connection, IP, speed-test, analytics, push, cache, scheduling and data-transfer
 * services. Most run on the shared SDK started through Sdk, and some on fresh instances built with
 * their own settings. EventuallyAsync waits for work done in the background, such as the IP
 * monitor filling CurrentIp or the cache vacuum deleting the backdated entry. The offline-alert
 * and scheduling tests depend on timing, so their delays leave margins around the intervals they
 * set.
 */
namespace Dordenor.Sdk.Portable.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;

    using Autofac;

    using Com.OneSignal;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.Infrastructure;
    using Dordenor.Sdk.Portable.Services.Implementations;

    using Plugin.GoogleAnalytics;

    using Xunit;

    public class ServicesTests
    {
        /// <summary>
        /// Reads every 50 ms, at most 100 times (about 5 s), and returns the last read, which is
        /// null if nothing came. Callers that wait for a condition map it to a non-null value, as
        /// the cache test does with gone.
        /// </summary>
        private static async Task<T> EventuallyAsync<T>(Func<T> read) where T : class
        {
            for (var i = 0; i < 100 && read() == null; i++)
            {
                await Task.Delay(50);
            }

            return read();
        }

        [Fact]
        public async Task Going_offline_shows_the_no_connection_alert_once()
        {
            await Sdk.StartAsync();

            var alerts = await Sdk.AlertsDuringAsync(() => Sdk.WhileOfflineAsync(() => Task.CompletedTask));

            // WhileOfflineAsync checks the connection twice, offline and then online again, yet
            // only one alert is expected, and the manager must end up connected.
            Assert.Equal(new[] { "No internet connection. Check your network and try again." }, alerts);
            Assert.True(Sdk.Resolve<IConnectionStateManager>().IsConnectedToInternet);
        }

        [Fact]
        public async Task The_offline_alert_waits_for_initialization_repeats_each_interval_and_never_opens_twice()
        {
            await Sdk.StartAsync();
            var alerts = new RecordingAlertService();
            var offline = new AppSettings { PingHostUrl = "localhost:1" };
            // A fresh manager with its own recorder, a ping host that never answers and a 0.2 s
            // alert interval, so several alerts can appear within a second.
            using (var manager = new ConnectionStateManager(alerts, new ConnectivityService(), Sdk.Resolve<IStringsService>(), offline) { ShowAlertIntervalSeconds = 0.2 })
            {
                await manager.CheckInternetConnectionAsync();
                // The check runs before InitializeAsync, and no alert may appear before
                // initialization. Afterwards, at 0.2 s intervals, at least two alerts are expected
                // within 1 s.
                await manager.InitializeAsync();
                Assert.False(manager.IsConnectedToInternet);
                Assert.Empty(alerts.Messages);

                await Task.Delay(1000);
                Assert.True(alerts.Messages.Count >= 2);

                // With Dismiss set, an alert is expected to stay open until Dismiss completes, so
                // the count taken after 1 s must not grow during the next second. Completing
                // Dismiss before disposal releases the open alert.
                alerts.Dismiss = new TaskCompletionSource<bool>();
                await Task.Delay(1000);
                var shownWhileOpen = alerts.Messages.Count;
                await Task.Delay(1000);
                Assert.Equal(shownWhileOpen, alerts.Messages.Count);
                alerts.Dismiss.SetResult(true);
            }
        }

        [Fact]
        public async Task The_public_ip_is_what_the_ip_check_host_saw_and_the_monitor_keeps_it()
        {
            await Sdk.StartAsync();

            var ip = await Sdk.Resolve<ICheckMyIpService>().GetMyIpAsync();
            var monitored = await EventuallyAsync(() => Sdk.Resolve<IIpAddressMonitorService>().CurrentIp);

            Assert.True(IPAddress.IsLoopback(IPAddress.Parse(ip.IpAddress)));
            Assert.Equal(ip.IpAddress, monitored.IpAddress);
        }

        [Fact]
        public async Task The_ip_check_gives_null_unconfigured_or_offline_and_reads_a_setting_that_arrives_later()
        {
            await Sdk.StartAsync();
            var settings = new SettingsManager();
            var service = new CheckMyIpService(Sdk.Resolve<IConnectionStateManager>(), new RepeatActionService(), settings);

            // A fresh SettingsManager has no IpCheckHostUrl yet, so the first call gives null. The
            // setting added afterwards must be picked up without rebuilding the service.
            Assert.Null(await service.GetMyIpAsync());
            settings.SetSettings(new Dictionary<string, object> { { "Ipott.IpRestriction.Common.Config.IpCheckHostUrl", Sdk.Settings.ApiBaseUrl } });
            Assert.True(service.IsInitializedCorrectly);
            Assert.NotNull(await service.GetMyIpAsync());
            // Seeded with a non-null value so that the final assertion shows the offline call
            // really returned null.
            CheckMyIpResult offline = new CheckMyIpResult();
            await Sdk.WhileOfflineAsync(async () => offline = await service.GetMyIpAsync());
            Assert.Null(offline);
        }

        [Fact]
        public async Task The_speed_test_measures_the_served_files_and_picks_the_speed_step()
        {
            await Sdk.StartAsync();

            var info = await Sdk.Resolve<ISpeedTestService>().MeasureConnectionSpeedAsync();
            // Built with an empty SettingsManager, so it has no speed-test configuration and is
            // expected to return only the generic error message.
            var noConfiguration = await new SpeedTestService(new SettingsManager(), Sdk.Resolve<IStringsService>(), null).MeasureConnectionSpeedAsync();

            var steps = new[] { 512, 4096, 1048576 };
            Assert.True(info.MeasuredSpeed > 0);
            // SpeedTo must be the first step at or above the measured speed, or the largest step
            // when the speed exceeds them all. For example, 300 gives 512, 5000 gives 1048576, and
            // 2000000 also gives 1048576.
            Assert.Equal(steps.FirstOrDefault(s => s >= info.MeasuredSpeed, steps.Last()), info.SpeedTo);
            Assert.StartsWith("Good for", info.Message);
            Assert.Equal("An error occurred.", noConfiguration.Message);
        }

        [Fact]
        public async Task Analytics_hits_carry_the_platform_track_id_and_the_user_id()
        {
            await Sdk.StartAsync();
            // The UserId set on the shared user manager must be copied into every hit.
            Sdk.Resolve<IUserManager>().UserInfo.UserId = "user-1";
            var analytics = AppContainer.Container.BeginLifetimeScope().Resolve<IAnaliticsService>();
            var hits = GoogleAnalytics.Current.Tracker.Hits;
            // Hits is a single list held by the static tracker and shared by every test, so it is
            // emptied first.
            hits.Clear();

            analytics.SendView("Home");
            analytics.SendEvent("video", "play", "news", 3);

            Assert.Equal(new[] { "screenview Home", "event video play news 3" }, hits.Select(h => h.HitType + " " + string.Join(" ", h.Values)));
            // UA-TESTS-1 differs from the app's UA-APP-1 in Sdk.Settings, so the track id in the
            // hits cannot come from AppSettings.
            Assert.All(hits, h => Assert.Equal(("UA-TESTS-1", "user-1"), (h.TrackingId, h.UserId)));
        }

        [Fact]
        public async Task Analytics_keeps_the_app_track_id_for_a_disabled_platform_and_refuses_blank_names()
        {
            await Sdk.StartAsync();
            var analytics = new AnaliticsService(Sdk.Settings, new NamedPlatform(), Sdk.Resolve<ISettingsManager>(), Sdk.Resolve<ILifetimeScope>());

            // For the platform named disabled, the global tracker is expected to keep the app's
            // track id. Null, whitespace and empty names must each throw ArgumentException.
            Assert.Equal("UA-APP-1", GoogleAnalytics.Current.Config.TrackingId);
            Assert.Throws<ArgumentException>(() => analytics.SendView(null));
            Assert.Throws<ArgumentException>(() => analytics.SendEvent(" ", "play"));
            Assert.Throws<ArgumentException>(() => analytics.SendEvent("video", ""));
        }

        [Fact]
        public async Task The_start_begins_push_with_the_app_id_and_vacuums_the_cache()
        {
            await Sdk.StartAsync();

            Assert.Equal("tests-app-id", OneSignal.AppId);
            // The vacuum may run after the start has returned, so the test waits for the backdated
            // entry to disappear instead of checking once.
            Assert.Equal("gone", await EventuallyAsync(() => File.Exists(Sdk.ExpiredCacheEntry) ? null : "gone"));
        }

        [Fact]
        public async Task Scheduled_jobs_run_once_at_their_time_unless_cancelled_or_replaced()
        {
            var runs = new List<string>();
            // runs is locked because jobs due at the same moment may add to it from different
            // threads.
            Func<string, Func<Task>> job = name => () => { lock (runs) { runs.Add(name); } return Task.CompletedTask; };
            var soon = DateTimeOffset.Now.AddMilliseconds(500);
            var running = new TaskCompletionSource<bool>();
            using (var tasks = new TaskManager())
            {
                tasks.Schedule(soon, job("once"));
                tasks.Schedule("cancelled", soon, job("cancelled"));
                tasks.Schedule("replaced", soon, job("replaced"));
                tasks.Schedule("replaced", soon, job("replacement"));
                tasks.Cancel("cancelled");
                // A throwing job must not keep the other jobs due at the same time from running.
                tasks.Schedule(soon, () => throw new InvalidOperationException("a failing job"));
                tasks.Schedule("running", soon, async () => { running.SetResult(true); await Task.Delay(500); });

                await running.Task;
                // The running job is still inside its 500 ms delay. Its replacement is due in 1.5
                // s but is cancelled after 1 s, before its time, so it never runs.
                tasks.Schedule("running", DateTimeOffset.Now.AddSeconds(1.5), job("rescheduled while running"));
                await Task.Delay(1000);
                tasks.Cancel("running");
                await Task.Delay(2500);
            }

            // Only once and the replacement are expected to run. The cancelled job was cancelled,
            // the first replaced job was overwritten by its name, the failing and running jobs add
            // nothing to runs, and the rescheduled job was cancelled. The results are sorted
            // because jobs due together run in no fixed order.
            Assert.Equal(new[] { "once", "replacement" }, runs.OrderBy(r => r));
        }

        [Fact]
        public async Task Data_is_handed_over_once_and_the_user_stand_in_signals_its_steps()
        {
            await Sdk.StartAsync();
            var transfer = Sdk.Resolve<IDataTransferService>();
            var users = Sdk.Resolve<IUserManager>();
            var signals = new List<string>();
            users.WhenRegistrationCompleted.Subscribe(_ => signals.Add("registered"));
            users.WhenUserProfileReady.Subscribe(_ => signals.Add("profile"));

            transfer.SaveData("video", 42);
            await users.RegisterAsync("ada@example.org", "pw", new Dictionary<string, bool>());
            await users.GetUserProfileAsync();

            // A saved value can be read only once: the second read of the same key gives null.
            Assert.Equal(42, transfer.TryReadAndDeleteData("video"));
            Assert.Null(transfer.TryReadAndDeleteData("video"));
            // The user manager here is expected only to raise its registration and profile
            // signals, in that order, and to leave IsLoggedIn false.
            Assert.False(users.IsLoggedIn);
            Assert.Equal(new[] { "registered", "profile" }, signals);
        }

        private class NamedPlatform : IDevicePlatform
        {
            public string PlatformCodename => "disabled";
        }
    }
}
