/*
 * Checks the our-apps switch and planet, the install target on each platform and the start
 * language in the puzzle scene. Install reloads the scene on a new host for each call and applies
 * an optional planet setup first. It then returns the last output line that shows where the
 * install went.
 */
using System;
using System.Linq;
using Assets.Puzzle.Scripts.MyScripts;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The our-apps planet, switch and link, and the language switches.</summary>
	public class OurAppsTests : HostTest
	{
		[Fact]
		public void SwitchSlidesTheContentOutAndBack()
		{
			Load();
			Run("wait 0.1");
			var content = Find("OurAppsSwitch/Content").transform;
			Assert.Equal(new Vector3(0, 170, 0), content.localPosition);

			Run("send OurAppsSwitch Switch", "send OurAppsSwitch Switch"); // the second is dropped while moving
			// Right after the first Switch, the content lies between the two ends at ±170.
			Assert.True(content.localPosition.y < 170 && content.localPosition.y > -170);
			Run("wait 0.3");
			// Within 0.3 s, one Switch has carried the content to the opposite end.
			Assert.Equal(new Vector3(0, -170, 0), content.localPosition);
			Run("send OurAppsSwitch Switch", "wait 0.3");
			Assert.Equal(new Vector3(0, 170, 0), content.localPosition);
		}

		[Fact]
		public void PlanetOpensAfterAThreeSecondHoldAndEscapeClosesIt()
		{
			Load("puzzle", "Android");
			Run("wait 0.1");
			Assert.Equal("For parents", Get<TextMesh>("Planet/ToParents").text);
			// Holding the planet counts down once a second: 3 at 0.5 s and 2 at 1.5 s. Releasing
			// before three seconds hides the counter and leaves the content closed.
			Run("press Planet", "wait 0.5");
			Assert.Equal("3", Get<TextMesh>("Planet/Counter").text);
			Run("wait 1");
			Assert.Equal("2", Get<TextMesh>("Planet/Counter").text);
			Run("release Planet", "wait 3");
			Assert.False(Active("Planet/Counter"));
			Assert.False(Active("Planet/Content"));

			Run("press Planet", "wait 2.5");
			Assert.Equal("1", Get<TextMesh>("Planet/Counter").text);
			// At 3.1 s into a single hold, the content opens and the counter goes away.
			Run("wait 0.6");
			Assert.True(Active("Planet/Content"));
			Assert.False(Active("Planet/Counter"));
			Run("key Escape");
			Assert.False(Active("Planet/Content"));
			// Escape closes the planet content without asking the game to quit.
			Assert.False(Engine.quitRequested);

			Run("send OurApps OpenUrl");
			Assert.Equal(1, Count("OpenURL: market://search?q=pub:Example"));
		}

		string Install(string platform, Action<OurAppPlanet> setup = null)
		{
			// Engine and host are replaced, so each call starts from a freshly loaded scene.
			Engine.Reset();
			host = new Example.Host { realTime = false };
			Load("puzzle", platform);
			setup?.Invoke(Get<OurAppPlanet>("Planet"));
			Run("send Planet TryShowInstall");
			// Last throws when no line qualifies, so every Install call must produce an OpenURL,
			// Alert or no-active line.
			return output.ToString().Split('\n').Last(line => line.StartsWith("OpenURL") || line.StartsWith("Alert") || line.StartsWith("no active"));
		}

		[Fact]
		public void InstallOpensThePlatformsStoreOrTheCustomLink()
		{
			Assert.Equal("OpenURL: market://details?id=com.example.planet.en", Install("Android"));
			Assert.Equal(1, Count("Flurry LogEvent: activation"));
			Assert.Equal("OpenURL: samsungapps://ProductDetail/com.example.planet.samsung.en", Install("Android", planet => planet.forSamsung = true));
			Assert.Equal("OpenURL: https://example.com/planet", Install("LinuxPlayer", planet => planet.customLink = "https://example.com/planet"));
			Assert.StartsWith("Alert: Attention | You are about", Install("IPhonePlayer"));
			// Without customLink, the planet is not active on LinuxPlayer, and the host reports
			// that the send found no active object.
			Assert.Equal("no active object Planet", Install("LinuxPlayer"));
			Assert.False(Active("OurApps"));
		}

		[Fact]
		public void TheSceneStartsInTheLanguageGiven()
		{
			Load("puzzle", "Android", "ru");
			Run("wait 0.1");
			Assert.Equal("caption_ru", Get<SpriteRenderer>("Menu/Caption").sprite.name);
			var end = Find("Main").GetComponent<Main>().endGameMenu;
			Assert.Equal(new[] { "win_ru_1", "win_ru_2", "win_ru_3" }, end.winMessages.Select(m => m.GetComponent<SpriteRenderer>().sprite.name));
			Assert.Equal(3, end.transform.Find("Messages").childCount);
			// The planet's texts come in Russian, while Menu/Parents keeps its English text.
			Assert.Equal("Родителям", Get<TextMesh>("Planet/ToParents").text);
			Assert.Equal("Нажмите и\nудерживайте", Get<TextMesh>("Planet/PressMe").text);
			var texts = Get<OurAppsLocalization>("OurAppsLocalization");
			Assert.Equal("install_pressed_ru", texts.btnInstallPress.sprite.name);
			Assert.Equal("planet_text_ru", texts.mainText.sprite.name);
			Assert.Equal("Уровни с 10 по 27 доступны в полной версии.", Find("Main").GetComponent<Main>().payPanel.messageTextMeshSet.text);
			Run("send Planet TryShowInstall");
			Assert.Equal(1, Count("OpenURL: market://details?id=com.example.planet.ru"));
			Assert.Equal("For parents", Get<TextMesh>("Menu/Parents").text);

			Run("send Remover Execute");
			Assert.False(Active("Promo"));
			Assert.False(Active("Sale"));
		}

		[Fact]
		public void AnUnknownLanguageIsReportedAndTheSceneStartsAsItIs()
		{
			Load("puzzle", null, "de");
			Run("wait 0.1");
			// The unknown language shows up only as an exception line in the output. The scene
			// still starts with its English caption.
			Assert.Contains("Exception: Language 'de' not found", output.ToString());
			Assert.Equal("caption_en", Get<SpriteRenderer>("Menu/Caption").sprite.name);
		}
	}
}
