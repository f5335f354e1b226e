/*
 * Maps an IM element whose SN child carries FI, GR, CV and CR attributes, and joins some of those
 * values into one identifier string.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Devices.Extensions.Parsing;

[XmlRoot(ElementName="SN")]
public class FuseId
{
  [XmlAttribute(AttributeName = "FI")] required public string FI { get; init; }
  [XmlAttribute(AttributeName = "GR")] required public string GR { get; init; }
  [XmlAttribute(AttributeName = "CV")] required public string CV { get; init; }
  [XmlAttribute(AttributeName = "CR")] required public string CR { get; init; }

  public override string ToString()
  {
    string? wm = CV[^4..];
    string? area = CR[^2..];
    string? fi = FI;
    // For CV "AB1234", CR "X07" and FI "5" this gives "123407005"; a CV shorter than four or CR
    // shorter than two characters throws ArgumentOutOfRangeException.
    return wm + area + "00" + fi;
  }
}


[XmlRoot(ElementName = "IM")]
public class FuseIdWrapper
{
  [XmlElement(ElementName = "SN")] required public FuseId FuseId { get; init; }
}
