/*
 * Runs the parents' corner against a Portal on a local port. The constructor passes the portal's
 * address to the game through the IKP_URL environment variable, before any test calls Load. Tests
 * sign in, pick a child, finish levels and count what the portal records. SignIn is expected
 * before SelectChild. Dispose stops the portal and clears the variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Assets.Common.IKP.Scripts;
using KidsPortal;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>The parents' corner against the kids' portal stand-in.</summary>
	public class ParentsTests : HostTest
	{
		/// <summary>
		/// A test reassigns this to bring the portal back. Port keeps the first portal's port, so
		/// the new portal answers at the address the game already has.
		/// </summary>
		Portal portal = new Portal(0);
		readonly int port;

		public ParentsTests()
		{
			port = portal.Port;
			Environment.SetEnvironmentVariable("IKP_URL", "http://127.0.0.1:" + port);
		}

		public override void Dispose()
		{
			portal.Stop();
			Environment.SetEnvironmentVariable("IKP_URL", null);
			base.Dispose();
		}

		/// <summary>
		/// Locks the portal's list while counting entries that end with the given fields. For
		/// example, "kid_id=12 points=1" matches any event for kid 12 worth one point.
		/// </summary>
		int Posted(string fields) { lock (portal.achievements) return portal.achievements.Count(a => a.EndsWith(fields)); }

		/// <summary>Gives the portal's last answer time to reach the game.</summary>
		void Settle()
		{
			// The sleep is real time, not game time, so the portal's reply can arrive before the
			// single 0.1 s step lets the game handle it.
			System.Threading.Thread.Sleep(500);
			Run("wait 0.1");
		}

		void SignIn(string email, string password)
		{
			Run("send MainIKP Show");
			// If the choice window is up, SignIn switches to login first. Otherwise the login
			// window is taken to be open already.
			if (Active("W_LoginOrDownload")) Run("send MainIKP ShowLogin");
			Run("type Email " + email, "type Password " + password, "send W_Login Login");
		}

		void SelectChild(string plank)
		{
			Until(() => Active("W_ChildSelect"));
			Run("tap Children/" + plank, "send Children Select");
		}

		[Fact]
		public void LoginListsTheChildrenAndTheSelectedOneBecomesActive()
		{
			Load();
			Run("send MainIKP Show");
			Assert.True(Active("W_LoginOrDownload"));
			Run("send MainIKP ShowLogin", "type Email parent@example.com", "type Password secret", "send W_Login Login");
			Assert.True(Active("W_Wait"));
			Until(() => Active("W_ChildSelect"));
			Assert.Equal("Sam Parker", Get<UILabel>("Children/child11/Name").text);
			Assert.Equal(Color.blue.b, Get<UILabel>("Children/child11/Name").color.b);
			Assert.Equal("circle_girl", Get<UISprite>("Children/child12/Circle").spriteName);
			Assert.True(int.Parse(Get<UILabel>("Children/child12/Age").text) >= 5);
			Assert.Equal("plank_selected", Get<UISprite>("Children/child11").spriteName);
			// Avatars arrive asynchronously, so the test waits until the texture is set.
			Until(() => Get<UITexture>("Children/child12/Avatar").mainTexture != null);
			Assert.Equal(64, Get<UITexture>("Children/child12/Avatar").mainTexture.width);
			Assert.True(Active("Children/Border(Clone)"));
			// two children with one avatar address both get it
			Texture2D shared1 = null, shared2 = null;
			Get<PlankManager>("Children").GetAvatar("/avatars/shared.png", t => shared1 = t);
			Get<PlankManager>("Children").GetAvatar("/avatars/shared.png", t => shared2 = t);
			Until(() => shared1 != null && shared2 != null);

			Run("tap Children/child12");
			Assert.Equal("plank", Get<UISprite>("Children/child11").spriteName);
			Run("send Children Select");
			Assert.False(Active("MainIKP/W_ChildSelect"));
			Assert.False(Active("MainIKP/Back"));
			Assert.Equal(12, IKP.Instance.GetActiveKidId());
		}

		[Fact]
		public void TheAccountAndTheAvatarsComeBackAfterARestartWithThePortalGone()
		{
			// the first run is a process of its own, as the game is after a restart
			var first = new ProcessStartInfo("dotnet", "Host.dll puzzle")
			{
				WorkingDirectory = AppContext.BaseDirectory,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
			};
			// Points the child process at this test's data folder, so whatever it saves is what
			// Load reads below.
			first.Environment["PUZZLE_DATA"] = dataPath;
			using (var game = Process.Start(first))
			{
				game.StandardInput.Write("send MainIKP Show\nsend MainIKP ShowLogin\ntype Email parent@example.com\ntype Password secret\n" +
					"send W_Login Login\nwait 3\ntap Children/child12\nsend Children Select\nquit\n");
				// Closing stdin ends the command script. Reading stdout to the end keeps the child
				// from stalling on a full pipe before WaitForExit.
				game.StandardInput.Close();
				game.StandardOutput.ReadToEnd();
				Assert.True(game.WaitForExit(60000));
			}

			// With the portal stopped, the account, the selection and child 11's avatar can only
			// come from what the first run saved.
			portal.Stop();
			Load();
			Run("wait 0.1");
			Assert.True(IKP.Instance.UserIsValid());
			Assert.Equal("parent@example.com", IKP.Instance.Login);
			Run("send MainIKP Show");
			Assert.Equal("plank_selected", Get<UISprite>("Children/child12").spriteName);
			Until(() => Get<UITexture>("Children/child11/Avatar").mainTexture != null);
		}

		[Fact]
		public void LoginErrorsAreShownAndACancelledAnswerIsDropped()
		{
			Load();
			SignIn("parent@example.com", "wrong");
			Until(() => Active("W_Login"));
			Assert.Equal("Wrong e-mail or password.", Get<UILabel>("W_Login/Message").text);

			Run("type Email nokids@example.com", "type Password secret", "send W_Login Login");
			Until(() => Active("W_NoChildAcc"));
			Assert.False(IKP.Instance.UserIsValid());

			// Cancelling the wait returns to the login window, and the portal's later answer must
			// not open child selection.
			Run("send MainIKP Back", "type Email parent@example.com", "send W_Login Login", "send W_Wait Cancel");
			Assert.True(Active("W_Login"));
			Run("wait 0.5");
			System.Threading.Thread.Sleep(300);
			Run("wait 0.5");
			Assert.False(Active("W_ChildSelect"));
			// Escape on the wait window cancels as well, and leaves the login window open
			Run("send W_Login Login", "key Escape");
			Settle();
			Assert.True(Active("W_Login"));
			Assert.False(Active("W_ChildSelect"));

			portal.Stop();
			Run("send W_Login Login");
			Until(() => Active("W_Login"));
			Assert.Equal("No connection to the server. Please try again later.", Get<UILabel>("W_Login/Message").text);
		}

		[Fact]
		public void WindowsStackOverTheGameAndPopOneAtATime()
		{
			Load();
			Run("send MainIKP Show", "send MainIKP ShowLogin");
			Assert.True(Active("W_Login"));
			Assert.False(Active("W_LoginOrDownload"));
			Assert.True(Active("MainIKP/Back"));
			// Escape pops only the top window, so the choice window returns and the game keeps
			// running.
			Run("key Escape");
			Assert.True(Active("W_LoginOrDownload"));
			Assert.True(Active("Menu"));
			Assert.False(Engine.quitRequested);
			Run("send MainIKP Later");
			Assert.False(Active("W_LoginOrDownload"));
			Assert.False(Active("MainIKP/Back"));

			SignIn("parent@example.com", "secret");
			SelectChild("child11");
			Run("send MainIKP Show");
			Assert.True(Active("W_ChildSelect"));
			Run("send MainIKP Logout");
			Assert.False(IKP.Instance.UserIsValid());
			Assert.True(Active("W_LoginOrDownload"));
			Run("send MainIKP Close", "key Escape");
			Assert.True(Engine.quitRequested);
		}

		[Fact]
		public void CompletedLevelsPostOnceForEachChild()
		{
			Load();
			// This first win comes before sign-in and posts nothing, so the portal's single entry
			// below is from child 11.
			Run("tap 1");
			Solve();
			Run("send EndMenu BackToMainMenu");
			SignIn("parent@example.com", "secret");
			SelectChild("child11");
			Run("tap 1");
			Solve();
			Until(() => Posted("event_name=level_complete game_id=7 kid_id=11 points=1") == 1);
			// Winning the same level again for the same child posts nothing more.
			Run("send EndMenu RestartLevel");
			Solve();
			Run("wait 1");
			Assert.Single(portal.achievements);

			Run("send EndMenu BackToMainMenu", "send MainIKP Show");
			SelectChild("child12");
			Run("tap 1");
			Solve();
			Until(() => Posted("kid_id=12 points=1") == 1);
			Settle();
			// After Restart, child 11 still does not post level 1 a second time, so the total
			// stays at two.
			Restart();
			Run("send MainIKP Show");
			SelectChild("child11");
			Run("tap 1");
			Solve();
			Run("wait 1");
			Assert.Equal(2, portal.achievements.Count);
		}

		[Fact]
		public void PostsWaitForThePortalDropOn401AndSurviveARestart()
		{
			Load();
			Run("wait 0.1");
			var core = IKP.Instance;
			// The post made with the wrong password is dropped, not retried. Only the post with
			// the right password reaches the portal.
			core.SetLoginPassword("parent@example.com", "wrong");
			core.SetActiveKidId(11);
			IKP.PostAchievements("bad", 1);
			core.SetLoginPassword("parent@example.com", "secret");
			core.SetActiveKidId(11);
			IKP.PostAchievements("good", 2);
			Until(() => Posted("points=2") == 1);
			Assert.Single(portal.achievements);

			portal.Stop();
			IKP.PostAchievements("late", 3);
			System.Threading.Thread.Sleep(200); // the first try fails
			Run("wait 1");
			// The new portal receives nothing within the first 5 s wait. The waiting post arrives
			// only during the next 5 s.
			portal = new Portal(port);
			Run("wait 5");
			Assert.Empty(portal.achievements);
			Run("wait 5");
			Until(() => Posted("event_name=late game_id=7 kid_id=11 points=3") == 1);
			Settle();
			portal.Stop();
			// 105 posts are made with no portal running. The saved queue holds 100 of them, and
			// its first points value is 6, so points 1 to 5 were dropped.
			for (int i = 1; i <= 105; i++) IKP.PostAchievements("queued", i);
			Restart();
			var queue = File.ReadAllLines(Path.Combine(dataPath, "ikp_push_queue.txt"));
			Assert.Equal(100, queue.Count(line => line.StartsWith("+")));
			Assert.Equal("achievement[points]=6", queue.First(line => line.StartsWith("achievement[points]")));
			portal = new Portal(port);
			Until(() => Posted("points=105") == 1);
		}

		[Fact]
		public void WrapperSetsTheGameAndQPostsPing()
		{
			Load();
			Get<IKPWrapper>("IKP").debug = true;
			Run("wait 0.1");
			IKP.Instance.SetLoginPassword("parent@example.com", "secret");
			Run("key Q");
			// In debug, Q posts a ping for kid 1 worth one point and logs the POST address built
			// from IKP_URL.
			Until(() => Posted("event_name=ping game_id=7 kid_id=1 points=1") == 1);
			Assert.Contains("POST url: http://127.0.0.1:" + port + "/achievements.json", output.ToString());
			// outside debug the key is only a key
			Get<IKPWrapper>("IKP").debug = false;
			Run("key Q");
			Settle();
			Assert.Single(portal.achievements);
		}

		[Fact]
		public void CompanionAppBranchesFollowThePlatform()
		{
			Load("puzzle", "Android");
			var mainIkp = Find("MainIKP").GetComponent<MainIKP>();
			Run("send MainIKP Show");
			Assert.True(Active("W_LoginOrDownload"));
			// On Android, DownloadApp opens the companion app's store page and CreateAccount logs
			// its text.
			Run("send MainIKP DownloadApp", "send MainIKP CreateAccount");
			Assert.Equal(1, Count("OpenURL: market://details?id=com.ralrolix.planet"));
			Assert.Equal(1, Count("Create account"));
			// A login name without an address leaves the choice window up. Valid details on
			// Android open the app-market registration window.
			mainIkp.LoginAttempt("no address", "x");
			Assert.True(Active("W_LoginOrDownload"));
			mainIkp.LoginAttempt("parent@example.com", "secret");
			Assert.True(Active("W_NotRegisterAppMarket"));

			// After switching to LinuxPlayer, DownloadApp adds no store page and that window no
			// longer appears.
			Run("platform LinuxPlayer", "send MainIKP DownloadApp", "send MainIKP Back");
			Assert.False(Active("W_NotRegisterAppMarket"));
			mainIkp.LoginAttempt("parent@example.com", "secret");
			Assert.False(Active("W_NotRegisterAppMarket"));
			Assert.Equal(1, Count("OpenURL: market://details?id=com.ralrolix.planet"));
		}
	}
}
