/*
 * On Start, destroys every parentless active object other than this component's own transform,
 * then loads SceneToLoadName. If this component sits on a child, its own root is destroyed too.
 */
using UnityEngine;

using Altetia.Core;

namespace Altetia.Util
{
	public class DestroyAllUtil : KMonoBehaviour
	{
		[SerializeField] public string SceneToLoadName;

		public override void Start ()
		{
			base.Start ();

			Transform[] rootObjects = GameObject.FindObjectsOfType <Transform>();
			Transform root;
			Transform myTransform = this.transform;
			int iIndex = 0;
			int iLength = rootObjects.Length;

			for(;iIndex<iLength;iIndex++)
			{
				root = rootObjects[iIndex];

				if(root.parent == null && root != myTransform)
				{
					GameObject.Destroy(root.gameObject);
				}
			}

			Application.LoadLevel(SceneToLoadName);
		}
	}
}
