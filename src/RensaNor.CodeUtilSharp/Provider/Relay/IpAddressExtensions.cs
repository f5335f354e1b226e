using System;
using System.Net;

namespace RensaNor.CodeUtilSharp.Provider.Relay;

public static class IpAddressExtensions
{
    /// <summary>
    /// The string form of the address becomes the host (an IPv6 address in brackets), and the
    /// scheme and port are left at UriBuilder defaults.
    /// </summary>
    public static UriBuilder BuildUri(this IPAddress address) => new() { Host = address.ToString() };
}
