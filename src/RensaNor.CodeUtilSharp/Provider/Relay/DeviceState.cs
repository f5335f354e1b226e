/*
 * Relay device state: either idle or in the middle of an update.
 */
namespace RensaNor.CodeUtilSharp.Provider.Relay;

public enum DeviceState
{
    Idle,
    Updating
}
