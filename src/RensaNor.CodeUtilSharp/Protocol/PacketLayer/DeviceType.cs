/*
 * Device roles stored as a byte, numbered zero through three.
 */
namespace RensaNor.CodeUtilSharp.Protocol.PacketLayer;

public enum DeviceType : byte
{
    Reader = 0,
    Host = 1,
    Modem = 2,
    Reserved = 3
}
