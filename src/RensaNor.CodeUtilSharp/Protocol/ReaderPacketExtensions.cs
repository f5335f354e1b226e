/*
 * Builds the acknowledgement reply for a received ReaderPacket. A reply is built only for
 * connection-protocol packets carrying a not-ack payload. It swaps source and destination
 * addresses, echoes the transaction number as the ack number and keeps the protocol type.
 */
using RensaNor.CodeUtilSharp.Protocol.PacketLayer;

namespace RensaNor.CodeUtilSharp.Protocol;

public static class ReaderPacketExtensions
{
    /// <summary>
    ///  Returns an acknowledge packet if packet requires an acknowledge otherwise returns null.
    /// </summary>
    /// <param name="p"></param>
    /// <returns>acknowledge packet or null</returns>
    public static ReaderPacket? GetAck(this ReaderPacket p)
    {
        if (
                p.Payload is ConnectionProtocolPayload
                {
                    Payload: ConnectionProtocolPayload.NotAckBaseProtocolPayload notAckBaseProtocolPayload
                })
        {
            return new ReaderPacket()
            {
                    SourceAddress = p.DestinationAddress,
                    DestinationAddress = p.SourceAddress,
                    Payload = new ConnectionProtocolPayload()
                    {
                            Payload = new ConnectionProtocolPayload.AckPayload()
                            {
                                    AckNumber = notAckBaseProtocolPayload.TransactionNumber
                            }
                    },
                    ProtocolType = p.ProtocolType
            };
        }

        // Any other payload shape yields null, so callers must check for null before sending a
        // reply.
        return null;
    }
}
