using UnityEngine;
using Altetia.Core;
using Altetia.Util;

namespace Altetia.Interaction
{
    /// <summary>
    /// Receives routed input from InteractionManager. Subclasses override the Handle methods, and
    /// external code subscribes to the events.
    /// </summary>
    public class InteractiveObject : KMonoBehaviour
    {
        /*
         * Events - should ideally not be here...
         */
        public event System.EventHandler<InteractionEventArgs> OnDown;
        public event System.EventHandler<InteractionEventArgs> OnUp;
        public event System.EventHandler<InteractionEventArgs> OnUpOutside;
        public event System.EventHandler<InteractionEventArgs> OnPressed;
        public event System.EventHandler<InteractionEventArgs> OnMove;
        public event System.EventHandler<InteractionEventArgs> OnFocusGained;
        public event System.EventHandler<InteractionEventArgs> OnFocusLost;

        /*
         * Protected members
         */
        protected bool m_IsDown;         
        
        /*
         * Private  members
         */
        private Vector2 m_MouseScreenPosition;
        private bool m_IsInFocus;
        
        //Store last mouse interaction state
        public Vector2 MouseScreenPosition
        {
            get
            {
                return m_MouseScreenPosition;
            }
        }

        public bool IsInFocus
        {
            get
            {
                return m_IsInFocus;
            }
            
            private set
            {
                m_IsInFocus = value;
            }
        }
             
        /*
         * Override these protected methods in subclass to implement your own behavior
         */
        protected virtual void HandleOnPressDown(InteractionState _state)
        {
        }
        
        protected virtual void HandleOnPressUp(InteractionState _state)
        {
        }
        
        protected virtual void HandleOnPressUpOutside(InteractionState _state)
        {
        }
        
        protected virtual void HandleOnPressMove(InteractionState _state)
        {
        }
                
        protected virtual void HandleOnPressed(InteractionState _state)
        {
        }
        
        protected virtual void HandleOnFocusGained()
        {
        }
        
        protected virtual void HandleOnFocusLost()
        {
        }
        
        /* 
         * Methods up here may seem a bit weird. That is due to en effort to ensure the internal state of the InteractiveObject 
         * is valid when the event is dispatched.
         *  
         */
        private void StoreState(InteractionState _state)
        {
            m_MouseScreenPosition = _state.MouseScreenPosition;
            
        }

        internal void MPressDown(InteractionState _state)
        {   
            // State is updated before the subclass hook and before the event, so both observe the
            // new state.
            m_IsDown = true;    
            StoreState(_state);
            HandleOnPressDown(_state);
            
            // Notify external observers, we are done.
            EventUtil.NotifyEvent(OnDown, this, new InteractionEventArgs(this));
        }

        internal void MPressUp(InteractionState _state)
        {
            // The down flag is captured before it is reset, so OnPressed fires only when this
            // object also saw the press.
            bool down = m_IsDown;
            
            m_IsDown = false;
            StoreState(_state);
            HandleOnPressUp(_state);
            
            // Notify external observers
            EventUtil.NotifyEvent(OnUp, this, new InteractionEventArgs(this));
             
            // In the case of a "full" event i.e. Press+Up on same object, issue another status change ...              
            if (down)
            {
                // Press is raised after Up, so listeners always see Up first.
                HandleOnPressed(_state);
                EventUtil.NotifyEvent(OnPressed, this, new InteractionEventArgs(this));
            }         
        }

        internal void MPressUpOutside(InteractionState _state)
        {
            // Clears the pressed flag without raising Press.
            m_IsDown = false;
            StoreState(_state);
            HandleOnPressUpOutside(_state);
                        
            // Notify external observers
            EventUtil.NotifyEvent(OnUpOutside, this, new InteractionEventArgs(this));
        }
 
        internal void MPressMove(InteractionState _state)
        {
            StoreState(_state);
            HandleOnPressMove(_state);
                        
            // Notify external observers, we are done
            EventUtil.NotifyEvent(OnMove, this, new InteractionEventArgs(this));
        }
        
        internal void MFocusGained()
        {
            // Only InteractionManager.FocusObject calls this, which keeps the flag in sync with a
            // single focus owner.
            m_IsInFocus = true;
            HandleOnFocusGained();
            
            // Notify external observers, we are done
            EventUtil.NotifyEvent(OnFocusGained, this, new InteractionEventArgs(this));
        }
        
        internal void MFocusLost()
        {
            m_IsInFocus = false;
            HandleOnFocusLost();
            
            // Notify external observers, we are done
            EventUtil.NotifyEvent(OnFocusLost, this, new InteractionEventArgs(this));
        }
        
        protected override void DisposeManaged()
        {
            OnDown    = null;
            OnUp  	  = null;
            OnUpOutside = null;
            OnPressed = null;
            OnMove = null;
            OnFocusGained = null;
            OnFocusLost = null;

            base.DisposeManaged();
        }

        protected override void DisposeUnmanaged()
        {
            base.DisposeUnmanaged();
        }
    }
} // namespace Altetia
