namespace RensaNor.CodeUtilSharp.Provider.Relay;

internal enum UpdateStage
{
    /// <summary>
    /// Unspecified is 0, so a default UpdateStage is Unspecified rather than a real stage.
    /// </summary>
    Unspecified = 0,
    Initializing = 1, // Generating manifest
    Downloading = 2, // Downloading update file on update device
    Applying = 3, // Applying update on update file on device
    Done = 4,
}
