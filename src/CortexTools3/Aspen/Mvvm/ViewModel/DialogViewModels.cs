namespace Aspen.Mvvm.ViewModel
{
    /// <summary>View model of the tool menu: the clear-history and serial configuration dialogs.</summary>
    public class ToolMenuViewModel
    {
    }

    /// <summary>View model of the lock-device dialog.</summary>
    public class LockDeviceDialogViewModel
    {
    }

    /// <summary>View model of the unlock-device dialog.</summary>
    public class UnlockDeviceDialogViewModel
    {
    }

    /// <summary>View model of the software and firmware update dialog.</summary>
    public class UpdateSWFWDialogVM
    {
    }

    /// <summary>View model of the firmware download dialog.</summary>
    public class DownloadViewModel
    {
    }

    /// <summary>View model of the base's firmware recovery (DFU) dialog.</summary>
    public class DeviceDFUViewModel
    {
    }
}
