namespace RensaNor.CodeUtilSharp.Provider.Relay.Protocol;

/// <summary>
/// Device networking interface type, the value matches the defined values of my5_extended_interface_t
/// </summary>
public enum InterfaceType : ushort
{
    /// <summary>
    /// These are plain codes, not flags. WifiSTA is 3, the same bits as Ethernet0 | Ethernet1, so
    /// values must not be combined.
    /// </summary>
    Ethernet0 = 1 << 0,
    Ethernet1 = 1 << 1,
    WifiSTA = 3,
    WifiAP = 4,
    Unknown = 0
}
