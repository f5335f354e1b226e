namespace RensaNor.CodeUtilSharp.Provider.Legacy;

/// <summary>
/// The Update Firmware Error class.
/// </summary>
public enum UpdateFirmwareError
{
    /// <summary>
    /// The None
    /// </summary>
    None,

    /// <summary>
    /// The Error Unspecified
    /// </summary>
    ErrorUnspecified,

    /// <summary>
    /// The Error File Not Found
    /// </summary>
    ErrorFileNotFound,

    /// <summary>
    /// The Error File Corrupted
    /// </summary>
    ErrorFileCorrupted,

    /// <summary>
    /// The Error Did Not Install
    /// </summary>
    ErrorDidNotInstall
}
