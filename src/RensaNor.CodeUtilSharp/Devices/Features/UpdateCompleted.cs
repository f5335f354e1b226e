namespace RensaNor.CodeUtilSharp.Devices.Features;

/// <summary>
/// The final progress of a firmware update that has finished.
/// </summary>
public sealed class UpdateCompleted : IFirmwareUpdateProgress
{
    public static UpdateCompleted Instance { get; } = new();

    public int Progress => 100;
}
