/*
 * Thrown hammer: it flies at a fixed horizontal speed with falling speed capped at ySpeedMax, and
 * is killed once CheckScreen reports it off screen. It collides only with the player, damaging
 * them and showing GA!! unless the player is a ghost.
 */
using System;
namespace mylib
{
	/// <summary> 
	/// ハンマー<br> 
	/// </summary>
	internal class Hammer:Chubo
	{
		
		public Hammer(StageManager E, double xx, double yy, int code, int option):base(E, xx, yy, code, option)
		{
		}
		
		protected override void  init(double xx, double yy, int option)
		{

			xAccel = 0.0;
			xMove = EnemyParameter.HammerObject_xMove;
			yAccel = EnemyParameter.HammerObject_yAccel;
			yMove = EnemyParameter.HammerObject_yMove;
			ySpeedMax = EnemyParameter.HammerObject_ySpeedMax;
			imgWalk = getImageID(EnemyParameter.HammerObject_imgWalk);
			imgDie = imgWalk;
			Face = imgWalk;
			charBodyWidth = 8;
			charBodyHeight = 8;
			charSpriteWidth = 16;
			charSpriteHeight = 16;
			
			verticalAlign = Valign.Middle;
			
			if (option < 0)
			{
				// A negative option throws it left, whatever the sign of the configured speed.
				xMove = -(System.Math.Abs(xMove));
			}
			
			SetSize();
		}
		
		public override bool Action()
		{
			if (alive < 0)
			{
				return false;
			}
			
			if (manager.CheckScreen(this) < 0)
			{
				Kill(KillMode.Drop);
				return false;
			}
			
			innerTimer++;
			
			// xAccel is 0, so only yMove changes: gravity is added every frame and then capped.
			xMove = xMove + xAccel;
			yMove = yMove + yAccel;
			
			if (yMove > ySpeedMax)
			{
				yMove = ySpeedMax;
			}
			
			x = x + xMove;
			y = y + yMove;
			
			return true;
		}
		
		public override bool OnCollision(MCharacter obj)
		{
			
			if (alive < 0)
			{
				return false;
			}
			if (obj.Alive < 0)
			{
				return false;
			}
			
			if (manager.CheckScreen(this) < 0)
			{
				return false;
			}
			
			if (obj.Mind == Mind.Player)
			{
				obj.Damage(this);
				if (obj.Ghost == false)
				{
					manager.CreateMessage("GA!!", x, y);
				}
			}
			
			return true;
			
		}
		
		/// <summary>
		/// Non-player objects get false here without reaching the base check.
		/// </summary>
		public override bool Collision(MCharacter obj)
		{
			if (obj.Mind != Mind.Player)
			{
				return false;
			}
			return base.Collision(obj);
		}
	}
}
