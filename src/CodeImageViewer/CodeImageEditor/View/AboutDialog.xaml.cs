/*
 * Hosts the about view in a separate fixed-size modal window that is centred on the application's
 * main window.
 */
using System.Windows;
using System.Windows.Controls;

namespace CodeImageEditor.View
{
    /// <summary>
    /// Interaktionslogik für AboutDialog.xaml.
    /// </summary>
    public partial class AboutDialog : UserControl
    {
        public AboutDialog()
        {
            // Loads the markup from AboutDialog.xaml, whose content is an empty Grid.
            InitializeComponent();
        }

        private void LoadDocumentForTab()
        {
        }

        /// <summary>
        /// Builds a new window on each call, so no dialog state carries over between calls.
        /// </summary>
        internal static void ShowAboutDialog()
        {
            Window window = new Window
            {
                Title = "About",
                Content = new AboutDialog(),
                Width = 300,
                Height = 200,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            // ShowDialog returns only after the user closes the window; until then the other
            // windows of the application do not respond to input.
            window.ShowDialog();
        }
    }
}
