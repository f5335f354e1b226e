/*
 * Read-only details a relay device reports: the endpoint it answered from, identity and version
 * strings, MAC and IP addresses, interface type and reserved padding bytes.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace RensaNor.CodeUtilSharp.Provider.Relay.Protocol;

public interface IRelayDeviceInfo
{
    IPEndPoint FromEndPoint { get; }
    ushort DataLength { get; }
    InterfaceType Interface { get; }
    IEnumerable<PhysicalAddress> Macs { get; }
    string ManufacturerId { get; }
    string ProductId { get; }
    string FirmwareVersion { get; }
    string ProductFamilyName { get; }
    string ProductName { get; }
    PhysicalAddress SerialNumber { get; }
    PhysicalAddress Mac { get; }
    IPAddress IPV4Address { get; }
    IPAddress IPV6Address { get; }
    string DeviceLocation { get; }
    /// <summary>
    /// Nullable, so a device may report no Guid at all.
    /// </summary>
    Guid? Guid { get; }
    ReadOnlySpan<byte> ReservedPadding { get; }
}
