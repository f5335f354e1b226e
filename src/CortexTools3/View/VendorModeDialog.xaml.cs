/*
 * Modal prompt asking whether to switch an attached keyboard-mode reader to HID; callers show it
 * with ShowDialog and then read IsSwitchedToHID. The OK handler sets the flag before closing, and
 * any other way of closing leaves it false. Through IDialogService it can also be given an owner
 * and shown with a caller message placed before the fixed prompt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Aspen.Mvvm.Domain;
using ResourceLibrary.LocalResources;

namespace CortexTools3.View
{
    /// <summary>
    /// Interaction logic for VendorModeDialog.xaml
    /// </summary>
    public partial class VendorModeDialog : Window, IDialogService
    {
        private bool switchToHID;     // To communicate the Dialog User Answer
        /// <summary>
        /// Built once from the resource strings when the type is first used.
        /// </summary>
        private static string dialogMessageSwitchFromBase = $"{MainWindowRes.YouHave} {MainWindowRes.CodeUsbKeyboardReader} {MainWindowRes.AttachedKeyboardMode}" + "\r\n" + $"{MainWindowRes.ReaderConnectConfirmMsg}";

        Window IDialogService.Owner
        {
            get { return owner; }
            // Kept in the private field and also applied as the WPF window owner.
            set { owner = value; Owner = value; }
        }
        private Window owner;
        public VendorModeDialog()
        {
            InitializeComponent();
            MessageTextBlock.Text = GetMessageStringToSwitch();
            
        }

        public VendorModeDialog(Window dlgOwner) : this()
        {
            this.owner = dlgOwner;
            Owner = dlgOwner;
        }


        public bool IsSwitchedToHID()
        {
            return this.switchToHID;
        }

        private void UnlockDeviceDialog_OkClose(object sender, RoutedEventArgs e)
        {
            this.switchToHID = true;        
            Close();
        }

        private  void UnlockDeviceDialog_Close(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private static string GetMessageStringToSwitch()
        {
            return VendorModeDialog.dialogMessageSwitchFromBase;            
        }

        // IDialogService Overrite method
        void IDialogService.Show(string message)
        {
            // ShowDialog blocks until the user answers, so IsSwitchedToHID is valid as soon as
            // this returns.
            MessageTextBlock.Text = message + "\r\n." + GetMessageStringToSwitch();
            ShowDialog();
        }

        public void AssignDLGService(IDLGService dLGService)
        {
            // This dialog takes no dialog service, so calling this throws.
            throw new NotSupportedException();
        }
    }
}
