using System.Collections.Generic;
using mylib;
using Xunit;

namespace Game.Tests
{
	public class StageDataTests
	{
		static HashSet<int> codes(GameStage s)
		{
			HashSet<int> set = new HashSet<int>();
			for (int c = 0; c < s.Cols; c++)
				for (int r = 0; r < s.Rows; r++)
					set.Add(s.GetXYBlockObject(c, r));
			return set;
		}

		[Fact]
		public void EveryStageFileLoadsWithItsWayToClearIt()
		{
			Play g = new Play();
			for (int i = 0; i < StageMode.StageSrc.Length; i++)
			{
				string name = StageMode.StageSrc[i];
				// Every stage has 14 rows and at least 90 columns.
				Assert.True(g.Env.LoadStage(name) && g.Env.GameStage.Rows == 14 && g.Env.GameStage.Cols >= 90, name);
				HashSet<int> s = codes(g.Env.GameStage);
				// Stage 0 is the hub, whose warps 0 to 8 name worlds 1 to 9.
				if (i == 0)
				{
					Assert.Contains(0xf2, s);
					for (int w = 0; w < 9; w++) Assert.Equal("WORLD=" + (w + 1), g.Env.GameStage.WarpSrc[w]);
				}
				else if (i % 4 == 0)
				{
					Assert.True(s.Contains(0xf0) && s.Contains(0xb0) && s.Contains(0xcc) && s.Contains(0x7f), name);
				}
				else
				{
					Assert.True(s.Contains(0x6d) && s.Contains(0x6e) && (s.Contains(0xca) || s.Contains(0xcb)), name);
				}
			}
			// the pipe in 1-1 leads to the bonus room and back
			g.Env.LoadStage("stage1-1.txt");
			Assert.Equal("bonus1-1.txt", g.Env.GameStage.WarpSrc[0]);
			g.Env.LoadStage("bonus1-1.txt");
			Assert.Equal("%RETURN%", g.Env.GameStage.WarpSrc[0]);
		}
	}
}
