namespace RensaNor.CodeUtilSharp.Provider.Relay;

/// <summary>
/// Body of GET /api/state.
/// </summary>
public sealed class StateResponse
{
    public DeviceState State { get; init; }
}
