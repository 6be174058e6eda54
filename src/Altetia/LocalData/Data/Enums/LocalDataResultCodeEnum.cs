/*
 * Result codes for local data: three success codes and five error codes.
 */
namespace Altetia.LocalData.Data.Enums{
	public enum LocalDataResultCodeEnum {
		LOAD_OK,
		SAVE_OK,
		DELETE_OK,
		FILE_NOT_FOUND_ERROR,
		INVALID_PATH_ERROR,
		IO_ERROR,
		UNAUTHORIZED_ERROR,
		UNKNOWN_ERROR
	}
}
