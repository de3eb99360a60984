/*
 * Defines an enemy built on Chubo that uses the togeR image, sets registUpper and registPress, and
 * bounces higher. A negative option marks it as counted: it turns toward the player when the
 * player is to its right, adds one to EnemyParameter.LiveCannonCnt, and is removed once it leaves
 * the screen. Kill takes one off the count only for counted ones, and never lets it drop below 0.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace mylib
{
	class Toge : Chubo
	{
		bool tamagoFlag = false;
		public Toge(StageManager E,double xx , double yy , int code , int option)
			: base( E ,xx,yy,code,option)
		{
		}
		protected override void init(double xx, double yy,int option)
		{
			imgWalk = getImageID("img/togeR.gif");
			imgDie = getImageID("img/togeR.gif");
			Face = imgWalk;
			registUpper = 1;
			registPress = 1;

			yBounce = 25.1;
			charSpriteHeight = 38;
			if (option < 0) 
			{
				Player pl = manager.GetPlayerObject(0);
				if (pl.X > x) 
				{
					HFace = 1;
					xMove = Math.Abs(xMove);
				}
				inc();
				tamagoFlag = true;
			}

			SetSize();
		}
		void inc()
		{
			EnemyParameter.LiveCannonCnt++;
		}

		void dec()
		{
			if (EnemyParameter.LiveCannonCnt > 0)
			{
				EnemyParameter.LiveCannonCnt --;
			}
		}

		public override bool Action() 
		{
			if (alive < 0)
			{
				return false;
			}

			// When off screen, counted instances are killed, while others just skip the frame.
			if (manager.CheckScreen( this ) < 0) 
			{
				if (tamagoFlag) 
				{
					Kill(KillMode.Drop);
					return false;
				}
				return false;
			}

			innerTimer ++;
			basicMove();

			if (dropKillCheck()) 
				{
					Kill(KillMode.Drop);
					return false;

			}

			return true;
		}
		public override int Kill() 
		{
			return Kill(KillMode.Other);
		}

		public override int Kill(KillMode kmode) 
		{
			// The early return on an already dead enemy keeps the count from being decreased
			// twice.
			if (alive < 0) 
			{
				return -1;
			}
			if (tamagoFlag) 
			{
				dec();
			}
			return base.Kill(kmode);
		}
	}
}
