using System.Text.Json.Serialization;
using RensaNor.CodeUtilSharp.Devices.Features;

namespace RensaNor.CodeUtilSharp.Provider.Relay;

/// <summary>
/// One server-sent event of /api/fw/progress while the device installs an update. Uploads report 0-49 %
/// (<see cref="RelayDevice.RelayFirmwareUploadProgress"/>), so the install reports 50-100 %.
/// </summary>
internal sealed class RelayFirmwareInstallProgress : IFirmwareUpdateProgress
{
    [JsonPropertyName("updateStage")]
    public UpdateStage UpdateStage { get; init; }

    [JsonPropertyName("current")]
    public long Current { get; init; }

    [JsonPropertyName("total")]
    public long Total { get; init; }

    [JsonPropertyName("updateError")]
    public UpdateError UpdateError { get; init; }

    public int Progress => Total > 0 ? 50 + (int)(Current * 50 / Total) : 50;
}
