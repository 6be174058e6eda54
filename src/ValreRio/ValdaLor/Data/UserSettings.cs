/*
 * Persists the user flags from AppData to a profile file in the persistent data path, as UTF-8
 * JSON built by UserDataVO. It passes the P1 to P3 concatenation to LocalDataUtil for both load
 * and save. Load copies the stored values into AppData or, on any result other than LOAD_OK,
 * resets them all to false. In both cases it then applies the mute flag to the audio manager, so
 * it must run after that manager exists. Save writes the current flags and only logs the outcome.
 */
using System.Text;
using Altetia.LocalData.Util;
using UnityEngine;
using ValreRio.ValdaLor.Data.VO;
using ValreRio.ValdaLor.Data.Content;
using Altetia.LocalData.Data;
using Altetia.LocalData.Data.Enums;

namespace ValreRio.ValdaLor.Data
{
	public class UserSettings
	{
		/// <summary>
		/// The leading slash is needed because the name is appended directly to persistentDataPath.
		/// </summary>
		const string USER_PROFILE_FILE_NAME = "/UserProfile1.dat";
		
		public static void Load()
		{
			Debug.Log( Application.persistentDataPath );
			LocalDataResult localDataResult =
			LocalDataUtil.Load( Application.persistentDataPath + USER_PROFILE_FILE_NAME, 
								AppData.P1 + AppData.P2 + AppData.P3 );
			
			if( localDataResult.ResultCode == LocalDataResultCodeEnum.LOAD_OK )
			{
				Debug.Log( "LOAD_OK" );
				string jsonString = Encoding.UTF8.GetString( localDataResult.Data );
				UserDataVO userDataVO = new UserDataVO();
				
				userDataVO.Serialization.DeserializeFromJSONString( jsonString );
				AppData.IS_MUTED = userDataVO.isMuted;
				AppData.HAS_SEEN_TUTORIAL = userDataVO.hasSeenTutorial;
				AppData.IS_IAP_CONTENT_UNLOCKED = userDataVO.isIAPContentUnlocked;
				// A purchase in progress is never restored; it is always false after a load.
				AppData.IS_IAP_IN_PROGRESS = false;
				AppData.HAS_SEEN_IAP_POPUP = userDataVO.hasSeenIAPPopup;
				
			}
			else
			{
				Debug.Log( "LOAD_FAILED" );
				AppData.IS_MUTED = false;
				AppData.HAS_SEEN_TUTORIAL = false;
				AppData.IS_IAP_CONTENT_UNLOCKED = false;
				AppData.IS_IAP_IN_PROGRESS = false;
				AppData.HAS_SEEN_IAP_POPUP = false;
			}
			
			
			
			AppContent.AUDIO_MANAGER.SetGroupIsMuted( -1, AppData.IS_MUTED );
		}
		
		public static void Save()
		{
			UserDataVO userDataVO = new UserDataVO();
			
			userDataVO.isMuted = AppData.IS_MUTED;
			userDataVO.hasSeenTutorial = AppData.HAS_SEEN_TUTORIAL;
			userDataVO.isIAPContentUnlocked = AppData.IS_IAP_CONTENT_UNLOCKED;
			userDataVO.hasSeenIAPPopup = AppData.HAS_SEEN_IAP_POPUP;
			
			LocalDataResult localDataResult = LocalDataUtil.Save(	Application.persistentDataPath + USER_PROFILE_FILE_NAME, 
																  	Encoding.UTF8.GetBytes( userDataVO.Serialization.SerializeToJSONString()),
																  	AppData.P1 + AppData.P2 + AppData.P3);
			
			if( localDataResult.ResultCode == LocalDataResultCodeEnum.SAVE_OK )
			{
				Debug.Log( "SAVE_OK" );
			}
			else
			{
				Debug.Log( "SAVE_FAILED" );
			}
		}
	}
}
