/*
 * XML root for a device list; each repeated device element becomes one entry in Devices.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Provider.Legacy.Protocol.Discovery;

[XmlRoot(ElementName = "CodeDevices")]
public class CodeDevices
{
    [XmlElement(ElementName = "device")]
    public required List<Device> Devices { get; init; }
}
