/*
 * Sorts an Address into broadcast, unknown, reserved or normal by comparing its DeviceAddress
 * against fixed values and one range.
 */
namespace RensaNor.CodeUtilSharp.Protocol.PacketLayer;

public static class AddressExtensions
{
    public static bool IsBroadcast(this Address address)
    {
        return address.DeviceAddress == 268435455;
    }

    public static bool IsUnknown(this Address address)
    {
        return address.DeviceAddress == 0;
    }

    public static bool IsReserved(this Address address)
    {
        return address.DeviceAddress is >= 1 and <= 8191;
    }

    public static bool IsNormal(this Address address)
    {
        // Normal means none of the three special cases applies; those cases do not overlap.
        return !IsBroadcast(address) && !IsUnknown(address) && !IsReserved(address);
    }
}
