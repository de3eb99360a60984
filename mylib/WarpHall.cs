/*
 * Places an invisible warp trigger on a block cell, offset according to its code. When the player
 * touches it while pushing toward its facing, it hands the player its code and ID through
 * DokanWarp. Each warp takes the next ID from a static counter that Reset sets back to 0, and it
 * removes itself after one use.
 */
using System;

namespace mylib {
	class WarpHall : MCharacter {
		//siteji code
		// 241 :出現ワープ
		// 242 :土管 下部
		// 243 :土管 左部
		// 244 :土管 右部

		private static int warpIDcnt=0;

		private int warpID;

		private int mode=CharCode.DokanDown;
		public int WarpID
		{
			get { return warpID; }
		}

		public WarpHall(StageManager E , double xx , double yy , int code,int option)
			: base(E,xx,yy,code,option){
		}

		protected override void init(double xx ,double yy , int option)  {
			// Snaps to the block grid: with 16-wide blocks, 37 becomes 32.
			x=Math.Floor(xx/manager.BlockWidth)*manager.BlockWidth;
			y=Math.Floor(yy/manager.BlockHeight)*manager.BlockHeight;
			charBodyWidth=16;
			charBodyHeight=16;
			charSpriteWidth=16;
			charSpriteHeight=16;

			mode=charCode;
			switch(mode) {
				case CharCode.DokanUp:
					//levelWarp 
					hFace=0;
					vFace=-1;
					x+=manager.BlockWidth-charBodyWidth/2;
					y-=charBodyHeight/2;
					break;
				case CharCode.TsutaUp:
					//levelWarp 
					hFace=0;
					vFace=-1;
					x+=charBodyWidth/2;
					// Keeps the trigger at or below the stage top.
					if (y<0) y=0;
					break;

				case CharCode.DokanDown:
					//vertical warp
					hFace=0;
					vFace=1;
					x+=manager.BlockWidth-charBodyWidth/2;
					y+=manager.BlockHeight-charBodyHeight*0.2;
					break;
				case CharCode.DokanLeft:
					//horizon pipe1
					vFace=0;
					hFace=-1;
					x-=charBodyWidth/2;
					y+=manager.BlockHeight-charBodyHeight-6+2;
					break;
				case CharCode.DokanRight:
					//horizon pipe2
					vFace=0;
					hFace=1;
					x+=manager.BlockWidth-charBodyWidth/2-2;
					y+=manager.BlockHeight-charBodyHeight-6;
					break;
			}
			MoveTo(x,y);
			warpID=warpIDcnt++;
			
			Visible=false;
			sprite.BitmapID=0;
			SetSize();
		}

		public static void Reset() {
			warpIDcnt=0;
		}
		public override bool Action() {
			innerTimer++;
			return true;
		}

		public override bool OnCollision(MCharacter m) {
			if (m.Mind==Mind.Player) {
				Player p=(Player) m;
				//方向キー判定
				if (p.GamePad.X*hFace>0 || p.GamePad.Y*vFace>0) {
					//Player set position...
					if (vFace==0) {//左右移動
						p.Y=y+charBodyHeight-p.Height;
						p.YMove=-0.01;
					}else if (hFace==0){//上下移動
						p.XMove=0;
						// If the player's box leaves part of the trigger uncovered on one side, it
						// is moved to line up with that edge.
						if (p.X>x) {
							p.X=x;
						}else if (p.X+p.Width<x+charBodyWidth) {
							p.X=x+charBodyWidth-p.Width;
						}
					}

					p.DokanWarp(mode,warpID);
					Kill();
				}
			}
			return false;
		}
		
	}

}
