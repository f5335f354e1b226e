/*
 * Maps an XML element named RR onto an immutable record for XmlSerializer, with SN and MD exposed
 * under longer property names.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;

[XmlRoot("RR")]
public sealed record ReaderInfo
{
    [XmlAttribute("SN")]
    public required string SerialNumber { get; init; }

    /// <summary>
    /// A non-integer ID attribute makes XmlSerializer fail the whole read.
    /// </summary>
    [XmlAttribute("ID")]
    public required int ID { get; init; }

    [XmlAttribute("HR")]
    public required string HR { get; init; }

    [XmlAttribute("MD")]
    public required string Model { get; init; }
    
    [XmlAttribute("MT")]
    public required string MT { get; init; }

    [XmlAttribute("IS")]
    public required string IS { get; init; }

    [XmlAttribute("DD")]
    public required string DD { get; init; }

    [XmlAttribute("PN")]
    public required string PN { get; init; }
}
