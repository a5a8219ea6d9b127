/*
 * Runs one scene from stdin. The first argument picks the scene, puzzle by default. PUZZLE_DATA,
 * or failing that a puzzle-data folder in the temp directory, becomes the data path. Lines go to
 * Host until input ends or a quit is requested, and then Host.Quit shuts down. An unknown scene
 * exits with code 2.
 */
using System;
using System.IO;
using UnityEngine;

namespace Example
{
	/// <summary>dotnet run --project example -- puzzle|inventory|socket, then one command a line on stdin.</summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			var scene = args.Length > 0 ? args[0] : "puzzle";
			var data = Environment.GetEnvironmentVariable("PUZZLE_DATA");
			Engine.SetDataPath(string.IsNullOrEmpty(data) ? Path.Combine(Path.GetTempPath(), "puzzle-data") : data);
			var host = new Host();
			if (!host.Load(scene))
			{
				Console.Error.WriteLine("usage: dotnet run --project example -- puzzle|inventory|socket");
				return 2;
			}
			string line;
			while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
				host.Execute(line);
			host.Quit();
			return 0;
		}
	}
}
