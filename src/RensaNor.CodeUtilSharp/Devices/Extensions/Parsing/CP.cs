using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;

/// <summary>
/// XmlSerializer does not enforce required here, so a reply lacking RV or SN yields null for that
/// property.
/// </summary>
[XmlRoot(ElementName = "CP")]
public sealed record CP
{
    [XmlAttribute("RV")]
    public required string RV { get; init; }

    [XmlAttribute("SN")]
    public required string SN { get; init; }
}
