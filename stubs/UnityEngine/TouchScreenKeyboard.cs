// Stand-in for the Unity engine: the on-screen keyboard, typed into by the host (Host.TypeText, Host.SubmitText).
namespace UnityEngine
{
	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	public class TouchScreenKeyboard
	{
		static TouchScreenKeyboard s_Open;

		public static bool hideInput { get; set; }

		public string text { get; set; }
		public bool done { get; private set; }
		public bool active { get; set; }

		/// <summary>
		/// Every argument but text is ignored here; Unity uses them to choose the keyboard it
		/// shows.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true,
			bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			s_Open = new TouchScreenKeyboard { text = text ?? string.Empty, active = true };
			return s_Open;
		}

		internal static void Type(string typed)
		{
			if (s_Open != null && s_Open.active && !s_Open.done) s_Open.text += typed;
		}

		internal static void Submit()
		{
			if (s_Open == null || !s_Open.active) return;
			s_Open.done = true;
			s_Open.active = false;
		}
	}
}
