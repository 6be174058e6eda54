/*
 * Holds the four persisted user flags and maps each one to a JSON element of the same name through
 * the base class's Serialization helper.
 */
using UnityEngine;
using Altetia.Data.VO;

namespace ValreRio.ValdaLor.Data.VO	
{
	public class UserDataVO : KAbstractDataVO
	{
		public bool isMuted;
		public bool hasSeenTutorial;
		public bool isIAPContentUnlocked;
		public bool hasSeenIAPPopup;
		
		public UserDataVO()
		{
			// Opts in at construction because UserSettings uses Serialization straight after
			// creating the object.
			OptInSerialization();
		}
		
		#region Serialization
		/** 
		 * 
		 * KAbstractDataVO override methods
		 * 
		 */
		public override void SerializeProperties()
		{
			// Keys must match those read in DeserializeProperties; renaming one in only one method
			// breaks the round trip for that flag in saved files.
			Serialization.SerializeElement("isMuted", isMuted);
			Serialization.SerializeElement("hasSeenTutorial", hasSeenTutorial);
			Serialization.SerializeElement("isIAPContentUnlocked", isIAPContentUnlocked);
			Serialization.SerializeElement("hasSeenIAPPopup", hasSeenIAPPopup);
		}
		
		/** 
		 * 
		 * KAbstractDataVO override methods
		 * 
		 */
		public override void DeserializeProperties()
		{
			this.isMuted = Serialization.DeserializeElement<bool>("isMuted");
			this.hasSeenTutorial = Serialization.DeserializeElement<bool>("hasSeenTutorial");
			this.isIAPContentUnlocked = Serialization.DeserializeElement<bool>("isIAPContentUnlocked");
			this.hasSeenIAPPopup = Serialization.DeserializeElement<bool>("hasSeenIAPPopup");
		}
		
		#endregion
	}
}
