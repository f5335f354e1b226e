using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace CommonLib
{
    public static class Utility
    {
        /// <summary>
        /// Makes the views format numbers and dates in the user's culture (WPF uses en-US unless told).
        /// </summary>
        public static void SetCurrentLanguage()
        {
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
    }
}
