using System.Net;
using System.Net.Sockets;

/// <summary>
/// Makes a game server address usable on an IPv6-only network: an IPv4 address is mapped to IPv6
/// only when the system has no IPv4; host names and usable addresses are returned unchanged.
/// </summary>
public static class ipv6
{
    public static string ConvertIPv4ToIPv6(string host)
    {
        IPAddress address;
        if (Socket.OSSupportsIPv4 || !IPAddress.TryParse(host, out address) || address.AddressFamily != AddressFamily.InterNetwork)
        {
            return host;
        }
        return address.MapToIPv6().ToString();
    }
}
