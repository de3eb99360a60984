/*
 * An enemy that hops between block rows, faces player 0 and throws hammers in bursts. init loads
 * its speeds and rates from EnemyParameter and seeds the jump and hammer counters. Action then
 * runs each frame in a fixed order: gravity, floor and ceiling snapping, jumping, movement and
 * hammer spawning, and last the three counters tick down.
 */
using System;
using System.Windows.Forms;

namespace mylib
{
	/// {<doc>
	/// ハンマーブロス
	///  </doc>
	/// }
	class HammerBaki : Chubo
	{
		int hammerRate;
		int hammerRate2;

		int hammerCounter;

		int jumpRate;
		int jumpCounter;
		int ignoreFloor;
		int ignoreFloorRate = 18;

		public HammerBaki(StageManager E, double xx, double yy, int code, int option)
			: base(E, xx, yy, code, option)
		{ }

		protected override void init(double xx, double yy, int option)
		{
			score = 2000;

			registFire = -1;
			registUpper = -1;
			registKick = -1;
			registPress = -1;

			hasGroupCollision = false; // グループ判定を行わない

			charBodyWidth = 24;
			charBodyHeight = 48;
			charSpriteWidth = 32;
			charSpriteHeight = 60;

			
			imgWalk = getImageID("img/bakiR.gif");
			imgDie = getImageID("img/bakiR.gif");
			Face = imgWalk;

			jumpRate = EnemyParameter.HammerBaki_jumpRate;
			hammerRate = EnemyParameter.HammerBaki_hammerRate;
			hammerRate2 = EnemyParameter.HammerBaki_hammerRate2;

			xMove = EnemyParameter.HammerBaki_xMove;
			xAccel = EnemyParameter.HammerBaki_xAccel;
			yAccel = EnemyParameter.HammerBaki_yAccel;
			yJump = EnemyParameter.HammerBaki_yJump;
			ySpeedMax = EnemyParameter.HammerBaki_ySpeedMax;

			hammerCounter = manager.M(hammerRate);
			jumpCounter = manager.M(jumpRate);

			SetSize();
		}
		public override bool Action()
		{
			if (alive < 0)
				return false;

			if (manager.CheckScreen(this) < 0)
				return false;

			innerTimer++;

			if (manager.M(15) == 1)
				xMove *= -1;

			yMove += yAccel;

			// 着地試験
			double foot_x = x + charBodyWidth / 2;
			double foot_y = y + charBodyHeight + yMove;
			double under_y = foot_y + manager.BlockHeight;
			int footer = manager.CheckFloorBlock(manager.GetXYPointObject(foot_x, foot_y));
			int underer = manager.CheckFloorBlock(manager.GetXYPointObject(foot_x, under_y));
			// Landing puts the feet on the top edge of the block row: with BlockHeight 32 and
			// foot_y 100, y becomes 96 - 48 = 48. A positive ignoreFloor lets it fall through
			// unless another floor block lies one block lower or that point is below the scrolled
			// area.
			if (yMove > 0 && footer > 0)
			{
				// 落下ブロック以外の衝突
				if (underer > 0 || under_y > manager.ScrollYmax + manager.VirtualHeight || ignoreFloor <= 0)
				{
					yMove = 0;
					y = System.Math.Floor(foot_y / manager.BlockHeight) * manager.BlockHeight - charBodyHeight;
				}
			}

			// 天井試験
			if (yMove < 10)
			{
				// A hit here stops vertical motion and places the body's bottom on the top edge of
				// the block row that holds the mid-body point.
				double head = y + charBodyHeight * 0.5;
				int header = manager.CheckFloorBlock(manager.GetXYPointObject(foot_x, head));
				if (header > 0)
				{
					yMove = 0;
					y = System.Math.Floor(head / manager.BlockHeight) * manager.BlockHeight - charBodyHeight;
				}
			}
			// A jump starts only from rest, with yMove 0, and only once jumpCounter is negative;
			// each jump also sets how long ignoreFloor stays positive.
			if (yMove ==0 && jumpCounter < 0)
			{
				yMove = -yJump;
				jumpCounter = manager.M(jumpRate) + 30;
				ignoreFloor = manager.M(ignoreFloorRate);
			}

			// 方向性

			Player player = manager.GetPlayerObject(0);

			hFace = (player.X > x) ? 1 : -1;
			if (innerTimer > EnemyParameter.HammerBaki_dashStart)
				xMove = hFace * 6;

			x += xMove;
			y += yMove;

			// During a burst the counter keeps going negative. With hammerRate2 5 the window is -1
			// to -39, so throws happen at -5 through -35, seven hammers, and at -40 the counter
			// restarts from hammerRate plus manager.M(30).
			if (hammerCounter < 0)
			{
				if (hammerCounter > -hammerRate2 * 6 - 10)
				{
					if (hammerCounter % hammerRate2 == 0)
						manager.CreateEnemy(CharCode.Hammer, x, y, hFace).SetMaster(this);
				}
				else
					hammerCounter = hammerRate + manager.M(30);
			}
			jumpCounter--;
			hammerCounter--;
			ignoreFloor--; // 落下ブロックを回避できない場合の強制通過処理用

			if (dropKillCheck())
			{
				Kill(KillMode.Drop);
				return false;
			}
			return true;
		}
	} // class HammerBaki
} // namespace
