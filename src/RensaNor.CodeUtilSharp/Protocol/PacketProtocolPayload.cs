using BinarySerialization;

namespace RensaNor.CodeUtilSharp.Protocol;

/// <summary>
/// Payload of protocol type Packet: the message bytes, as many as the packet length leaves.
/// </summary>
public sealed record PacketProtocolPayload : ProtocolPayload
{
    [FieldOrder(0)]
    public byte[] Message { get; init; } = [];

    /// <summary>
    /// Payloads are equal when their message bytes are.
    /// </summary>
    public bool Equals(PacketProtocolPayload? other) =>
        other is not null && Message.AsSpan().SequenceEqual(other.Message);

    public override int GetHashCode() => Message.Length;
}
