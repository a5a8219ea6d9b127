using System;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Puzzle.Scripts.MyScripts;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Puzzle.Tests
{
	/// <summary>Fresh engine state, a data folder of its own and the console captured, for each test.</summary>
	public abstract class EngineTest : IDisposable
	{
		readonly TextWriter console = Console.Out;
		protected readonly StringWriter output = new StringWriter();
		protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "puzzle-tests-" + Guid.NewGuid().ToString("N"));

		protected EngineTest()
		{
			Engine.Reset();
			Engine.SetDataPath(dataPath);
			Console.SetOut(output);
		}

		public virtual void Dispose()
		{
			Console.SetOut(console);
			Engine.Reset();
			try { Directory.Delete(dataPath, true); } catch (IOException) { }
		}
	}

	/// <summary>A scene built by the host's own code and driven with its commands.</summary>
	public abstract class HostTest : EngineTest
	{
		protected Host host = new Host { realTime = false };

		protected void Load(string scene = "puzzle", string platform = null, string language = null)
		{
			Assert.True(host.Load(scene));
			if (platform != null) Run("platform " + platform);
			if (language != null) Run("language " + language);
		}

		protected void Run(params string[] lines)
		{
			foreach (var line in lines) host.Execute(line);
		}

		protected static float Angle(TouchFragment piece) { return Mathf.RoundToInt(piece.transform.localEulerAngles.z) % 360; }
		protected static TouchFragment[] Pieces() { return Find("Puzzle").GetComponentsInChildren<TouchFragment>(); }

		/// <summary>Taps every piece upright, each tap a quarter turn clockwise; returns the taps made.</summary>
		protected int Solve()
		{
			int taps = 0;
			foreach (var piece in Pieces())
				for (int i = (int)Angle(piece) / 90; i > 0; i--, taps++)
					Run("tap Puzzle/" + piece.name, "wait 1.5");
			return taps;
		}

		protected static GameObject Find(string path) { return Host.Find(path); }
		protected static T Get<T>(string path) { return Find(path).GetComponent<T>(); }
		protected static bool Active(string path) { return Find(path) != null; }

		/// <summary>Runs frames, giving the clock time too, until the condition holds (network answers).</summary>
		protected void Until(Func<bool> condition)
		{
			for (int i = 0; i < 1000 && !condition(); i++)
			{
				Thread.Sleep(20);
				host.Execute("wait 0.03");
			}
			Assert.True(condition());
		}

		protected int Count(string text)
		{
			return output.ToString().Split('\n').Count(line => line.Trim() == text);
		}

		/// <summary>The host quits, and a new one starts on the same data, as after a restart.</summary>
		protected void Restart(string scene = "puzzle")
		{
			host.Quit();
			Engine.Reset();
			Engine.SetDataPath(dataPath);
			host = new Host { realTime = false };
			Load(scene);
			Run("wait 0.1");
		}
	}
}
