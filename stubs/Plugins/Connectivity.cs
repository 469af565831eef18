// Stand-in for the Xam.Plugin.Connectivity package (not served here): reports the kinds of this machine's
// network interfaces that are up (wireless is WiFi, Ethernet is Desktop).
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new MachineConnectivity();

        private class MachineConnectivity : IConnectivity
        {
            public IEnumerable<ConnectionType> ConnectionTypes
            {
                get
                {
                    // The plugin reports the device's own connections; this reads every interface
                    // on the host machine that is up and not loopback, and maps wireless to WiFi,
                    // wired Ethernet kinds to Desktop and everything else to Other, so Cellular,
                    // Wimax and Bluetooth never appear.
                    return NetworkInterface.GetAllNetworkInterfaces()
                        .Where(n => n.OperationalStatus == OperationalStatus.Up
                            && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        .Select(n => ToConnectionType(n.NetworkInterfaceType))
                        .Distinct()
                        .ToList();
                }
            }

            private static ConnectionType ToConnectionType(NetworkInterfaceType type)
            {
                switch (type)
                {
                    case NetworkInterfaceType.Wireless80211:
                        return ConnectionType.WiFi;
                    case NetworkInterfaceType.Ethernet:
                    case NetworkInterfaceType.Ethernet3Megabit:
                    case NetworkInterfaceType.FastEthernetFx:
                    case NetworkInterfaceType.FastEthernetT:
                    case NetworkInterfaceType.GigabitEthernet:
                        return ConnectionType.Desktop;
                    default:
                        return ConnectionType.Other;
                }
            }
        }
    }
}

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        IEnumerable<ConnectionType> ConnectionTypes { get; }
    }

    public enum ConnectionType
    {
        Cellular,
        WiFi,
        Desktop,
        Wimax,
        Other,
        Bluetooth
    }
}
