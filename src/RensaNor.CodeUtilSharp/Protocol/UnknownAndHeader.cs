using BinarySerialization;

namespace RensaNor.CodeUtilSharp.Protocol;

/// <summary>
/// The start of a ReaderPacket frame, before the version byte: the byte 0x01 and the header "CT"
/// (the three characters PacketLayer reads as its start of frame).
/// </summary>
public sealed record UnknownAndHeader
{
    /// <summary> Unknown leading byte </summary>
    [FieldOrder(0), FieldLength(1)]
    public byte Unknown
    {
        get => 0x01;
        // Deserialization calls this setter, so a frame not starting with 0x01 is refused.
        set
        {
            if (value != Unknown)
                throw new InvalidOperationException($"Start of frame must be 0x{Unknown:x2}. Got 0x{value:x2} instead.");
        }
    }

    /// <summary> Header </summary>
    [FieldOrder(1), FieldLength(2)]
    public string Header
    {
        get => "CT";
        set
        {
            if (value != Header)
                throw new InvalidOperationException($"Header must be '{Header}'. Got '{value}' instead.");
        }
    }
}
