/*
 * Drives a built scene from text commands. Load builds a named scene inside Engine.BeginScene.
 * Execute applies screen, platform and language settings directly and wakes the scene at the first
 * other command: waking runs the stored prepare action with the chosen language, ends the scene
 * and steps one frame. Later commands act on an active object found by name or path, through
 * SendMessage calls shaped like NGUI input, and then step one frame. Frames advances Engine in
 * fixed 1/30 s steps, sleeping to keep pace with the clock when realTime is set.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>Reads the input commands of the host and runs the frames between them at 30 per second.</summary>
	public class Host
	{
		public const float FrameTime = 1 / 30f;
		/// <summary>Whether frames keep pace with the clock, as a player sees them; tests run them at once.</summary>
		public bool realTime = true;
		/// <summary>
		/// Set by the first Start, so prepare and EndScene run once, whether Execute or Quit gets
		/// there first.
		/// </summary>
		bool started;
		/// <summary>What the scene does before it wakes, as the editor left it: platform settings and the language.</summary>
		Action<string> prepare;
		/// <summary>
		/// Passed to prepare only once, so a language command after the scene wakes changes
		/// nothing.
		/// </summary>
		string language = "en";

		/// <summary>The scene's buttons, object and method: all that `send` reaches, as a button's wiring does.</summary>
		static readonly string[] Buttons =
		{
			"Menu RightPage", "Menu LeftPage", "Menu Exit", "EndMenu NextLevel", "EndMenu RestartLevel", "EndMenu BackToMainMenu",
			"PayPanel Buy", "PayPanel Close", "MainIKP Show", "MainIKP ShowLogin", "MainIKP Later", "MainIKP Close", "MainIKP Back",
			"MainIKP Logout", "MainIKP DownloadApp", "MainIKP CreateAccount", "W_Login Login", "W_Wait Cancel", "Children Select",
			"Planet TryShowInstall", "Planet Hide", "OurAppsSwitch Switch", "OurApps OpenUrl", "Remover Execute",
		};

		/// <summary>
		/// Only puzzle yields a prepare action. An unknown name ends the empty scene and returns
		/// false, which Program reports as a usage error.
		/// </summary>
		public bool Load(string scene)
		{
			Engine.BeginScene();
			switch (scene)
			{
				case "puzzle": prepare = Scenes.Puzzle(); return true;
				case "inventory": Scenes.Inventory(); return true;
				case "socket": Scenes.Socket(); return true;
			}
			Engine.EndScene();
			return false;
		}

		/// <summary>The scene wakes at the first command that is not a screen, platform or language setting.</summary>
		void Start()
		{
			if (started) return;
			started = true;
			if (prepare != null) prepare(language);
			Engine.EndScene();
			// This frame runs before the command that woke the scene is acted on.
			Frames(FrameTime);
		}

		public void Execute(string line)
		{
			// Repeated spaces are dropped, and type and send rejoin their trailing words with
			// single spaces.
			var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return;
			switch (words[0])
			{
				case "screen":
					// Before the scene wakes no frame is stepped, so settings can come in any
					// order ahead of the first other command.
					Engine.SetScreen(int.Parse(words[1]), int.Parse(words[2]), words.Length > 3 ? Number(words[3]) : Screen.dpi);
					if (started) Frames(FrameTime);
					return;
				case "platform":
					Engine.SetPlatform((RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), words[1], true));
					return;
				case "language":
					language = words[1];
					return;
			}
			Start();
			switch (words[0])
			{
				// wait returns after its own frames, so no extra frame is added; show and quit
				// step none.
				case "wait": Frames(Number(words[1])); return;
				case "show": Show(); return;
				case "quit": Application.Quit(); return;
				case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
				default:
					// Only the pairs in Buttons pass: "send Menu Exit" runs, while "send Menu Foo"
					// is reported as unknown.
					if (words[0] == "send" && (words.Length < 3 || !Buttons.Contains(words[1] + " " + words[2])))
					{
						Console.WriteLine("unknown command: " + line);
						return;
					}
					// A missing or inactive target prints a message and steps no frame, as does an
					// unknown verb in Act.
					var target = words.Length > 1 ? Find(words[1]) : null;
					if (target == null)
					{
						Console.WriteLine(words.Length > 1 ? "no active object " + words[1] : "unknown command: " + line);
						return;
					}
					if (!Act(target, words)) return;
					break;
			}
			Frames(FrameTime);
		}

		/// <summary>
		/// tap sends press, release, OnTap and OnClick. press and release on their own let a hold
		/// span wait commands. drag takes x y, hover takes true or false, and type sets the
		/// UIInput's value to all words after the target.
		/// </summary>
		bool Act(GameObject target, string[] words)
		{
			switch (words[0])
			{
				case "tap":
					Press(target, true);
					Press(target, false);
					Message(target, "OnTap", null);
					Message(target, "OnClick", null);
					return true;
				case "press": Press(target, true); return true;
				case "release": Press(target, false); return true;
				case "drag": Message(target, "OnDrag", new Vector2(Number(words[2]), Number(words[3]))); return true;
				case "hover": Message(target, "OnHover", bool.Parse(words[2])); return true;
				case "type": target.GetComponent<UIInput>().value = string.Join(" ", words.Skip(2)); return true;
				case "send":
					if (words.Length > 3) target.SendMessage(words[2], Argument(string.Join(" ", words.Skip(3))));
					else target.SendMessage(words[2]);
					return true;
			}
			Console.WriteLine("unknown command: " + words[0]);
			return false;
		}

		public void Quit()
		{
			Start();
			Engine.Shutdown();
		}

		public void Frames(float seconds)
		{
			// At least one step: wait 0.5 gives 0.5 / (1/30) = 15, wait 0 gives 1, and 0.04 gives
			// 1.2, which rounds to 1.
			int count = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			var clock = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0; i < count && !Engine.quitRequested; i++)
			{
				Engine.Step(FrameTime);
				// Sleeps until step i+1's due time counted from the start, so time lost in slow
				// steps is made up rather than added; after the third step the target is 100 ms.
				if (realTime) System.Threading.Thread.Sleep(Math.Max(0, (int)((i + 1) * FrameTime * 1000 - clock.ElapsedMilliseconds)));
			}
		}

		static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

		/// <summary>
		/// The narrowest match wins: "3" becomes an int, "2.5" a float and "true" a bool, and
		/// anything else stays a string. Numeric-looking text therefore never arrives as a string.
		/// </summary>
		static object Argument(string text)
		{
			int i;
			float f;
			bool b;
			if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
			if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
			if (bool.TryParse(text, out b)) return b;
			return text;
		}

		/// <summary>While an object is pressed it is NGUI's current touch.</summary>
		static void Press(GameObject target, bool pressed)
		{
			// The touch stays set between separate press and release commands.
			if (pressed) UICamera.currentTouch = new UICamera.MouseOrTouch { pressed = target };
			Message(target, "OnPress", pressed);
			if (!pressed) UICamera.currentTouch = null;
		}

		static void Message(GameObject target, string method, object value)
		{
			target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The active object of that name, or at that path "a/b".</summary>
		public static GameObject Find(string path)
		{
			// Splits at the first slash only. For "Menu/pageRoot/page1" it tries each active Menu,
			// resolves "pageRoot/page1" beneath it, and the first active result wins.
			var parts = path.Split(new[] { '/' }, 2);
			foreach (var go in Engine.Objects.Where(o => o.name == parts[0] && o.activeInHierarchy))
			{
				var found = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}

		static void Show()
		{
			// Objects hidden from the hierarchy, such as the BEvents driver, are left out.
			foreach (var go in Engine.Objects)
				if (go.transform.parent == null && go.activeInHierarchy && go.hideFlags != HideFlags.HideInHierarchy) Show(go.transform, 0);
		}

		static void Show(Transform t, int depth)
		{
			var p = t.localPosition;
			var s = t.localScale;
			// Indents two spaces per level, prints position and z rotation to one decimal and x
			// and y scale to two, then appends component texts and art names.
			var line = string.Format(CultureInfo.InvariantCulture, "{0}{1} ({2:0.#}, {3:0.#}, {4:0.#}) rot {5:0.#} scale ({6:0.##}, {7:0.##})",
				new string(' ', depth * 2), t.name, p.x, p.y, p.z, t.localEulerAngles.z, s.x, s.y);
			foreach (var c in t.gameObject.GetComponents<Component>())
			{
				if (c is TextMesh tm) line += " text \"" + tm.text + "\"";
				else if (c is SpriteRenderer sr) line += string.Format(CultureInfo.InvariantCulture, " sprite {0} alpha {1:0.##}", sr.sprite != null ? sr.sprite.name : "none", sr.material.color.a);
				else if (c is UILabel label) line += " label \"" + label.text + "\"";
				else if (c is UISprite sprite) line += " sprite " + sprite.spriteName;
				else if (c is UITexture texture) line += " texture " + (texture.mainTexture != null ? texture.mainTexture.name : "none");
				else if (c is UIInput input) line += " input \"" + input.value + "\"";
			}
			// Escaping newlines keeps each object on one output line.
			Console.WriteLine(line.Replace("\n", "\\n"));
			foreach (Transform child in t)
				if (child.gameObject.activeSelf) Show(child, depth + 1);
		}
	}
}
