/*
 * Builds the puzzle scene's our-apps planet, store links, pay text and language localizers, plus
 * the whole inventory and socket.io scenes, from blank art and the Scenes helpers.
 * OurAppsAndLanguages wires its localizers to the menu, end menu and pay panel that Puzzle made
 * earlier. It returns one action that runs all three localizers for a language code, and Puzzle's
 * own returned action calls it when Host wakes the scene. Inventory and Socket only build objects
 * and return nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Integrate.OurApps.Scripts;
using Assets.Puzzle.Scripts.Localization;
using Assets.Puzzle.Scripts.MyScripts;
using Assets.ZenraNo;
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		/// <summary>The our-apps planet, switch and link, and the language switches of the puzzle scene; returns what localizes it.</summary>
		static Action<string> OurAppsAndLanguages(StartMenu startMenu, EndGameMenu endMenu, PayPanel payPanel)
		{
			var planetObject = Image("Planet", null, "planet", 380, 250);
			var planet = Add<OurAppPlanet>(planetObject);
			planet.androidBundleID = "com.example.planet";
			planet.iosBundleID = "id100";
			planet.samsungBundleID = "com.example.planet.samsung";
			planet.tmToParents = Add<TextMesh>(Obj("ToParents", planetObject.transform, 0, -80));
			planet.tmPressMe = Add<TextMesh>(Obj("PressMe", planetObject.transform, 0, -110));
			planet.tmCounter = Text("Counter", planetObject.transform);
			planet.content = Obj("Content", planetObject.transform);
			// The install, free and text art sits under Content/Panel/Content of the planet's
			// content, and the localizer is given those renderers directly.
			var panel = Obj("Content", Obj("Panel", planet.content.transform).transform).transform;

			var localization = Add<OurAppsLocalization>(Obj("OurAppsLocalization"));
			localization.ourAppPlanet = planet;
			localization.mainText = Image("text", panel, "planet_text_en").GetComponent<SpriteRenderer>();
			localization.labelFree = Image("btn_free", Obj("Label Free", panel).transform, "free_en").GetComponent<SpriteRenderer>();
			var install = Obj("Button Install", panel).transform;
			localization.btnInstallPress = Image("btn_install_pressed", install, "install_pressed_en").GetComponent<SpriteRenderer>();
			localization.btnInstallUnpress = Image("btn_install", install, "install_en").GetComponent<SpriteRenderer>();
			// One unit per language, holding its text file and art names: ru uses
			// OurAppsLocalization.ru.txt and planet_text_ru. Data throws during building if such a
			// file is missing.
			localization.units = new[] { "en", "ru" }.Select(language =>
			{
				var unit = Add<OurAppsLocalizationUnit>(Obj("unit_" + language, localization.transform));
				unit.langText = Data("OurAppsLocalization." + language + ".txt");
				unit.mainText = Art("planet_text_" + language);
				unit.labelFree = Art("free_" + language);
				unit.btnInstallPressed = Art("install_pressed_" + language);
				unit.btnInstallUnpressed = Art("install_" + language);
				unit.androidBundleId = "com.example.planet." + language;
				unit.iosBundleId = "id100" + language;
				unit.samsungBundleId = "com.example.planet.samsung." + language;
				return unit;
			}).ToArray();

			var switchObject = Obj("OurAppsSwitch", null, 0, -300);
			// Host's "send OurAppsSwitch Switch" reaches this object.
			Add<OurAppsSwitch>(switchObject).content = Image("Content", switchObject.transform, "our_apps_panel").transform;

			var link = Add<OurApps>(Image("OurApps", null, "btn_our_apps", -380, 250));
			// One link entry for Android and one for iPhone; "send OurApps OpenUrl" reaches this
			// object.
			link.platforms.Add(new OurApps.UrlApp { url = "market://search?q=pub:Example", platforms = { RuntimePlatform.Android } });
			link.platforms.Add(new OurApps.UrlApp { url = "http://itunes.apple.com/developer/id300", platforms = { RuntimePlatform.IPhonePlayer } });

			// The pay message is set directly here, before LocalizationPay is given the en and ru
			// files.
			payPanel.messageTextMeshSet.GetComponent<TextMesh>().text = "Levels 10 to 27 are in the full version.";
			var pay = Add<LocalizationPay>(Obj("LocalizationPay"));
			pay.payPanel = payPanel;
			pay.units = new[] { Data("LocalizationPay.en.txt"), Data("LocalizationPay.ru.txt") };

			var language = Add<LocalizationLanguage>(Obj("LocalizationLanguage"));
			language.localizations = new[] { LanguagePrefab("en"), LanguagePrefab("ru") };
			language._localizationPrefab = language.localizations[0];
			// Caption and Messages are found by child name on objects that Menu and Puzzle built,
			// so those names must stay in step.
			language._caption = startMenu.transform.Find("Caption");
			language._messages = endMenu.transform.Find("Messages");

			var remover = Add<Remover>(Obj("Remover"));
			// Promo and Sale are root images; "send Remover Execute" reaches the Remover.
			remover.gameObjects = new[] { Image("Promo", null, "promo", 0, 200), Image("Sale", null, "sale", 0, -200) };

			// as the editor runs the localizations before the scene is played; an unknown code leaves the scene as it is
			return code =>
			{
				// Runs language first, then planet, then pay. A localizer that throws prints its
				// exception type and message, and the rest still run.
				foreach (var execute in new Action<string>[] { language.Execute, localization.Execute, pay.Execute })
					try { execute(code); }
					catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
			};
		}

		/// <summary>The art of one language: win messages, the planet's texts and the caption.</summary>
		static GameObject LanguagePrefab(string language)
		{
			var root = Engine.MakePrefab(Obj(language));
			var messages = Obj("MessagesPrefab", root.transform);
			// Three win images per language, win_ru_1 to win_ru_3 for ru, matching the three
			// winMessages of the end menu.
			for (int i = 1; i <= 3; i++) Image("win" + i, messages.transform, "win_" + language + "_" + i).SetActive(false);
			var planet = Obj("OurAppsPrefab", root.transform);
			Add<OurAppPlanet>(planet);
			Image("PressMe", planet.transform, "press_me_" + language);
			Image("ToParents", planet.transform, "to_parents_" + language);
			Image("CaptionPrefab", root.transform, "caption_" + language);
			return root;
		}

		/// <summary>The inventory examples: a database, a character with equipment, slots, a skin button and a viewport camera.</summary>
		public static void Inventory()
		{
			// An orthographic size of 384 shows 768 units from top to bottom.
			var camera = Add<Camera>(Obj("Camera"));
			camera.orthographicSize = 384;

			var database = Add<InvDatabase>(Obj("Database"));
			// Each item's attachment is a prefab image named after the model, with the lower-case
			// name as its art, so Sword uses sword. min and max bound the item's level.
			Func<int, string, InvBaseItem.Slot, int, int, InvBaseItem> item = (id, model, slot, min, max) => new InvBaseItem
			{
				id = id, name = model, slot = slot, minItemLevel = min, maxItemLevel = max,
				attachment = Engine.MakePrefab(Image(model, null, model.ToLower())),
			};
			database.items = new List<InvBaseItem>
			{
				item(1, "Sword", InvBaseItem.Slot.Weapon, 1, 10),
				item(2, "Shield", InvBaseItem.Slot.Shield, 5, 15),
				item(3, "Helmet", InvBaseItem.Slot.Head, 10, 20),
				item(4, "Axe", InvBaseItem.Slot.Weapon, 20, 30),
			};

			var character = Obj("Character");
			var equipment = Add<InvEquipment>(character);
			// Ids 1 and 2 are the sword and shield. One attachment point each exists for the
			// Weapon, Shield and Head slots.
			Add<EquipItems>(character).itemIDs = new[] { 1, 2 };
			Add<InvAttachmentPoint>(Obj("RightHand", character.transform, 40)).slot = InvBaseItem.Slot.Weapon;
			Add<InvAttachmentPoint>(Obj("LeftHand", character.transform, -40)).slot = InvBaseItem.Slot.Shield;
			Add<InvAttachmentPoint>(Obj("Head", character.transform, 0, 60)).slot = InvBaseItem.Slot.Head;

			Add<EquipRandomItem>(Image("RandomItem", null, "btn_random", 0, -300)).equipment = equipment;
			// The weapon slot and both storage slots each get an Icon UISprite child. Storage
			// slots are numbered 0 and 1 and placed 100 units apart.
			var weaponSlot = Add<UIEquipmentSlot>(Image("WeaponSlot", null, "slot", 300, 100));
			weaponSlot.equipment = equipment;
			weaponSlot.slot = InvBaseItem.Slot.Weapon;
			weaponSlot.icon = Widget<UISprite>("Icon", weaponSlot.transform);
			var storage = Add<UIItemStorage>(Obj("Storage", null, 300, -100));
			for (int i = 0; i < 2; i++)
			{
				var slot = Add<UIStorageSlot>(Image("Slot" + i, storage.transform, "slot", i * 100));
				slot.storage = storage;
				slot.slot = i;
				slot.icon = Widget<UISprite>("Icon", slot.transform);
			}

			var skin = Obj("SkinButton", null, -300, -300);
			Add<UISprite>(skin);
			// SkinChanger shares its object with the UISprite added just before it.
			var changer = Add<SkinChanger>(skin);
			changer.ActiveSprite = "button_pressed";
			changer.InActiveSprite = "button";

			// The corners (-256, 192) and (256, -192) bound a 512 by 384 area centred on the
			// origin.
			var viewport = Add<UIViewport>(Obj("ViewportCamera"));
			viewport.sourceCamera = camera;
			viewport.topLeft = Obj("TopLeft", null, -256, 192).transform;
			viewport.bottomRight = Obj("BottomRight", null, 256, -192).transform;
		}

		/// <summary>The socket.io example, its server's address from SOCKETIO_URL.</summary>
		public static void Socket()
		{
			var socket = Obj("Socket");
			var connection = Add<SocketIOConnection>(socket);
			var url = Environment.GetEnvironmentVariable("SOCKETIO_URL");
			// An unset or empty SOCKETIO_URL leaves the connection's url at whatever the component
			// starts with.
			if (!string.IsNullOrEmpty(url)) connection.url = url;
			Add<SocketIOClientExample>(socket);
		}
	}
}
