using System;
using UnityEngine;

namespace Altetia.Core
{
    /// <summary>
    /// A base Unity given MonoBehavior that will handle an IDisposable pattern for you.
    /// </summary>
    public class KMonoBehaviour : MonoBehaviour, IDisposable
    {
        /// <summary>
        /// Combines Unity's MonoBehaviour with the dispose pattern: Dispose destroys the
        /// GameObject, and destruction by Unity calls Dispose.
        /// </summary>
        public bool IsDisposed { get; private set; }
        public bool IsGameObjectDestroyed { get; private set; }

        [HideInInspector]
        public Transform      CachedTransform;
        [HideInInspector]
        public GameObject     CachedGameObject;

        public virtual void Awake()
        {
            // The transform and gameObject are cached once here, so subclasses that override Awake
            // must call the base method before using them.
            CachedTransform		= this.transform;
            CachedGameObject	= this.gameObject;
        }

        public virtual void Start()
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

            IsDisposed = true;

            GC.SuppressFinalize(this);

            // Setting the flag before calling Destroy stops the later OnDestroy from running
            // Dispose again.
            if (IsGameObjectDestroyed == false)
            {
                IsGameObjectDestroyed = true;

                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// Disposes of all managed resources.
        /// </summary>
        protected virtual void DisposeManaged()
        {
            CachedGameObject    = null;
            CachedTransform     = null;
        }

        /// <summary>
        /// Disposes of all unmanaged resources.
        /// </summary>
        protected virtual void DisposeUnmanaged()
        {
        }

        public void OnDestroy()
        {
            // When Unity destroys the object directly, the flag is set first so that Dispose does
            // not call Destroy a second time.
            if (IsGameObjectDestroyed == false)
            {
                IsGameObjectDestroyed = true;

                Dispose();
            }
        }
    }
}
