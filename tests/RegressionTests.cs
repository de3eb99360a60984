using System.IO;
using mylib;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Faults that once stopped play, each seen through the game's own classes.
	/// </summary>
	public class RegressionTests
	{
		[Fact]
		public void CalledBulletsComeAndGoWithoutADivisionByZero()
		{
			Play g = new Play();
			g.Go(10);
			Assert.Equal("FORTRESS", g.Env.GameStage.InfoText1);
			bool came = false;
			for (int i = 0; i < 400; i++)
			{
				g.Frame();
				// The cannon count only has to go above 0 once in 400 frames.
				came |= EnemyParameter.LiveCannonCnt > 0;
			}
			Assert.True(came);
		}

		[Fact]
		public void ABrokenBricksPiecesFlyApart()
		{
			Play g = new Play();
			g.NewGame();
			MCharacter m = g.Env.CreateEffect(CharCode.BrokenEffect, 160, 256, 1);
			Sprite[] pieces = (Sprite[])Play.Field(m, "blk");
			double x0 = pieces[0].X, y0 = pieces[0].Y, x3 = pieces[3].X;
			g.Frames(3);
			// Piece 0 flies up and to the left, and piece 3 flies to the right.
			Assert.True(pieces[0].X < x0 && pieces[0].Y < y0 && pieces[3].X > x3);
		}

		[Fact]
		public void AFireBarHurtsThePlayer()
		{
			Play g = new Play();
			g.NewGame();
			g.Env.CreateXYBlockEnemy(CharCode.FirebarR, 4, 10, 1);
			Assert.True(g.Until(() => g.Damages > 0, 200));
		}

		[Fact]
		public void TheBossKeepsActingAfterItsBreathDies()
		{
			Play g = new Play();
			g.NewGame();
			MCharacter boss = g.Env.CreateXYBlockEnemy(CharCode.Kamezo, 10, 10, 1);
			Assert.True(g.Until(() => Play.Field(boss, "lastBreath") != null, 200));
			((MCharacter)Play.Field(boss, "lastBreath")).Kill();
			double x = boss.X;
			g.Frames(5);
			Assert.NotEqual(x, boss.X);
		}

		[Fact]
		public void AShellStompedWhileWalkingLeftWakesWalkingLeft()
		{
			Play g = new Play();
			g.NewGame();
			MCharacter shell = g.Env.CreateXYBlockEnemy(CharCode.KameGR, 6, 11, 1);
			g.Frames(3);
			Assert.True(shell.XMove < 0);
			g.P.X = shell.X;
			g.P.Y = shell.Y - 40;
			// A speed of 12 downward makes the contact a stomp.
			g.P.YMove = 12;
			Assert.True(g.Until(() => shell.XMove == 0, 3));
			// The player is moved off to x = 320 so the shell can wake on its own.
			g.P.X = 320;
			Assert.True(g.Until(() => shell.XMove != 0, 200));
			Assert.True(shell.XMove < 0);
		}

		[Fact]
		public void UpEntersAVineTop()
		{
			Play g = new Play();
			g.NewGame();
			g.Frames(10);
			g.Env.CreateObject(CharCode.TsutaUp, g.P.X, g.P.Y, 0);
			g.Pad.Y = -1;
			g.Frame();
			Assert.True(g.P.Animate);
		}

		[Fact]
		public void AStageFileWithoutMapRowsGetsItsFloor()
		{
			Play g = new Play();
			string file = Path.Combine(Path.GetTempPath(), "norows.txt");
			File.WriteAllText(file, "timer=100\n");
			g.Env.LoadStage(file);
			Assert.Equal(15, g.Env.GameStage.Rows);
			// A file with only settings still gets 15 rows, with floor on row 13 and nothing on
			// row 12.
			Assert.Equal(1, g.Env.GameStage.GetXYBlockObject(0, 13));
			Assert.Equal(0, g.Env.GameStage.GetXYBlockObject(0, 12));
		}
	}

	/// <summary>
	/// Every score and life change equals what the game shows for it.
	/// </summary>
	public class ScoringTests
	{
		[Fact]
		public void AKickedShellsChainPaysTheTableThenOneLife()
		{
			Play g = new Play();
			g.NewGame();
			MCharacter shell = g.Env.CreateXYBlockEnemy(CharCode.KameGR, 6, 11, 1);
			// Kick bonuses are paid to the shell's master, so the player must be set as master.
			shell.SetMaster(g.P);
			for (int i = 0; i < GameConfig.BonusTable.Length; i++)
			{
				int score = g.P.Score;
				Assert.Equal(GameConfig.BonusTable[i], shell.GetKickBonus());
				Assert.Equal(score + GameConfig.BonusTable[i], g.P.Score);
			}
			int life = g.P.Life;
			// Once the table is used up, a kick pays a life instead of points.
			Assert.Equal(ItemCode.IgetNum, shell.GetKickBonus());
			Assert.Equal(life + 1, g.P.Life);
		}

		[Fact]
		public void AStarBonusIsPaidOnce()
		{
			Play g = new Play();
			g.NewGame();
			Assert.Equal(GameConfig.BonusTable[0], g.P.GetStarBonus());
			Assert.Equal(GameConfig.BonusTable[0], g.P.Score);
		}

		[Fact]
		public void AStompPaysTheEnemysScoreOnce()
		{
			Play g = new Play();
			g.NewGame();
			foreach (int code in new int[] { CharCode.Chubo, CharCode.Pata })
			{
				MCharacter m = g.Env.CreateXYBlockEnemy(code, 8, 9, 1);
				g.P.X = m.X;
				g.P.Y = m.Y - 20;
				g.P.YMove = 12;
				// The jump bonus is reset so each stomp pays only the enemy's base score.
				g.P.ResetJumpBonus();
				int score = g.P.Score;
				m.OnCollision(g.P);
				Assert.Equal(score + m.Score, g.P.Score);
			}
		}

		[Fact]
		public void TheGoalPolePaysTheHeightBonusItShows()
		{
			Play g = new Play();
			g.Go(1);
			g.Env.ScrollLeft = 84 * 32 - 256;
			g.P.X = 84 * 32 + 4;
			// x = 2692 and y = 168, at the pole with the view 256 pixels to its left.
			g.P.Y = 6 * 32 - 24;
			g.P.YMove = 0;
			Assert.True(g.Until(() => g.P.Score > 0, 5));
			// six pole tiles below the feet
			Assert.Equal(GameConfig.FlagBonusTable[6], g.P.Score);
		}
	}
}
