using System.Windows;
using System.Windows.Controls;

namespace CortexTools3.View
{
    /// <summary>
    /// Shown without blocking while the program waits; WpfDLGService closes it.
    /// </summary>
    public class WaitDialog : Window
    {
        private readonly TextBlock loadingText = new TextBlock { Margin = new Thickness(20), TextWrapping = TextWrapping.Wrap, MaxWidth = 400 };

        public WaitDialog()
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = loadingText;
        }

        /// <summary>The text shown while waiting.</summary>
        public string LoadingContent
        {
            get { return loadingText.Text; }
            set { loadingText.Text = value; }
        }
    }
}
