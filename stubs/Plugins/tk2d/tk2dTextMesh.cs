// Stand-in for 2D Toolkit: text meshes and font data (no rendering; the Renderer's bounds grow with the text).
using System.Collections.Generic;
using UnityEngine;

public class tk2dFontChar
{
	public float advance;
}

public class tk2dFontData
{
	public const float CharWidth = 10f, LineHeight = 20f;

	public bool useDictionary;
	public Dictionary<int, tk2dFontChar> charDict = new Dictionary<int, tk2dFontChar>();
	public tk2dFontChar[] chars;

	// A fixed-width font: every character of the first 128 advances CharWidth units.
	public tk2dFontData()
	{
		chars = new tk2dFontChar[128];
		for (int i = 0; i < chars.Length; i++) chars[i] = new tk2dFontChar { advance = CharWidth };
	}

	internal float Advance(char c)
	{
		tk2dFontChar fc = null;
		if (useDictionary) charDict.TryGetValue(c, out fc);
		else if (chars != null && c < chars.Length) fc = chars[c];
		return fc != null ? fc.advance : CharWidth;
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	static readonly tk2dFontData defaultFont = new tk2dFontData();

	[SerializeField] string _text = "";
	[SerializeField] Vector3 _scale = Vector3.one;
	[SerializeField] Color _color = Color.white;
	[SerializeField] TextAnchor _anchor = TextAnchor.LowerLeft;
	tk2dFontData _font;

	public string text { get { return _text; } set { _text = value ?? ""; Commit(); } }
	public Vector3 scale { get { return _scale; } set { _scale = value; Commit(); } }
	public Color color { get { return _color; } set { _color = value; } }
	public TextAnchor anchor { get { return _anchor; } set { _anchor = value; Commit(); } }
	public tk2dFontData font { get { return _font ?? defaultFont; } set { _font = value; Commit(); } }

	public void Awake() { Commit(); }

	// Sets the Renderer's local bounds to the text's size (single line), placed by the anchor.
	public void Commit()
	{
		float w = 0f;
		foreach (char c in _text) w += font.Advance(c);
		w *= _scale.x;
		float h = _text.Length > 0 ? tk2dFontData.LineHeight * _scale.y : 0f;
		string a = _anchor.ToString();
		float x = a.EndsWith("Left") ? w / 2f : a.EndsWith("Right") ? -w / 2f : 0f;
		float y = a.StartsWith("Upper") ? -h / 2f : a.StartsWith("Lower") ? h / 2f : 0f;
		Renderer r = GetComponent<Renderer>();
		if (r == null) r = gameObject.AddComponent<MeshRenderer>();
		r.localBounds = new Bounds(new Vector3(x, y, 0f), new Vector3(w, h, 0f));
	}
}
