/*
 * Holds the four gesture recognizers assigned in the inspector and exposes them through a static
 * instance that survives scene loads.
 */
using UnityEngine;

namespace ValreRio.ValdaLor.Utils {
	public class GestureRecognizers : MonoBehaviour {

		public static GestureRecognizers instance;
		
		[SerializeField]
		public PinchRecognizer PinchRecognizer;

		[SerializeField]
		public SwipeRecognizer SwipeRecognizer;

		[SerializeField]
		public TapRecognizer TapRecognizer;

		[SerializeField]
		public DragRecognizer DragRecognizer;


		void Awake() {
			DontDestroyOnLoad( this );
			instance = this;
		}

	}
}
