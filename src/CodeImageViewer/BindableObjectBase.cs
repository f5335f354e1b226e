using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CodeImageViewer
{
    /// <summary>
    /// INotifyPropertyChanged base implementation.
    /// </summary>
    public class BindableObjectBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the property changed event for the specified property name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The local copy means that if another thread removes the last handler between the
            // null check and the call, no NullReferenceException results.
            PropertyChangedEventHandler e = this.PropertyChanged;
            if (e != null)
            {
                e(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
