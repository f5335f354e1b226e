/*
 * Binds the four integer attributes of a TC element, MD and T1 to T3, to a record with no child
 * elements.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;

[XmlRoot("TC")]
public sealed record TC
{
    [XmlAttribute("MD")]
    public required int MD { get; init; }
    
    [XmlAttribute("T1")]
    public required int T1 { get; init; }
    
    [XmlAttribute("T2")]
    public required int T2 { get; init; }
    
    [XmlAttribute("T3")]
    public required int T3 { get; init; }
}
