/*
 * Exception carrying a relay firmware UpdateError, exposed through Error and in the message.
 */
namespace RensaNor.CodeUtilSharp.Provider.Relay;

using System;

[Serializable]
class RelayFirmwareUpdateException : Exception
{
	public UpdateError? Error { get; }

	public RelayFirmwareUpdateException(UpdateError error) : base($"Firmware update failed: {error}")
	{
		Error = error;
	}
}
