/*
 * Names the layer a screen class is shown on; AbstractUI.InitDefaultLayer reads it and subclasses
 * inherit it.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Altetia.UI
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class UILayerAttribute : Attribute
	{
		public string LayerName;
		
		public UILayerAttribute(string _layerName)
		{	
			LayerName = _layerName;
		}
	}
}
