/*
 * Exposes the internet state, a settable alert interval in seconds, and IObservable streams for
 * alert timer ticks and connectivity changes. Bootstrap awaits InitializeAsync after registering
 * strings and before fetching configuration.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Threading.Tasks;

    public interface IConnectionStateManager
    {
        bool IsConnectedToInternet { get; }

        double ShowAlertIntervalSeconds { get; set; }

        IObservable<long> WhenAlertTimerElapsed { get; }

        IObservable<bool> WhenConnectivityChanged { get; }

        Task InitializeAsync();

        Task CheckInternetConnectionAsync();

        Task CheckNetworkAlertVisibilityAsync();
    }
}
