using System;

namespace Altetia.Data.Util
{
    /// <summary>
    /// A property changed EventArgs derivation for property changed events.
    /// </summary>
    public class VOPropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The name of the property that changed, as given to Dispatch.
        /// </summary>
        public string PropertyName;

        public VOPropertyChangedEventArgs(string _propertyName)
        {
            PropertyName = _propertyName;
        }
    }
}
