/*
 * Draws a fading afterimage of another character. SetMaster copies the master's face, facing, size
 * and position, places the copy 0.1 behind it at half opacity, and sets a life of 10 frames.
 * Action then sinks the copy a further 0.1 each frame and kills it once innerTimer passes that
 * count.
 */
using System;
using System.Windows.Forms;

namespace mylib
{
	public class ShadowCharacter : EffectObject
	{
		public ShadowCharacter(
			StageManager E,double xx , double yy , int code , int option)
			: base( E ,xx,yy,code,option)
		{
		}
		protected override void init(double xx, double yy,int option)
		{
		}

		public override void SetMaster(MCharacter m) 
		{
			master = m;

			Face = master.Face;
			HFace = master.HFace;
			VFace = master.VFace;
			charBodyWidth = master.Width;
			charBodyHeight = master.Height;
			charSpriteWidth = master.SpriteWidth;
			charSpriteHeight = master.SpriteHeight;
			x = master.X;
			y = master.Y;
			z = master.Z - 0.1;
			actionCnt = 10;

			sprite.Opacity = 0.5;

		}

		public override bool Action()
		{
			if (alive < 0) 
			{
				return false;
			}

			innerTimer ++;
			if (innerTimer > actionCnt) 
			{
				Kill(KillMode.Other);
			}
			z -= 0.1;
			return true;
		}


	}
}
