using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using CodeImageEditor.View;

namespace CodeImageViewer
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the image file (BMP, PNG, JPEG) and puts its name in the title.
        /// </summary>
        /// <param name="path">The path of the image file.</param>
        public void OpenFile(string path)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            // Reads the whole file now, so the file is not held open while it is shown.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(Path.GetFullPath(path));
            bitmap.EndInit();

            this.image.Source = bitmap;
            this.Title = Path.GetFileName(path) + " - CodeImageViewer";
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            AboutDialog.ShowAboutDialog();
        }
    }
}
