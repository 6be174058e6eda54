/*
 * When started in any scene other than ApplicationSceneName, destroys the configured root object
 * and loads that scene instead; when started in the named scene it does nothing.
 */
using System;
using Altetia.Data.Constants;
using Altetia.Util;
using UnityEngine;

namespace Altetia.Core
{
	public class KSceneLauncher : KMonoBehaviour
	{
        [SerializeField]
		public string       ApplicationSceneName;
        [SerializeField]
		public GameObject   RootGameObject;
        
        public KSceneLauncher()
        {
        }
        
        public override void Start()
        {
            base.Start();

            if (Application.loadedLevelName != ApplicationSceneName)
            {
                try
                {
                    // Any exception from the destroy or the load is caught and logged rather than
                    // rethrown.
                    Destroy(RootGameObject);
                    RootGameObject = null;

                    Application.LoadLevel(ApplicationSceneName);
                }
                catch (Exception e)
                {
                    Log.ETrace("No Scene with name " + ApplicationSceneName + " exists! Please set the applicationSceneName correctly or add your scene to the Build Settings. " + e.ToString(), KLoggingGroups.GROUP_DEFAULT);
                }
            }
        }
    }
}
