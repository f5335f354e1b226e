/*
 * Drives a set of image-format radio buttons. Each button binds to the selected ImageFormat and
 * passes its own format number as ConverterParameter; it is checked when the two match and writes
 * its number back when checked. Each forward conversion also updates static
 * ImageUploadingViewModel state: for JPEG it enables the compression level and shows the JPEG-only
 * items, and for BITMAP and PNG it disables and collapses them.
 */
using Aspen.Mvvm.Domain;
using Aspen.Mvvm.ViewModel;
using System;
using System.Windows;
using System.Windows.Data;

namespace CortexTools3.Converters
{
    public class ImageFormatOutputConverter : IValueConverter
    {
		#region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is ImageFormat))
            {
                return false;
            }

            ImageFormat selectedImgFormat = (ImageFormat)value;
            // The parameter must be an integer string, because Int32.Parse throws on null or
            // non-numeric text.
            int intParameter = Int32.Parse(parameter.ToString());

            switch (selectedImgFormat)
            {
                case ImageFormat.JPEG:
                    ImageUploadingViewModel.ImageCompressionLevelEnabled = true;
                    ImageUploadingViewModel.JpegRelatedItems = Visibility.Visible;
                    return intParameter == (int)ImageFormat.JPEG;
                case ImageFormat.BITMAP:
                    ImageUploadingViewModel.ImageCompressionLevelEnabled = false;
                    ImageUploadingViewModel.JpegRelatedItems = Visibility.Collapsed;
                    return intParameter == (int)ImageFormat.BITMAP;
                case ImageFormat.PNG:
					ImageUploadingViewModel.ImageCompressionLevelEnabled = false;
                    ImageUploadingViewModel.JpegRelatedItems = Visibility.Collapsed;
                    return intParameter == (int)ImageFormat.PNG;
                default:
                    return false;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unchecked button returns Binding.DoNothing, so the source keeps the format chosen
            // by the checked one. The parameter is returned unparsed, exactly as given in XAML.
            if ((bool)value == false)
            {
                return Binding.DoNothing;
            }
            return parameter;
        }
		#endregion IValueConverter Members
    }
}
