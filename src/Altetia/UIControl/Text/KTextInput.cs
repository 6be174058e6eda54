/*
 * Text-entry control that keeps the typed text in m_InputText, filters and re-cases it in
 * ValidateInputText, and shows it in InputTextField, masked with asterisks for passwords and
 * trimmed from the front to fit. Pressing the control takes interaction focus, subscribes
 * HandleOnUpdate to UpdateUtil.OnUpdate and opens the OS touch keyboard. Each frame,
 * HandleOnUpdate copies the keyboard's text into InputText and raises OnChange or OnEnterPressed.
 * Losing focus unsubscribes and closes the keyboard, unless focus moved to the optional clear
 * button, which empties the text and reopens the keyboard. RefreshState swaps the normal, selected
 * and disabled visuals and places the cursor after the text.
 */
using UnityEngine;

using Altetia.Core;
using Altetia.Events;
using Altetia.Interaction;
using Altetia.UIControl.Button;
using Altetia.Util;

namespace Altetia.UIControl.Text
{
	public class KTextInput : AbstractUIControl
	{
		[SerializeField] public GameObject NormalState;
		[SerializeField] public GameObject SelectedState;
		[SerializeField] public GameObject DisabledState;

		[SerializeField] public tk2dTextMesh InputTextField;
		[SerializeField] public tk2dTextMesh PromptTextField;
		[SerializeField] public GameObject Cursor;
		[SerializeField] public float CursorOffset;
		[SerializeField] public KSimpleButton ClearBtn;

		[SerializeField] public Transform InputEndBounds;

		[SerializeField] public TouchScreenKeyboardType SoftKeyboardType;
		[SerializeField] public bool ShowOSInputFieldOnSoftKeyboard;
		[SerializeField] bool m_UseAutoCorrection;
		[SerializeField] bool m_IsPassword;
		/// <summary>
		/// Contents of a regex character class listing the characters to keep, so ranges such as
		/// "a-z0-9" work and regex metacharacters keep their class meaning; an empty string turns
		/// filtering off.
		/// </summary>
		[SerializeField] string m_AllowedCharacters = string.Empty;
		[SerializeField] bool m_IsAlert;

		bool m_IsMultiline;
		/// <summary>
		/// Horizontal room for the shown text, measured once in Awake from the text field to
		/// InputEndBounds.
		/// </summary>
		float m_InputWidth;
		bool m_IsInitialized;
		/// <summary>
		/// Set by Interact before Start has run, so that Start can perform the deferred press.
		/// </summary>
		bool m_ShouldInteractImmediately;
		bool m_bForceLowerCase;
		bool m_bForceUpperCase;

		/// <summary>
		/// Filtered, unmasked text; InputTextField may show a masked or front-trimmed copy of it.
		/// </summary>
		string m_InputText = string.Empty;

		bool m_IsSelected;
		/// <summary>
		/// Null until a keyboard is opened, and null again after CloseTouchKeyboard drops an
		/// unfinished one.
		/// </summary>
		TouchScreenKeyboard m_TouchKeyboard;

		public event System.EventHandler<Altetia.Events.TextInputEventArgs> OnChange;
		public event System.EventHandler<Altetia.Events.TextInputEventArgs> OnEnterPressed;

		/// <summary>
		/// The setter compares the raw value before filtering and revalidates only on a change, so
		/// assigning the current text does nothing.
		/// </summary>
		public string InputText
		{
			get	{ return m_InputText; }
			set
			{
				if(value != m_InputText)
				{
					m_InputText = value;
					ValidateInputText();
				}
			}
		}	

		public bool IsPassword
		{
			get { return m_IsPassword; }
			set
			{
				if(value != m_IsPassword)
				{
					m_IsPassword = value;
					ValidateInputText();
				}
			}
		}

		/// <summary>
		/// Setting a case flag doesn't revalidate; it takes effect at the next ValidateInputText.
		/// Lower case wins when both flags are set.
		/// </summary>
		public bool ForceLowerCase
		{
			get { return m_bForceLowerCase; }
			set	{ m_bForceLowerCase = value; }
		}

		public bool ForceUpperCase
		{
			get { return m_bForceUpperCase; }
			set { m_bForceUpperCase = value; }
		}

		public string AllowedCharacters
		{
			get { return m_AllowedCharacters; }
			set
			{
				if(value != m_AllowedCharacters)
				{
					m_AllowedCharacters = value;
					ValidateInputText();
				}
			}
		}

		public override void Awake()
		{
			base.Awake();

			// Awake dereferences InputEndBounds and InputTextField, so both must be assigned.
			m_InputWidth = InputEndBounds.localPosition.x - InputTextField.transform.localPosition.x;

			// All three state objects start hidden; RefreshState later shows the one that matches
			// IsEnabled and the selection.
			HideState(NormalState);
			HideState(SelectedState);
			HideState(DisabledState);

			if(ClearBtn != null)
			{
				ClearBtn.OnPressed += this.HandleClearBtnOnPressed;
				ClearBtn.OnFocusGained += this.HandleClearBtnOnFocusGained;
			}
		}

		/// <summary>
		/// Before Start has run, the press is only recorded, and Start performs it after resetting
		/// the text. After Start it presses at once, with no interaction state.
		/// </summary>
		public void Interact()
		{
			if(!m_IsInitialized)
			{
				m_ShouldInteractImmediately = true;
			}
			else
			{
				HandleOnPressed( null );
			}
		}

		/// <summary>
		/// Hands focus back to this input when the clear button takes it.
		/// </summary>
		void HandleClearBtnOnFocusGained (object _sender, InteractionEventArgs _args)
		{
			InteractionManager.Instance.FocusObject = this;
		}

		/// <summary>
		/// OnChange fires even when the text was already empty. The keyboard is closed and reopened
		/// so that the new keyboard starts from the emptied text.
		/// </summary>
		void HandleClearBtnOnPressed (object _sender, InteractionEventArgs _args)
		{
			InputText = string.Empty;

			EventUtil.NotifyEvent<TextInputEventArgs>(this.OnChange, this, new TextInputEventArgs());

			CloseTouchKeyboard();
			OpenTouchKeyboard();
		}

		public override void Start()
		{
			base.Start();

			// m_InputText starts empty, so a setting made before Start can validate it; Start
			// empties it again and validates it with the settings made so far.
			m_InputText = string.Empty;
			ValidateInputText();

			m_IsInitialized = true;

			if(m_ShouldInteractImmediately)
			{
				m_ShouldInteractImmediately = false;
				HandleOnPressed(null);
			}
		}

		/// <summary>
		/// Filtering runs before re-casing, so with AllowedCharacters "a-z" and ForceLowerCase set,
		/// "Ab1" becomes "b", not "ab".
		/// </summary>
		void ValidateInputText()
		{
			if(m_AllowedCharacters != string.Empty)
			{
				System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^" + m_AllowedCharacters + "]");

				m_InputText = regex.Replace(m_InputText, string.Empty);
			}

			if(m_bForceLowerCase)
			{
				m_InputText = m_InputText.ToLower();
			}
			else if(m_bForceUpperCase)
			{
				m_InputText = m_InputText.ToUpper();
			}

			string inputText = string.Empty;
			if(m_IsPassword)
			{
				// Pads an empty string to the text's length, so "abc" shows as "***".
				inputText = inputText.PadRight(m_InputText.Length, '*');
			}
			else
			{
				inputText = m_InputText;
			}

			InputTextField.text = inputText;
			InputTextField.Commit();

			// Drops leading characters of the shown string until its rendered width fits
			// m_InputWidth, which keeps the end of long text visible; m_InputText keeps every
			// character.
			while(InputTextField.renderer.bounds.size.x > m_InputWidth)
			{
				inputText = inputText.Substring(1, inputText.Length -1);
				InputTextField.text = inputText;
				InputTextField.Commit();
			}

			RefreshState();
		}

		protected override void RefreshState()
		{
			base.RefreshState();

			bool bHasInput = m_InputText.Length > 0;

			// The cursor and the clear button are visible only while the control is selected.
			Cursor.SetActive(m_IsSelected);

			if(ClearBtn != null)
			{
				ClearBtn.CachedGameObject.SetActive(m_IsSelected);
			}

			// With a prompt, the prompt shows only while the text is empty and the input field
			// only while it isn't; without a prompt, the input field always shows.
			if(PromptTextField != null)
			{
				PromptTextField.gameObject.SetActive(!bHasInput);
				InputTextField.gameObject.SetActive(bHasInput);
			}
			else
			{
				InputTextField.gameObject.SetActive(true);
			}

			if(IsEnabled)
			{
				if(m_IsSelected)
				{
					this.ShowState(SelectedState);
				}
				else
				{
					this.ShowState(NormalState);
				}
			}
			else
			{
				this.ShowState(DisabledState);
			}

			RefreshCursorPosition();
		}

		void RefreshCursorPosition()
		{
			float fWidth = InputTextField.renderer.bounds.extents.x;

			TextAnchor anchor = InputTextField.anchor;

			// A trailing space adds half the advance of the space glyph (character code 32). The
			// doubling for left anchors below turns this into one full advance.
			if(m_InputText.EndsWith(" "))
			{
				tk2dFontData font = InputTextField.font;

				tk2dFontChar spaceFontChar;
				if (font.useDictionary) 
				{
					spaceFontChar = font.charDict[32];
				}
				else
				{
					spaceFontChar = font.chars[32];
				}

				fWidth += spaceFontChar.advance * InputTextField.scale.x * 0.5f;
			}

			// Left anchors double the half width to the full width, so extents of 40 put the
			// cursor 80 right of the text origin. Right anchors put the cursor at the origin, and
			// any other anchor keeps the half width.
			switch (anchor) 
			{
				case TextAnchor.LowerLeft:
				case TextAnchor.UpperLeft:
				case TextAnchor.MiddleLeft:
					fWidth *=2;
					break;
				
				case TextAnchor.LowerRight:
				case TextAnchor.UpperRight:
				case TextAnchor.MiddleRight:
					fWidth *=0;
					break;
			}

			Vector3 vCursorPosition = Cursor.transform.localPosition;
			vCursorPosition.x = InputTextField.transform.localPosition.x + fWidth + CursorOffset;
			Cursor.transform.localPosition = vCursorPosition;
		}

		protected override void HandleOnFocusLost()
		{
			// Deselects unless focus has moved to ClearBtn; when ClearBtn is null and the focus is
			// null, the second clause still deselects.
			if(InteractionManager.Instance.FocusObject != (this.ClearBtn) || (InteractionManager.Instance.FocusObject == null && this.ClearBtn == null))
			{
				m_IsSelected = false;

				UpdateUtil.OnUpdate -= this.HandleOnUpdate;

				RefreshState();

				CloseTouchKeyboard();
			}
		}

		protected override void HandleOnPressed( InteractionState _state )
		{
			// The m_IsSelected guard keeps HandleOnUpdate from being subscribed twice;
			// HandleOnFocusLost and DisposeManaged remove the subscription.
			if(!m_IsSelected)
			{
				InteractionManager.Instance.FocusObject = this;

				m_IsSelected = true;

				UpdateUtil.OnUpdate += this.HandleOnUpdate;

				RefreshState();

				OpenTouchKeyboard();
			}
		}

		void HandleOnUpdate(object _sender, UpdateEventArgs _e)
		{
			string strLatestInput = m_InputText;
			bool bHasTextChanged = false;

			// This is true on every frame the keyboard is active; OnChange fires only on the
			// frames where the keyboard's text changes InputText.
			if(m_TouchKeyboard != null && !m_TouchKeyboard.done && m_TouchKeyboard.active)
			{
				strLatestInput = m_TouchKeyboard.text;
				bHasTextChanged = true;
			}

			if(bHasTextChanged)
			{
				string strPreviousInput = m_InputText;
				InputText = strLatestInput;

				// The InputText setter filters the keyboard's text first, so OnChange fires only
				// when the filtered text differs. With AllowedCharacters "a-z", typing "!" after
				// "ab" leaves "ab" and raises nothing.
				if(m_InputText != strPreviousInput)
				{
					EventUtil.NotifyEvent<TextInputEventArgs>(OnChange, this, new TextInputEventArgs());
				}
			}

			// A finished keyboard raises OnEnterPressed and then clears the interaction focus.
			if(m_TouchKeyboard != null && m_TouchKeyboard.done)
			{
				EventUtil.NotifyEvent<TextInputEventArgs>(OnEnterPressed, this, new TextInputEventArgs());

				InteractionManager.Instance.FocusObject = null;
			}
		}

		void OpenTouchKeyboard()
		{
			// hideInput is a static TouchScreenKeyboard setting, so it is set right before each
			// Open. The keyboard starts from m_InputText and uses the prompt's text as its
			// placeholder.
			TouchScreenKeyboard.hideInput = !ShowOSInputFieldOnSoftKeyboard;

			m_TouchKeyboard = TouchScreenKeyboard.Open(
				m_InputText,
				SoftKeyboardType,
				m_UseAutoCorrection,
				m_IsMultiline,
				m_IsPassword,
				m_IsAlert,
				PromptTextField != null ? PromptTextField.text : null);
		}

		void CloseTouchKeyboard()
		{
			// Only an unfinished keyboard is hidden and dropped; a finished one stays referenced.
			if(m_TouchKeyboard != null && !m_TouchKeyboard.done)
			{
				m_TouchKeyboard.active = false;
				m_TouchKeyboard = null;
			}
		}

		/// <summary>
		/// Unhooks the clear button and the update handler, closes the keyboard and clears both
		/// events so that their subscribers are released.
		/// </summary>
		protected override void DisposeManaged()
		{
			if(ClearBtn != null)
			{
				ClearBtn.OnPressed -= this.HandleClearBtnOnPressed;
				ClearBtn.OnFocusGained -= this.HandleClearBtnOnFocusGained;
			}

			UpdateUtil.OnUpdate -= this.HandleOnUpdate;
			CloseTouchKeyboard();

			OnEnterPressed = null;
			OnChange = null;

			base.DisposeManaged();
		}

		protected override void DisposeUnmanaged()
		{
			base.DisposeUnmanaged();
		}
	}
}
