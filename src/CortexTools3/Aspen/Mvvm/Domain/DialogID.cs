namespace Aspen.Mvvm.Domain
{
    /// <summary>
    /// Tells apart the dialogs that share one view model.
    /// </summary>
    public enum DialogID
    {
        ClearHistoryDialog,
        SerialConfigurationViewModel,
    }
}
