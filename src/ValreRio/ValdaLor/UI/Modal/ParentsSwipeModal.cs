/*
 * Gates an action behind a two-finger sideways swipe within a time limit. While the listeners are
 * attached, each frame adds to a timer. Reaching inputTimeLimit raises the failed event and clears
 * the upper modal layer. A horizontal swipe longer than 250 sets the success flag and clears the
 * layer instead. Any other swipe restarts the timer. PlayOutComplete reads the flag and shows the
 * configured success or fail modal, unlocks content when initiateIAP is set, and records the
 * outcome for tracking.
 */
using Altetia.UI;
using Altetia.Interaction;
using Altetia.Util;
using Altetia.Events;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using System;
using UnityEngine;

using ValreRio.ValdaLor.Data;
using ValreRio.ValdaLor.Data.Content;
using ValreRio.ValdaLor.Data.VO;

using ValreRio.ValdaLor.Utils;

namespace ValreRio.ValdaLor.UI.Modal
{
	[UILayer(UIConstants.LAYER_UPPER_MODAL)]
	[UIRequiredLibrary(Data.Constants.AssetConstants.LIBRARY_MAINMENU_UI)]
	public class ParentsSwipeModal : AbstractModal
	{		
		[SerializeField]
		private tk2dTextMesh textMesh;
		
		[SerializeField]
		private float inputTimeLimit = 5.0f;
		
		private float elapsedTime;
		
		private bool gestureSuccess;
		
		private string successModalString;
		
		private string failModalString;
		
		private bool initiateIAP;
				
		#region Common						
		public event EventHandler<UIEventArgs> OnParentSwipeModalSwipeFailed;
		public event EventHandler<UIEventArgs> OnParentSwipeModalSwipeSuccess;
		
		public string SetWndText						{ set { this.textMesh.text = value; } }
		
		public override void InitData (object _data)
		{
			base.InitData(_data);
			
			TrackingManager.Instance.TrackEvent(TrackingConstants.UI_PARENTS_SWIPE_LOADED);
			
			// Resets the timer and outcome on every load. The two modal IDs are only assigned when
			// data is given.
			this.elapsedTime = 0;
			this.gestureSuccess = false;
			this.initiateIAP = false;
			
			if (_data != null)
			{
				// The data must be a ParentSwipeControlDataVO; any other type throws an
				// InvalidCastException.
				ParentSwipeControlDataVO vo = (ParentSwipeControlDataVO)_data;
				
				this.successModalString = vo.successModalStringID;
				this.failModalString = vo.failModalStringID;
				
				this.SetWndText = vo.parentModalTxt;
				this.initiateIAP = vo.initiateIAP;
			}
		}
		
		private void OnUpdate(object sender, UpdateEventArgs args)
		{
			// Accumulates real frame time. With the default of 5, the timeout fires on the first
			// frame where the total reaches 5 seconds.
			this.elapsedTime += Time.deltaTime;
			
			if (this.elapsedTime >= this.inputTimeLimit)
			{
				// Listeners are removed before clearing, so later frames cannot raise the failed
				// event or clear the layer a second time.
				this.RemoveListeners();
				
				this.DispatchParentSwipeModalSwipeFailed();
				
				AppContent.UI_MANAGER.ClearLayer(UIConstants.LAYER_UPPER_MODAL);
			}
		}
		
		private void HandleOnGesture(SwipeGesture gesture)
		{			
			if (gesture.Direction == FingerGestures.SwipeDirection.Left || gesture.Direction == FingerGestures.SwipeDirection.Right)
			{
				// The move length must be strictly greater than 250; a move of exactly 250 only
				// restarts the timer.
				if (gesture.Move.magnitude > 250.0f)
				{
					RemoveListeners();
					
					this.gestureSuccess = true;
					
					AppContent.UI_MANAGER.ClearLayer(UIConstants.LAYER_UPPER_MODAL);
				}
				else
				{
					// A horizontal swipe that is too short restarts the countdown. For example,
					// one made at 4 seconds leaves a fresh 5 seconds.
					this.elapsedTime = 0;
				}
			}
			else
			{
				// Vertical swipes also restart the countdown instead of failing it.
				this.elapsedTime = 0;
			}
		}
		
		public override void PlayIn ()
		{
			base.PlayIn ();
		}
		
		public override void PlayInComplete ()
		{
			base.PlayInComplete ();
		}
		
		public override void PlayOut ()
		{
			base.PlayOut ();
		}
		
		public override void PlayOutComplete ()
		{
			// The flag is set only by a long enough horizontal swipe, so both the timeout and any
			// other way of clearing the layer take the fail branch.
			if (this.gestureSuccess)
			{
				TrackingManager.Instance.TrackEvent(TrackingConstants.UI_PARENTS_SWIPE_SUCCESS);
				
				if (this.successModalString != null)
				{
					AppContent.UI_MANAGER.Show(UIFactory.Create(this.successModalString));
				}
				
				if (this.initiateIAP)
				{
					// Content is unlocked before the purchase-flow-complete event is raised, so
					// listeners of that event see the unlocked state.
					IAPManager.UnlockContent();	
					AppData.DispatchIAPFlowComplete();
				}
	
				// The success event is raised here at play-out completion, whereas the failed
				// event is raised earlier, when the timeout fires.
				DispatchParentSwipeModalSwipeSuccess();
			}
			else
			{
				TrackingManager.Instance.TrackEvent(TrackingConstants.UI_PARENTS_SWIPE_TIMEOUT);
				
				if (this.failModalString != null)
				{
					AppContent.UI_MANAGER.Show(UIFactory.Create(this.failModalString));
				}
			}
			
			base.PlayOutComplete();
		}
		
		protected override void AddListeners ()
		{
			base.AddListeners ();
			
			GestureRecognizers.instance.SwipeRecognizer.OnGesture += HandleOnGesture;
			UpdateUtil.OnUpdate += OnUpdate;
		}
		
		protected override void RemoveListeners ()
		{
			base.RemoveListeners ();
			
			GestureRecognizers.instance.SwipeRecognizer.OnGesture -= HandleOnGesture;
			UpdateUtil.OnUpdate -= OnUpdate;
		}
		
		protected void DispatchParentSwipeModalSwipeFailed()
		{
			EventUtil.NotifyEvent<UIEventArgs>(this.OnParentSwipeModalSwipeFailed, this, new UIEventArgs(this));
		}
		
		protected void DispatchParentSwipeModalSwipeSuccess()
		{
			EventUtil.NotifyEvent<UIEventArgs>(this.OnParentSwipeModalSwipeSuccess, this, new UIEventArgs(this));
		}
		#endregion // Common
		
		#region Event Handlers		
		protected override void DisposeManaged ()
		{
			base.DisposeManaged ();
		}
		#endregion // Event Handlers
	}
}
