namespace RensaNor.CodeUtilSharp.Protocol;

/// <summary>
/// The message of a ReaderPacket; its subtype follows the packet's ProtocolType.
/// </summary>
public abstract record ProtocolPayload;
