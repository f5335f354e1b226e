using System.Windows;

namespace Aspen.Mvvm.ViewModel
{
    /// <summary>
    /// Image upload settings: the compression level and the JPEG items apply to JPEG images only.
    /// </summary>
    public class ImageUploadingViewModel
    {
        public static bool ImageCompressionLevelEnabled { get; set; }

        public static Visibility JpegRelatedItems { get; set; }
    }
}
