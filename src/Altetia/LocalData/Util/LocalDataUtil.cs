/*
 * Reads, writes and deletes local files, and turns each exception from the file call into a
 * LocalDataResult code. Load and Save apply Blowfish in CBC mode only when the password is
 * non-null. They key it with the password's UTF-8 bytes and build the IV from the file path, so a
 * file must be loaded with the same path string and password it was saved with. Each catch block
 * tests exception types in a fixed order: path and argument errors, then other IOExceptions, then
 * access denied, then anything else.
 */
using System;
using System.IO;
using UnityEngine;
using Altetia.LocalData.Data.Enums;
using Altetia.LocalData.Data;
using System.Text;

namespace Altetia.LocalData.Util
{
	public static class LocalDataUtil
	{
		/// <summary>
		/// File.Delete does not throw for a file that is already absent, so that case still returns
		/// DELETE_OK.
		/// </summary>
		public static LocalDataResult Delete(string _filePath)
		{
			LocalDataResult returnVal=null;
			
			try
			{
				File.Delete (_filePath);
			}
			catch (Exception ex)
			{
				// see MSDN File.Delete documentation for possible exceptions
				if (ex is ArgumentException || ex is ArgumentNullException || ex is PathTooLongException || ex is DirectoryNotFoundException)
				{
					// PathTooLongException and DirectoryNotFoundException derive from IOException,
					// so this test must stay ahead of the IOException branch or those errors would
					// come back as IO_ERROR.
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.INVALID_PATH_ERROR);
				}
				else if (ex is IOException)
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.IO_ERROR);
				}
				else if (ex is UnauthorizedAccessException)
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.UNAUTHORIZED_ERROR);
				}
				else
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.UNKNOWN_ERROR);
				}
				return returnVal;
			}
			
			returnVal = new LocalDataResult(LocalDataResultCodeEnum.DELETE_OK);
			return returnVal;
		}
		
		public static LocalDataResult Load(string _filePath, string _encryptionPassword)
		{
			LocalDataResult returnVal=null;
			Debug.Log ("Loading Data "+_filePath);
			// File.Exists also returns false for malformed paths or paths the caller cannot read,
			// so those cases return FILE_NOT_FOUND_ERROR before any exception mapping is reached.
			if  (!File.Exists (_filePath))
			{
				returnVal = new LocalDataResult(LocalDataResultCodeEnum.FILE_NOT_FOUND_ERROR);
				return returnVal;
			}
			byte[] bytes=null;
			try
			{
				bytes = File.ReadAllBytes(_filePath);
			}
			catch (Exception e)
			{
				// see MSDN File.ReadAllBytes documentation for possible exceptions
				if (e is ArgumentException || e is ArgumentNullException || e is PathTooLongException || e is DirectoryNotFoundException || e is FileNotFoundException || e is NotSupportedException)
				{
					// A file removed between the Exists check and the read throws
					// FileNotFoundException, which lands here as INVALID_PATH_ERROR rather than
					// FILE_NOT_FOUND_ERROR.
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.INVALID_PATH_ERROR);
				}
				else if (e is IOException)
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.IO_ERROR);
				}
				else if (e is UnauthorizedAccessException)
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.UNAUTHORIZED_ERROR);
				}
				else
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.UNKNOWN_ERROR);
				}
				return returnVal;
			}
			// decryption
			if (_encryptionPassword != null)
			{
				Blowfish b = new Blowfish (Encoding.UTF8.GetBytes (_encryptionPassword));
				// Only the first eight bytes of the path feed the IV. For example,
				// "data/save1.bin" and "data/save2.bin" both give the IV "data/sav", while moving
				// the file changes it.
				byte[] filenameBytes=Encoding.UTF8.GetBytes(_filePath);
				int n;
				// A path shorter than eight bytes fills the rest of the IV with zeros.
				int nStringBytes=Math.Min(8, filenameBytes.Length);
				byte[] IV=new byte[8];
				for (n=0;n<nStringBytes;n++)
				{
					IV[n]=filenameBytes[n];
				}
				b.IV=IV;
				// The Blowfish calls sit outside the try block, so anything they throw reaches the
				// caller instead of becoming a result code.
				byte[] decrBytes= b.Decrypt_CBC (bytes);
				bytes=decrBytes;
				b=null;
			}

			returnVal = new LocalDataResult(LocalDataResultCodeEnum.LOAD_OK, bytes);
			return returnVal;
		}
		
		public static LocalDataResult Save(string _filePath, byte[] _bytes, string _encryptionPassword)
		{
			LocalDataResult returnVal=null;
			Debug.Log ("Saving Local File "+_filePath);
			byte[] bytes=_bytes;
			// encryption
			if (_encryptionPassword != null)
			{
				Blowfish b = new Blowfish(Encoding.UTF8.GetBytes (_encryptionPassword));
				byte[] filenameBytes=Encoding.UTF8.GetBytes(_filePath);
				int n;
				// A path shorter than eight bytes fills the rest of the IV with zeros.
				int nStringBytes=Math.Min(8, filenameBytes.Length);
				byte[] IV=new byte[8];
				for (n=0;n<nStringBytes;n++)
				{
					IV[n]=filenameBytes[n];
				}
				b.IV=IV;
				byte[] encrBytes= b.Encrypt_CBC (bytes);
				bytes=encrBytes;
				b=null;
			}

			try
			{
				// WriteAllBytes replaces any existing file at the path with the possibly encrypted
				// bytes.
				File.WriteAllBytes(_filePath, bytes);
			}
			catch (Exception e)
			{
				// see MSDN File.WriteAllBytes documentation for possible exceptions
				if (e is ArgumentException || e is ArgumentNullException || e is PathTooLongException || e is DirectoryNotFoundException || e is NotSupportedException)
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.INVALID_PATH_ERROR);	
				}
				else if (e is IOException)
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.IO_ERROR);
				}
				else if (e is UnauthorizedAccessException)
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.UNAUTHORIZED_ERROR);
				}
				else
				{
					returnVal = new LocalDataResult(LocalDataResultCodeEnum.UNKNOWN_ERROR);
				}
				return returnVal;
			}

			returnVal = new LocalDataResult(LocalDataResultCodeEnum.SAVE_OK);
			return returnVal;
		}
	}
}
