/*
 * Starts the node socket.io stub with argument 0 and collects its standard output on another
 * thread into a locked StringBuilder. It waits for that output to show a URL and hands the URL to
 * the scene through SOCKETIO_URL. It then loads the "socket" scene and waits until the scene logs
 * the news event and the server logs the reply.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The socket.io example against the local socket.io server.</summary>
	public class SocketTests : HostTest
	{
		[Fact]
		public void ReceivesNewsAndEmitsTheOtherEvent()
		{
			// Node runs from five folders above the test output folder, so the relative script
			// path resolves.
			var root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.."));
			var server = Process.Start(new ProcessStartInfo("node", "stubs/socketio/server.js 0")
			{
				WorkingDirectory = root,
				RedirectStandardOutput = true,
				UseShellExecute = false,
			});
			var log = new StringBuilder();
			server.OutputDataReceived += (sender, e) => { lock (log) log.AppendLine(e.Data); };
			server.BeginOutputReadLine();
			try
			{
				string text = string.Empty;
				for (int i = 0; i < 500 && !text.Contains("http://"); i++)
				{
					System.Threading.Thread.Sleep(20);
					lock (log) text = log.ToString();
				}
				Environment.SetEnvironmentVariable("SOCKETIO_URL", text.Substring(text.IndexOf("http://")).Trim());
				Load("socket");
				Until(() => output.ToString().Contains("Received Event: news([{\"hello\":\"world\"}])"));
				Until(() => { lock (log) return log.ToString().Contains("boo!"); });
			}
			finally
			{
				// Cleared so later tests don't inherit the URL; the host quits before the server
				// is killed.
				Environment.SetEnvironmentVariable("SOCKETIO_URL", null);
				host.Quit();
				server.Kill();
			}
		}
	}
}
