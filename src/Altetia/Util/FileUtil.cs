/*
 * File-system helpers that first rewrite the platform separator to '/' and then create or delete
 * only when the target's presence calls for it.
 */
using System;
using System.IO;

namespace Altetia.Util
{
	public static class FileUtil
	{
		/// <summary>
		/// Returns true only when it created the directory.
		/// </summary>
		public static bool CreateDirectoryIfNotExist(string path)
		{
			path = ConvertToCrossPlatformPath(path);
			if(!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
				return true;
			}

			return false;
		}

		public static string CreateFileIfNotExist(string path)
		{
			path = ConvertToCrossPlatformPath(path);
			if(!File.Exists(path))
			{
				// A plain file name has no directory part to create.
				if(Path.GetDirectoryName(path) != string.Empty)
				{
					CreateDirectoryIfNotExist(Path.GetDirectoryName(path));
				}

				// The stream is closed at once so the new empty file isn't held open; the
				// normalized path is returned either way.
				FileStream fileStream = File.Create(path);
				fileStream.Close();
			}

			return path;
		}

		public static void DeleteFileIfExists(string path)
		{
			path = ConvertToCrossPlatformPath(path);
			if(File.Exists(path))
			{
				File.Delete(path);
			}
		}

		public static void DeleteDirectoryIfEmpty(string path)
		{
			path = ConvertToCrossPlatformPath(path);
			if(Directory.Exists(path))
			{
				// Deletes only a directory with no files and no subdirectories.
				if(Directory.GetFiles(path).Length == 0
				   && Directory.GetDirectories(path).Length == 0)
				{
					Directory.Delete(path);

				}
			}
		}

		public static string StripFileExtension(string path)
		{
			path = ConvertToCrossPlatformPath(path);
			// Cuts at the last dot anywhere in the path, so "a/b.txt" becomes "a/b".
			int iDotIndex = path.LastIndexOf('.');
			if(iDotIndex < 0)
			{
				return path;
			}
			return path.Substring(0, iDotIndex);
		}

		public static string ConvertToCrossPlatformPath(string path)
		{
			return path.Replace(Path.DirectorySeparatorChar, '/');
		}
	}
}
