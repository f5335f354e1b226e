using System.Windows;
using Aspen.Mvvm.Domain;
using CortexTools3.Properties;
using CortexTools3.Services;
using BrandResources = ResourceLibrary.Brand.Properties.Resources;

namespace CortexTools3
{
    /// <summary>
    /// The main window: it owns the dialog service and offers the about box under the Help menu.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly IDLGService dlgService;

        public MainWindow()
        {
            InitializeComponent();
            Title = BrandResources.WindowTitle;
            HelpMenuItem.Header = Settings.Default.HelpMenu;
            HelpAboutMenuItem.Header = Settings.Default.HelpAboutMenu;
            dlgService = new WpfDLGService(this);
        }

        private void HelpAbout_Click(object sender, RoutedEventArgs e)
        {
            dlgService.ShowAbout();
        }
    }
}
