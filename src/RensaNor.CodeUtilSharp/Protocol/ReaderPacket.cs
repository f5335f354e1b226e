/*
 * Models a reader packet for the BinarySerialization library: a header object, a fixed version
 * byte, a big-endian length, two addresses, a protocol byte that picks the payload class, and a
 * big-endian CRC16 over addresses, protocol type and payload. The nested Address packs device
 * type, reserved bits and a 28-bit device number into one big-endian word, and sorts that number
 * into broadcast, unknown, reserved or normal ranges.
 */
using System.Buffers.Binary;
using BinarySerialization;

namespace RensaNor.CodeUtilSharp.Protocol;

public sealed record ReaderPacket
{
    /// <summary> Unknown and header </summary>
    [FieldOrder(0)]
    public UnknownAndHeader Unknown { get; init; } = new();

    /// <summary> Packet version </summary>
    [FieldOrder(1), FieldLength(1)]
    public byte PacketVersion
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
    public ushort PacketLength { get; set; }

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
    public TProtocolType ProtocolType { get; init; }

    /// <summary> Actual message </summary>
    [FieldOrder(6),
            FieldLength(nameof(PacketLength),
                        ConverterType = typeof(SubtractionBinarySerializationConverter),
                        ConverterParameter = 11)]
    [FieldCrc16(nameof(Crc16), Polynomial = 0x1021, InitialValue = 0x0000)]
    [Subtype(nameof(ProtocolType), TProtocolType.Packet, typeof(PacketProtocolPayload))]
    [Subtype(nameof(ProtocolType), TProtocolType.Connection, typeof(ConnectionProtocolPayload))]
    public required ProtocolPayload Payload { get; init; }

    /// <summary> Crc16 </summary>
    [FieldOrder(7), FieldLength(2), FieldEndianness(Endianness.Big)]
    public ushort Crc16 { get; set; }

    public sealed record Address : IBinarySerializable
    {
        /// <summary>
        /// Serializes as 0F FF FF FF: Reader is 0 in the top two bits and the address fills all 28
        /// low bits, which is the value IsBroadcast tests.
        /// </summary>
        [Ignore]
        public static readonly Address Broadcast = new()
                                                   {
                                                       DeviceType = DeviceType.Reader,
                                                       DeviceAddress = 0x0FFFFFFF
                                                   };

        /// <summary>
        /// Serializes as 40 00 00 00, since Host is 1 shifted to bit 30.
        /// </summary>
        [Ignore]
        public static readonly Address Host = new()
                                              {
                                                  DeviceType = DeviceType.Host,
                                                  DeviceAddress = 0x00000000
                                              };

        /// <summary>
        /// These backing fields exist because the public properties are init-only and cannot be
        /// assigned by Deserialize after construction, so Deserialize writes the fields directly.
        /// </summary>
        private DeviceType deviceType;
        private byte reserved;
        private uint deviceAddress;

        [Ignore]
        [FieldBitLength(2)]
        public required DeviceType DeviceType { get => deviceType; init => deviceType = value; }

        [Ignore]
        [FieldBitLength(2)]
        public byte Reserved { get => reserved; init => reserved = value; }

        [Ignore]
        [FieldBitLength(2)]
        public required uint DeviceAddress { get => deviceAddress; init => deviceAddress = value; }

        /// <summary>
        /// These checks look at DeviceAddress alone and ignore the device type. For example, 0x1FFF
        /// is reserved, 0x2000 is normal and 0 is unknown.
        /// </summary>
        [Ignore]
        public bool IsBroadcast => DeviceAddress == 0xFFFFFFF;
        [Ignore]
        public bool IsUnknown => DeviceAddress == 0x00000000;
        [Ignore]
        public bool IsReserved => DeviceAddress is > 0x00000000 and <= 0x1FFF;
        [Ignore]
        public bool IsNormal => !IsBroadcast && !IsUnknown && !IsReserved;

        public void Serialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            Span<byte> buffer = stackalloc byte[4];

            BinaryPrimitives.WriteUInt32BigEndian(buffer, (uint)DeviceType << 30 | (uint)Reserved << 28 | DeviceAddress);

            stream.Write(buffer);
        }

        public void Deserialize(Stream stream, Endianness endianness, BinarySerializationContext serializationContext)
        {
            Span<byte> buffer = stackalloc byte[4];

            stream.ReadExactly(buffer);

            var uint32 = BinaryPrimitives.ReadUInt32BigEndian(buffer);

            // ReadExactly has already filled all four bytes or thrown at end of stream. The top
            // two bits become the device type and the next two the reserved value; the endianness
            // argument is unused.
            deviceType    = (DeviceType)(byte)(uint32 >> 30);
            reserved      = (byte)(uint32 >> 28 & 0b00000011);
            deviceAddress = uint32 & 0x0FFFFFFF;
        }
    }

    /// <summary>
    /// The values are the two-bit codes stored in the top bits of an address word.
    /// </summary>
    public enum DeviceType : byte
    {
        Reader   = 0b00,
        Host     = 0b01,
        Modem    = 0b10,
        Reserved = 0b11,
    }

    /// <summary>
    /// The ProtocolType byte picks the payload class through the Subtype attributes: 0x00 reads a
    /// PacketProtocolPayload and 0x01 a ConnectionProtocolPayload.
    /// </summary>
    public enum TProtocolType : byte
    {
        Packet     = 0x00,
        Connection = 0x01,
    }
}
