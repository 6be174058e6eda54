/*
 * Three choices, overwrite, ignore or error, for handling a merge conflict.
 */
using System;
namespace Altetia.Enum{
	
	public enum AssetVOMergeEnum{
		OVERWRITE,
		IGNORE,
		ERROR
	}	
}
