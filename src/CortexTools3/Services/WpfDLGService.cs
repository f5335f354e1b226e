/*
 * Lets view models show file pickers, message boxes, wait indicators and feature dialogs without
 * touching WPF, and every dialog is owned by the window passed to the constructor. Open-file calls
 * remember the last chosen folder and filter for later calls. The two wait methods share one
 * waitDialog field, so a call with false closes whichever wait dialog was shown last. Message
 * boxes go through CTMessageBox, which maps MessageBoxButton and MessageBoxImage values onto the
 * panels and icons of a CTDialog and turns its bool result back into a MessageBoxResult.
 * ShowDialog picks a dialog class by the exact runtime type of the view model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;
using Microsoft.Win32;
using Serilog;
using Aspen.Mvvm.Domain;
using Aspen.Mvvm.ViewModel;
using CortexTools3.View;
using ResourceLibrary.LocalResources;
using BrandResources = ResourceLibrary.Brand.Properties.Resources;

namespace CortexTools3.Services
{
    public class WpfDLGService : Window, IDLGService
    {

        /// <summary>
        /// Set by either show-wait method and cleared when a wait method is called with false.
        /// </summary>
        private WaitDialog waitDialog;
        private Window WndParent;
        internal System.Windows.Controls.TextBox lblMsgContent = new System.Windows.Controls.TextBox();
        internal bool ClosingDialogAfterTimer{get; set; }
        internal Visibility chkSearchForUpdate;
        private string lastSelectedDirectory;
        private int lastSelectedFilterIndex;

        internal bool IgnoreAndClose { get; set; }

        /// <summary>
        /// Captured from the thread that constructs the service; wait calls made on that thread
        /// create the dialog directly.
        /// </summary>
        private System.Windows.Threading.Dispatcher dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

        public WpfDLGService(Window owner)
        {
            WndParent = owner;
            this.Title = BrandResources.AppName;
            // The automation id is set on the owner window, not on this service.
            owner.SetValue(AutomationProperties.AutomationIdProperty, "WpfDLGServiceAutomationID");            
        }

        public string ShowSaveFileDialog(string Filter, string Title, bool OverwritePrompt = true)
        {
            SaveFileDialog fileDlg = new SaveFileDialog();
            fileDlg.Title = Title;
            fileDlg.Filter = Filter;
            fileDlg.OverwritePrompt = OverwritePrompt;
            bool? saveFileDlgResult = fileDlg.ShowDialog();
            // Cancelling or closing the dialog gives false or null, and both yield String.Empty,
            // so callers test for an empty result.
            if (saveFileDlgResult.GetValueOrDefault())
            {
                return fileDlg.FileName;
            }
            return String.Empty;
        }

        public string ShowOpenFileDialog(string filter, string title, bool checkFileExists = true, int filterIndex = 1, string initialDirectory = null)
        {

            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Title = title;
            fileDlg.Filter = filter;
            // Dialog filter indexes start at 1, so 0 means no file has been opened yet. Example:
            // the first call passes 2 and the user picks from the third filter; every later call
            // then opens on filter 3, whatever filterIndex it passes.
            fileDlg.FilterIndex = lastSelectedFilterIndex != 0 ? lastSelectedFilterIndex : filterIndex;
            // Likewise, once a file has been opened, its folder wins over initialDirectory.
            fileDlg.InitialDirectory = !string.IsNullOrEmpty(lastSelectedDirectory) ? lastSelectedDirectory : initialDirectory;
            fileDlg.CheckFileExists = checkFileExists;

            bool? openFileDlgResult = fileDlg.ShowDialog();
            if (openFileDlgResult.GetValueOrDefault())
            {
                // Remembered only on a confirmed choice; cancelling keeps the earlier folder and
                // filter.
                lastSelectedDirectory = System.IO.Path.GetDirectoryName(fileDlg.FileName);
                lastSelectedFilterIndex = fileDlg.FilterIndex;

                return fileDlg.FileName;
            }

            return String.Empty;
        }

        public MessageBoxResult Show(string message, MessageBoxButton messageBoxButton = MessageBoxButton.OK)
        {
            // The empty title makes CTMessageBox use the brand window title.
            return CTMessageBox(message, "", messageBoxButton);
        }

        public MessageBoxResult Show(string message, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage)
        {
            return CTMessageBox(message, "", messageBoxButton, messageBoxImage);
        }

        public MessageBoxResult Show(string message, string wndTitle, MessageBoxButton messageBoxButton, MessageBoxImage messageBoxImage)
        {
            return CTMessageBox(message, wndTitle, messageBoxButton, messageBoxImage);            
        }



        public MessageBoxResult SwitchToHIDMsgBox()
        {
            VendorModeDialog dialog = new VendorModeDialog(WndParent) { Owner = WndParent };
            dialog.ShowDialog();
            // The dialog's flag is true only if the user confirmed the switch; any other way of
            // closing gives No.
            return dialog.IsSwitchedToHID() ? MessageBoxResult.Yes : MessageBoxResult.No;
        }
       
        private MessageBoxResult CTMessageBox(string msg,
                                              string wndTitle,
                                              MessageBoxButton messageBoxButton,
                                              MessageBoxImage messageBoxImage = MessageBoxImage.Information)
        {

            // Null and empty titles both fall back to the brand title.
            if(string.IsNullOrEmpty(wndTitle))
            {
                wndTitle = BrandResources.WindowTitle;
            }
            CTDialog dialog = new CTDialog { Owner = WndParent, Title = wndTitle };
            dialog.txBlkMessage.Text = msg;

            // MessageBoxImage aliases share values, so Exclamation shows the warning icon and Hand
            // and Stop show the error icon. None, Asterisk and Information show the information
            // icon.
            switch (messageBoxImage)
            {
                case MessageBoxImage.Warning:
                    dialog.ImageWarning.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.Error:
                    dialog.ImageError.Visibility = Visibility.Visible;
                    break;
                case MessageBoxImage.Question:
                    dialog.ImageQuestion.Visibility = Visibility.Visible;
                    break;
                default:
                    dialog.ImageInformation.Visibility = Visibility.Visible;
                    break;
            }

            // The two-choice cases report the first choice only when ShowDialog returns true, so
            // closing the window counts as No or Cancel. OK, YesNoCancel and any other value show
            // only the OK panel and always return OK.
            switch (messageBoxButton)
            {
                case MessageBoxButton.YesNo:
                    dialog.YesNoPanel.Visibility = Visibility.Visible;
                    bool? result = dialog.ShowDialog();
                    if (result == true)
                    {
                        return MessageBoxResult.Yes;
                    }
                    else
                    {
                        return MessageBoxResult.No;
                    }
                case MessageBoxButton.OKCancel:
                    dialog.OkCancelPanel.Visibility = Visibility.Visible;
                    // result is declared in the YesNo case, but its scope is the whole switch
                    // block, so it is reused here.
                    result = dialog.ShowDialog();
                    if (result == true)
                    {
                        return MessageBoxResult.OK;
                    }
                    else
                    {
                        return MessageBoxResult.Cancel;
                    }
                default:
                    dialog.OkPanel.Visibility = Visibility.Visible;
                    dialog.ShowDialog();
                    return MessageBoxResult.OK;
            }

        }

        public void ShowAbout()
        {
            // Modal; returns after the About window closes.
            new AboutWindow() { Owner = WndParent }.ShowDialog();
        }

        public void ShowWaitForFileDialog(bool bShow)
        {


            if (bShow)
            {
                // The dialog must be made and shown on the dispatcher's thread. Calls from other
                // threads go through Invoke, which waits until the dialog has been shown.
                if (dispatcher.CheckAccess())
                {
                  waitDialog = new WaitDialog { Owner = WndParent, Title = WaitDialogRes.FileBrowserDlgTitleUpload, LoadingContent = WaitDialogRes.FileBrowserWaitForFileUpload };
                  // Uses Show rather than ShowDialog, so the caller keeps running while the
                  // indicator is up and must later call this method with false.
                  waitDialog.Show();
                }
                else
                {
                    
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        waitDialog = new WaitDialog { Owner = WndParent, Title = WaitDialogRes.FileBrowserDlgTitleUpload, LoadingContent = WaitDialogRes.FileBrowserWaitForFileUpload };
                        waitDialog.Show();
                    }));
                }

            }
            else
            {
                if(waitDialog != null)
                {
                   waitDialog.Close();
                }
                 // Clearing the field makes a second hide call do nothing.
                 waitDialog = null;
            }
        }

        public void ShowWaitDialog(bool bShow)
        {
            if (bShow)
            {
                if(dispatcher.CheckAccess())
                {
                    // Same flow as ShowWaitForFileDialog, with the general wait texts instead of
                    // the upload ones.
                    waitDialog = new WaitDialog { Owner = WndParent, Title = WaitDialogRes.FileBrowserDlgTitle, LoadingContent = WaitDialogRes.FileBrowserWaitContent };
                    waitDialog.Show();
                }
                else
                {
                    
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        waitDialog = new WaitDialog { Owner = WndParent, Title = WaitDialogRes.FileBrowserDlgTitle, LoadingContent = WaitDialogRes.FileBrowserWaitContent };
                        waitDialog.Show();
                    }));
                }
                
            }
            else
            {
                if(waitDialog != null)
                 waitDialog.Close();
                 waitDialog = null;
            }
        }



        public bool ShowDialog(object ViewModel, DialogID dialogID)
        {

            // Types are compared exactly, so a subclass of a listed view model falls through to
            // false, and ViewModel must not be null. Each dialog is modal and gets the view model
            // as its DataContext, and the method returns the dialog's result.
            if (ViewModel.GetType() == typeof(ToolMenuViewModel))
            {
                // dialogID is checked only for ToolMenuViewModel; every other listed view model
                // maps to a single dialog.
                if (dialogID == DialogID.ClearHistoryDialog)
                {
                    ClearHistoryDialog clearHistoryDlg = new ClearHistoryDialog { Owner = WndParent, DataContext = ViewModel }; 
                    return (bool)clearHistoryDlg.ShowDialog();
                }
                else if (dialogID == DialogID.SerialConfigurationViewModel)
                {
                    SerialConfigurationDialog dlg = null;
                    // Checks against this service window's own dispatcher. From another thread,
                    // the dialog is built and shown through the application dispatcher, and Invoke
                    // hands back its result.
                    if (this.Dispatcher.CheckAccess())
                    {
                      dlg = new SerialConfigurationDialog { Owner = WndParent,  DataContext = ViewModel };
                      return (bool)dlg.ShowDialog();
                    }
                    else
                    {
                        
                       return System.Windows.Application.Current.Dispatcher.Invoke(() =>
                       {                    
                            dlg = new SerialConfigurationDialog { Owner = WndParent,  DataContext = ViewModel };                    
                            return (bool)dlg.ShowDialog();
                       });
                    }

                }
                // Any other dialogID for this view model shows nothing.
                return false;
            }
            else if (ViewModel.GetType() == typeof(LockDeviceDialogViewModel))
            {
                LockDeviceDialog lockConfigDeviceDlg = new LockDeviceDialog { Owner = WndParent, DataContext = ViewModel }; 
                return (bool)lockConfigDeviceDlg.ShowDialog();

            }
            else if (ViewModel.GetType() == typeof(UnlockDeviceDialogViewModel))
            {
                UnlockDeviceDialog unlockConfigDeviceDlg = new UnlockDeviceDialog { Owner = WndParent, DataContext = ViewModel };
                return (bool)unlockConfigDeviceDlg.ShowDialog();
            }
            else if (ViewModel.GetType() == typeof(Aspen.Mvvm.Domain.BarcodeImageViewModel))
            {
                BarcodeDialog dialog = new BarcodeDialog { Owner = WndParent, DataContext = ViewModel };
                return (bool)dialog.ShowDialog();
            }
            else if(ViewModel.GetType()== typeof(UpdateSWFWDialogVM))
            {
                UpdateSWFWDialog updateDlg = new UpdateSWFWDialog { Owner= WndParent, DataContext = ViewModel};
                return updateDlg.ShowDialog().Value;
            }
            else if (ViewModel.GetType() == typeof(DownloadViewModel))
            {
                SoftDeviceFW dialog = new SoftDeviceFW { Owner = WndParent, DataContext = ViewModel };
                return (bool)dialog.ShowDialog();
            }
            else if (ViewModel.GetType() == typeof(DeviceDFUViewModel))
            {
                BaseDFURecovery dialog = new BaseDFURecovery { Owner = WndParent, DataContext = ViewModel };
                return (bool)dialog.ShowDialog();
            }

            // An unlisted view model type shows nothing and reports false.
            return false;
        }
    }
}
