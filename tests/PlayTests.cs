using System;
using mylib;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Play on the stage files in data/, from moving about to the end of the game.
	/// </summary>
	public class PlayTests
	{
		/// <summary>
		/// Puts the player standing at column c of the ground row, with the view around it.
		/// </summary>
		static void Stand(Play g, int c)
		{
			// Keeps the player 256 pixels from the view's left edge; for c = 40 the view starts at
			// 1024 and the player stands at 1284. Columns below 8 clamp the view to 0.
			g.Env.ScrollLeft = Math.Max(0, c * 32 - 256);
			g.P.X = c * 32 + 4;
			g.P.Y = 360;
			g.P.XMove = 0;
			g.P.YMove = 0;
			// One frame lets the stage settle the new position before the caller reads anything.
			g.Frame();
		}

		static void Jump(Play g)
		{
			// A is held for twelve frames, then released for twelve more, so a following call
			// starts from a released button.
			g.Pad.ButtonA = 1;
			g.Frames(12);
			g.Pad.ButtonA = 0;
			g.Frames(12);
		}

		[Fact]
		public void MoveDashJumpSquatSwimClimbAndTheCameraFollows()
		{
			Play g = new Play();
			g.Go(1);
			// Enemies are cleared so that only the pad decides what happens to the player.
			g.Env.Enemies.Clear();
			g.Pad.X = 1;
			g.Frames(20);
			// The upper bound sits a little above 4 so a walking speed that comes out just over 4
			// still passes.
			Assert.InRange(g.P.XMove, 3, 4.01);
			g.Pad.ButtonB = 1;
			g.Frames(15);
			Assert.Equal(11, g.P.XMove);
			// After the dash the view has scrolled, and the player is still within the first 60%
			// of a 512-pixel view.
			Assert.True(g.Env.ScrollLeft > 0 && g.P.X - g.Env.ScrollLeft < 512 * 0.6);
			g.Pad.ButtonA = 1;
			g.Frame();
			// The first frame of a jump from a dash already gives an upward speed beyond 25.
			Assert.True(g.P.YMove < -25);
			g.Pad.X = 0; g.Pad.ButtonA = 0; g.Pad.ButtonB = 0;
			g.Frames(40);
			g.P.GetItem(ItemCode.Kinoko);
			// The mode is read only after 31 frames, once the growth has run.
			g.Frames(31);
			Assert.Equal(PlayerMode.Super, g.P.Mode);
			g.Pad.Y = 1;
			g.Frame();
			Assert.True(g.P.Sitdown);
			g.Pad.Y = 0;

			g.Go(6);
			Assert.Equal(ActionMode.Swim, g.P.ActionMode);
			g.Pad.ButtonA = 1;
			g.Frame();
			// A swim stroke sets the vertical speed to exactly -9.01, not a fall speed.
			Assert.Equal(-9.01, g.P.YMove);
			g.Pad.ButtonA = 0;

			g.Go(9);
			Stand(g, 40);
			g.Pad.Y = -1;
			double y = g.P.Y;
			// Five frames move the player 16 pixels: the first frame catches the vine and the
			// other four climb.
			g.Frames(5);
			// four pixels a frame once the vine is caught
			Assert.Equal(y - 16, g.P.Y);
			g.Pad.Y = 0;

			g.Go(15);
			double left = g.Env.ScrollLeft;
			g.Frames(10);
			// Stage 15 scrolls by itself at 1.5 pixels a frame, so 10 frames give 15.
			Assert.Equal(left + 15, g.Env.ScrollLeft);
		}
	
		[Fact]
		public void BlocksHitFromBelowGiveWhatTheyHold()
		{
			Play g = new Play();
			g.Go(1);
			g.Env.Enemies.Clear();
			GameStage s = g.Env.GameStage;
			// With no enemies left, coins and score change only through the blocks that are hit.
			Stand(g, 10);
			Jump(g);
			Assert.Equal(1, g.P.Coin);
			Assert.Equal(3, s.GetXYBlockObject(10, 8));
			Stand(g, 12);
			Jump(g);
			Assert.Equal(1, s.GetXYBlockObject(12, 8));
			Stand(g, 13);
			Jump(g);
			Assert.Equal(3, s.GetXYBlockObject(13, 8));
			// the mushroom slides off the blocks and runs into the player
			Stand(g, 20);
			// The mushroom is given up to 150 frames to reach the player.
			Assert.True(g.Until(() => g.P.Mode == PlayerMode.Super, 150));
			int score = g.P.Score;
			Stand(g, 14);
			Jump(g);
			Assert.Equal(0, s.GetXYBlockObject(14, 8));
			// As Super, the hit empties block (14, 8) and pays exactly 50.
			Assert.Equal(score + 50, g.P.Score);
			Stand(g, 71);
			Jump(g);
			Assert.Equal(2, g.P.Coin);

			g.Go(2);
			Stand(g, 14);
			Jump(g);
			Jump(g);
			// Two hits on the same block pay at least two coins each.
			Assert.True(g.P.Coin >= 4);

			g.Go(9);
			Stand(g, 12);
			Jump(g);
			g.Frames(60);
			Assert.Equal(108, g.Env.GameStage.GetXYBlockObject(12, 4));
		}

		[Fact]
		public void ItemsGrowThePlayerAndGiveFireStarsAndLives()
		{
			Play g = new Play();
			g.Go(1);
			g.Env.Enemies.Clear();
			// an item rises out of the block under the player's feet into the player
			Func<int, bool> take = code => {
				g.Env.CreateObject(code, g.P.X, g.P.Y + 32, 0);
				// The item must start the player's animation within 20 frames, and the animation
				// must end within 40 more.
				return g.Until(() => g.P.Animate, 20) && g.Until(() => !g.P.Animate, 40);
			};
			Assert.True(take(12288));
			Assert.Equal(PlayerMode.Super, g.P.Mode);
			Assert.True(take(12289));
			Assert.True(g.P.Fire);
			// The enemy is 100 pixels ahead on the player's row, in the path of the fire fired by
			// B.
			MCharacter enemy = g.Env.CreateEnemy(CharCode.Chubo, g.P.X + 100, g.P.Y, 1);
			int score = g.P.Score;
			g.Pad.ButtonB = 1;
			g.Frames(20);
			g.Pad.ButtonB = 0;
			Assert.True(enemy.Alive < 0);
			Assert.Equal(score + 100, g.P.Score);
			Assert.True(take(12290));
			Assert.True(g.P.Star);
			int life = g.P.Life;
			g.Env.CreateObject(CharCode.Iget, g.P.X, g.P.Y + 32, 0);
			g.Frames(20);
			Assert.Equal(life + 1, g.P.Life);
			// The hundredth coin pays one more life and sets the coin count back to 0.
			for (int i = g.P.Coin; i < 100; i++) g.P.GetItem(ItemCode.Coin);
			Assert.Equal(life + 2, g.P.Life);
			Assert.Equal(0, g.P.Coin);
		}
	
		/// <summary>
		/// Drops the player onto m from a little above it.
		/// </summary>
		static void FallOn(Play g, MCharacter m)
		{
			g.P.X = m.X;
			// The player starts 60 pixels above m with no vertical speed and falls onto it.
			g.P.Y = m.Y - 60;
			g.P.YMove = 0;
		}

		[Fact]
		public void EnemiesAreStompedKickedAndBeatenWithAStarAndHurtWithGhostTime()
		{
			Play g = new Play();
			g.Go(1);
			g.Env.Enemies.Clear();
			MCharacter walker = g.Env.CreateXYBlockEnemy(CharCode.Chubo, 8, 11, 1);
			FallOn(g, walker);
			Assert.True(g.Until(() => walker.Alive < 0, 20));
			// A stomp pays exactly the walker's own score.
			Assert.Equal(walker.Score, g.P.Score);

			MCharacter shell = g.Env.CreateXYBlockEnemy(CharCode.KameGR, 8, 11, 1);
			MCharacter target = g.Env.CreateXYBlockEnemy(CharCode.Chubo, 14, 11, 1);
			FallOn(g, shell);
			Assert.True(g.Until(() => shell.XMove == 0, 20));
			// The shell lies still for 30 more frames before the player walks into it from column
			// 5.
			g.Frames(30);
			Stand(g, 5);
			g.Pad.X = 1;
			Assert.True(g.Until(() => shell.Mind == Mind.Kick, 40));
			g.Pad.X = 0;
			// The kick speed is exactly 11.5.
			Assert.Equal(11.5, shell.XMove);
			Assert.True(g.Until(() => target.Alive < 0, 60));

			g.P.GetItem(ItemCode.Kinoko);
			g.Frames(31);
			// The enemy is placed 40 pixels ahead and 24 lower, so it touches the player.
			MCharacter biter = g.Env.CreateEnemy(CharCode.Chubo, g.P.X + 40, g.P.Y + 24, 1);
			Assert.True(g.Until(() => g.Damages == 1, 40));
			Assert.True(g.Until(() => g.P.Mode == PlayerMode.Normal && g.P.Ghost, 30));
			Assert.True(g.Until(() => !g.P.Ghost, 91));
			// The hit takes away Super and ghost time, but no life.
			Assert.Equal(3, g.P.Life);

			g.P.GetItem(ItemCode.Star);
			g.Frames(2);
			Assert.True(g.P.Star);
			MCharacter victim = g.Env.CreateEnemy(CharCode.Chubo, g.P.X + 40, g.P.Y, 1);
			Assert.True(g.Until(() => victim.Alive < 0, 40));
			// Touching an enemy with the star counts no damage beyond the earlier one.
			Assert.Equal(1, g.Damages);
		}

		[Fact]
		public void LiftsJumpBlocksCannonsAndCalledEnemiesDoTheirPart()
		{
			Play g = new Play();
			g.Go(9);
			g.Env.Enemies.Clear();
			// a lift moving right carries the player standing on it
			Stand(g, 4);
			// The lift starts 30 pixels left of the player at y = 288, and the player is dropped
			// onto it from 250.
			g.Env.CreateObject(CharCode.LiftRight, g.P.X - 30, 288, 0);
			g.P.Y = 250;
			Assert.True(g.Until(() => g.P.YMove == 0 && g.P.Y < 288, 20));
			double x = g.P.X;
			g.Frames(5);
			// Five frames carry the player 25 pixels, which is 5 a frame.
			Assert.Equal(x + 25, g.P.X);

			// the jump block throws the player up
			Stand(g, 19);
			// The player is dropped onto column 20 from y = 200.
			g.P.X = 20 * 32 + 4;
			g.P.Y = 200;
			Assert.True(g.Until(() => g.P.YMove < -18, 40));

			g.Go(10);
			g.Env.Enemies.Clear();
			// a scrolling background object keeps its place while the view stands still
			Stand(g, 40);
			BackgroundObject princess = (BackgroundObject)g.Env.CreateObject(CharCode.Princess, g.P.X + 64, g.P.Y, 0);
			princess.Scroll = true;
			g.Frame();
			double px = princess.X;
			g.Frames(5);
			Assert.Equal(px, princess.X);

			// a cannon fires at the player
			EnemyParameter.LiveCannonCnt = 0;
			Stand(g, 2);
			g.Env.CreateXYBlockEnemy(CharCode.Cannon, 10, 11, 1);
			Assert.True(g.Until(() => EnemyParameter.LiveCannonCnt > 0, 400));

			// enemies called in from the edges of the screen, up to the stage's limit
			g.Env.Enemies.Clear();
			EnemyParameter.LiveCannonCnt = 0;
			// With a limit of 4, four calls succeed and the fifth returns null.
			EnemyParameter.LiveCannonMax = 4;
			foreach (int code in new int[] { 4272, 138, 4236, 141 })
				Assert.NotNull(g.Env.CallEnemy(code));
			Assert.Null(g.Env.CallEnemy(138));
		}
	
		[Fact]
		public void PipesAndVinesWarpToAStageBackToTheLastOneToTheNextStageAndToAWorld()
		{
			Play g = new Play();
			g.NewGame();
			// the hub's first pipe leads to world 1
			Stand(g, 12);
			g.P.Y = 296;
			g.Pad.Y = 1;
			Assert.True(g.Until(() => g.Env.GameStage.InfoText1 == "GRASSLAND", 40));
			g.Pad.Y = 0;
			g.SkipInfo();
			Assert.Equal(1, g.Env.GetWorldNumber());

			g.Env.Enemies.Clear();
			Stand(g, 40);
			g.P.Y = 264;
			g.Pad.Y = 1;
			Assert.True(g.Until(() => g.Env.GameStage.InfoText1 == "BONUS", 40));
			g.Pad.Y = 0;
			g.SkipInfo();
			// The timer is set to a known value so the amount carried back out of the bonus room
			// can be checked.
			g.Env.GameTimer = 200;
			g.Pad.X = 1;
			Assert.True(g.Until(() => g.Env.GameStage.InfoText1 == "GRASSLAND", 150));
			g.Pad.X = 0;
			g.SkipInfo();
			// back out of the pipe at the stage's warp start, with the time left
			Assert.Equal(1824, g.P.X);
			// A few units may be counted off on the way back.
			Assert.InRange(g.Env.GameTimer, 195, 200);

			g.Go(9);
			g.Env.Enemies.Clear();
			Stand(g, 12);
			Jump(g);
			g.Frames(60);
			g.P.X = 12 * 32 + 4;
			g.P.Y = 264;
			g.Pad.Y = -1;
			Assert.True(g.Until(() => g.Env.GameStage.InfoText1 == "FORTRESS", 200));
			// World and area map back to the stage index: world 3, area 2 gives (3 - 1) * 4 + 2 =
			// 10.
			Assert.Equal(10, (g.Env.GetWorldNumber() - 1) * 4 + g.Env.GetAreaNumber());
		}

		[Fact]
		public void TheGoalPoleLeadsToTheCastleAndTheAxeDropsTheBossAndShowsThePrincess()
		{
			Play g = new Play();
			g.Go(1);
			g.Env.Enemies.Clear();
			Stand(g, 82);
			g.Pad.X = 1;
			Assert.True(g.Until(() => g.P.Animate, 40));
			g.Pad.X = 0;
			int timer = g.Env.GameTimer;
			Assert.True(g.Until(() => g.Env.GameTimer == 0, 600));
			// Each unit of time left at the pole pays at least 50.
			Assert.True(g.P.Score >= timer * 50);
			Assert.True(g.Until(() => g.Env.GameStage.InfoText1 == "UNDERGROUND", 200));

			g.Go(4);
			Assert.NotNull(g.Env.GetBoss());
			g.Env.ScrollLeft = 2008;
			g.Frame();
			Stand(g, 77);
			g.P.X = 2488;
			int score = g.P.Score;
			g.Pad.ButtonA = 1;
			Assert.True(g.Until(() => g.P.Animate, 10));
			g.Pad.ButtonA = 0;
			// Touching the axe pays 5000 at once.
			Assert.Equal(score + 5000, g.P.Score);
			Assert.True(g.Until(() => g.Env.GetBoss() == null, 200));
			Assert.Equal(0, g.Env.GameStage.GetXYBlockObject(70, 12));
			Assert.True(g.Until(() => g.Env.GameStage.InfoText1 == "HILLS", 1000));
		}

		[Fact]
		public void TheTimerCountsDownAndTimeOverKillsThePlayer()
		{
			Play g = new Play();
			g.Go(1);
			g.Env.Enemies.Clear();
			int timer = g.Env.GameTimer;
			g.Frames(60);
			// Sixty frames take one or two units off the timer, depending on where the count
			// stood.
			Assert.InRange(g.Env.GameTimer, timer - 2, timer - 1);
			g.Env.GameTimer = 1;
			Assert.True(g.Until(() => g.Env.GameTimer == 0, 30));
			Assert.True(g.P.Animate);
			Assert.True(g.Until(() => g.P.Life == 2, 100));
			// The player loses one life, and the timer starts again at 300.
			Assert.Equal(300, g.Env.GameTimer);
		}

		[Fact]
		public void DeathRestartsAtTheStartOrTheCrossedRestartPointAndTheLastLifeEndsTheGame()
		{
			Play g = new Play();
			g.Go(1);
			Func<int, bool> die = life => {
				g.P.Damage(null);
				bool dead = g.Until(() => g.P.Life == life, 100);
				g.SkipInfo();
				return dead;
			};
			g.P.GetScore(1234);
			Assert.True(die(2));
			// With no restart point crossed, the player comes back at the stage start, x = 64.
			Assert.Equal(64, g.P.X);
			g.Env.Enemies.Clear();
			Stand(g, 50);
			Assert.True(die(1));
			// Column 50 is x = 1604, which is past the restart point at 1536, so the player comes
			// back there.
			Assert.Equal(1536, g.P.X);
			int score = g.P.GetScore(4321);
			g.P.Damage(null);
			// On the last life the game ends: lives go back to 3 and the score becomes the high
			// score.
			Assert.True(g.Until(() => g.Env.Mode == EnvManager.Waiting, 100));
			Assert.Equal(3, g.P.Life);
			Assert.Equal(score, g.Env.HiScore);
			Assert.True(g.Until(() => g.Env.Mode == EnvManager.Title, 100));
			g.Frame();
			// A is held on every frame until the title gives way to play.
			Assert.True(g.Until(() => g.Env.Mode == EnvManager.Gaming, 200, () => g.Pad.ButtonA = 1));
			Assert.Equal(0, g.P.Score);
			Assert.Equal(score, g.Env.HiScore);
		}

		[Fact]
		public void ClearingTheLastStageEndsTheGameAndTheSecondLoopIsHarder()
		{
			Play g = new Play();
			g.Go(StageMode.StageSrc.Length - 1);
			g.Env.Enemies.Clear();
			Stand(g, 88);
			g.Pad.X = 1;
			Assert.True(g.Until(() => g.Env.Mode == EnvManager.Waiting, 60));
			g.Pad.X = 0;
			Assert.Equal(3, g.P.Life);
			// Clearing the last stage ends the game with the score back at 0 and lives back at 3.
			Assert.Equal(0, g.P.Score);
			Assert.True(g.Until(() => g.Env.Mode == EnvManager.Title, 100));
			g.Frame();
			Assert.True(g.Until(() => g.Env.Mode == EnvManager.Gaming, 200, () => g.Pad.ButtonA = 1));
			MCharacter m = g.Env.CreateEnemy(CharCode.Chubo, 300, 300, 1);
			Assert.Equal(131, m.Code);
			// In the second loop the same request makes enemy 131 at speed -4.
			Assert.Equal(-4, m.XMove);
		}
	}
}
