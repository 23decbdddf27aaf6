// Stand-in for Xamarin.Essentials (its Connectivity needs the phone): answers from this machine's
// network interfaces and tells of their changes.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    /// <summary>
    /// How far the machine's network reaches.
    /// </summary>
    public enum NetworkAccess
    {
        None,
        Local,
        Internet
    }

    /// <summary>
    /// The network access after a change.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    /// <summary>
    /// The machine's network state.
    /// </summary>
    public static class Connectivity
    {
        private static readonly object Gate = new object();
        private static EventHandler<ConnectivityChangedEventArgs> _connectivityChanged;
        private static NetworkAccess _lastAccess;

        /// <summary>
        /// Internet when a working interface (not loopback or tunnel) has a gateway, Local when
        /// one works without a gateway, None otherwise.
        /// </summary>
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var working = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(ni => ni.OperationalStatus == OperationalStatus.Up
                        && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback
                        && ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel)
                    .ToList();

                if (working.Any(ni => ni.GetIPProperties().GatewayAddresses
                    .Any(g => !g.Address.Equals(System.Net.IPAddress.Any) && !g.Address.Equals(System.Net.IPAddress.IPv6Any))))
                {
                    return NetworkAccess.Internet;
                }

                return working.Count > 0 ? NetworkAccess.Local : NetworkAccess.None;
            }
        }

        /// <summary>
        /// Raised on the UI thread when NetworkAccess changes. The machine's network change
        /// notifications are listened to while there is a handler.
        /// </summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                lock (Gate)
                {
                    if (_connectivityChanged == null)
                    {
                        _lastAccess = NetworkAccess;
                        NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
                        NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
                    }

                    _connectivityChanged += value;
                }
            }
            remove
            {
                lock (Gate)
                {
                    _connectivityChanged -= value;

                    if (_connectivityChanged == null)
                    {
                        NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
                        NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
                    }
                }
            }
        }

        private static void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            RaiseIfChanged();
        }

        private static void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            RaiseIfChanged();
        }

        private static void RaiseIfChanged()
        {
            var access = NetworkAccess;
            EventHandler<ConnectivityChangedEventArgs> handlers;

            lock (Gate)
            {
                if (access == _lastAccess)
                {
                    return;
                }

                _lastAccess = access;
                handlers = _connectivityChanged;
            }

            if (handlers != null)
            {
                var args = new ConnectivityChangedEventArgs(access);
                Device.BeginInvokeOnMainThread(() => handlers(null, args));
            }
        }
    }
}
