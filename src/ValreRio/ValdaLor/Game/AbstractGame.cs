/*
 * Base behaviour for an AR game scene that reports its phases to TrackingManager, grows its scene
 * root in on the first enable and routes pinch gestures to a handler that subclasses override.
 * Awake records the scene root's starting scale. EnableGame then either runs the delayed grow-in
 * (PlayIn, then StartPlayInTween) on the first coloured enable, or simply reactivates the game on
 * later ones. Pinch is subscribed only once the game is live, and DisableGame and Destroy remove
 * it. Destroy cancels pending grow-in work before nulling sceneRoot, and isDestroyed stops any
 * late callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Altetia.UI;
using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Utils;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.UI.Control;
using ValreRio.ValdaLor.UI.Modal;
using Altetia.Util;

namespace ValreRio.ValdaLor.Game {
public class AbstractGame:MonoBehaviour {
	#region Variables

	[HideInInspector]public Vector3 initalLocalEulerAngles;
	protected bool isEnabled;
	protected bool isDestroyed;
	
	public UILoader<GameHelpARModal> helpARModal;
	
	[SerializeField] protected GameObject sceneRoot;

	/// <summary>
	/// Target scale for the grow-in tween, captured in Awake before PlayIn first sets the scale to
	/// zero.
	/// </summary>
	Vector3 initialSceneScale;

	/// <summary>
	/// True until PlayIn runs, so only the first coloured EnableGame animates the scene in.
	/// </summary>
	protected bool firstTime;
	public bool coloured;

	protected string m_strARExperienceID;
	public string ARExperienceID { get { return m_strARExperienceID; } }

	/// <summary>
	/// Handle of the pending delayed StartPlayInTween call; 0 means none is pending.
	/// </summary>
	private uint playInCallID = 0;

	#endregion
	
	#region Lifecycle

	/// <summary>
	/// Subclasses set m_strARExperienceID before calling base.Awake so the loaded event carries it;
	/// sceneRoot must already be assigned, or reading its scale throws.
	/// </summary>
	public virtual void Awake() {
		Dictionary<string, string> tParams = new Dictionary<string, string>();
		tParams.Add("AR Experience", m_strARExperienceID);
		TrackingManager.Instance.TrackEvent("GAME_PHASE_LOADED", tParams);

		playInCallID = 0;

		firstTime = true;
		isDestroyed = false;
		coloured = false;
		
		this.initalLocalEulerAngles = this.transform.localEulerAngles;

		initialSceneScale = sceneRoot.transform.localScale;
	}
	public virtual void EnableGame() {
		Dictionary<string, string> tParams = new Dictionary<string, string>();
		tParams.Add("AR Experience", m_strARExperienceID);
		TrackingManager.Instance.TrackTimedEvent("GAME_PHASE_ACTIVE", tParams);

		Debug.Log("AbstractGame::EnableGame() coloured?: "+coloured);

		// While coloured is still false, as Awake leaves it, the game is not shown; only tracking
		// and asset unloading run.
		if(coloured) {
			if(firstTime)
				PlayIn();
			else {
				// Removing before adding keeps the handler subscribed once, even when EnableGame
				// is called repeatedly.
				GestureRecognizers.instance.PinchRecognizer.OnGesture -= HandleOnPinchGesture;
				GestureRecognizers.instance.PinchRecognizer.OnGesture += HandleOnPinchGesture;
				isEnabled = true;
				gameObject.SetActive(true);
			}
		}

		Resources.UnloadUnusedAssets();
	}
	public virtual void DisableGame() {
		TrackingManager.Instance.EndTimedEvent("GAME_PHASE_ACTIVE");
		
		gameObject.SetActive(false);
		isEnabled = false;
		GestureRecognizers.instance.PinchRecognizer.OnGesture -= HandleOnPinchGesture;
	}

	protected void PlayIn() {
		if(isDestroyed) return;
		
		firstTime = false;

		sceneRoot.transform.localScale = Vector3.zero;
		gameObject.SetActive(true);

		// Restarting the delay here means repeated PlayIn calls schedule a single grow-in.
		if (playInCallID > 0) {
			UpdateUtil.CancelCall(playInCallID);
			playInCallID = 0;
		}
		// A delay of 0.25 s after activating; pinch is attached only when the tween finishes, so
		// no pinch arrives mid-grow, and only if the game is still enabled then.
		playInCallID = UpdateUtil.CallLaterSeconds(0.25f, StartPlayInTween);
	}

	private void StartPlayInTween() {
		if(isDestroyed) return;
		
		HOTween.Kill(sceneRoot.transform);
		HOTween.To(sceneRoot.transform, 1, new TweenParms().Prop("localScale", initialSceneScale).Ease(EaseType.EaseOutBack).OnComplete(()=>{
			// A game disabled meanwhile gets pinch back from its next EnableGame, which may already
			// have attached it.
			if(!gameObject.activeSelf) return;
			GestureRecognizers.instance.PinchRecognizer.OnGesture -= HandleOnPinchGesture;
			GestureRecognizers.instance.PinchRecognizer.OnGesture += HandleOnPinchGesture;

			AppData.DispatchPlayInComplete();

			isEnabled = true;
		}));

		playInCallID = 0;
	}
	
	protected virtual void OnGameReset() { }
	
	#endregion
	
	// Messaging ====================================================
	#region Gesture Events

	protected virtual void HandleOnPinchGesture(PinchGesture gesture) {
	}

	
	#endregion
	

	
	#region Destroy

	public virtual void Destroy () {
		isDestroyed = true;
		isEnabled = false;

		Debug.Log("AbstractGame::Destroy()");

		// Cancels a pending grow-in so StartPlayInTween never runs against a nulled sceneRoot.
		if (playInCallID > 0) {
			UpdateUtil.CancelCall(playInCallID);
			playInCallID = 0;
		}

		HOTween.Kill(sceneRoot.transform);

		AppData.DispatchReCapture();
		
		GestureRecognizers.instance.PinchRecognizer.OnGesture -= HandleOnPinchGesture;
		
		sceneRoot = null;

		GameObject.Destroy(this.gameObject);
	}
	
	#endregion
	
}
}
