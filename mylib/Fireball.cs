/*
 * Keeps a fixed pool of fireball characters for one master character and launches, updates and
 * draws them. FireballGroup builds every Fireball up front. Call hands out the first inactive slot
 * within the current cap, or returns null when all are busy. DrawEntry and Action pass through to
 * the active slots within that cap. The cap rises with Add and drops back with Reset, and
 * unlimited mode opens the whole pool and gives each new shot a vertical speed from manager.M. A
 * launched Fireball starts at its master, falls and bounces on floor blocks, and dies when it
 * leaves the view or hits a wall or an enemy.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace mylib
{
	class FireballGroup
	{
		MCharacter master;
		ObjGroup enemy;
		StageManager   manager;
		/// <summary>
		/// Call hands this group to each fireball it launches, and that fireball tests collisions
		/// against it on every Action, so set it before the first Call.
		/// </summary>
		public ObjGroup Enemy { set { enemy = value; } }

		bool unlimited = false;
		public bool Unlimited { 
			// Only a real change has an effect. Switching unlimited off runs Reset, which kills
			// the whole pool and restores the default cap. Switching it on leaves maxFireballs as
			// it is for later.
			set {
				if (unlimited != value) 
				{
					unlimited = value;
					if (!unlimited) 
					{
						Reset();
					}
				}
			}
		}

		int maxFireballs = GameConfig.DefaultFireballs;
		int maxFireballsMax = GameConfig.MaxFireballs;
		int defaultFireballs = GameConfig.DefaultFireballs;
		Fireball[]  fire = new Fireball[GameConfig.MaxFireballs];
		
		public FireballGroup(MCharacter m , StageManager E)
		{
			manager = E;
			master = m;
			// All pool slots are allocated once and reused, and each is tied to the master so that
			// Call can read its position and facing.
			for (int i=0;i < maxFireballsMax;i++) 
			{
				fire[i] = new Fireball(manager,0,0);
				fire[i].SetMaster(m);
			}
		}
		public MCharacter Call()
		{
			int ccnt;
			if (unlimited) 
			{
				ccnt = maxFireballsMax;
			}
			else 
			{
				ccnt = maxFireballs;
			}

			// The loop stops at the first free slot, so lower slots are always reused before
			// higher ones.
			for (int i=0;i < ccnt;i++) 
			{
				if (!fire[i].Active) 
				{
					MCharacter result;
					result = fire[i].Call(enemy);
					if (unlimited) 
					{
						// This overrides the 7 that Fireball.Call set; for example, if M returns
						// 1500 the shot starts with YMove 15 - 10 = 5.
						result.YMove = manager.M(2000) * 0.01 - 10;
					}
					return result;
				}
			}
			return null;
		}
		public  bool DrawEntry()
		{
			int ccnt;
			if (unlimited) 
			{
				ccnt = maxFireballsMax;
			}
			else 
			{
				ccnt = maxFireballs;
			}
			for (int i=0;i < ccnt;i++) 
			{
				if (fire[i].Active) 
				{
					fire[i].DrawEntry();
				}
			}
			return true;
		}

		public bool Action()
		{
			int ccnt;
			if (unlimited) 
			{
				ccnt = maxFireballsMax;
			}
			else 
			{
				ccnt = maxFireballs;
			}
			for (int i=0;i < ccnt;i++) {
				if (fire[i].Active)
				{
					fire[i].Action();
				}
			}
			return true;
		}
		public bool Kill() 
		{
			// This walks the whole pool, not just the cap, so shots fired beyond the cap in
			// unlimited mode are stopped too; DrawEntry and Action would never reach them again.
			for (int i=0;i < maxFireballsMax;i++) 
			{
				if (fire[i].Active) 
				{
					fire[i].Kill( 0);
				}
			}
			return true;
		}


		public int SetMaxFireballs(int n) 
		{
			// The new cap must be above 0 and strictly below the pool size, and other requests are
			// ignored. With a pool of 8, Add from 7 asks for 8 and fails the check, so 7 is
			// returned.
			if (n > 0 && n < maxFireballsMax) 
			{
				maxFireballs = n;
			}

			return maxFireballs;
		}

		public int GetMaxFireballs() 
		{
			return maxFireballs;
		}

		public int Add() 
		{
			return SetMaxFireballs(maxFireballs + 1);
		}
		public int Reset() 
		{
			Kill();
			return SetMaxFireballs(defaultFireballs);
		}
	}


	class Fireball : MCharacter
	{
		ObjGroup enemy;
		bool active = false;
		public bool Active { get { return active; } }

		public Fireball(StageManager m, double xx, double yy) : base (m,xx,yy)
		{
			
		}
		protected override void init(double xx, double yy,int option)
		{
			xAccel = 15;
			yAccel = 2.5;
			yJump = 11.7;
			xMove = 0;
			yMove = 0;
			ySpeedMax = 10;
			mind = Mind.Fire;

			charBodyWidth = 16;
			charBodyHeight = 10;
			charSpriteWidth = 16;
			charSpriteHeight = 16;
			verticalAlign = Valign.Middle;


			imgWalk =  getImageID("img/fireball.gif");
			Face = imgWalk;

			Z = Zindex.BasicZ;
			SetSize();
		}

		public MCharacter Call(ObjGroup grp)
		{
			// The shot spawns at the master's horizontal centre and a quarter of the way down its
			// body, heading the way the master faces. An HFace of 0 falls back to moving right.
			MoveTo(master.X + master.Width / 2,master.Y + master.Height /4);
			xMove = xAccel * master.HFace;
			if (xMove == 0)  xMove = xAccel;
			x = x + xMove;
			active = true;
			yMove = 7;
			alive = 1;
			Visible = true;
			enemy = grp;
			Face = imgWalk;
			DrawEntry();
			SetSize();

			return this;
		}


		public override bool Action()
		{

			if (!active)
			{
				return false;
			}
			// A shot that leaves the view to the left, the right or the bottom is killed with no
			// effect. There is no check against the top edge.
			if (x > manager.ScrollLeft + manager.VirtualWidth ||
				x < manager.ScrollLeft || 
				y > manager.ScrollTop + manager.VirtualHeight) 
			{
				Kill(0);
				return false;
			}

			oldX = x;
			oldY = y;

			// Hitting any enemy in the group, or a wall block in the middle of the body, ends the
			// shot with the spark effect (flag 1).
			if (enemy.GroupCollision(this).Count > 0)
			{
				Kill(1);
				return false;
			}

			yMove += yAccel;
			if (yMove > ySpeedMax) 
			{
				yMove = ySpeedMax;
			}
			double tx = x + charBodyWidth / 2;

			int middleBlock = manager.GetXYPointObject(tx, y + charBodyHeight * 0.5);
			if (manager.CheckWallBlock(middleBlock) > 0 ) 
			{
				Kill(1);
				return false;
			}

			int upperBlock = manager.GetXYPointObject(tx, y -1);

			int belowBlock = manager.GetXYPointObject(tx,y + manager.BlockHeight);


			// When the shot is falling onto a floor block, it is snapped above that block and
			// thrown upward by yJump. With BlockHeight 32 and y 100, y becomes floor(100/32 + 1) *
			// 32 - 5 - 1 = 122.
			if (yMove > 0 && manager.CheckFloorBlock(belowBlock) > 0 && 
				(y + yMove) % manager.BlockHeight > manager.BlockHeight - charBodyHeight) 
			{
				y = Math.Floor(y / manager.BlockHeight + 1 ) * manager.BlockHeight - charBodyHeight / 2 -1;
				yMove = -yJump;
			}

			// When the shot is rising, or near the top of its arc, and touches a block above, it
			// is pushed down to the next block line and given a small downward speed.
			if (yMove < yAccel && manager.CheckUpperBlock(upperBlock) > 0) 
			{
				y = Math.Floor((y-1)/manager.BlockHeight + 1) * manager.BlockHeight;
				yMove = 0.1;
			}
			x = x + xMove;
			y = y + yMove;
			return true;
		}
		public override int Kill() 
		{
			return Kill(0);
		}
		/// <summary>
		/// A positive eflag adds a HanabiEffect drawn 8 units left of and above the shot. Either
		/// way the slot becomes inactive and free for Call.
		/// </summary>
		public  int Kill(int eflag) 
		{
			active = false;
			alive = -1;
			if (eflag > 0 )
			{
				manager.CreateEffect(CharCode.HanabiEffect,x-8,y-8,0);
			}
			Visible = false;
			return alive;
		}
		public override int GetScore(int n)
		{
			// The points are shown as floating text at the shot's position before the base class
			// records them.
			manager.CreateMessage("" + n,x,y);
			return base.GetScore(n);
		}
		
	}

}
