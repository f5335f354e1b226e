/*
 * Binds the attributes of a QD element to a record: twenty-four integer attributes and four string
 * attributes, each named after its property. No child elements are mapped, so every value comes
 * from an attribute.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;

[XmlRoot("QD")]
public sealed record QD
{
    /// <summary>
    /// XmlSerializer parses each int attribute as xs:int, so text "12" reads as 12, while
    /// non-numeric text makes deserialization throw.
    /// </summary>
    [XmlAttribute("S0")]
    public required int S0 { get; init; }
    
    [XmlAttribute("N1")]
    public required int N1 { get; init; }
    
    [XmlAttribute("L1")]
    public required int L1 { get; init; }
    
    [XmlAttribute("N0")]
    public required int N0 { get; init; }
    
    [XmlAttribute("L0")]
    public required int L0 { get; init; }
    
    [XmlAttribute("RS")]
    public required int RS { get; init; }
    
    [XmlAttribute("US")]
    public required int US { get; init; }
    
    [XmlAttribute("TG")]
    public required int TG { get; init; }
    
    [XmlAttribute("LD")]
    public required int LD { get; init; }
    
    [XmlAttribute("IL")]
    public required int IL { get; init; }
    
    [XmlAttribute("SP")]
    public required int SP { get; init; }
    
    [XmlAttribute("SD")]
    public required int SD { get; init; }
    
    [XmlAttribute("TR")]
    public required int TR { get; init; }
    
    /// <summary>
    /// An absent integer attribute stays at 0, so a stored 0 cannot be told apart from a missing
    /// one.
    /// </summary>
    [XmlAttribute("B1")]
    public required int B1 { get; init; }
    
    [XmlAttribute("B2")]
    public required int B2 { get; init; }
    
    [XmlAttribute("BL")]
    public required int BL { get; init; }
    
    [XmlAttribute("AF")]
    public required int AF { get; init; }
    
    [XmlAttribute("WT")]
    public required int WT { get; init; }
    
    [XmlAttribute("BT")]
    public required int BT { get; init; }
    
    [XmlAttribute("DL")]
    public required int DL { get; init; }
    
    [XmlAttribute("WL")]
    public required int WL { get; init; }
    
    [XmlAttribute("C0")]
    public required int C0 { get; init; }
    
    [XmlAttribute("C1")]
    public required int C1 { get; init; }
    
    [XmlAttribute("BA")]
    public required int BA { get; init; }
    
    /// <summary>
    /// String attributes keep their raw text; an absent one leaves the property null, since
    /// required is checked only at compile time.
    /// </summary>
    [XmlAttribute("F0")]
    public required string F0 { get; init; }
    
    [XmlAttribute("P0")]
    public required string P0 { get; init; }
    
    [XmlAttribute("F1")]
    public required string F1 { get; init; }
    
    [XmlAttribute("P1")]
    public required string P1 { get; init; }
}
