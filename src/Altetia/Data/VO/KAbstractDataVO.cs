using Altetia.Core;
using Altetia.Data.Util;

namespace Altetia.Data.VO
{
    /// <summary>
    /// Base class for data objects. Serialization and bindings are null until a subclass's
    /// constructor opts in.
    /// </summary>
    public abstract class KAbstractDataVO : KAbstractDisposable
    {
        private VOBindingUtil            m_Bindings;
        private VOSerializationUtil      m_Serialization;

        protected KAbstractDataVO()
        {
        }

        /// <summary>
        /// The VO binding utility, only available if opting into the OptInBinding toggle method.
        /// </summary>
        public VOBindingUtil Bindings
        {
            get { return m_Bindings; }
        }

        public VOSerializationUtil Serialization
        {
            get { return m_Serialization; }
        }

        /// <summary>
        /// By default view controls are not opted into binding, separating concerns.
        /// However, by calling this more efficient targeted event dispatch can be returned into the project.
        /// </summary>
        protected void OptInBinding()
        {
            m_Bindings = new VOBindingUtil(this);
        }

        protected void OptInSerialization()
        {
            m_Serialization = new VOSerializationUtil(this);
        }

        /// <summary>
        /// Subclasses write each field here through Serialization, and read them back in
        /// DeserializeProperties using the same keys.
        /// </summary>
        public virtual void SerializeProperties()
        {
        }

        /// <summary>
        /// This is used by the serialization pattern for propert syncing with external remote services.
        /// </summary>
        public virtual void DeserializeProperties()
        {
            
        }

        protected override void DisposeManaged()
        {
            // The helpers are disposed only if they were created.
            if (m_Bindings != null)
            {
                m_Bindings.Dispose();
            }
            
            if (m_Serialization != null)
            {
                m_Serialization.Dispose();
            }

            base.DisposeManaged();
        }

        protected override void DisposeUnmanaged()
        {
            base.DisposeUnmanaged();
        }
    }
}
