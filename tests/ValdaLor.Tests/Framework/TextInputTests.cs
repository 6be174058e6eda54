/*
 * Drives KTextInput through simulated taps, typed text and submits. Build assembles an inactive
 * root with a 380-by-80 collider on the test layer, the three state objects, text fields and a
 * cursor starting at x −190, end bounds at x 190 and a clear button at x 240. It activates the
 * root only once every reference is set. Kill clears InteractionManager's focus before destroying
 * the input. The tests cover focus visuals, character filtering and casing, password masking,
 * scrolling of long text, the disabled state, and use before Start.
 */
using Altetia.Interaction;
using Altetia.UIControl.Button;
using Altetia.UIControl.Text;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class TextInputTests
	{
		// As EnterCodeModal's codeInput (room for 38 characters of the stand-in's font), plus a clear button on the right.
		static KTextInput Build(out KSimpleButton clear)
		{
			GameObject root = new GameObject("TestTextInput");
			// Kept inactive while the fields are filled, so the component's activation code finds
			// every reference already set.
			root.SetActive(false);
			root.layer = SceneRig.Layer;
			root.AddComponent<BoxCollider2D>().size = new Vector2(380f, 80f);
			KTextInput input = root.AddComponent<KTextInput>();
			input.NormalState = SceneRig.Child(root, "NormalState");
			input.SelectedState = SceneRig.Child(root, "SelectedState");
			input.DisabledState = SceneRig.Child(root, "DisabledState");
			// The fields start at the left edge of the 380-wide box. The cursor position and the
			// visible part of long text are measured from here up to InputEndBounds at 190.
			input.InputTextField = SceneRig.Child(root, "InputTextField", -190f).AddComponent<tk2dTextMesh>();
			input.PromptTextField = SceneRig.Child(root, "PromptTextField", -190f).AddComponent<tk2dTextMesh>();
			input.PromptTextField.text = "ENTER CODE";
			input.Cursor = SceneRig.Child(root, "Cursor", -190f);
			input.CursorOffset = 4f;
			input.InputEndBounds = SceneRig.Child(root, "InputEndBounds", 190f).transform;
			// At x 240 the 60-wide collider spans 210 to 270, outside the root's −190 to 190, so a
			// tap there reaches only the button.
			GameObject clearGo = SceneRig.Child(root, "ClearBtn", 240f, 0f, -1f);
			clearGo.layer = SceneRig.Layer;
			clearGo.AddComponent<BoxCollider2D>().size = new Vector2(60f, 60f);
			clear = input.ClearBtn = clearGo.AddComponent<KSimpleButton>();
			root.SetActive(true);
			return input;
		}

		static void Kill(KTextInput input)
		{
			InteractionManager.Instance.FocusObject = null;
			SceneRig.Kill(input.gameObject);
		}

		[Fact]
		public void TapTypeAndEnter()
		{
			KTextInput input = Build(out _);
			// One frame lets Start run before the tap.
			FrameworkRig.Step(1);
			string entered = null;
			input.OnEnterPressed += (s, e) => entered = input.InputText;
			SceneRig.Tap(0f, 0f);
			Assert.True(input.IsInFocus && input.SelectedState.activeSelf && input.Cursor.activeSelf);
			Host.TypeText("abc");
			FrameworkRig.Step(1);
			Assert.Equal("abc", input.InputText);
			Assert.Equal("abc", input.InputTextField.text);
			Assert.False(input.PromptTextField.gameObject.activeSelf);
			// The expected cursor x is −190 plus 30 for "abc" (10 per character in the font these
			// tests measure) plus CursorOffset 4, giving −156.
			Assert.Equal(-190f + 30f + 4f, input.Cursor.transform.localPosition.x, 3);
			Host.SubmitText();
			FrameworkRig.Step(1);
			Assert.Equal("abc", entered);
			Assert.False(input.IsInFocus || input.Cursor.activeSelf);
			Assert.True(input.NormalState.activeSelf && !input.SelectedState.activeSelf);
			Kill(input);
		}

		[Fact]
		public void ValidationFiltersCasesMasksAndKeepsTheEndInView()
		{
			KTextInput input = Build(out _);
			FrameworkRig.Step(1);
			Assert.True(input.PromptTextField.gameObject.activeSelf);
			input.AllowedCharacters = "a-z0-9";
			input.ForceUpperCase = true;
			input.InputText = "ab-1 c!";
			// Characters outside the ranges (the hyphen, the space and the "!") are dropped and
			// the rest are upper-cased, which gives "AB1C".
			Assert.Equal("AB1C", input.InputText);
			// An empty AllowedCharacters lifts the filter.
			input.AllowedCharacters = string.Empty;
			// ForceUpperCase is still set here, yet the result is lower case.
			input.ForceLowerCase = true;
			input.InputText = "XyZ";
			Assert.Equal("xyz", input.InputText);
			input.IsPassword = true;
			// Masking changes only the shown text; InputText keeps the real characters.
			Assert.Equal("***", input.InputTextField.text);
			Assert.Equal("xyz", input.InputText);
			input.IsPassword = false;
			string longText = "0123456789012345678901234567890123456789";
			input.InputText = longText;
			Assert.Equal(longText, input.InputText);
			// Forty characters at 10 each are 400 wide, but only 380 fit, so the field shows the
			// last 38 and drops the first two.
			Assert.Equal(longText.Substring(2), input.InputTextField.text);
			input.IsEnabled = false;
			Assert.True(input.DisabledState.activeSelf && !input.NormalState.activeSelf);
			Kill(input);
		}

		[Fact]
		public void InteractBeforeStartAndTheClearButton()
		{
			KTextInput input = Build(out KSimpleButton clear);
			// Set up by its screen before its Start.
			input.AllowedCharacters = "a-z";
			input.IsEnabled = true;
			input.Interact();
			FrameworkRig.Step(1);
			// The clear button is shown only while the input has focus.
			Assert.True(input.IsInFocus && input.Cursor.activeSelf && clear.gameObject.activeSelf);
			Host.TypeText("xyz");
			FrameworkRig.Step(1);
			Assert.Equal("xyz", input.InputText);
			// Tapping the clear button empties the text but keeps focus and the cursor.
			SceneRig.Tap(240f, 0f);
			Assert.Equal(string.Empty, input.InputText);
			Assert.True(input.IsInFocus && input.Cursor.activeSelf);
			Host.TypeText("q");
			FrameworkRig.Step(1);
			Assert.Equal("q", input.InputText);
			InteractionManager.Instance.FocusObject = null;
			Assert.False(input.Cursor.activeSelf || clear.gameObject.activeSelf);
			// Once focus is lost, typed text is ignored.
			Host.TypeText("r");
			FrameworkRig.Step(1);
			Assert.Equal("q", input.InputText);
			Kill(input);
		}
	}
}
