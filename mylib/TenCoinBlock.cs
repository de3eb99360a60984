/*
 * A temporary block that pays a coin each time a player hits it from below. After maxcnt (120)
 * frames it removes itself and leaves a hidden coin block tile in its grid cell. init snaps the
 * block to the block grid and uses option both as the block code and to choose its image.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace mylib
{
	class TenCoinBlock : MCharacter 
	{
		int blockCode = 1;
		int maxcnt = 120;


		public TenCoinBlock(StageManager E,double xx , double yy , int code , int option)
			: base( E ,xx,yy,code,option)
		{
		}
		protected override void init(double xx, double yy,int option)
		{
			// Snaps to the grid; with BlockWidth 32, xx 100 gives x 96.
			x = Math.Floor(xx / manager.BlockWidth) * manager.BlockWidth;
			y = Math.Floor(yy / manager.BlockHeight) * manager.BlockHeight;

			Z = Zindex.BasicZ;
			xMove = 0;
			yMove = -8;
			xAccel = 0;
			yAccel = 2.0;


			charBodyWidth = (int)Math.Floor(manager.BlockWidth);
			charBodyHeight = (int)Math.Floor(manager.BlockHeight);

			charSpriteWidth = (int)Math.Floor(manager.BlockWidth);
			charSpriteHeight = (int)Math.Floor(manager.BlockHeight -1);

			verticalAlign = Valign.Middle;

			SetSize();
			Visible = true;

			x += cSprX;

			blockCode = option;


			imgWalk = getImageID( manager.GetBlockImageName(option ) );
			Face = imgWalk;

		}

		public override bool Action()
		{
			innerTimer ++;
			if (innerTimer > maxcnt ) 
			{
				Kill();
				return false;
			}

			return true;
		}

		public override bool OnCollision(MCharacter m)
		{

			if (alive < 0) 
			{
				return false;
			}
			if (m.Mind!=Mind.Player)
			{
				return false;
			}
			// The hit counts only when the player is moving up and is below the block's top edge.
			// Then a coin is awarded, a bounce block with the same code and a coin effect appear,
			// and the player is placed under the block and set falling slowly.
			if (m.YMove < 0 && m.Y > y ) 
			{
				m.GetItem(ItemCode.Coin);
				MCharacter destC = manager.CreateObject(CharCode.BounceBlock,x,y,blockCode);
				destC.SetMaster(m);
				manager.CreateEffect(CharCode.BounceCoinEffect,x,y,0);
				m.Y = y + charBodyHeight;
				m.YMove = 0.1;
			}
			return true;
		}
		public override int Kill()
		{
			return Kill(KillMode.Other);
		}
		public override int Kill(KillMode kmode)
		{
			if (alive < 0) 
			{
				return -1;
			}
			// Killing the block writes a hidden coin block into its grid cell, and a second kill returns
			// early without changing the tile.
			manager.SetXYPointObject(x,y,Blocks.HiddenCoinBlockA,WriteMode.All);
			return base.Kill(kmode);
		}

	}


}
