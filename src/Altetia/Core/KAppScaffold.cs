/*
 * Boots the application from a scene object. On Awake it keeps itself across scene loads and
 * creates the KApplication subclass named by a serialized string. It then forwards Unity's
 * per-frame update calls to UpdateUtil and passes focus, pause and quit notices to that
 * application. Destroying or disposing the scaffold disposes the application.
 */
using Altetia.Core;
using Altetia.Util;
using System;
using UnityEngine;

namespace Altetia.Core
{
    public class KAppScaffold : KMonoBehaviour
    {
        [SerializeField]
        public string FullyQualifiedAppCoreClassName    = "ValreRio.ValdaLor.Core.ValdaLorApplication";

        private KApplication appActual;

        public KAppScaffold()
        {
        }

        public override void Awake()
        {
            base.Awake();

            DontDestroyOnLoad(this);

            // Type.GetType with a namespace-qualified name and no assembly returns null when the
            // type is in neither the calling assembly nor mscorlib, and CreateInstance then
            // throws. The KApplication constructor runs the whole startup chain during this call.
            appActual = (KApplication) Activator.CreateInstance(Type.GetType(FullyQualifiedAppCoreClassName));
        }

        /// <summary>
        /// Update is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        public void Update()
        {
            UpdateUtil.PreUpdate();
            UpdateUtil.Update();
        }

        public void LateUpdate()
        {
            UpdateUtil.LateUpdate();
        }

        public void FixedUpdate()
        {
            UpdateUtil.FixedUpdate();
        }

        public void OnApplicationFocus(bool hasFocus)
        {
            appActual.OnApplicationFocus(hasFocus);
        }

        public void OnApplicationPause(bool isPaused )
        {
            appActual.OnApplicationPause( isPaused );
        }

        public void OnApplicationQuit()
        {
            appActual.OnApplicationQuit();
        }

        protected override void DisposeManaged()
        {
            if (appActual != null)
            {
                appActual.Dispose();
            }

            base.DisposeManaged();
        }

        protected override void DisposeUnmanaged()
        {
            base.DisposeUnmanaged();
        }
    }
}
