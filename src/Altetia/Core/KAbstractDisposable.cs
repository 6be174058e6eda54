using System;

namespace Altetia.Core
{
    /// <summary>
    /// A simple boilerplate class that uses the IDisposable pattern to ensure that all children disposables
    /// and event handlers are removed.
    /// </summary>
    public class KAbstractDisposable : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public KAbstractDisposable()
        {
        }

        /// <summary>
        /// Kills this object, disposing of resources and flagging as being destroyed, 
        /// preventing duplicate deletions.
        /// </summary>
        public void Dispose()
        {
            // Make sure we don't dispose twice!
            if (IsDisposed == true)
            {
                return;
            }

            DisposeManaged();
            DisposeUnmanaged();

            // The flag is set only after both hooks have run, so a hook that throws leaves the
            // object not yet disposed.
            IsDisposed = true;

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of all managed resources.
        /// </summary>
        protected virtual void DisposeManaged()
        {
        }

        /// <summary>
        /// Disposes of all unmanaged resources.
        /// </summary>
        protected virtual void DisposeUnmanaged()
        {
        }
    }
}
