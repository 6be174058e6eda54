/*
 * Builds a two-state toggle from two child buttons, of which only the one matching IsOn is active.
 * Pressing the active On button switches the toggle off, and pressing the Off button switches it
 * on; both raise OnToggled with the new state. Setting IsOn directly only swaps the visible
 * buttons, without raising OnToggled.
 */
using UnityEngine;
using System;
using Altetia.UIControl;
using Altetia.UIControl.Button;
using Altetia.UI;
using Altetia.Interaction;
using Altetia.Events;
using ValreRio.ValdaLor.UI.Modal;


namespace ValreRio.ValdaLor.Utils {
	public class ToggleButton : AbstractUIControl {
		
		[SerializeField]
		private KSimpleButton OnState;

		[SerializeField]
		private KSimpleButton OffState;

		public Action<bool> OnToggled;


		
		private bool isOn;

		public bool IsOn {
			get { return this.isOn; }
			set {
				this.isOn = value;
				OnState.gameObject.SetActive( isOn );
				OffState.gameObject.SetActive( !isOn );
			}
		}
		
		public override void Awake() {
			
			base.Awake();
			
			// Starts in the on state with both press handlers attached.
			this.IsOn = true;
			
			
			EnableToggle();
		}
		

		private void OnOn( object send, InteractionEventArgs e ) {			
			this.IsOn = true;

			if ( OnToggled != null ) OnToggled( true );
		}
		
		
		private void OnOff( object send, InteractionEventArgs e ) {			
			this.IsOn = false;

			if ( OnToggled != null ) OnToggled( false );
		}
		
		
		public void DisableToggle() {
			
			OnState.OnPressed -= OnOff;
			OffState.OnPressed -= OnOn;
		}
		
		
		public void EnableToggle() {
			
			// Removing the handlers first means repeated EnableToggle calls never attach a handler
			// twice.
			DisableToggle();
			
			OnState.OnPressed += OnOff;
			OffState.OnPressed += OnOn;
		}
		
		
		
		protected override void DisposeManaged() {
			
			DisableToggle();
			
			// Dropping the listeners on dispose stops any further OnToggled calls from reaching
			// them.
			OnToggled = null;
		}
		

	}
}
