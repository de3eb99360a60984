using System.IO;
using mylib;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules that play rests on: how a stage file is read, what each block does, how stages map
	/// to worlds.
	/// </summary>
	public class RulesTests
	{
		[Fact]
		public void AStageFileIsReadAsMapRowsAndCaseFreeSettingsWithTheLastOfTwoWinning()
		{
			Play g = new Play();
			string file = Path.Combine(Path.GetTempPath(), "rules.txt");
			File.WriteAllText(file, string.Join("\n", new string[] {
				"# a comment, then settings",
				"TIMER=120", "timer=150", "plstartx=96", "bgColor=ff8000", "enemyRate=many",
				"warpTo10=stage1-1.txt", "warpTo0Xa=stage1-2.txt", "block0x1=img/kumo.gif", "stageMode=2",
				"\"0102", "\"  06", "\"7f" }));
			g.Env.LoadStage(file);
			GameStage s = g.Env.GameStage;
			Assert.Equal(150, s.GameTimer);
			Assert.Equal(96, s.PLStartX);
			Assert.Equal(96, s.PLRestartX);
			Assert.Equal(System.Drawing.Color.FromArgb(255, 128, 0), s.BgColor);
			Assert.Equal(50, s.EnemyRate);
			Assert.Equal("stage1-2.txt", s.WarpSrc[10]);
			Assert.Equal("img/kumo.gif", s.GetBlockImageName(1));
			Assert.Equal("img/water.gif", s.GetBlockImageName(7));
			Assert.Equal(2, s.Cols);
			Assert.Equal(3, s.Rows);
			Assert.Equal(2, s.GetXYBlockObject(1, 0));
			// a space in a map row reads as 0
			Assert.Equal(6, s.GetXYBlockObject(1, 1));
			Assert.Equal(0x7f, s.GetXYBlockObject(0, 2));
			// off the map is empty
			Assert.Equal(0, s.GetXYBlockObject(-1, 0));
			// a background colour that is not plain hex leaves the rest of the stage to load
			File.WriteAllText(file, "bgColor=#ff8000\n\"0102\n");
			g.Env.LoadStage(file);
			Assert.Equal(new int[] { 2, 1 }, new int[] { s.Cols, s.Rows });
			// map rows handed over in memory keep their blocks
			s.Create(new string[] { new string('0', 62) + "c8", "0102" });
			Assert.Equal(new int[] { 32, 2, 0xc8, 2 }, new int[] { s.Cols, s.Rows, s.GetXYBlockObject(31, 0), s.GetXYBlockObject(1, 1) });
		}

		[Fact]
		public void EachBlockIsAWallAFloorACeilingOrAnEventByItsCode()
		{
			Play g = new Play();
			EnvManager e = g.Env;
			// ground, a brick, a hidden block, a bridge, a coin, the goal pole, a vine, an enemy
			Assert.Equal(new int[] { 1, 1, 1 }, new int[] { e.CheckWallBlock(2), e.CheckFloorBlock(2), e.CheckUpperBlock(2) });
			Assert.Equal(new int[] { -1, -1, 1 }, new int[] { e.CheckWallBlock(0x30), e.CheckFloorBlock(0x30), e.CheckUpperBlock(0x30) });
			Assert.Equal(new int[] { -1, 1, -1 }, new int[] { e.CheckWallBlock(5), e.CheckFloorBlock(5), e.CheckUpperBlock(5) });
			Assert.Equal(new int[] { -2, -1, -1, 1 }, new int[] { e.CheckWallBlock(6), e.CheckFloorBlock(6), e.CheckUpperBlock(6), e.CheckCoin(6) });
			Assert.Equal(new int[] { -2, -2, 1 }, new int[] { e.CheckWallBlock(0x6e), e.CheckFloorBlock(0x6e), e.CheckEventBlock(0x6e) });
			Assert.Equal(-3, e.CheckWallBlock(0x6c));
			Assert.Equal(99, e.CheckEventBlock(0x7f));
			Assert.Equal(new int[] { -1, -1, -1 }, new int[] { e.CheckWallBlock(0x80), e.CheckFloorBlock(0x80), e.CheckUpperBlock(0x80) });
			Assert.Equal(new int[] { 1, 2, 3, -1 }, new int[] { e.CheckWaterStream(0x60), e.CheckWaterStream(0x61), e.CheckWaterStream(0x62), e.CheckWaterStream(2) });
			// an unknown object code makes nothing
			e.LoadStage("stage1-1.txt");
			Assert.Equal(Mind.Dummy, e.CreateXYBlockObject(0xfe, 3, 3, 1).Mind);
			Assert.Equal(Mind.Dummy, e.CreateXYBlockEnemy(0xbf, 3, 3, 1).Mind);
		}

		[Fact]
		public void StagesCountInFoursPerWorldAndAWorldPastTheListIsTheHub()
		{
			Play g = new Play();
			g.NewGame();
			Assert.Equal(0, g.Env.GetWorldNumber());
			g.Env.SetWorldNumber(g.P, 2);
			g.SkipInfo();
			Assert.Equal("HILLS", g.Env.GameStage.InfoText1);
			Assert.Equal(new int[] { 2, 1 }, new int[] { g.Env.GetWorldNumber(), g.Env.GetAreaNumber() });
			g.Env.NextStage(g.P);
			g.Env.NextStage(g.P);
			g.Env.NextStage(g.P);
			Assert.Equal(new int[] { 2, 4 }, new int[] { g.Env.GetWorldNumber(), g.Env.GetAreaNumber() });
			g.Env.SetWorldNumber(g.P, 10);
			Assert.Equal("SELECT A WORLD", g.Env.GameStage.InfoText1);
		}
	}
}
