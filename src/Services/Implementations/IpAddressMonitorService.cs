/*
 * Keeps the CurrentIp property in step with the network through a Reactive pipeline. Connectivity
 * events from IConnectionStateManager each start a lookup through ICheckMyIpService, and each
 * finished lookup overwrites the stored result.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System;
    using System.Reactive.Linq;

    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;

    /// <summary>
    /// Reads the public IP at Init and again on each connectivity change, and keeps the latest result.
    /// </summary>
    public class IpAddressMonitorService : IIpAddressMonitorService
    {
        private readonly ICheckMyIpService checkMyIpService;
        private readonly IConnectionStateManager connectionStateManager;

        public IpAddressMonitorService(ICheckMyIpService checkMyIpService, IConnectionStateManager connectionStateManager)
        {
            this.checkMyIpService = checkMyIpService;
            this.connectionStateManager = connectionStateManager;
        }

        /// <summary>
        /// This stays null until the first lookup after Init completes, and it can change at any
        /// time after that.
        /// </summary>
        public CheckMyIpResult CurrentIp { get; private set; }

        public void Init()
        {
            // StartWith makes Init itself trigger a lookup. The change's value is ignored, so
            // losing a connection also triggers a lookup. Concat runs lookups one after another in
            // arrival order, so a slow earlier lookup cannot overwrite a newer one. Each call to
            // Init adds a separate subscription.
            this.connectionStateManager.WhenConnectivityChanged
                .StartWith(true)
                .Select(_ => Observable.FromAsync(this.checkMyIpService.GetMyIpAsync))
                .Concat()
                .Subscribe(result => this.CurrentIp = result);
        }
    }
}
