/*
 * Checks that the built program run under mono logs its startup lines, that the title demo scrolls
 * and switches stages until button B opens world selection, and that a new game waits a fixed
 * number of frames before play. The first test reads the process's standard output into a locked
 * buffer. The other two step a Play object frame by frame, using Until to wait for a condition
 * within a frame limit.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using mylib;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start, the title demo and a new game.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void TheBuiltProgramOpensItsWindowAndReachesTheTitleDemo()
		{
			ProcessStartInfo psi = new ProcessStartInfo("mono", "Game.exe");
			psi.WorkingDirectory = Play.Folder;
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			StringBuilder log = new StringBuilder();
			using (Process game = Process.Start(psi))
			{
				// Output arrives on another thread, so appends and reads both lock log.
				game.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
				game.BeginOutputReadLine();
				Func<string> text = () => { lock (log) return log.ToString(); };
				// Polls up to 300 times at 200 ms, about 60 s, and stops early once the stage line
				// appears. A timeout shows up as a failed assert below.
				for (int i = 0; i < 300 && !text().Contains("Loading file stage1-1.txt ...OK."); i++) Thread.Sleep(200);
				game.Kill();
				string t = text();
				Assert.Contains("Create Direct3D.Device", t);
				Assert.Contains("Joypad=False", t);
				Assert.Contains("Loading file stage1-1.txt ...OK.", t);
				// Any exception text anywhere in the log fails the test.
				Assert.DoesNotContain("Exception", t);
			}
		}

		[Fact]
		public void TheTitleDemoScrollsItsStagesInTurnUntilAButtonStartsAGame()
		{
			Play g = new Play();
			Assert.True(g.Until(() => g.Env.Mode == EnvManager.Title, 151));
			g.Frame();
			Assert.Equal("GRASSLAND", g.Env.GameStage.InfoText1);
			double left = g.Env.ScrollLeft;
			g.Frames(10);
			// Ten frames add exactly 30 to ScrollLeft, 3 per frame, compared as doubles.
			Assert.Equal(left + 30, g.Env.ScrollLeft);
			Assert.True(g.Until(() => g.Env.GameStage.InfoText1 == "UNDERGROUND", 300));
			Assert.Equal(0, g.Env.ScrollLeft);

			g.Pad.ButtonB = 1;
			g.Frame();
			Assert.Equal(EnvManager.Waiting, g.Env.Mode);
			Assert.Equal("SELECT A WORLD", g.Env.GameStage.InfoText1);
		}

		[Fact]
		public void ANewGameShowsTheHubsInfoFor90FramesThenPlays()
		{
			Play g = new Play();
			// The extra action sets ButtonA to 1 while waiting for world selection.
			Assert.True(g.Until(() => g.Env.Mode == EnvManager.Waiting && g.Env.GameStage.InfoText1 == "SELECT A WORLD", 400, () => g.Pad.ButtonA = 1));
			g.Pad.ButtonA = 0;
			// The counts are exact: still Waiting after 89 frames, Gaming on the 90th.
			g.Frames(89);
			Assert.Equal(EnvManager.Waiting, g.Env.Mode);
			g.Frame();
			Assert.Equal(EnvManager.Gaming, g.Env.Mode);
			Assert.Equal(0, g.Env.GetWorldNumber());
			Assert.Equal(3, g.P.Life);
			// the hub scrolls two blocks per world reached, none on the first game
			Assert.Equal(0, g.Env.ScrollXmax);

			g.Frames(20);
			double x = g.P.X;
			g.Pad.X = 1;
			g.Frames(10);
			// With X held for 10 frames, P.X must gain more than 10.
			Assert.True(g.P.X > x + 10);
		}
	}
}
