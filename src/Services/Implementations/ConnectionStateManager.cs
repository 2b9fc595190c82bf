/*
 * Tracks whether the device can reach the internet and shows a no-connection alert while it
 * cannot. The constructor subscribes to the plugin's connectivity-change events, and each event
 * re-runs CheckInternetConnectionAsync. InitializeAsync does a first check and then starts a timer
 * that re-evaluates the alert every ShowAlertIntervalSeconds. The connection counts as up only
 * when a network is reported and the ping host is reachable on it. Alerts wait until
 * initialization has finished and are not stacked while one is open.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Services;

using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
    public class ConnectionStateManager : IConnectionStateManager, IDisposable
    {
        protected readonly IDisposable connectivityChangedSubscription;
        protected IDisposable alertTimerElapsedSubscription;
        protected readonly IAlertService alertService;
        protected readonly IConnectivityService connectivityService;
        protected readonly IStringsService stringsService;
        protected readonly AppSettings appSettings;

        protected bool isAlertVisible;
        private bool isDisposed;
        private bool isInitialized;

        public ConnectionStateManager(IAlertService alertService, IConnectivityService connectivityService, IStringsService stringsService, AppSettings appSettings)
        {
            this.alertService = alertService;
            this.connectivityService = connectivityService;
            this.stringsService = stringsService;
            this.appSettings = appSettings;

            // Each event re-runs the full check instead of using the event's flag, so the ping
            // host decides the state; this starts at construction, before InitializeAsync.
            this.connectivityChangedSubscription = WhenConnectivityChanged.Subscribe(async x => await CheckInternetConnectionAsync());
        }

        public bool IsConnectedToInternet { get; private set; }

        /// <summary>
        /// Read when the timer observable is created in InitializeAsync, so changing it afterwards
        /// does not alter a running timer.
        /// </summary>
        public double ShowAlertIntervalSeconds { get; set; } = 7;

        public IObservable<long> WhenAlertTimerElapsed =>
            Observable.Interval(TimeSpan.FromSeconds(ShowAlertIntervalSeconds));

        public IObservable<bool> WhenConnectivityChanged =>
            Observable
                .FromEventPattern<ConnectivityChangedEventHandler, ConnectivityChangedEventArgs>(
                    h => CrossConnectivity.Current.ConnectivityChanged += h,
                    h => CrossConnectivity.Current.ConnectivityChanged -= h)
                .Select(x => x.EventArgs.IsConnected);

        public async Task InitializeAsync()
        {
            if (isInitialized)
            {
                return;
            }

            // This first check runs while isInitialized is still false, so its alert attempt
            // returns early; when offline at start, the first alert comes on the first tick, 7
            // seconds later with the default.
            await CheckInternetConnectionAsync();

            isInitialized = true;
            
            // Ticks only re-evaluate the alert from the stored state; connectivity itself is
            // re-checked only on change events or explicit calls.
            this.alertTimerElapsedSubscription = this.WhenAlertTimerElapsed.Subscribe(async x => await this.CheckNetworkAlertVisibilityAsync());
        }

        public async Task CheckInternetConnectionAsync()
        {
            var isInternetAvailable = this.connectivityService.IsNetworkConnected;

            if (isInternetAvailable)
            {
                // The host is pinged only when a network is reported, so with no network there is
                // no network round trip.
                isInternetAvailable = await this.connectivityService.IsInternetAvailable(appSettings.PingHostUrl);
            }

            IsConnectedToInternet = isInternetAvailable;

            if (!IsConnectedToInternet)
            {
                await CheckNetworkAlertVisibilityAsync();
            }
        }

        public async Task CheckNetworkAlertVisibilityAsync()
        {
            if (IsConnectedToInternet || isAlertVisible || !isInitialized)
            {
                return;
            }

            if (!isAlertVisible)
            {
                // The flag is set before awaiting the alert, so ticks that arrive while it is open
                // return early; once it closes, the next tick shows it again if still offline.
                isAlertVisible = true;

                await this.alertService.DisplayAlertAsync(string.Empty, this.stringsService.Format("sdk.noInternetConnection"), this.stringsService.Format("sdk.tryAgain"));

                this.isAlertVisible = false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Null when InitializeAsync never ran.
                this.alertTimerElapsedSubscription?.Dispose();
                this.connectivityChangedSubscription.Dispose();
            }

            this.isDisposed = true;
        }

    }
}
