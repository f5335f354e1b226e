namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// This interface represents the progress and potential error of a firmware update.
/// </summary>
public interface IFirmwareUpdateProgress
{
    /// <summary>
    /// Indicates the percentage complete of a firmware update in progress.
    /// </summary>
    int Progress { get; }
}
