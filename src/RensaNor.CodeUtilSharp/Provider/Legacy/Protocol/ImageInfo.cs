/*
 * XML description of an image under an IMAGE root, giving its format, width and height from the
 * TYPE, WIDTH and HEIGHT elements.
 */
using System.Collections.Immutable;
using System.Xml.Serialization;
using RensaNor.CodeUtilSharp.Devices.Features;

namespace RensaNor.CodeUtilSharp.Provider.Legacy.Protocol;

[XmlRoot(ElementName = "IMAGE")]
public class ImageInfo
{
    [XmlElement(ElementName = "TYPE")]
    public required ImageFormat Type { get; init; }

    [XmlElement(ElementName = "WIDTH")]
    public required int Width { get; init; }

    [XmlElement(ElementName = "HEIGHT")]
    public required int Height { get; init; }
}
