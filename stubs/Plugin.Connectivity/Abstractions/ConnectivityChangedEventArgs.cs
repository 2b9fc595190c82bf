// Stand-in for Plugin.Connectivity's event arguments.
namespace Plugin.Connectivity.Abstractions
{
    using System;

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
