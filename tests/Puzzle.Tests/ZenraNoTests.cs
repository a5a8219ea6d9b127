/*
 * Drives three helpers straight through the engine: BEvents handlers run by Engine.Step, Prefs
 * stores that persist only through Save, and KeyValueReader line parsing. EngineTest gives each
 * test a fresh engine and its own data folder, so saved prefs never carry from one test to the
 * next.
 */
using System.Collections.Generic;
using Assets.ZenraNo;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The rules of the Assets.ZenraNo helpers that the host's scenes do not reach.</summary>
	public class ZenraNoTests : EngineTest
	{
		[Fact]
		public void BEventsDropFinishedHandlersAndDestroyedOwners()
		{
			var calls = new List<string>();
			var a = new GameObject("a").AddComponent<Lang>();
			var b = new GameObject("b").AddComponent<Lang>();
			BEvents.AddHandler(a, () => { calls.Add("a"); return true; }, false);
			BEvents.AddHandler(b, () => { calls.Add("b"); return false; }, false);
			Engine.Step(0.1f);
			Engine.Step(0.1f);
			// b returned false and ran once; a returned true and ran on both steps, after b on the
			// first.
			Assert.Equal(new[] { "b", "a", "a" }, calls);
			Object.DestroyImmediate(a.gameObject);
			Engine.Step(0.1f);
			// Destroying a's GameObject drops its handler, so the third step adds no call.
			Assert.Equal(3, calls.Count);
		}

		[Fact]
		public void PrefsKeepOnlyWhatIsSaved()
		{
			var anna = Prefs.GetPref("anna_1");
			anna.SetInt("stars", 3);
			anna.SetFloat("volume", 0.5f);
			anna.Save();
			Prefs.Default.SetInt("stars", 9);
			// A fresh GetPref reads the saved values back, while the unsaved Default write is
			// lost.
			Assert.Equal(3, Prefs.GetPref("anna_1").GetInt("stars", 0));
			Assert.Equal(0.5f, Prefs.GetPref("anna_1").GetFloat("volume", 0));
			Assert.Equal(0, Prefs.Default.GetInt("stars", 0)); // never saved
			anna.DeleteAll();
			// DeleteAll shows in a fresh read only after this Save.
			anna.Save();
			Assert.False(Prefs.GetPref("anna_1").HasKey("stars"));
		}

		[Fact]
		public void KeyValueReaderSplitsAtTheFirstEqualsAndSkipsOtherLines()
		{
			var reader = new KeyValueReader();
			// Both CRLF and LF endings are handled; "url" keeps everything after its first '=',
			// and the line without '=' adds no key.
			reader.Parse("title=Hello\r\nurl=a=b\nno separator\n");
			Assert.Equal("Hello", reader["title"]);
			Assert.Equal("a=b", reader["url"]);
			Assert.Null(reader["no separator"]);
			Assert.Null(reader["missing"]);
		}
	}
}
