/*
 * Goal flag character: a 48 by 32 sprite with one fixed image, placed by Set relative to a tile
 * and hidden by Reset. It ignores collisions, and both Kill overloads just return 1 without
 * calling the base Kill, so the flag stays.
 */
using System;
namespace mylib
{
	
	
	internal class GoalFlag:MCharacter
	{
		public GoalFlag(StageManager E, double xx, double yy, int code, int option):base(E, xx, yy, code, option)
		{
		}
		
		protected override void  init(double xx, double yy, int option)
		{

			mind = Mind.Other;
			charBodyWidth = 48;
			charBodyHeight = 32;
			charSpriteWidth = 48;
			charSpriteHeight = 32;
			z = 99.0;
			
			yMove = 10;   //上昇速度

			imgWalk = getImageID("img/goalflag.gif");
			Face = imgWalk;
			
			Set(x, y, false, null);
			MoveTo(x, y);
		}
		
		public void  Set(double xx, double yy, bool v, ObjGroup group)
		{
			x = xx - charBodyWidth + manager.BlockWidth * 0.5;
			y = yy + manager.BlockHeight * 0.5;
			
			SetSize();
			
			MoveTo(x, y);
			Visible = v;
			
			if (group != null)
			{
				GroupEntry(group);
			}
		}
		
		public void  Reset()
		{
			Visible = false;
			// Moves it ten virtual screens up and to the left, away from the view.
			x = -manager.VirtualWidth * 10;
			y = -manager.VirtualHeight * 10;
		}
		
		public override bool Action()
		{
			innerTimer++;
			
			Face = imgWalk;
			
			return true;
		}
		
		public override bool OnCollision(MCharacter obj)
		{
			return false;
		}
		
		public override int Kill()
		{
			return 1;
		}
		
		public override int Kill(KillMode Kmode)
		{
			return 1;
		}
	}
}
