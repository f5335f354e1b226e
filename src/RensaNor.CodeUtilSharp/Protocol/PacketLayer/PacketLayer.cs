/*
 * Describes one packet's binary layout for the BinarySerialization library: a fixed start of frame
 * and version, a big-endian length, two packed 4-byte addresses, a protocol byte, a payload and a
 * big-endian CRC16. FieldOrder fixes the byte order on the wire, and the CRC16 attributes feed the
 * fields they mark into Crc16.
 */
using System.Buffers.Binary;
using BinarySerialization;

namespace RensaNor.CodeUtilSharp.Protocol.PacketLayer;

/// <summary>
/// The CRC16 (polynomial 0x1021, initial value 0) covers destination, source, protocol type and
/// payload, but not the start of frame, version or length. Payload size comes from PacketLength
/// through the converter with parameter 11.
/// </summary>
public sealed record PacketLayer
{
    /// <summary> Start of frame </summary>
    [FieldOrder(0)]
    [FieldLength(3)]
    public required string StartOfFrame
    {
        // Built by concatenation because the C# \x escape takes up to four hex digits, so a single
        // literal would fold the following C into the escape.
        get => "\x01" + "CT";
        set
        {
            // The getter is constant, so the setter only validates. A frame or initializer with
            // any other value throws instead of storing it; the version setter below works the
            // same way.
            if (value != StartOfFrame)
                throw new InvalidOperationException($"Start of frame must be '{StartOfFrame}'. Got '{value}' instead.");
        }
    }

    /// <summary> Packet version </summary>
    [FieldOrder(1), FieldLength(1)]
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
    [FieldOrder(2), FieldLength(2), FieldEndianness(Endianness.Big)]
    public required ushort PacketLength { get; set; }

    /// <summary> Destination address </summary>
    [FieldOrder(3), FieldLength(4)]
    [FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    public required Address DestinationAddress { get; set; }

    /// <summary> Source address </summary>
    [FieldOrder(4), FieldLength(4)]
    [FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    public required Address SourceAddress { get; set; }

    /// <summary> Protocol type </summary>
    [FieldOrder(5), FieldLength(1)]
    [FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    public required byte ProtocolType { get; set; }

    /// <summary> Actual message </summary>
    [FieldOrder(6), FieldLength(nameof(PacketLength), ConverterType = typeof(SubtractionConverter), ConverterParameter = 11)]
    [FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    public required byte[] Payload { get; set; }

    /// <summary> Crc16 </summary>
    [FieldOrder(7), FieldLength(2), FieldEndianness(Endianness.Big)]
    public ushort Crc16 { get; set; }
}

/// <summary>
/// Bit widths 2 + 2 + 28 in one big-endian 32-bit word, the same layout as ReaderPacket.Address, with
/// the device type in the top two bits; Serialize and Deserialize write that word.
/// </summary>
public record Address : IBinarySerializable
{
    [FieldOrder(0)]
    [FieldBitLength(2)]
    public DeviceType DeviceType { get; set; }

    [FieldOrder(1)]
    [FieldBitLength(2)]
    public byte Reserved { get; set; }

    [FieldOrder(2)]
    [FieldBitLength(28)]
    [FieldEndianness(Endianness.Big)]
    public uint DeviceAddress { get; set; }

    public void Serialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
    {
        Span<byte> buffer = stackalloc byte[4];
        // With type 1, reserved 0 and address 0x123, the word is 0x40000123, written as bytes 40
        // 00 01 23.
        BinaryPrimitives.WriteUInt32BigEndian(buffer, (uint)DeviceType << 30 | (uint)Reserved << 28 | DeviceAddress);
        stream.Write(buffer);
    }

    public void Deserialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
    {
        Span<byte> buffer = stackalloc byte[4];
        // ReadExactly throws EndOfStreamException if fewer than four bytes remain, so a truncated
        // frame fails here.
        stream.ReadExactly(buffer);
        var uint32 = BinaryPrimitives.ReadUInt32BigEndian(buffer);
        // The shift leaves only the top two bits (0 to 3), so the byte cast loses nothing. The
        // endianness argument is unused; the word is always big-endian.
        DeviceType = (DeviceType)(byte)(uint32 >> 30);
        Reserved = (byte)(uint32 >> 28 & 0b11);
        DeviceAddress = uint32 & 0x0FFFFFFF;
    }
}
