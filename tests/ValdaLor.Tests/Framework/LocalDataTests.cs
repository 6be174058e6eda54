/*
 * Checks LocalDataUtil's save, load and delete against real files in fresh folders from
 * PlayerRun.NewDataFolder. Each outcome comes back as a LocalDataResultCodeEnum rather than an
 * exception. With a password, the stored bytes differ from the input and load back equal; with a
 * null password they are written as they are.
 */
using System.IO;
using System.Text;
using Altetia.LocalData.Data;
using Altetia.LocalData.Data.Enums;
using Altetia.LocalData.Util;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class LocalDataTests
	{
		[Fact]
		public void EncryptedSaveLoadsBackAndDeletes()
		{
			string was = Host.PersistentDataPath;
			// Application.persistentDataPath follows Host.PersistentDataPath, so the profile goes
			// to a fresh folder; the old path is put back at the end.
			Host.PersistentDataPath = PlayerRun.NewDataFolder();
			string path = Application.persistentDataPath + "/profile.dat";
			byte[] data = Encoding.UTF8.GetBytes("{\"isMuted\":true}");
			Assert.Equal(LocalDataResultCodeEnum.SAVE_OK, LocalDataUtil.Save(path, data, "secret").ResultCode);
			// The file differs from the plain bytes, which shows the password changed what was
			// stored.
			Assert.NotEqual(data, File.ReadAllBytes(path));
			LocalDataResult loaded = LocalDataUtil.Load(path, "secret");
			Assert.Equal(LocalDataResultCodeEnum.LOAD_OK, loaded.ResultCode);
			Assert.Equal(data, loaded.Data);
			Assert.Equal(LocalDataResultCodeEnum.DELETE_OK, LocalDataUtil.Delete(path).ResultCode);
			// After delete, a load reports file not found rather than throwing.
			Assert.Equal(LocalDataResultCodeEnum.FILE_NOT_FOUND_ERROR, LocalDataUtil.Load(path, "secret").ResultCode);
			// A path shorter than the IV's eight bytes works too.
			Assert.Equal(LocalDataResultCodeEnum.SAVE_OK, LocalDataUtil.Save("test.dat", data, "secret").ResultCode);
			Assert.Equal(data, LocalDataUtil.Load("test.dat", "secret").Data);
			LocalDataUtil.Delete("test.dat");
			Host.PersistentDataPath = was;
		}

		[Fact]
		public void FailuresComeBackAsResultCodes()
		{
			string dir = PlayerRun.NewDataFolder();
			string inMissingFolder = Path.Combine(dir, "none", "x.dat"), plain = Path.Combine(dir, "plain.dat");
			byte[] data = { 1, 2, 3 };
			Assert.Equal(LocalDataResultCodeEnum.INVALID_PATH_ERROR, LocalDataUtil.Save(inMissingFolder, data, "secret").ResultCode);
			Assert.Equal(LocalDataResultCodeEnum.INVALID_PATH_ERROR, LocalDataUtil.Delete(inMissingFolder).ResultCode);
			// dir is a folder, not a file: saving onto it is reported as unauthorized and loading
			// it as file not found.
			Assert.Equal(LocalDataResultCodeEnum.UNAUTHORIZED_ERROR, LocalDataUtil.Save(dir, data, null).ResultCode);
			Assert.Equal(LocalDataResultCodeEnum.FILE_NOT_FOUND_ERROR, LocalDataUtil.Load(dir, null).ResultCode);
			// plain.dat does not exist yet, and deleting it still gives DELETE_OK.
			Assert.Equal(LocalDataResultCodeEnum.DELETE_OK, LocalDataUtil.Delete(plain).ResultCode);
			// Without a password the bytes are stored as they are.
			LocalDataUtil.Save(plain, data, null);
			Assert.Equal(data, File.ReadAllBytes(plain));
			Assert.Equal(data, LocalDataUtil.Load(plain, null).Data);
		}
	}
}
