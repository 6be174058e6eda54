/*
 * Pairs a result code with an optional byte payload; disposing it drops the payload reference and
 * then runs the base class's managed disposal.
 */
using Altetia.LocalData.Data.Enums;
using Altetia.Core;

namespace Altetia.LocalData.Data
{
	public class LocalDataResult : KAbstractDisposable
	{
		public byte[] Data;
		public LocalDataResultCodeEnum ResultCode;

		public LocalDataResult(LocalDataResultCodeEnum _code, byte[] _data = null)
		{
			this.ResultCode = _code;
			this.Data = _data;
		}

		protected override void DisposeManaged()
		{
			this.Data = null;
			base.DisposeManaged();
		}
	}
}
