#pragma warning disable CS0105
#pragma warning disable CS0108
#pragma warning disable CS0114
#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable CS0419
#pragma warning disable CS0436
#pragma warning disable CS0472
#pragma warning disable CS0649
#pragma warning disable CS0657
#pragma warning disable CS1573
#pragma warning disable CS1591
#pragma warning disable CS8073
#pragma warning disable CA1416
#pragma warning disable CA1418
namespace CortexTools3 {
    using CommonLib;
    using CommonLibTools;
    using Microsoft.Win32;
    using ResourceLibrary;
    using ResourceLibrary.LocalResources;
    using SingleInstanceCore;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.IO.IsolatedStorage;
    using System.Linq;
    using System.Management;
    using System.Net.NetworkInformation;
    using System.Reflection;
    using System.Resources;
    using System.Runtime;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Security;
    using System.Security.Authentication;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using System.Timers;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Forms;
    using System.Windows.Ink;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using MessageBox = System.Windows.MessageBox;
    
    
    /// <summary>
    /// CortexTools
    /// </summary>
    public class CortexTools : System.Windows.Application, ISingleInstance {
        
        private const string Unique = "92E0F1E5-93AB-4755-BCB6-052514283ADC";
        
        /// <summary>For AU testing purposes, this will be set to true if "AUTestRun" is passed in</summary>
        public static bool AUTestRun;
        
        // Minimum and maximum time (in milliseconds) the splash will be displayed for

        private const int MINIMUM_SPLASH_TIME = 1750;
        private const int MAXIMUM_SPLASH_TIME = 5000;
        private readonly string Id = "92E0F1E5-93AB-4755-BCB6-052514283ADC";
        private string CrashLogFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\CortexTools3\\CortexToolsCrashError.txt";
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(System.IntPtr hwnd, int wMsg, int wParam, int lParam);
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "FindWindow")]
        private static extern System.IntPtr FindWindow(string className, string windowTitle);
        private const int WM_CLOSE = 0x10;
        private bool _contentLoaded;
        private bool _isSecondInstance;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Security", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1064:ExceptionsShouldBePublic")]
        public enum ApplicationExitCode : int {
            Success = 0,
            Failure = 1,
            /// <summary>
            /// Application is running in Low-Trust and does not have the required permissions to write to EventLog
            /// </summary>
            CantWriteToApplicationLog = 2,
            /// <summary>
            /// Application is running in Low-Trust and does not have the required permissions to write to Isolated storage.
            /// </summary>
            CantPersistApplicationState = 3,
        }
        
        public static int MainEntryPoint(string[] args) {
            
            Utility.SetCurrentLanguage();

            CortexTools app = new CortexTools();
            app.InitializeComponent();
            app.Run();
            return 0;
        }

        public bool SignalExternalCommandLineArgs(IList<string> args)
        {
            return true;
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            // Log the exit code to Application Log

            try
            {
                if (e.ApplicationExitCode == (int)ApplicationExitCode.Failure)
                {
                    WriteApplicationLogEntry("Failure", e.ApplicationExitCode);
                }
                else
                {
                    WriteApplicationLogEntry("Success", e.ApplicationExitCode);
                }

            }
            catch
            {
                e.ApplicationExitCode = (int)ApplicationExitCode.CantWriteToApplicationLog;
            }

            // Example of writing into Isolated Storage

            try
            {
                PersistApplicationState();
            }
            catch
            {
                e.ApplicationExitCode = (int)ApplicationExitCode.CantPersistApplicationState;
            }

            // Properly remove the Single Instance Application support code.
            SingleInstance.Cleanup();

			// Handle the application requesting a restart.
            var wantsRestart = Aspen.Mvvm.Services.RestartManager.WantsRestart;

            if (wantsRestart)
                Process.Start(Environment.ProcessPath!);
        }

        /// <summary>
        /// Write the message and the error code to Isolated Storage FILE.
        /// </summary>
        /// <remarks>
        /// In Windows Vista and Windows XP, the file is stored in a location such as the following: 
        /// drive\Documents and Settings\user\Local Settings\Application Data\IsolatedStorage\...
        /// In Windows Vista only, the file is also stored in a location such as the following: 
        /// drive\Users\user\AppData\Local\IsolatedStorage\...
        /// The isolated storage root directory contains some hashed folder names where your isolated storage files and directories are stored. 
        /// If you enumerated all of the directories in the root, you would find isolated storage files and directories 
        /// in some folder such as the following: jit0zypg.drj\uzfjtk44.may\StrLibSample_r--aj3u1pb54xqmnty5aw2337dlbmc1fhj1\1.0.0.0.
        /// </remarks>
        private void WriteApplicationLogEntry(string message, int exitCode)
        {
            // Sample will demonstrate the use of Assembly strong identity and how the runtime will create a store
            // for that assembly with this strong identity.
            IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForAssembly();


            // Create a stream using Isolated storage.
            using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream("log.txt",
                             FileMode.Append, FileAccess.Write, userStore))
            {
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    writer.WriteLine(String.Format("{0}: {1} - {2}", message, exitCode, DateTime.Now));
                }
            }
        }

        /// <summary>
        /// Write the current application state to Isolated Storage file.
        /// </summary>
        private void PersistApplicationState()
        {
            // Sample will demonstrate the use of Assembly strong identity and how the runtime will create a store
            // for that assembly with this strong identity.
            IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForAssembly();

            using (IsolatedStorageFileStream fs = new IsolatedStorageFileStream("state.txt",
                             FileMode.Create, userStore))
            {
                using (StreamWriter writer = new StreamWriter(fs))
                {
                    foreach (DictionaryEntry item in this.Properties)
                    {
                        writer.WriteLine(item.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Handles exceptions thrown by the Window's dispatcher.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            //Log error and inform the user

            if (e == null || e.Exception == null)
            {
                AppLog.WriteLog($"Dispatcher error, the exception or one of the event arguments at App_DispatcherUnhandledException is null @ {DateTime.Now}");
                Current.Shutdown();
                return;
            }

            var exc = e.Exception;

            using (TextWriter tw = new StreamWriter(CrashLogFile, true))
            {
                var dt = DateTime.Now;
                tw.WriteLine("Error time: " + dt.ToShortDateString() + " " + dt.ToShortTimeString());
                var current = exc;
                while (current != null)
                {
                    tw.WriteLine("Exception: " + current.ToString());
                    current = current.InnerException;
                }
            }

            if (exc != null)
            {
                if (exc.InnerException != null)
                    AppLog.WriteLog($"\n\rinner exception details: {exc.InnerException.Message};\n\r stack trace : {exc.InnerException.StackTrace}\n\r");
            }

            if (exc == null)
            {
                AppLog.WriteLog($"Exception at the application level probably having to do with the Main window class at this date and time : {DateTime.Now}");
            }
            else
            {
                AppLog.WriteLog($"\n\rexception details: {exc.Message};\n\r stack trace : {exc.StackTrace}\n\r");
                if (exc.InnerException != null)
                {
                    AppLog.WriteLog($"\n\rinner exception details: {exc.InnerException.Message};\n\r stack trace : {exc.InnerException.StackTrace}\n\r");
                }
            }
            
            MessageBox.Show(ResourceLibrary.Brand.Properties.Resources.CortexTools3HasCrashedError + CrashLogFile, ResourceLibrary.Brand.Properties.Resources.WindowTitle, MessageBoxButton.OK, MessageBoxImage.Error);

            e.Handled = true;

            Current.Shutdown();
        }

        /// <summary>
        /// This event handler is required for the SingleInstanceHelper to work. Its code ensures the single instance works.
        /// </summary>
        /// <param name="sender">Is the application</param>
        /// <param name="e">We need its StartupEventArgs so that we can pass these args on to the main application</param>
        public void Application_Startup(object sender, StartupEventArgs e)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(CrashLogFile));
            if (e.Args.Length > 0)
            {
                if (e.Args[0].Equals("AUTestRun"))
                {
                    AppSettings.Default.AUTest = true;
                    AppLog.WriteLog("Doing automated test run");
                    CortexTools.AUTestRun = true;
                }
                else
                {
                    AppLog.WriteLog($"New work session : {DateTime.Now}\n\rlocation : {e.Args[0]}");
                }
            }

            if (!SingleInstance.InitializeAsFirstInstance<CortexTools>(this, Id))
            {
                _isSecondInstance = true;
                Current.Shutdown();
            }
        }


        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // A second instance has handed its arguments to the first and is shutting down.
            if (_isSecondInstance)
                return;

            string country = RegionInfo.CurrentRegion.TwoLetterISORegionName;

            // Track language beta testings
            AnalyticsHelper.AnalyticsHelper.TrackEvent("System", "Language", CultureInfo.CurrentUICulture.Name);

            // Track what version of CortexTools is in use
            AnalyticsHelper.AnalyticsHelper.TrackEvent("System", "CortexTools Version", Assembly.GetEntryAssembly().GetName().Version.ToString());

            // Track what resolution the main monitor is set to for this session
            string resolution = Screen.PrimaryScreen.Bounds.Size.Width.ToString() + "x" + Screen.PrimaryScreen.Bounds.Size.Height.ToString();
            AnalyticsHelper.AnalyticsHelper.TrackEvent("System", "Resolution", resolution);

            // Track useage OS
            string operatingSystem = "Unknown";
            string MachineType = "Unknown";

            try
            {
                // for win 10, 11
                operatingSystem = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem").Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("Caption")).FirstOrDefault().ToString();

                // Track useage machine type 
                MachineType = new ManagementObjectSearcher("SELECT Name FROM Win32_ComputerSystemProduct").Get().Cast<ManagementObject>().Select(x => x.GetPropertyValue("Name")).FirstOrDefault().ToString();
            }
            catch (Exception _) { }
           

            AnalyticsHelper.AnalyticsHelper.TrackEvent("System", "OS", operatingSystem);
            AnalyticsHelper.AnalyticsHelper.TrackEvent("System", "Device", MachineType);

            // Track if user is on the company's domain
            AnalyticsHelper.AnalyticsHelper.TrackEvent("System", "RensaNor Employee", Environment.UserDomainName.Contains("CODE").ToString());

            var timer = new Stopwatch();
            timer.Start();

            // Load the main assembly for the resource library
            Assembly asm = Assembly.Load("ResourceLibrary");

            // Close these conflicting programs that are, for some reason, running parallel to this program
            CheckForConflictApplications();

            int delay = CortexTools.MINIMUM_SPLASH_TIME;

            var splash = new SplashScreen(asm, @"/Brand/Images/SplashScreen.png");
            splash.Show(false);

            // Wait for the splash delay before closing
            await Task.Delay(delay);
            splash.Close(TimeSpan.Zero);

            timer.Stop();
        }

        /// <summary>
        /// Check for some key processes that are, apparently, known to be conflicting with current running versions of CortexTools 2.0 that keep popping up
        /// time after time on sites with Cortex Manufacturing and CortexWedge running directly parallel on ALL shots taken. So, yes, going to make it a
        /// fait accompli that they are conflicting programs and do something about it...
        /// </summary>
        private void CheckForConflictApplications()
        {
            var processNames = new string[] { "CortexWedge", "Cortex_Manufacturing", "CortexTools2"};

            string title = ResourceLibrary.Brand.Properties.Resources.WindowTitle;
            
            foreach (var processName in processNames)
            {
                string question = MainWindowRes.KeyboardServiceWarning;
                var processes = System.Diagnostics.Process.GetProcessesByName(processName);

                if (processes == null || processes.Length == 0)
                    continue;

                if (processName == "Cortex_Manufacturing")
                    question = question.Replace("CortexTools2", "Cortex Manufacturing Software");
                else if (processName == "CortexWedge")
                    question = question.Replace("CortexTools2", "CortexWedge");

                var res = MessageBox.Show(question, title, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes);

                if (res == MessageBoxResult.Yes)
                {
                    // Close the conflict apps

                    try
                    {
                        foreach (var proc in processes)
                        {
                            if (processName == "CortexWedge")
                            {
                                // Try to close it gracefully first by sending WM_CLOSE to its window,
                                // then kill it if it does not exit in time
                                var hwnd = FindWindow("CODEKEYBOARDSERVICE", "CortexWedge");
                                if (hwnd != IntPtr.Zero)
                                    SendMessage(hwnd, WM_CLOSE, 0, 0);

                                while (!proc.WaitForExit(2000))
                                    proc.Kill();
                            }
                            else
                            {
                                proc.Kill();
                            }
                        }
                    }
                    catch (Exception exc) 
                    { 
                        MessageBox.Show("There was a problem closing one of the processes that cannot be running parallel to this application, so this application is being forced to close itself down.\n\r\n" +
                            "Here is the error message : " + exc.Message + "\r\n", "Closing CortexTools2");
                        this.Shutdown();
                        return;
                    }
                }
                else
                {
                    this.Shutdown();
                    return;
                }
            }
        }

        public void OnInstanceInvoked(string[] args)
        {
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            this.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(this.App_DispatcherUnhandledException);
            this.Startup += new System.Windows.StartupEventHandler(this.Application_Startup);
            this.Exit += new System.Windows.ExitEventHandler(this.App_Exit);
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
            
            #line 1 "App.xaml"
            System.Uri resourceLocater = new System.Uri("/CortexTools3;V2.9.0.0;component/app.xaml", System.UriKind.Relative);
            
            #line default
            #line hidden
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.0.0")]
        [System.STAThreadAttribute()]
        public static void Main() {
            CortexTools app = new CortexTools();
            app.InitializeComponent();
            app.Run();
        }
    }

    public static class AppLog
    {
        public static object _locked = new object();
        public static async void WriteLog(string strLogText)
        {
            string strLogFile = System.IO.Path.Combine(Environment.GetFolderPath(
               Environment.SpecialFolder.LocalApplicationData) + @"\CortexTools3", "CT3logfile.txt");

            try
            {
                // await will unwrap the task so I can catch the exception if it fails
                await AsyncWriteLog(strLogFile, strLogText);
            }
            catch(Exception e)
            {
                System.Windows.MessageBox.Show("Unable to create the Log File." + e.Message, "Error");
            }
        }

        private static Task AsyncWriteLog(string strLogFile, string strLogText)
        {
            string timeNow = DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToShortTimeString() + " (date and time of message):";

            if (!File.Exists(strLogFile)) 
            {
                File.Create(strLogFile).Dispose();
            }

            var t1 = new Task(() =>
            {
                // this is run in a different thread
                lock (_locked)
                {
                    // Create a writer and open the file    
                    using (StreamWriter log = new StreamWriter(strLogFile, true))
                    {
                        log.WriteLine(timeNow);

                        log.WriteLine(strLogText);

                        log.WriteLine();
                    }
                }
            });

            t1.Start();
            return t1;
        }
    }
}
