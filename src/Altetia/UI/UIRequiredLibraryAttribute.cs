using System;

namespace Altetia.UI
{
	/// <summary>
	/// Names an asset library to load before the class is used; a class may carry several.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class UIRequiredLibraryAttribute : Attribute
	{
		public string LibraryKey;

		public UIRequiredLibraryAttribute(string _libraryKey)
		{
			LibraryKey = _libraryKey;
		}
	}
}
