/*
 * Holds the object helpers that the Scenes class shares and builds the puzzle scene: camera,
 * sounds, Main with its level textures, the level menu, the hidden puzzle and end menu, the pay
 * panel, analytics, scaling objects and the parents' corner. OurAppsAndLanguages comes last, after
 * the start menu, end menu and pay panel it wires to. Puzzle returns an action that sets the pay
 * panel's market and app id from the platform and then runs the localizers. Host calls that action
 * once, with the chosen language, just before the scene wakes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Common.IKP.Scripts;
using Assets.Common.IKP.Scripts.gui;
using Assets.Integrate.OurApps.Scripts;
using Assets.Puzzle.Scripts.Localization;
using Assets.Puzzle.Scripts.MyScripts;
using Assets.ZenraNo;
using Assets.ZenraNo.UI;
using UnityEngine;

namespace Example
{
	/// <summary>The scenes, built as Unity loads one: every object made with its fields set before any wakes. The art is blank placeholders.</summary>
	public static partial class Scenes
	{
		/// <summary>
		/// The parent is set before the position, so x and y are local to the parent; z is 0.
		/// </summary>
		static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = new Vector3(x, y);
			return go;
		}

		static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

		/// <summary>
		/// A blank texture with the pivot at its centre and 1 pixel per unit, so a 128-pixel sprite
		/// spans 128 units.
		/// </summary>
		static Sprite Art(string name, int width = 128, int height = 128)
		{
			var sprite = Sprite.Create(new Texture2D(width, height) { name = name }, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f), 1);
			sprite.name = name;
			return sprite;
		}

		/// <summary>
		/// The sprite argument names the blank art, which Host's show prints beside the object
		/// name.
		/// </summary>
		static GameObject Image(string name, Transform parent, string sprite, float x = 0, float y = 0)
		{
			var go = Obj(name, parent, x, y);
			Add<SpriteRenderer>(go).sprite = Art(sprite);
			return go;
		}

		/// <summary>
		/// Returns the TextMeshSet. Callers reach the TextMesh on the same object through
		/// GetComponent, as the pay message does.
		/// </summary>
		static TextMeshSet Text(string name, Transform parent, float x = 0, float y = 0)
		{
			var go = Obj(name, parent, x, y);
			Add<TextMesh>(go);
			return Add<TextMeshSet>(go);
		}

		static T Widget<T>(string name, Transform parent) where T : Component { return Add<T>(Obj(name, parent)); }

		/// <summary>A text data file shipped beside the scripts.</summary>
		static TextAsset Data(string file)
		{
			// Reads from the program's base directory. The asset name drops only the last
			// extension, so MainIKP.lang.txt becomes MainIKP.lang.
			return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, file))) { name = Path.GetFileNameWithoutExtension(file) };
		}

		/// <summary>
		/// One sample, one channel, 44100 Hz, not streamed.
		/// </summary>
		static AudioClip Clip(string name) { return AudioClip.Create(name, 1, 1, 44100, false); }

		/// <summary>Builds the puzzle scene; returns what the scene is given before it wakes, for the language given.</summary>
		public static Action<string> Puzzle()
		{
			var cameraObject = Obj("Camera");
			Add<Camera>(cameraObject);
			var flexibleCamera = Add<FlexibleCamera>(cameraObject);

			var url = Environment.GetEnvironmentVariable("IKP_URL");
			// A non-empty IKP_URL replaces the singleton's baseUrl before the wrapper object is
			// made.
			if (!string.IsNullOrEmpty(url)) IKP.Instance.baseUrl = url;
			var ikp = Add<IKPWrapper>(Obj("IKP"));
			ikp.gameId = 7;

			var soundObject = Obj("Sounds");
			Add<AudioSource>(soundObject);
			var sounds = Add<Sounds>(soundObject);
			sounds.selection = Clip("selection");
			sounds.done = Clip("done");
			sounds.quite = Clip("quit");
			sounds.rotate = Clip("rotate");
			sounds.tap = Clip("tap");

			var mainObject = Obj("Main");
			var main = Add<Main>(mainObject);
			main.sounds = sounds;
			// Twenty-seven blank 512 by 512 textures, level1 to level27, as many as the menu's
			// level buttons (3 pages of 9).
			main.textures = Enumerable.Range(1, 27).Select(i => new Texture2D(512, 512) { name = "level" + i }).ToArray();
			Add<StoreBilling>(mainObject).listener = mainObject;

			var startMenu = Menu(main, flexibleCamera);
			main.startMenu = startMenu;

			var puzzle = Obj("Puzzle");
			main.createScene = Add<CreateScene>(puzzle);
			main.createScene.main = main;
			main.createScene.sounds = sounds;
			// The puzzle and end menu are deactivated once built, so they do not wake with the
			// rest; CreateScene.Show reactivates the puzzle.
			puzzle.SetActive(false);

			var endMenu = Obj("EndMenu");
			main.endGameMenu = Add<EndGameMenu>(endMenu);
			// This DefinedCameraSize is the planet one, named in full; Menu adds the unqualified
			// one.
			Add<Assets.Common.OurApps.Planet.Scripts.DefinedCameraSize>(endMenu);
			main.endGameMenu.buttonNext = Image("Next", endMenu.transform, "btn_next", 200, -250);
			Image("Restart", endMenu.transform, "btn_restart", 0, -250);
			// Restart is not stored in any field; Next and ToGrid are.
			main.endGameMenu.btnToGrid = Image("ToGrid", endMenu.transform, "btn_grid", -200, -250);
			var messages = Obj("Messages", endMenu.transform);
			// English win images under Messages, which LocalizationLanguage later finds by that
			// name.
			main.endGameMenu.winMessages = Enumerable.Range(1, 3).Select(i => Image("win" + i, messages.transform, "win_en_" + i)).ToArray();
			endMenu.SetActive(false);

			main.payPanel = PayPanel();

			var analytics = Obj("Analytics");
			Add<FlurryAnalyticsListener>(analytics);
			Add<AppsFlyerID>(analytics).appsFlyerID = "puzzle-key";
			Add<DontDestroyOnLoad>(analytics).uniqueName = "analytics";

			var frame = Add<StretchByCamera>(Obj("Frame"));
			frame.flexibleCamera = flexibleCamera;
			frame.baseWidth = 1024;
			frame.baseHeight = 768;
			var scaler = Add<FlexibleScaler>(Obj("Scaler"));
			scaler.mainCamera = Add<Camera>(Obj("ScalerCamera")); // a view of its own, orthographic size 5
			scaler.desiredCamera = flexibleCamera;

			// ParentsCorner runs first because its Lang localizes the Parents text on the menu
			// under the key parents.
			var lang = ParentsCorner();
			var parents = Text("Parents", startMenu.transform, 400, -330);
			var localize = Add<LocalizeB>(parents.gameObject);
			localize.lang = lang;
			localize.key = "parents";

			var localizeAll = OurAppsAndLanguages(startMenu, main.endGameMenu, main.payPanel);
			return language =>
			{
				// an iPhone build holds the iOS market and its app id
				bool iPhone = Application.platform == RuntimePlatform.IPhonePlayer;
				// These are read when Host runs the action, after any platform command. For
				// example, "platform iphoneplayer" before the first command selects the IOS market
				// and the id200 app id.
				main.payPanel.marketType = iPhone ? AppMarket.MarketType.IOS : AppMarket.MarketType.GooglePlay;
				main.payPanel.appID = iPhone ? "id200" : "com.example.puzzle.full";
				localizeAll(language);
			};
		}

		/// <summary>
		/// Builds the level menu: a background stretched to the camera, a grid proxy that forwards
		/// press and drag to the menu, a caption that forwards press, three pages of level buttons,
		/// page arrows, an exit image and a swipe.
		/// </summary>
		static StartMenu Menu(Main main, FlexibleCamera flexibleCamera)
		{
			var menu = Obj("Menu");
			var startMenu = Add<StartMenu>(menu);
			startMenu.main = main;
			startMenu.flexibleCamera = flexibleCamera;
			Add<DefinedCameraSize>(menu);

			var background = Obj("Background", menu.transform);
			Add<SpriteRenderer>(background).sprite = Art("background", 1024, 768);
			var stretch = Add<Stretch>(background);
			stretch.byCoord = Stretch.ByCoord.Auto;
			stretch.flexibleCamera = flexibleCamera;

			var grid = Add<EventProxy>(Obj("Grid", menu.transform));
			grid.target = menu;
			grid.press = grid.drag = true;

			var caption = Image("Caption", menu.transform, "caption_en", 0, 320);
			Add<RatioScaler>(caption);
			var state = Add<ButtonMessageState>(caption);
			state.target = menu;
			state.methodName = "OnPress";

			var prefab = Engine.MakePrefab(Image("LevelButton", null, "level_button"));
			startMenu.levelButtonPrefab = Add<LevelButton>(prefab);

			startMenu.pageRoot = Obj("pageRoot", menu.transform).transform;
			startMenu.pages = new Transform[3];
			for (int p = 0; p < 3; p++)
			{
				startMenu.pages[p] = Obj("page" + p, startMenu.pageRoot).transform;
				// Names run 1 to 27 and indices 0 to 26. Page 1 holds indices 9 to 17, named 10 to
				// 18, so "tap 10" reaches index 9.
				for (int i = p * 9; i < p * 9 + 9; i++)
				{
					var button = Add<LevelButton>(Image((i + 1).ToString(), startMenu.pages[p], "level_button"));
					button.startMenu = startMenu;
					button.index = i;
				}
			}

			startMenu.buttonLeftPage = Arrow("ArrowLeft", menu.transform, -450);
			startMenu.buttonRightPage = Arrow("ArrowRight", menu.transform, 450);
			Image("Exit", menu.transform, "btn_exit", -450, 320);

			startMenu.swipe = Add<Swipe>(Obj("Swipe", menu.transform));
			startMenu.swipe.flexibleCamera = flexibleCamera;
			startMenu.swipe.target = menu;
			// Dragging left is tied to RightPage and dragging right to LeftPage, the same method
			// names that Host's Menu buttons use.
			startMenu.swipe.OnDragLeft = "RightPage";
			startMenu.swipe.OnDragRight = "LeftPage";
			return startMenu;
		}

		static GameObject Arrow(string name, Transform parent, float x)
		{
			var arrow = Obj(name, parent, x);
			var button = Add<ButtonUI>(arrow);
			button.normal = Image("normal", arrow.transform, "arrow");
			button.pressed = Image("pressed", arrow.transform, "arrow_pressed");
			// Each arrow has normal and pressed image children and has dragDenied set.
			button.dragDenied = true;
			return arrow;
		}

		static PayPanel PayPanel()
		{
			var panel = Obj("PayPanel", null, 0, 0);
			var pay = Add<PayPanel>(panel);
			Add<PayBackRotation>(Image("Back", panel.transform, "pay_back")).speed = new Vector3(0, 0, -30);
			pay.messageTextMeshSet = Text("Message", panel.transform, 0, 100);
			pay.costRoot = Obj("Cost", panel.transform, 0, -50);
			pay.costTextMeshSet = Text("Value", pay.costRoot.transform);
			// Only the Buy button's transform is stored. Host's PayPanel Buy and Close reach the
			// panel object itself.
			pay.button = Image("Buy", panel.transform, "btn_buy", 0, -200).transform;
			return pay;
		}

		/// <summary>The parents' corner: MainIKP with its windows, and the Lang it shows its messages with.</summary>
		static Lang ParentsCorner()
		{
			var root = Obj("MainIKP");
			var mainIkp = Add<MainIKP>(root);
			// The Lang sits on MainIKP's own object, reads MainIKP.lang.txt and is what this
			// method returns.
			mainIkp.lang = Add<Lang>(root);
			mainIkp.lang.data = Data("MainIKP.lang.txt");
			// Every window is a MainIKP child with its own UIPanel; only W_Login and W_Wait get
			// scripts below.
			Func<string, GameObject> window = name =>
			{
				var w = Obj(name, root.transform);
				Add<UIPanel>(w);
				return w;
			};
			mainIkp.W_ChildSelect = window("W_ChildSelect");
			mainIkp.W_Login = window("W_Login");
			mainIkp.W_LoginOrDownload = window("W_LoginOrDownload");
			mainIkp.W_NoChildAcc = window("W_NoChildAcc");
			mainIkp.W_NoChildAccOrOtherDev = window("W_NoChildAccOrOtherDev");
			mainIkp.W_NotRegister = window("W_NotRegister");
			mainIkp.W_NotRegisterAppMarket = window("W_NotRegisterAppMarket");
			mainIkp.W_Wait = window("W_Wait");
			var back = Widget<UISprite>("Back", root.transform);
			back.spriteName = "btn_back";
			mainIkp.back = back.gameObject;

			var login = Add<LoginWindow>(mainIkp.W_Login);
			login.mainIkp = mainIkp;
			login.inLogin = Widget<UIInput>("Email", mainIkp.W_Login.transform);
			login.inPassowrd = Widget<UIInput>("Password", mainIkp.W_Login.transform);
			login.lblMessage = Widget<UILabel>("Message", mainIkp.W_Login.transform);
			Add<WaitWindow>(mainIkp.W_Wait).mainIkp = mainIkp;

			var children = Obj("Children", mainIkp.W_ChildSelect.transform);
			Add<UIScrollView>(children);
			// The PlankManager shares its object with a UIScrollView.
			var planks = mainIkp.plankManager = Add<PlankManager>(children);
			planks.mainIkp = mainIkp;

			var plank = Engine.MakePrefab(Obj("Plank"));
			Add<UIDragScrollView>(plank);
			// The plank prefab gets a back sprite, name and age labels, a circle sprite and an
			// avatar texture, plus sprite names and colours for male, female and undefined.
			var logic = planks.plankPrefab = Add<PlankLogic>(plank);
			logic.spriteBack = Add<UISprite>(plank);
			logic.spriteBack.spriteName = "plank";
			logic.lblName = Widget<UILabel>("Name", plank.transform);
			logic.lblAge = Widget<UILabel>("Age", plank.transform);
			logic.spriteCircle = Widget<UISprite>("Circle", plank.transform);
			logic.texAvatar = Widget<UITexture>("Avatar", plank.transform);
			logic.circleMale = "circle_boy";
			logic.circleFemale = "circle_girl";
			logic.circleUndef = "circle";
			logic.colorMale = Color.blue;
			logic.colorFemale = Color.red;
			logic.colorUndef = Color.black;
			logic.selectedSprite = "plank_selected";
			logic.unselectedSprite = "plank";

			var border = Engine.MakePrefab(Obj("Border"));
			Add<UISprite>(border).spriteName = "plank_border";
			Add<UIDragScrollView>(border);
			planks.PlankBorderPrefab = border;
			return mainIkp.lang;
		}
	}
}
