/*
 * XML shape of one discovered device: type, path and a native handle kept as text.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Provider.Legacy.Protocol.Discovery;

[XmlRoot(ElementName = "device")]
public class Device
{
    [XmlElement(ElementName = "type")]
    public required CommunicationType Type { get; init; }

    [XmlElement(ElementName = "path")]
    public required string Path { get; init; }

    [XmlElement(ElementName = "devHandle")]
    public required string DevHandle { get; init; }


    /// <summary>
    /// Reparses DevHandle as hexadecimal on each read, so "1A2F" gives 6703; text that is not hex
    /// throws.
    /// </summary>
    public IntPtr DevHandlePtr => IntPtr.Parse(DevHandle, System.Globalization.NumberStyles.HexNumber);
}
