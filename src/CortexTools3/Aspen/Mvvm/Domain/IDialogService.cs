using System.Windows;

namespace Aspen.Mvvm.Domain
{
    /// <summary>
    /// A dialog that shows a message over its owner window.
    /// </summary>
    public interface IDialogService
    {
        Window Owner { get; set; }
        void Show(string message);
        void AssignDLGService(IDLGService dLGService);
    }
}
