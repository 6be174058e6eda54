/*
 * Loads XML from a file path or from a Unity Resources text asset, and reads typed attribute or
 * inner-text values with fallbacks. A missing or empty source logs a warning and returns an empty
 * document instead of null. Malformed text is not caught, so LoadXml's exception reaches the
 * caller. The resolver is set to null so no external resources are resolved while parsing.
 */
using System.Xml;
using System.IO;
using UnityEngine;

namespace Altetia.Util
{
	public static class XMLUtil
	{
		public static XmlDocument LoadXMLFile(string path)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;

			if ( File.Exists( path ) )
			{
				string fileText = File.ReadAllText( path );

				if ( fileText.Length > 0 )
				{
					document.LoadXml( fileText );
				}
				else
				{
					Debug.LogWarning( "File has no content with path: " + path );
				}
			}
			else
			{
				Debug.LogWarning( "File does not exist with path: " + path );
			}

			return document;
		}

		public static XmlDocument LoadXMLResource(string path)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			TextAsset textAsset = Resources.Load( path ) as TextAsset;

			if ( textAsset != null )
			{
				string fileText = textAsset.text;

				if ( fileText.Length > 0 )
				{
					document.LoadXml( fileText );
				}
				else
				{
					Debug.LogWarning( "Resource has no content with path: " + path );
				}
			}
			else
			{
				Debug.LogWarning( "Resource does not exist with path: " + path );
			}

			return document;
		}

		public static T GetAttributeOrDefault<T>(XmlNode el, string attribute, T defaultVal)
		{
			XmlAttribute value = el.Attributes[attribute];
			// The default is used only when the attribute is absent. A present value that cannot
			// convert, such as "3.5" for int, throws from ChangeType.
			return value != null ? (T)System.Convert.ChangeType(value.Value, typeof(T)) : defaultVal;
		}

		public static T GetInnerTextOrDefault<T>(XmlNode el, T defaultVal)
		{
			string value = el.InnerText;
			// Whitespace-only inner text is not empty, so it is still passed to ChangeType.
			return !string.IsNullOrEmpty(value) ? (T)System.Convert.ChangeType(value, typeof(T)) : defaultVal;
		}
	}
}
