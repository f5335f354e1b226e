using System.Windows;

namespace Aspen.Mvvm.Domain
{
    /// <summary>
    /// Dialogs a view model asks for, shown by the view (CortexTools3.Services.WpfDLGService).
    /// </summary>
    public interface IDLGService
    {
        string ShowSaveFileDialog(string Filter, string Title, bool OverwritePrompt = true);
        string ShowOpenFileDialog(string filter, string title, bool checkFileExists = true, int filterIndex = 1, string initialDirectory = null);
        MessageBoxResult Show(string message, MessageBoxButton messageBoxButton = MessageBoxButton.OK);
        MessageBoxResult Show(string message, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage);
        MessageBoxResult Show(string message, string wndTitle, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage);
        MessageBoxResult SwitchToHIDMsgBox();
        void ShowAbout();
        void ShowWaitForFileDialog(bool bShow);
        void ShowWaitDialog(bool bShow);
        bool ShowDialog(object ViewModel, DialogID dialogID);
    }
}
