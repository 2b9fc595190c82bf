// Stand-in for Plugin.Connectivity's service, on the machine's own network interfaces.
namespace Plugin.Connectivity
{
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Threading.Tasks;

    using Plugin.Connectivity.Abstractions;

    public class Connectivity
    {
        public Connectivity()
        {
            NetworkChange.NetworkAddressChanged += (sender, e) =>
                this.ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = this.IsConnected });
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        /// <summary>
        /// A network interface is up; loopback counts, as the servers here are on loopback.
        /// </summary>
        public bool IsConnected =>
            NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up);

        /// <summary>
        /// Connects over TCP. The host may be a URL or host:port; a port written there wins over the
        /// port argument.
        /// </summary>
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            var address = host.Contains("://") ? host.Substring(host.IndexOf("://") + 3) : host;
            address = address.Split('/')[0];

            var colon = address.LastIndexOf(':');
            if (colon > 0 && int.TryParse(address.Substring(colon + 1), out var writtenPort))
            {
                port = writtenPort;
                address = address.Substring(0, colon);
            }

            using (var client = new TcpClient())
            {
                var connect = client.ConnectAsync(address, port);
                return await Task.WhenAny(connect, Task.Delay(msTimeout)) == connect && client.Connected;
            }
        }
    }
}
