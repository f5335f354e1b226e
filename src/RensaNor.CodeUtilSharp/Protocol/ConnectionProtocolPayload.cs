using BinarySerialization;

namespace RensaNor.CodeUtilSharp.Protocol;

/// <summary>
/// Payload of protocol type Connection: a type byte, then either an acknowledgement or a message that
/// asks to be acknowledged.
/// </summary>
public sealed record ConnectionProtocolPayload : ProtocolPayload
{
    /// <summary> Connection payload type </summary>
    [FieldOrder(0), FieldLength(1)]
    public TConnectionType ConnectionType { get; init; }

    /// <summary> Acknowledgement or message </summary>
    [FieldOrder(1)]
    [Subtype(nameof(ConnectionType), TConnectionType.Ack, typeof(AckPayload))]
    [Subtype(nameof(ConnectionType), TConnectionType.NotAck, typeof(NotAckBaseProtocolPayload))]
    public required BaseProtocolPayload Payload { get; init; }

    public abstract record BaseProtocolPayload;

    /// <summary>
    /// Acknowledges the message whose TransactionNumber equals AckNumber.
    /// </summary>
    public sealed record AckPayload : BaseProtocolPayload
    {
        [FieldOrder(0), FieldLength(1)]
        public byte AckNumber { get; init; }
    }

    /// <summary>
    /// A message that asks to be acknowledged with its TransactionNumber.
    /// </summary>
    public record NotAckBaseProtocolPayload : BaseProtocolPayload
    {
        [FieldOrder(0), FieldLength(1)]
        public byte TransactionNumber { get; init; }
    }

    public enum TConnectionType : byte
    {
        Ack    = 0x00,
        NotAck = 0x01,
    }
}
