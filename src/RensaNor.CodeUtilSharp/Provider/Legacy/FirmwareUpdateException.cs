/*
 * Exception that carries an UpdateFirmwareError code; the base message comes from the constructor
 * argument, and a separate property gives readable text.
 */
using RensaNor.CodeUtilSharp.Devices.Features;

namespace RensaNor.CodeUtilSharp.Provider.Legacy;

class FirmwareUpdateException(
    UpdateFirmwareError error,
    string message = "Firmware update exception") : Exception(message)
{
    public UpdateFirmwareError FirmwareError { get; } = error;

    /// <summary>
    /// Maps the four listed error values to text; any other value gives null.
    /// </summary>
    public string? message { get; } = error switch
    {
        UpdateFirmwareError.ErrorUnspecified => "An unspecified error occurred during the firmware update.",
        UpdateFirmwareError.ErrorFileNotFound => "The specified firmware file was not found.",
        UpdateFirmwareError.ErrorFileCorrupted => "The firmware file is corrupted.",
        UpdateFirmwareError.ErrorDidNotInstall => "The firmware did not install correctly.",
        _ => null
    };
}
