/*
 * Carries a modal's text and whether to open the game or the download view afterwards.
 */
using UnityEngine;
using Altetia.Data.VO;

namespace ValreRio.ValdaLor.Data.VO	
{
	public class SuccessErrorControlDataVO : KAbstractDataVO
	{
		public string modalTxt;
		public bool openGame;
		public bool openDownloadView;
		
		public SuccessErrorControlDataVO()
		{
			modalTxt = null;
			openGame = false;
			openDownloadView = false;
		}
		
		/// <summary>
		/// Copies all three fields from vo, which must not be null.
		/// </summary>
		public SuccessErrorControlDataVO(SuccessErrorControlDataVO vo)
		{
			modalTxt = vo.modalTxt;
			openGame = vo.openGame;
			openDownloadView = vo.openDownloadView;
		}
	}
}
