/*
 * Checks the data-object layer: JSON round trips of a user profile and an asset catalogue, a test
 * type that holds a value, a list, a dictionary and a nested object, the failure cases of reading
 * JSON, and property-change bindings. TestVO opts into serialization and binding in its
 * constructor. It writes and reads the same four keys, so a string from one instance fed to a
 * fresh one restores every field. Each test builds its own objects and shares no state.
 */
using System;
using System.Collections.Generic;
using Altetia.Data.VO;
using UnityEngine;
using ValreRio.ValdaLor.Data.VO;
using Xunit;

namespace ValdaLor.Tests
{
	public class DataObjectTests
	{
		/// <summary>
		/// The key names in SerializeProperties must match those in DeserializeProperties.
		/// Otherwise a round trip loses the field, and a missing list key throws, as the second
		/// test expects.
		/// </summary>
		class TestVO : KAbstractDataVO
		{
			public int Count;
			public List<int> Scores;
			public Dictionary<string, float> Weights;
			public UserDataVO User;

			public TestVO()
			{
				// A data object's Bindings can be null, as the third test expects of a new
				// UserDataVO, so this type opts into both before anything reads them.
				OptInSerialization();
				OptInBinding();
			}

			public override void SerializeProperties()
			{
				Serialization.SerializeElement("Count", Count);
				Serialization.SerializeList("Scores", Scores);
				Serialization.SerializeDictionary("Weights", Weights);
				Serialization.SerializeElementVO("User", User);
			}

			public override void DeserializeProperties()
			{
				Count = Serialization.DeserializeElement<int>("Count");
				Scores = Serialization.DeserializeList<int>("Scores");
				Weights = Serialization.DeserializeDictionary<float>("Weights");
				User = Serialization.DeserializeElementVO<UserDataVO>("User");
			}
		}

		[Fact]
		public void ProfileAndCatalogueRoundTripThroughJson()
		{
			// back starts with defaults, so each true flag after reading came through the JSON;
			// isIAPContentUnlocked was never set and must stay false.
			UserDataVO user = new UserDataVO { isMuted = true, hasSeenTutorial = true }, back = new UserDataVO();
			back.Serialization.DeserializeFromJSONString(user.Serialization.SerializeToJSONString());
			Assert.True(back.isMuted && back.hasSeenTutorial && !back.isIAPContentUnlocked);
			AssetLibraryVO lib = new AssetLibraryVO(), copy = new AssetLibraryVO();
			lib.Serialization.DeserializeFromJSONString(Resources.Load<TextAsset>("Manifest/LibraryUI").text);
			// copy reads lib's re-serialized JSON rather than the resource text, so the checks
			// below show that writing keeps every field of the manifest.
			copy.Serialization.DeserializeFromJSONString(lib.Serialization.SerializeToJSONString());
			AssetPackageVO package = copy.Sizes["SizeCommon"];
			Assert.Equal("LibraryUI", copy.Key);
			Assert.True(package.IsInternal);
			Assert.Equal(1f, package.BytesTotal);
			// Counts come from the LibraryUI manifest resource: 19 assets, the third of them
			// MainView.
			Assert.Equal(19, package.Manifest.Count);
			Assert.Equal("MainView", package.Manifest[2].Path);
		}

		[Fact]
		public void ValuesListsDictionariesAndNestedObjectsKeepTheirTypes()
		{
			TestVO vo = new TestVO { Count = 3, Scores = new List<int> { 1, 2 }, Weights = new Dictionary<string, float> { { "a", 0.5f } }, User = new UserDataVO { isMuted = true } };
			string json = vo.Serialization.SerializeToJSONString();
			// Serializing the same object twice must give the same string.
			Assert.Equal(json, vo.Serialization.SerializeToJSONString());
			TestVO back = new TestVO();
			back.Serialization.DeserializeFromJSONString(json);
			Assert.Equal(3, back.Count);
			Assert.Equal(new[] { 1, 2 }, back.Scores);
			Assert.Equal(0.5f, back.Weights["a"]);
			Assert.True(back.User.isMuted);
			// A missing element takes its default; a missing list or a top level that is no object throws.
			UserDataVO empty = new UserDataVO { isMuted = true };
			empty.Serialization.DeserializeFromJSONString("{}");
			Assert.False(empty.isMuted);
			// Count is present in this JSON, so the throw comes from the next key read: Scores,
			// through DeserializeList.
			Assert.Throws<KeyNotFoundException>(() => new TestVO().Serialization.DeserializeFromJSONString("{\"Count\":1}"));
			Assert.Throws<InvalidCastException>(() => new UserDataVO().Serialization.DeserializeFromJSONString("[1]"));
			// The serialized dictionary outlives the objects that made it.
			Dictionary<string, object> kept = vo.Serialization.SerializeToDictionary();
			vo.User.Dispose();
			vo.Dispose();
			// Count is stored boxed as an int, so it equals the int 3; the nested VO is kept as
			// its own Dictionary<string, object>.
			Assert.Equal(3, kept["Count"]);
			Assert.Equal(true, ((Dictionary<string, object>)kept["User"])["isMuted"]);
		}

		[Fact]
		public void BindingsTellWhichPropertyChangedUntilDisposed()
		{
			TestVO vo = new TestVO();
			var seen = new List<string>();
			object sender = null;
			// The handler records the sender too, so the test can check that the VO itself is
			// passed, not its Bindings.
			vo.Bindings.OnPropertyChanged += (s, e) => { sender = s; seen.Add(e.PropertyName); };
			vo.Bindings.Dispatch("Count");
			Assert.Same(vo, sender);
			Assert.Equal(new[] { "Count" }, seen);
			Assert.Null(new UserDataVO().Bindings);
			vo.Dispose();
			// After Dispose this Dispatch runs without throwing but no longer reaches the handler,
			// so seen keeps its one entry.
			vo.Bindings.Dispatch("Count");
			Assert.Single(seen);
		}
	}
}
