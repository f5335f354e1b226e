using System.Threading;
using System.Windows;
using System.Globalization;

namespace CodeImageViewer
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Handles the Startup event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="StartupEventArgs"/> instance containing the event data.</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The second argument is a culture name such as "de-DE"; an unknown name throws
            // CultureNotFoundException.
            if (e.Args.Length > 1)
            {
                string language = e.Args[1];
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(language);
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(language);
                // The defaults also reach threads created later, while the two lines above affect
                // only this thread.
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo(language);
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo(language);
            }
            {
                // Created after the culture switch so the window is built under the chosen
                // culture.
                MainWindow window = new MainWindow();

                // If arguments are supplied, open the first file.
                if (e.Args.Length > 0)
                {
                    window.OpenFile(e.Args[0]);
                }

                window.Show();
            }
        }
    }
}
