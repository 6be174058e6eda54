/*
 * Tints five border renderers red, yellow or green each frame: green when the AR marker-to-texture
 * helper reports that capture is possible, yellow when a marker is only detected, and red
 * otherwise. AddListeners shows the object and subscribes to app-wide capture events, while
 * RemoveListeners and Destroy unsubscribe from them. Capture completion and game start hide the
 * object, and a recapture resets the border to red and shows it again. setBorder acts only when
 * the state changes, so the per-frame poll does not reapply colours every frame.
 */
namespace ValreRio.ValdaLor.UI.Control
{
	using UnityEngine;

	using ValreRio.ValdaLor.Data;
	using ValreRio.ValdaLor.Data.Content;
	using ValreRio.ValdaLor.Utils;

	public class CaptureBorderControl : MonoBehaviour
	{
		// Private
		private enum CaptureState
		{
			NoCapture,
			PartialCapture,
			FullCapture
		};

		/// <summary>
		/// Nullable, so the first setBorder call always applies because null is unequal to every
		/// state.
		/// </summary>
		private CaptureState? currentState;

		[SerializeField]
		private Renderer rendererTop;
		[SerializeField]
		private Renderer rendererLeft;
		[SerializeField]
		private Renderer rendererRight;
		[SerializeField]
		private Renderer rendererBottom;
		[SerializeField]
		private Renderer rendererMain;

		private tk2dSlicedSprite currentBorder;


		// Public
		//
		public void AddListeners() {
			gameObject.SetActive(true);
			AppData.OnReCapture += HandleOnReCapture;
			AppData.OnCaptureComplete += HandleOnCaptureComplete;
			AppData.OnStartGame += OnStartGame;
		}

		public void RemoveListeners() {
			// Calling OnDisable directly runs updateBorder once more before the object is
			// deactivated.
			OnDisable();
			gameObject.SetActive(false);
			
			AppData.OnStartGame -= OnStartGame;
			AppData.OnCaptureComplete -= HandleOnCaptureComplete;
			AppData.OnReCapture -= HandleOnReCapture;
		}

		// Updaters
		//
		private void Start() {
			// Runs before the first update so the red tint is set; currentState starts unset, so
			// setBorder does not skip it.
			setBorder(CaptureState.NoCapture);
 
			resizeBorders();

			updateBorder();
		}

		private void Update() {
			updateBorder();
		}

		private void OnDisable() {
			updateBorder();
		}

		private void updateBorder() {
			// canCapture is checked first, so a marker that is both detected and capturable shows
			// green rather than yellow.
			if (CameraUtil.GetARMarkerToTexture().canCapture()) {
				setBorder(CaptureState.FullCapture);
			}
            else if (CameraUtil.GetARMarkerToTexture().IsMarkerDetected()) {
				setBorder(CaptureState.PartialCapture);
			}
			else {
				setBorder(CaptureState.NoCapture);
			}
		}
		
		private void HandleOnCaptureComplete() {
			disableAllBorders();
		}
		
		// Events
		//
		private void HandleOnReCapture() {
			// The border is reset to red before the object is reactivated, and Update then
			// re-polls the marker on the following frames.
			setBorder(CaptureState.NoCapture);
            gameObject.SetActive(true);
		}
		
		private void OnStartGame() {
			disableAllBorders();
		}


		// Private
		//
		private void setBorder(CaptureState state) {
			// Without this early return, PartialCapture would dispatch the countdown stop on every
			// frame the marker stays detected.
			if (currentState == state) return;
			
			currentState = state;
			Color c = new Color(1f, 1f, 1f, 1f);

			if (state == CaptureState.FullCapture) {
				c = new Color(0.0f, 1.0f, 0.023f, 0.15f);
			}
			else if (state == CaptureState.PartialCapture) {
				// Moving into partial capture, for example from green back to yellow, dispatches
				// the countdown stop once for each entry.
				AppData.DispatchCaptureStopCountdown();
				c = new Color(1f, 1f, 0.0f, 0.15f);
			}
			else if (state == CaptureState.NoCapture) {
				c = new Color(1.0f, 0.0f, 0.0f, 0.15f);
			}

			rendererTop.material.SetColor("_Color", c);
			rendererLeft.material.SetColor("_Color", c);
			rendererRight.material.SetColor("_Color", c);
			rendererBottom.material.SetColor("_Color", c);
			rendererMain.material.SetColor("_Color", c);
		}

		private void resizeBorders() {
			tk2dCamera cam = AppContent.CAMERA_2D_UI;
			// Only asserts that the 2D UI camera exists and changes nothing else.
			Debugging.Assert(cam != null, "tk2dCamera cam cannot be null");
		}

		private void disableAllBorders() {
			gameObject.SetActive(false);
		}

		public void Destroy() {
			Debug.LogError("CaptureBorderController::Destroy()");
			AppData.OnStartGame -= OnStartGame;
			AppData.OnReCapture -= HandleOnReCapture;
			AppData.OnCaptureComplete -= HandleOnCaptureComplete;
		}
	}
}
