/*
 * Checks LocaleManager. Language XML gives each key a text, an optional font key and an optional
 * font scale. SetText fills a tk2dTextMesh and replaces {name}-style variables from a dictionary.
 * LocaleUtil.SetTextOnChildren does the same for a mesh and all its descendants. A later XML
 * replaces entries by key.
 */
using System;
using System.Collections.Generic;
using Altetia.Locale;
using Altetia.Util;
using UnityEngine;
using Xunit;

namespace ValdaLor.Tests
{
	public class LocaleTests
	{
		/// <summary>
		/// hi carries a variable, a font and a scale; plain has neither; lost names a font key that
		/// is never added.
		/// </summary>
		const string Xml = "<LangManifest><TextItem Key=\"hi\" FontKey=\"Big\" FontScale=\"1.5\">Hello {name}</TextItem>"
			+ "<TextItem Key=\"plain\">Plain</TextItem><TextItem Key=\"lost\" FontKey=\"None\">Lost</TextItem></LangManifest>";

		static tk2dTextMesh Text(string name, Transform parent = null)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			return go.AddComponent<tk2dTextMesh>();
		}

		[Fact]
		public void KeysGiveTextWithVariablesScaleAndFontOnOneMeshOrAllChildren()
		{
			LocaleManager locale = new LocaleManager();
			locale.AddLangXML(Xml);
			tk2dFontData big = new tk2dFontData();
			locale.AddFontData("Big", big);
			tk2dTextMesh label = Text("label");
			locale.SetText("hi", label, new Dictionary<string, string> { { "name", "Ann" } });
			Assert.Equal("Hello Ann", label.text);
			// FontScale 1.5 scales x and y, and z stays 1.
			Assert.Equal(new Vector3(1.5f, 1.5f, 1f), label.scale);
			Assert.Same(big, label.font);
			tk2dTextMesh child = Text("child", label.transform), hidden = Text("hidden", child.transform);
			hidden.gameObject.SetActive(false);
			LocaleUtil.SetTextOnChildren(label.gameObject, "plain", locale);
			// The inactive hidden mesh still gets the text.
			Assert.Equal(new[] { "Plain", "Plain", "Plain" }, new[] { label.text, child.text, hidden.text });
			UnityEngine.Object.Destroy(label.gameObject);
			FrameworkRig.Step();
		}

		[Fact]
		public void LaterXmlReplacesEntriesEmptyTextShowsTheErrorAndMissingKeysOrFontsThrow()
		{
			LocaleManager locale = new LocaleManager();
			locale.AddLangXML(Xml);
			locale.AddLangXML("<LangManifest><TextItem Key=\"hi\">Bye {name}</TextItem><TextItem Key=\"empty\"></TextItem></LangManifest>");
			tk2dTextMesh label = Text("label");
			tk2dFontData font = label.font;
			locale.SetText("empty", label);
			Assert.Equal("ERROR: NO VALUE FOUND FOR empty", label.text);
			locale.SetText("hi", label);
			// The replacing hi entry has no font or scale, so the scale stays one and the mesh
			// keeps its own font. With no variables passed, {name} stays as written.
			Assert.Equal("Bye {name}", label.text);
			Assert.Equal(Vector3.one, label.scale);
			Assert.Same(font, label.font);
			// A key found in no XML throws a plain Exception; Assert.Throws needs that exact type.
			Assert.Throws<Exception>(() => locale.SetText("test.none", label));
			Assert.Throws<KeyNotFoundException>(() => locale.SetText("lost", label));
			UnityEngine.Object.Destroy(label.gameObject);
			FrameworkRig.Step();
		}
	}
}
