/*
 * Carries the settings for a parent swipe check: string IDs for the success and failure modals,
 * the modal text, and whether to start a purchase. All default to null or false.
 */
using UnityEngine;
using Altetia.Data.VO;

namespace ValreRio.ValdaLor.Data.VO	
{
	public class ParentSwipeControlDataVO : KAbstractDataVO
	{
		public string successModalStringID;
		public string failModalStringID;
		public string parentModalTxt;
		public bool initiateIAP;
		
		public ParentSwipeControlDataVO()
		{
			successModalStringID = null;
			failModalStringID = null;
			parentModalTxt = null;
			initiateIAP = false;
		}
	}
}
