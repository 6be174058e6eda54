/*
 * Menu-side holder that loads one AR game scene additively on demand, parents the game it finds
 * under itself, and enables, disables or destroys it. Its state is static and shared by every
 * scaffold: activeGame and activeGameObjectName record whose game is loaded, and isLoading with
 * m_async keep loads from overlapping. EnableGame reuses the loaded game when it belongs to this
 * scaffold. Otherwise it waits out any running load, destroys the loaded games and starts
 * LoadGame. Locked content is refused unless AppData.IS_IAP_CONTENT_UNLOCKED is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Altetia.Events;
using Altetia.UI;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.UI;
using ValreRio.ValdaLor.UI.Control;
using ValreRio.ValdaLor.Data.Content;
using Altetia.Util;

namespace ValreRio.ValdaLor.Game
{
public class GameScaffold:MonoBehaviour {
	#region Consts
	
	public static string BLINGO_EXPERIENCE_ID = "AR1";
	public static string KARTS_EXPERIENCE_ID = "AR2";
	public static string KATSUMA_EXPERIENCE_ID = "AR3";
	public static string KATSUMA_FREE_EXPERIENCE_ID = "AR4";
	
	#endregion
	
	#region Variables
	
	public static AbstractGame activeGame;
	public static string activeGameObjectName;
	
	[SerializeField] CaptureBorderControl captureBorder;
	
	[SerializeField] string GameObjectName;
	[SerializeField] string GameSceneName;

	[SerializeField] bool m_bContentLocked = false;
	
	// loading
	public static AsyncOperation m_async;
	public static bool isLoading;
	
	public static List<AbstractGame> loadedGames;
	
	bool isBorderActive;
	bool isEnabled;
	
	#endregion 

	#region Lifecycle
	
	void Awake () {
		Debug.Log("GameScaffold::Awake()");
		AppData.OnBackToMenu += OnBackToMenu;

		if(!m_bContentLocked || AppData.IS_IAP_CONTENT_UNLOCKED) {
			captureBorder.AddListeners();
		}

		loadedGames = new List<AbstractGame>();

		isLoading = false;
		isBorderActive = true;
	}

	void OnBackToMenu () {
		// Only the scaffold that owns the active game destroys it, but every scaffold drops its
		// border listeners.
		if(activeGame != null && activeGameObjectName == GameObjectName) {
			DestroyActiveGame();
		}

		captureBorder.RemoveListeners();
		isBorderActive = false;
	}
	
	
	#endregion
	
	#region GameScaffoldDelegate

	public void EnableGame () {
		if(m_bContentLocked && !AppData.IS_IAP_CONTENT_UNLOCKED) return;
		
		isEnabled = true;
		if(!isBorderActive) {
			isBorderActive = true;
			captureBorder.AddListeners();
		}

		// Also true while this scaffold's own load is running, since activeGameObjectName is set
		// only after loading.
		if(GameObjectName != activeGameObjectName)
		{
			CoroutineUtil.StartCoroutineFunction(WaitForCurrentLoad());
		}
		else if(activeGame != null)
		{
			activeGame.EnableGame();
			AppData.DispatchGameEnabled();
		}
	}

	IEnumerator WaitForCurrentLoad () {
		// Polls once per second until both the shared flag and the async operation show the
		// current load done, so two additive loads never overlap; a load that brought this
		// scaffold's own game is not repeated.
		while(isLoading) {
			yield return new WaitForSeconds(1);
		}

		if(m_async != null) {
			while(!m_async.isDone) {
				yield return new WaitForSeconds(1);
			}
		}

		// Example: scaffold B is enabled while A's game loads, so it waits. It then finds A's name
		// active, and PrepNewGame replaces A's game with B's.
		if(GameObjectName != activeGameObjectName) PrepNewGame();
	}

	void PrepNewGame () {
		if(loadedGames.Count > 0) DestroyActiveGame();
		
		CoroutineUtil.StartCoroutineFunction(LoadGame());
	}
	
	public void DisableGame () {
		isEnabled = false;
		if(activeGame != null) {
			activeGame.DisableGame();
		}
		AppData.DispatchGameDisabled();
	}
	
	public void DestroyActiveGame () {
		for (int i = 0; i < loadedGames.Count; i++) {
			AbstractGame g = loadedGames[i];
			g.DisableGame();
			g.Destroy();
			g = null;
		}
		loadedGames.Clear();

		activeGame = null;
		activeGameObjectName = null;

		AppData.DispatchDestroyActiveGame();
	}

	#endregion

	#region Loading

	IEnumerator LoadGame () {
		isLoading = true;

		m_async = Application.LoadLevelAdditiveAsync(GameSceneName);
		
		// Wait until the level finish loading 
		yield return m_async;
		
		// Get the game object
		GameObject go = GameObject.Find(GameObjectName);
		// GameObject.Find sees only active objects; if none is named GameObjectName, go is null
		// and this throws, leaving isLoading true.
		AbstractGame game = go.GetComponent<AbstractGame>();
		activeGameObjectName = GameObjectName;
		// Placed at the scaffold's origin with unit scale, so the game follows the scaffold's
		// transform.
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		
		loadedGames.Add(game);
		activeGame = game;
		// DisableGame may have run during the load; the game then stays loaded but not enabled
		// until the next EnableGame reuses it.
		if(isEnabled)
		{
			activeGame.EnableGame();
			AppData.DispatchNewGame();
		}
		
		isLoading = false;
	}
		
	#endregion

}

}
