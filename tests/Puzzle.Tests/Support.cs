using System;
using System.IO;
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

		protected void Frames(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f; t += 1 / 30f) Engine.Step(1 / 30f);
		}

		public virtual void Dispose()
		{
			Console.SetOut(console);
			Engine.Reset();
			try { Directory.Delete(dataPath, true); } catch (IOException) { }
		}
	}
}
