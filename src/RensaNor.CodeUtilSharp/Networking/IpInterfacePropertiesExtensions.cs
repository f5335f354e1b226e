/*
 * Computes IPv4 broadcast addresses for a network interface by OR-ing each IPv4 unicast address
 * with the inverse of its subnet mask. Non-IPv4 addresses are filtered out, and addresses on the
 * same subnet collapse to one result through Distinct.
 */
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace RensaNor.CodeUtilSharp.Networking;

public static class IpInterfacePropertiesExtensions
{
    /// <summary>
    /// Gets the broadcast addresses for every ipv4 address on a interface
    /// </summary>
    /// <param name="ipInterfaceProperties"></param>
    /// <returns></returns>
    public static IEnumerable<IPAddress> GetBroadcastAddresses(this IPInterfaceProperties ipInterfaceProperties)
    {
        return ipInterfaceProperties.UnicastAddresses
                .Where(unicastAddress => unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(unicastAddress =>
                {
                    var address = BinaryPrimitives.ReadUInt32LittleEndian(unicastAddress.Address.GetAddressBytes());
                    var mask = BinaryPrimitives.ReadUInt32LittleEndian(unicastAddress.IPv4Mask.GetAddressBytes());
                    return new IPAddress(address | ~mask);
                })
                .Distinct();
    }
}
