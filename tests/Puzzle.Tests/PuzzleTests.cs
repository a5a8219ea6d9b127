/*
 * Plays the puzzle scene through the host: grid paging, fitting to screen sizes, turning pieces,
 * the end menu, Escape and exit, paid levels, analytics and input helpers. Most tests load the
 * scene, drive it with Run, and then check object activity, transforms, sprite names and counted
 * output lines. Solve returns how many taps it used, and the rotation test uses that number to
 * count sounds.
 */
using System.Linq;
using Assets.Puzzle.Scripts.MyScripts;
using Assets.ZenraNo;
using Assets.ZenraNo.UI;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The puzzle, its level grid, paid levels and UI helpers through the host's puzzle scene.</summary>
	public class PuzzleTests : HostTest
	{
		/// <summary>
		/// Reads the alpha of a level icon's material colour. In the tests below, an open level has
		/// 1 and a locked one 0.5.
		/// </summary>
		static float Alpha(string level) { return Get<SpriteRenderer>(level).material.color.a; }

		[Fact]
		public void GridPagesMoveWithTheArrowsAndASwipe()
		{
			Load();
			Run("wait 0.1");
			Assert.Equal(new Vector3(-250, 210, 0), Find("1").transform.localPosition);
			Assert.False(Active("Menu/ArrowLeft"));
			Run("send Menu RightPage", "wait 1");
			// Pages are 1024 apart, so the second page sits at -1024 and the third at -2048, where
			// the right arrow hides.
			Assert.Equal(-1024f, Find("Menu/pageRoot").transform.localPosition.x);
			Assert.True(Active("Menu/ArrowLeft"));
			Run("send Menu RightPage", "wait 1", "send Menu RightPage", "wait 1");
			Assert.Equal(-2048f, Find("Menu/pageRoot").transform.localPosition.x);
			Assert.False(Active("Menu/ArrowRight"));

			// Two 30-unit drags while pressed make a 60-unit swipe, which moves back one page to
			// -1024.
			Run("press Grid", "drag Grid 30 0", "drag Grid 30 0", "release Grid", "wait 1");
			Assert.Equal(-1024f, Find("Menu/pageRoot").transform.localPosition.x);
			Run("drag Grid 100 0", "wait 1"); // not pressed: no swipe
			Assert.Equal(-1024f, Find("Menu/pageRoot").transform.localPosition.x);
		}

		[Fact]
		public void SceneFitsTheScreenAtStartAndWhenItsSizeChanges()
		{
			Load();
			Run("screen 768 1024", "wait 0.1");
			Assert.Equal(Vector3.one * 0.5625f, Find("Menu").transform.localScale);
			Run("screen 768 768", "wait 0.1");
			Assert.Equal(Vector3.one * 0.75f, Find("Menu").transform.localScale);
			Assert.Equal(1f, Find("Frame").transform.localScale.x);
			Assert.Equal(new Vector3(1, 1, 0), Find("Menu/Background").transform.localScale);
			// Switched to Stretch, Background follows the screen's width, giving 2 at 2048×768
			// instead of staying at 1.
			Get<Stretch>("Menu/Background").byCoord = Stretch.ByCoord.Stretch;
			Run("screen 2048 768", "wait 0.1");
			Assert.Equal(Vector3.one, Find("Menu").transform.localScale);
			Assert.Equal(2f, Find("Frame").transform.localScale.x);
			Assert.Equal(new Vector3(2, 1, 0), Find("Menu/Background").transform.localScale);
			// 384 is half of the 768-pixel screen height.
			Assert.Equal(384f, Get<Camera>("Camera").orthographicSize);

			Run("tap 1");
			Solve();
			Assert.Equal(Vector3.one, Find("EndMenu").transform.localScale);
			Run("screen 768 768", "wait 0.1");
			Assert.Equal(Vector3.one * 0.75f, Find("EndMenu").transform.localScale);
		}

		[Fact]
		public void TapsTurnPiecesUntilAllAreUprightAndTheLevelIsWon()
		{
			Load();
			Run("tap 1");
			Assert.True(Active("Puzzle"));
			Assert.False(Active("Menu"));
			Assert.Equal(12, Pieces().Length);
			Assert.Equal("level1", Pieces()[0].GetComponent<SpriteRenderer>().sprite.texture.name);
			Assert.Contains(Pieces(), piece => Angle(piece) != 0);

			var turned = Pieces().First(piece => Angle(piece) != 0);
			var before = Angle(turned);
			// Two quick taps give one turn and one rotate sound, because the second tap is ignored
			// while the piece turns. A turn lowers the angle by 90 mod 360, so 90 becomes 0.
			Run("tap Puzzle/" + turned.name, "tap Puzzle/" + turned.name, "wait 1.5");
			Assert.Equal((before + 270) % 360, Angle(turned));
			Assert.Equal(1, Count("Play: rotate"));

			int taps = Solve();
			// Solve's taps plus the earlier turn give the rotate count. Once the level is won,
			// tapping r0c0 turns nothing and it stays upright.
			Assert.Equal(taps + 1, Count("Play: rotate"));
			Assert.Equal(1, Count("Play: done"));
			Assert.True(Active("EndMenu/Next"));
			Run("tap Puzzle/r0c0", "wait 1.5");
			Assert.Equal(taps + 1, Count("Play: rotate"));
			Assert.Equal(0, Angle(Find("Puzzle/r0c0").GetComponent<TouchFragment>()));
		}

		[Fact]
		public void EndMenuShowsOneWinMessageAndGoesOn()
		{
			Load();
			Run("tap 1");
			Solve();
			Assert.Single(new[] { "win1", "win2", "win3" }, name => Active("EndMenu/Messages/" + name + "(Clone)"));
			Assert.Equal(1, Count("Flurry LogEvent: Level 0  [level:finished]"));
			Assert.Equal(1, Count("Flurry EndTimedEvent: Level 0"));

			Run("send EndMenu RestartLevel");
			Assert.False(Active("EndMenu"));
			// Grid level 1 is logged as Level 0, and RestartLevel logs its start a second time.
			Assert.Equal(2, Count("Flurry LogEvent: Level 0  [level:start]"));
			Assert.Equal(2, Count("Flurry LogTimedEvent: Level 0"));
			Solve();
			Run("send EndMenu NextLevel");
			Assert.Equal("level2", Pieces()[0].GetComponent<SpriteRenderer>().sprite.texture.name);
			Assert.Equal(1, Count("Flurry LogEvent: Level 1  [level:start]"));
			Solve();
			Run("send EndMenu BackToMainMenu");
			Assert.True(Active("Menu"));
			Assert.False(Active("Puzzle"));
		}

		[Fact]
		public void EscapeLeavesThePuzzleThenTheGame()
		{
			Load();
			Run("tap 2", "key Escape");
			Assert.True(Active("Menu"));
			Assert.False(Active("Puzzle"));
			Assert.False(Engine.quitRequested);
			Run("key Escape");
			Assert.True(Engine.quitRequested);
		}

		[Fact]
		public void ExitPlaysItsSoundAndQuits()
		{
			Load();
			Run("send Menu Exit");
			Assert.Equal(1, Count("Play: quit"));
			Assert.True(Engine.quitRequested);
		}

		[Fact]
		public void PaidLevelsAreLockedAndDimmedUntilBought()
		{
			Load();
			Run("send Main SetBought true", "send Main SetPayLock false", "send Menu SelectLevel 20", "wait 0.1");
			// The host reports all three sends as unknown commands, so the scene stays unbought
			// and no puzzle opens.
			Assert.Equal(3, output.ToString().Split('\n').Count(line => line.StartsWith("unknown command: send")));
			Assert.False(Active("Puzzle"));
			Assert.Equal(1f, Alpha("9"));
			// Levels 10 to 27 stay dimmed until bought, and 9 is the last free level.
			Assert.Equal(0.5f, Alpha("10"));
			Assert.Equal(0.5f, Alpha("27"));
			Run("tap 10");
			Assert.True(Active("PayPanel"));
			Assert.False(Active("Puzzle"));
			Run("send PayPanel Buy");
			Assert.Equal(1, Count("OpenURL: market://details?id=com.example.puzzle.full"));
			Assert.False(Active("PayPanel"));

			Run("tap 9");
			Assert.True(Active("Puzzle"));
			Solve();
			// After level 9, NextLevel would lead to locked level 10, so the menu and pay panel
			// show instead.
			Run("send EndMenu NextLevel");
			Assert.True(Active("Menu"));
			Assert.True(Active("PayPanel"));
			Assert.False(Active("Puzzle"));
		}

		[Fact]
		public void BuyOnIPhoneOpensTheIOSStore()
		{
			Load("puzzle", "IPhonePlayer");
			Run("tap 10", "send PayPanel Buy");
			Assert.Equal(1, Count("OpenURL: http://itunes.apple.com/app/id200"));
		}

		[Fact]
		public void BoughtLevelsOpenAndTheLastLevelHasNoNext()
		{
			Load();
			Get<StoreBilling>("Main").TestSetBought(true);
			Run("wait 0.1");
			Assert.Equal(1f, Alpha("10"));
			Run("tap 27");
			Assert.Equal(35, Pieces().Length);
			Solve();
			Assert.False(Active("EndMenu/Next"));
			// On the last level, NextLevel keeps the puzzle up, and the start of Level 26 is still
			// logged only once.
			Run("send EndMenu NextLevel");
			Assert.True(Active("Puzzle"));
			Assert.False(Active("Menu"));
			Assert.Equal(1, Count("Flurry LogEvent: Level 26  [level:start]"));
		}

		/// <summary>
		/// Records each call as text ending in ";" and keeps only the first key-value entry.
		/// </summary>
		class RecordingBackend : AnalyticsBase
		{
			public string log = string.Empty;
			public override void LogEvent(string eventId) { log += eventId + ";"; }
			public override void LogTimedEvent(string eventId) { log += "timed " + eventId + ";"; }
			public override void EndTimedEvent(string eventId) { log += "end " + eventId + ";"; }
			public override void EndTimedEvent(string eventId, string[] keyVals) { log += "end " + eventId + " " + keyVals[0] + ";"; }
			public override void LogEvent(string eventId, string[] keyVals) { log += eventId + " " + keyVals[0] + ";"; }
		}

		[Fact]
		public void AnalyticsForwardsToTheAssignedBackendAndDropsEventsWithout()
		{
			Analytics.analytics = null;
			Analytics.LogEvent("lost");
			var backend = new GameObject("analytics").AddComponent<RecordingBackend>();
			Analytics.analytics = backend;
			Analytics.LogEvent("a");
			Analytics.LogEvent("b", new[] { "k:v" });
			Analytics.LogTimedEvent("c");
			Analytics.EndTimedEvent("c");
			Analytics.EndTimedEvent("d", new[] { "k:v" });
			// Unity compares a destroyed component equal to null. After its GameObject goes,
			// "after" is dropped the same way "lost" was.
			Object.DestroyImmediate(backend.gameObject);
			Analytics.LogEvent("after");
			Analytics.analytics = null;
			Assert.Equal("a;b k:v;timed c;end c;end d k:v;", backend.log);
		}

		[Fact]
		public void InputHelpersForwardPressesAndDrags()
		{
			Load();
			Run("press ArrowRight");
			Assert.True(Active("ArrowRight/pressed"));
			Assert.False(Active("ArrowRight/normal"));
			// A 5-unit drag is enough to switch the arrow back to its normal look.
			Run("drag ArrowRight 5 0");
			Assert.True(Active("ArrowRight/normal"));
			Run("release ArrowRight");

			// The press on Caption counts for the Grid drag, and the -120 swipe moves to the next
			// page.
			Run("press Caption", "drag Grid -120 0", "release Caption", "wait 1");
			Assert.Equal(-1024f, Find("Menu/pageRoot").transform.localPosition.x);

			var name = System.Guid.NewGuid().ToString();
			var go = new GameObject("first");
			// The name is set while the object is inactive, so it is already in place when the
			// component's Awake runs on SetActive(true). The Guid keeps this name apart from every
			// other test's.
			go.SetActive(false);
			var first = go.AddComponent<DontDestroyOnLoad>();
			first.uniqueName = name;
			go.SetActive(true);
			var second = Object.Instantiate(first.gameObject) as GameObject;
			Run("wait 0.1");
			Assert.True(first.gameObject);
			// A copy carrying a unique name that is already held gets destroyed, and Unity's bool
			// conversion is false for a destroyed object.
			Assert.False(second);
			// a unique whose holder is gone is taken by the next one
			Object.Destroy(first.gameObject);
			Run("wait 0.1");
			var third = Object.Instantiate(go) as GameObject;
			var fourth = Object.Instantiate(go) as GameObject;
			Run("wait 0.1");
			Assert.True(third);
			Assert.False(fourth);
		}
	}
}
