using BrandResources = ResourceLibrary.Brand.Properties.Resources;

namespace CortexTools3.View
{
    /// <summary>
    /// The about box: the program's name and version, and OK.
    /// </summary>
    public class AboutWindow : OkCancelDialog
    {
        public AboutWindow()
            : base(BrandResources.AppName + "\r\nVersion " + typeof(AboutWindow).Assembly.GetName().Version, withCancel: false)
        {
        }
    }
}
