/*
 * A Button subclass that exposes a text and an image source as dependency properties, so its XAML
 * template and callers can bind the label and the icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CortexTools3.View.ImageButtonControl
{
    public partial class ImageButtonControl: Button
    {
        /// <summary>
        /// Registered with no metadata, so there is no default value or change callback; the
        /// wrapper below only gets and sets the stored value.
        /// </summary>
        public static readonly DependencyProperty ImageButtonContentProperty = DependencyProperty.Register( "ButtonContent", typeof(string), typeof(ImageButtonControl));
        public string ButtonContent
        {
            get { return (string)GetValue(ImageButtonContentProperty); }
            set {  SetValue(ImageButtonContentProperty, value); }
        }

        public ImageButtonControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Registered as ButtonImageSource, matching its wrapper property.
        /// </summary>
        public static readonly DependencyProperty ImageButtonSourceProperty = DependencyProperty.Register("ButtonImageSource", typeof(System.Windows.Media.ImageSource), typeof(ImageButtonControl));
        public System.Windows.Media.ImageSource ButtonImageSource
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ImageButtonSourceProperty); }
            set { SetValue(ImageButtonSourceProperty, value); }
        }
    }
}
