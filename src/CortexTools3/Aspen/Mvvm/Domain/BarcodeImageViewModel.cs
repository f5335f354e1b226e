namespace Aspen.Mvvm.Domain
{
    /// <summary>
    /// View model of the barcode dialog.
    /// </summary>
    public class BarcodeImageViewModel
    {
    }
}
