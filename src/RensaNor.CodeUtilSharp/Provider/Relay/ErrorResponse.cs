namespace RensaNor.CodeUtilSharp.Provider.Relay;

/// <summary>
/// Body of GET /api/fw/update_error: the device's last firmware update error.
/// </summary>
internal sealed class ErrorResponse
{
    public UpdateError Error { get; init; }
}
