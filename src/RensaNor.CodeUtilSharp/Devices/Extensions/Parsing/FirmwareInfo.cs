/*
 * Maps an XML element named FW onto an immutable record for XmlSerializer, reading or writing each
 * property from the attribute of the same name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;

[XmlRoot("FW")]
public sealed record FirmwareInfo
{
    /// <summary>
    /// XmlSerializer parses the three int attributes with XmlConvert, so a non-integer value in any
    /// of them makes deserialization throw instead of producing a record.
    /// </summary>
    [XmlAttribute("MJ")]
    public required int MJ { get; init; }

    [XmlAttribute("MN")]
    public required int MN { get; init; }

    [XmlAttribute("BU")]
    public required int BU { get; init; }

    [XmlAttribute("OP")]
    public required string OP { get; init; }

    [XmlAttribute("VS")]
    public required string VS { get; init; }

    [XmlAttribute("BV")]
    public required string BV { get; init; }

    [XmlAttribute("TY")]
    public required string TY { get; init; }

    [XmlAttribute("DV")]
    public required string DV { get; init; }

    [XmlAttribute("FT")]
    public required string FT { get; init; }
}
