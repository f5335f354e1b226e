using BinarySerialization;

namespace RensaNor.CodeUtilSharp.Protocol.PacketLayer;

/// <summary>
/// Same frame with the payload kept as raw bytes and the protocol type as a plain byte; payload
/// length and CRC coverage follow the same rules as ReaderPacket.
/// </summary>
public sealed record PacketLayer
{
    /// <summary> Start of frame </summary>
    [field: FieldOrder(0)]
    [field: FieldLength(3)]
    public required string StartOfFrame
    {
        // Split so the escape reads as \x01 alone; "\x01CT" would parse \x01C as one character,
        // since \x takes up to four hex digits.
        get => "\x01" + "CT";
        set
        {
            // Deserialization passes through this setter, so a frame not starting with these three
            // characters fails with an exception.
            if (value != StartOfFrame)
                throw new InvalidOperationException($"Start of frame must be '{StartOfFrame}'. Got '{value}' instead.");
        }
    }

    /// <summary> Packet version </summary>
    [field: FieldOrder(1), FieldLength(1)]
    public required byte PacketVersion
    {
        get => 0x31;
        set
        {
            if (value != PacketVersion)
                throw new InvalidOperationException(
                    $"Packet version must be 0x{PacketVersion:x2}. Got 0x{value:x2} instead.");
        }
    }

    /// <summary> Packet length </summary>
    [field: FieldOrder(2), FieldLength(2), FieldEndianness(Endianness.Big)]
    public required ushort PacketLength { get; set; }

    /// <summary> Destination address </summary>
    [field: FieldOrder(3), FieldLength(4)]
    [field: FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    public required Address DestinationAddress { get; set; }

    /// <summary> Source address </summary>
    [field: FieldOrder(4), FieldLength(4)]
    [field: FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    public required Address SourceAddress { get; set; }

    /// <summary> Protocol type </summary>
    [field: FieldOrder(5), FieldLength(1)]
    [field: FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    public required byte ProtocolType { get; set; }

    /// <summary> Actual message </summary>
    [field: FieldOrder(6), FieldLength(nameof(PacketLength), ConverterType = typeof(SubtractionConverter), ConverterParameter = 11)]
    [field: FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    public required byte[] Payload { get; set; }

    /// <summary> Crc16 </summary>
    [field: FieldOrder(7), FieldLength(2), FieldEndianness(Endianness.Big)]
    public ushort Crc16 { get; set; }
}

/// <summary>
/// Bit widths 2 + 2 + 28 give the same 32-bit layout as ReaderPacket.Address, with the device type
/// in the top two bits.
/// </summary>
public record Address
{
    [field: FieldOrder(0)]
    [field: FieldBitLength(2)]
    public DeviceType DeviceType { get; set; }

    [field: FieldOrder(1)]
    [field: FieldBitLength(2)]
    public byte Reserved { get; set; }

    [field: FieldOrder(2)]
    [field: FieldBitLength(28)]
    [field: FieldEndianness(Endianness.Big)]
    public uint DeviceAddress { get; set; }
}
