/*
 * Describes for XmlSerializer an RD root element holding five child elements, each bound to its
 * own record type.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;

[XmlRoot("RD")]
public sealed record DeviceInfo
{
    [XmlElement("FW")]
    public required FirmwareInfo FW { get; init; }
    
    [XmlElement("CP")]
    public required CP CP { get; init; }
    
    /// <summary>
    /// The property name differs from its XML element name, RR.
    /// </summary>
    [XmlElement("RR")]
    public required ReaderInfo Hardware { get; init; }
    
    [XmlElement("QD")]
    public required QD QD { get; init; }
    
    [XmlElement("TC")]
    public required TC TC { get; init; }
}
