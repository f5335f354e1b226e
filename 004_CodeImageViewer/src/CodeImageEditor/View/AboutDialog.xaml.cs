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

        internal static void ShowAboutDialog()
        {
        }
    }
}
