using System.Collections.Generic;
using Assets.ZenraNo;
using Assets.ZenraNo.UI;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The Assets.ZenraNo helpers the jobs rest on, and job U1: screen fitting.</summary>
	public class ZenraNoTests : EngineTest
	{
		[Fact]
		public void BEventsRunNewestFirstStopAtAModalAndDropFinishedOrDestroyedOwners()
		{
			var calls = new List<string>();
			var a = new GameObject("a").AddComponent<Lang>();
			var b = new GameObject("b").AddComponent<Lang>();
			var c = new GameObject("c").AddComponent<Lang>();
			BEvents.AddHandler(a, () => { calls.Add("a"); return true; }, false);
			BEvents.AddHandler(b, () => { calls.Add("b"); return false; }, false);
			Engine.Step(0.1f);
			Engine.Step(0.1f);
			Assert.Equal(new[] { "b", "a", "a" }, calls);

			calls.Clear();
			BEvents.AddHandler(c, () => { calls.Add("c"); return true; }, true);
			Engine.Step(0.1f);
			Assert.Equal(new[] { "c" }, calls);
			Object.DestroyImmediate(c.gameObject);
			Engine.Step(0.1f);
			Assert.Equal(new[] { "c", "a" }, calls);
		}

		[Fact]
		public void PrefsKeepEachNameApartAndComeBackAfterARestart()
		{
			var anna = Prefs.GetPref("anna_1");
			anna.SetString("levels", "1,2");
			anna.SetInt("stars", 3);
			anna.Save();
			Prefs.Default.SetInt("stars", 9);
			Assert.False(Prefs.GetPref("anna_2").HasKey("levels"));

			Engine.Reset();
			Engine.SetDataPath(dataPath);
			Assert.Equal("1,2", Prefs.GetPref("anna_1").GetString("levels", null));
			Assert.Equal(3, Prefs.GetPref("anna_1").GetInt("stars", 0));
			Assert.Equal(0, Prefs.Default.GetInt("stars", 0)); // never saved
			var other = Prefs.Default;
			other.SetFloat("volume", 0.5f);
			other.Save();
			anna = Prefs.GetPref("anna_1");
			anna.DeleteAll();
			anna.Save();
			Assert.Equal(0.5f, Prefs.Default.GetFloat("volume", 0));
			Assert.False(Prefs.GetPref("anna_1").HasKey("stars"));
		}

		[Fact]
		public void KeyValueReaderSplitsAtTheFirstEqualsAndSkipsOtherLines()
		{
			var reader = new KeyValueReader();
			reader.Parse("title=Hello\r\nurl=a=b\nno separator\n");
			Assert.Equal("Hello", reader["title"]);
			Assert.Equal("a=b", reader["url"]);
			Assert.Null(reader["no separator"]);
			Assert.Null(reader["missing"]);
		}

		[Fact]
		public void ScreenFittingFollowsTheScreenSize()
		{
			Engine.BeginScene();
			var cameraObject = new GameObject("Camera");
			var camera = cameraObject.AddComponent<Camera>();
			var flexible = cameraObject.AddComponent<FlexibleCamera>();
			var menu = new GameObject("menu").AddComponent<DefinedCameraSize>();
			var planet = new GameObject("planet").AddComponent<Assets.Common.OurApps.Planet.Scripts.DefinedCameraSize>();
			var background = new GameObject("background");
			background.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(1024, 768), new Rect(0, 0, 1024, 768), Vector2.zero, 1);
			var stretch = background.AddComponent<Stretch>();
			stretch.byCoord = Stretch.ByCoord.Stretch;
			stretch.flexibleCamera = flexible;
			var byCamera = new GameObject("frame").AddComponent<StretchByCamera>();
			byCamera.flexibleCamera = flexible;
			byCamera.baseWidth = 1024;
			byCamera.baseHeight = 768;
			Engine.EndScene();
			Engine.Step(0.1f);
			Assert.Equal(384f, camera.orthographicSize);
			Assert.Equal(Vector3.one, planet.transform.localScale);
			Assert.Equal(new Vector3(1, 1, 0), background.transform.localScale);

			Engine.SetScreen(768, 768, 0);
			Engine.Step(0.1f);
			Assert.Equal(768, flexible.width);
			Assert.Equal(Vector3.one * 0.75f, menu.transform.localScale);
			Assert.Equal(Vector3.one * 0.75f, planet.transform.localScale);
			Assert.Equal(new Vector3(0.75f, 1, 0), background.transform.localScale);
			Assert.Equal(Vector3.one, byCamera.transform.localScale);

			Engine.SetScreen(2048, 768, 0);
			Engine.Step(0.1f);
			Assert.Equal(new Vector2(10, 10), flexible.ToAppCoord(new Vector2(10, 10)));
			Assert.Equal(Vector3.one, menu.transform.localScale);
			Assert.Equal(Vector3.one * 2, byCamera.transform.localScale);
		}
	}
}
