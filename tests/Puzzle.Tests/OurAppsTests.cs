using System;
using System.Linq;
using Assets.Integrate.OurApps.Scripts;
using Assets.Puzzle.Scripts.MyScripts;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>Jobs O1, O2 and L1: the our-apps planet, switch and link, and the language switches.</summary>
	public class OurAppsTests : HostTest
	{
		[Fact]
		public void SwitchSlidesTheContentOutAndBack()
		{
			Engine.BeginScene();
			var go = new GameObject("OurAppsSwitch");
			var content = new GameObject("content");
			content.transform.parent = go.transform;
			go.AddComponent<OurAppsSwitch>().content = content.transform;
			Engine.EndScene();
			Assert.Equal(new Vector3(0, 170, 0), content.transform.localPosition);

			go.SendMessage("Switch");
			Engine.Step(0.1f);
			Assert.Equal(new Vector3(0, 0, 0), content.transform.localPosition);
			go.SendMessage("Switch"); // dropped while moving
			Engine.Step(0.15f);
			Assert.Equal(new Vector3(0, -170, 0), content.transform.localPosition);
			Engine.Step(0.1f);
			go.SendMessage("Switch");
			Engine.Step(0.3f);
			Assert.Equal(new Vector3(0, 170, 0), content.transform.localPosition);
		}

		[Fact]
		public void PlanetOpensAfterAThreeSecondHoldAndEscapeClosesIt()
		{
			Load("puzzle", "Android");
			Run("wait 0.1");
			Assert.Equal("Родителям", Get<TextMesh>("Planet/ToParents").text);
			Run("press Planet", "wait 0.5");
			Assert.Equal("3", Get<TextMesh>("Planet/Counter").text);
			Run("wait 1");
			Assert.Equal("2", Get<TextMesh>("Planet/Counter").text);
			Run("release Planet", "wait 3");
			Assert.False(Active("Planet/Counter"));
			Assert.False(Active("Planet/Content"));

			Run("press Planet", "wait 2.5");
			Assert.Equal("1", Get<TextMesh>("Planet/Counter").text);
			Run("wait 0.6");
			Assert.True(Active("Planet/Content"));
			Assert.False(Active("Planet/Counter"));
			Run("key Escape");
			Assert.False(Active("Planet/Content"));
			Assert.False(Engine.quitRequested);

			Run("send OurApps OpenUrl");
			Assert.Equal(1, Count("OpenURL: market://search?q=pub:Example"));
		}

		string Install(string platform, Action<OurAppPlanet> setup = null)
		{
			Engine.Reset();
			host = new Example.Host { realTime = false };
			Load("puzzle", platform);
			setup?.Invoke(Get<OurAppPlanet>("Planet"));
			Run("send Planet TryShowInstall");
			return output.ToString().Split('\n').Last(line => line.StartsWith("OpenURL") || line.StartsWith("Alert") || line.StartsWith("no active"));
		}

		[Fact]
		public void InstallOpensThePlatformsStoreOrTheCustomLink()
		{
			Assert.Equal("OpenURL: market://details?id=com.example.planet", Install("Android"));
			Assert.Equal(1, Count("Flurry LogEvent: activation"));
			Assert.Equal("OpenURL: samsungapps://ProductDetail/com.example.planet.samsung", Install("Android", planet => planet.forSamsung = true));
			Assert.Equal("OpenURL: https://example.com/planet", Install("LinuxPlayer", planet => planet.customLink = "https://example.com/planet"));
			Assert.StartsWith("Alert: Внимание | Вы собираетесь", Install("IPhonePlayer"));
			Assert.Equal("no active object Planet", Install("LinuxPlayer"));
			Assert.False(Active("OurApps"));
		}

		[Fact]
		public void LanguageSwitchesEveryLocalizedPart()
		{
			Load("puzzle", "Android");
			Run("wait 0.1");
			Assert.Equal("For parents", Get<TextMesh>("Menu/Parents").text);
			var planet = Get<OurAppPlanet>("Planet");
			var texts = Get<OurAppsLocalization>("OurAppsLocalization");
			Run("send OurAppsLocalization Execute en");
			Assert.Equal("Press and\nhold", planet.strPressMe);
			Assert.Equal("Attention", planet.alertTitle);
			Run("send OurAppsLocalization Execute ru");
			Assert.Equal("Нажмите и\nудерживайте", planet.strPressMe);
			Assert.Equal("Да", planet.alertOk);
			Assert.Equal("com.example.planet.ru", planet.androidBundleID);
			Assert.Equal("install_pressed_ru", texts.btnInstallPress.sprite.name);
			Assert.Equal("planet_text_ru", texts.mainText.sprite.name);

			var pay = Find("Main").GetComponent<Main>().payPanel;
			Assert.Equal("Levels 10 to 27 are in the full version.", pay.messageTextMeshSet.text);
			Run("send LocalizationPay Execute RU");
			Assert.Equal("Уровни с 10 по 27 доступны в полной версии.", pay.messageTextMeshSet.text);

			Run("send LocalizationLanguage Execute ru");
			Assert.Equal("caption_ru", Get<SpriteRenderer>("Menu/Caption").sprite.name);
			var end = Find("Main").GetComponent<Main>().endGameMenu;
			Assert.Equal(new[] { "win_ru_1", "win_ru_2", "win_ru_3" }, end.winMessages.Select(m => m.GetComponent<SpriteRenderer>().sprite.name));
			Assert.Equal(3, end.transform.Find("Messages").childCount);
			Run("send LocalizationLanguage Execute de");
			Assert.Contains("Language 'de' not found", output.ToString());
			Assert.Equal("caption_ru", Get<SpriteRenderer>("Menu/Caption").sprite.name);

			Run("send Remover Execute");
			Assert.False(Active("Promo"));
			Assert.False(Active("Sale"));
		}
	}
}
