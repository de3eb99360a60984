/*
 * Golden axe pickup that ends a boss stage. Touching it starts a 1000-frame sequence in Action:
 * every second frame it clears the tile two rows below the axe, one block further left each time,
 * until it reaches the left of the view. It then shows "! ?" over a living boss, drops the boss
 * and kills itself, which notifies the player and locks scrolling.
 */
using System;
namespace mylib
{
	internal class GoldenAxe:MCharacter
	{
		private double xm;
		private bool animateFlag = false;
		private int animateCounter = 0;
		
		private int animateCounterStart = 1000;
		
		private int hatenaWait = 20;
		
		private bool taken = false;
		
		public GoldenAxe(StageManager E, double xx, double yy, int code, int option):base(E, xx, yy, code, option)
		{
		}
		
		protected override void  init(double xx, double yy, int option)
		{
			score = 5000;
			
			imgWalk = getImageID("img/axe.gif");
			imgDie = imgWalk;
			Face = imgWalk;
			
			x = (System.Math.Floor(xx / manager.BlockWidth)) * manager.BlockWidth;
			y = (System.Math.Floor(yy / manager.BlockHeight)) * manager.BlockHeight;
			
			charBodyWidth = 16;
			charBodyHeight = 16;
			charSpriteWidth = 32;
			charSpriteHeight = 32;
			
			manager.SetGoldenAxe(this);
			
			x += cSprX;
			y += cSprY;
			
			xm = x;
			
			SetSize();
		}
		
		public override bool Action()
		{
			if (alive < 0)
			{
				return false;
			}
			
			// Snaps and locks scrolling once the right edge of the view comes within half a block
			// of the axe's right edge, even before pickup.
			if (System.Math.Abs(manager.ScrollLeft + manager.VirtualWidth - (x + charBodyWidth)) < manager.BlockWidth / 2.0)
			{
				manager.ScrollLeft = x + charBodyWidth - manager.VirtualWidth;
				manager.ScrollLock = true;
			}
			
			if (!animateFlag)
			{
				return false;
			}
			
			innerTimer++;
			
			MCharacter boss;

			if (animateCounter % 2 == 0 && animateCounter > hatenaWait)
			{
				xm = xm - manager.BlockWidth;
				if (xm > (manager.ScrollLeft + manager.BlockWidth))
				{
					manager.SetXYPointObject(xm, y + manager.BlockHeight * 2, 0);
				}
				else
				{
					// Jumping to hatenaWait+1 ends the clearing: 21 does nothing, 20 shows the
					// message, and at 0 the boss is dropped and the same frame ends in Kill.
					animateCounter = hatenaWait + 1;
				}
			}
			else if (animateCounter == hatenaWait)
			{
				boss = manager.GetBoss();
				if (boss != null && boss.Alive > 0)
				{
					manager.CreateMessage("! ?", boss.X, boss.Y);
				}
			}
			else if (animateCounter == 0)
			{
				boss = manager.GetBoss();
				if (boss != null && boss.Alive > 0)
				{
					boss.Kill(KillMode.Drop);
				}
			}
			
			if (animateCounter-- <= 0)
			{
				Kill(KillMode.Drop);
				return true;
			}

			return true;
		}
		
		public override bool OnCollision(MCharacter m)
		{
			if (master == m)
			{
				// マスターに対しては当たり判定無視
				return false;
			}
			if (m.Mind != Mind.Player)
			{
				// マリオ以外の攻撃は無視
				return false;
			}
			// One pickup only. taken stays set even though the animation later restarts.
			if (taken)
			{
				// 1回取られた斧はもう取れない
				return false;
			}
            m.GetScore(score);
			m.XMove = 0;

			if (m.YMove < -3) { m.YMove = -3; }
			
			animateCounter = animateCounterStart;
			animateFlag = true;
			xm = x;
			taken = true;
			
			SetMaster(m);
			
			((Player) m).SetAnimMaster(this, animateCounterStart);
			
			return true;
		}
		
		public override int Kill()
		{
			return Kill(KillMode.Other);
		}
		
		public override int Kill(KillMode kmode)
		{
			// A second Kill returns -1 without repeating the notifications.
			if (alive < 0)
			{
				return -1;
			}
			if (master != null)
			{
				((Player) master).Axe();
			}
			manager.ScrollLock = true;
			manager.KillGoldenAxe();
			return base.Kill(kmode);
		}
	}
}
