namespace RensaNor.CodeUtilSharp.Provider.Relay;

/// <summary>
/// Every value is set explicitly. Zero means the update completed and every failure is negative, so
/// a sign check separates success from failure.
/// </summary>
internal enum UpdateError
{
    /// <summary>
    /// No Error
    /// Update Completed
    /// </summary>
    Ok = 0,

    /// <summary>
    /// Error sending the manifest command to device
    /// </summary>
    SendManifestFailed = -1, 

    /// <summary>
    /// Error saving the files on the host during update
    /// </summary>
    SaveFilesFailed = -2, 

    /// <summary>
    /// Error sending the firmware version command to device
    /// </summary>
    SendDfuFirmwareVersionFailed = -3, 

    /// <summary>
    /// Error sending the receipt frequency command to device
    /// </summary>
    SendReceiptFreqFailed = -4, 

    /// <summary>
    /// Error sending request MTU command to device
    /// </summary>
    RequestMtuFailed = -5, 

    /// <summary>
    /// Error selecting initialization object on device
    /// </summary>
    InitializationObjectSelectFailed = -6, 

    /// <summary>
    /// Error creating initialization object on device
    /// </summary>
    InitializationObjectCreateFailed = -7, 

    /// <summary>
    /// Error writing initialization object on device
    /// </summary>
    InitializationObjectWriteFailed = -8, 

    /// <summary>
    /// Error excecuting initialization object on device
    /// </summary>
    InitializationObjectExecuteFailed = -9, 

    /// <summary>
    /// Error selecting object on device
    /// </summary>
    ObjectSelectFailed = -10, 

    /// <summary>
    /// Error creating object on device
    /// </summary>
    ObjectCreateFailed = -11, 

    /// <summary>
    /// Error writing object on device
    /// </summary>
    ObjectWriteFailed = -12, 

    /// <summary>
    /// Error executing object on device
    /// </summary>
    ObjectExecuteFailed = -13, 

    /// <summary>
    /// Error starting ESP update on device
    /// </summary>
    EspBeginUpdateFailed = -14,

    /// <summary>
    /// Error during ESP update on device, device may not have been updated
    /// </summary>
    EspUpdateFailed = -15,

    /// <summary>
    /// Error completing ESP update on device, device may not have been completely updated
    /// </summary>
    EspApplyUpdateFailed = -16
}
