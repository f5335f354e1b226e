using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CortexTools3.View
{
    /// <summary>
    /// The program's message box (WpfDLGService shows the icon and the buttons asked for). Yes and
    /// OK set the dialog result true; No, Cancel and closing the window leave it false.
    /// </summary>
    public partial class CTDialog : Window
    {
        public CTDialog()
        {
            InitializeComponent();
            ImageWarning.Source = ToImageSource(SystemIcons.Warning);
            ImageError.Source = ToImageSource(SystemIcons.Error);
            ImageQuestion.Source = ToImageSource(SystemIcons.Question);
            ImageInformation.Source = ToImageSource(SystemIcons.Information);
        }

        private static ImageSource ToImageSource(Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
