/*
 * How a discovered legacy device communicates; each XmlEnum attribute gives the text XmlSerializer
 * reads and writes instead of the member name.
 */
using System.Xml.Serialization;

namespace RensaNor.CodeUtilSharp.Provider.Legacy.Protocol.Discovery;

public enum CommunicationType
{
    [XmlEnum("Serial_Port")]
    SerialPort = 0,

    [XmlEnum("Hid_Keyboard")]
    HidKeyboard,

    [XmlEnum("Hid_Vendor")]
    HidVendor,

    [XmlEnum("Hid_BaseStation")]
    HidBaseStation,

    [XmlEnum("Hid_BaseStationDevice")]
    HidBaseStationDevice,

    [XmlEnum("Serial_Port_CDC")]
    SerialPortCdc,

    [XmlEnum("Vcom_Port")]
    VcomPort,

    [XmlEnum("Hid_KBBaseStation")]
    HidKBBaseStation,

    /// <summary>
    /// The serialized text differs from the member name here: Websocket is written as
    /// WebSocket_Port.
    /// </summary>
    [XmlEnum("WebSocket_Port")]
    Websocket
}
