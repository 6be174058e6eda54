/*
 * Raises a property-changed event for one owner object, passing that owner as the sender and the
 * property name in VOPropertyChangedEventArgs. KAbstractDataVO creates one with itself as the
 * owner when it opts into binding.
 */
using System;
using Altetia.Core;
using Altetia.Util;

namespace Altetia.Data.Util
{
    public class VOBindingUtil : KAbstractDisposable
    {
        public event EventHandler<VOPropertyChangedEventArgs> OnPropertyChanged;

        private object m_Sender;

        public VOBindingUtil(object _sender)
        {
            m_Sender = _sender;
        }

        public void Dispatch(string _propertyName)
        {
            EventUtil.NotifyEvent(OnPropertyChanged, m_Sender, new VOPropertyChangedEventArgs(_propertyName));
        }

        protected override void DisposeManaged()
        {
            OnPropertyChanged = null;
            m_Sender = null;

            base.DisposeManaged();
        }

        protected override void DisposeUnmanaged()
        {
            base.DisposeUnmanaged();
        }
    }
}
