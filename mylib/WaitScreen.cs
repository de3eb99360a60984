/*
 * Shows the waiting screens around play: a logo, a pre-level card with world, lives and stage
 * texts, and a game-over card with scores. A Set method selects one, puts the manager in Waiting
 * mode, resets the pad, starts a countdown and queues the mode that follows, building the fonts on
 * first use. Each Action call counts down and returns the manager's current mode until A or B is
 * pressed or the count ends, and then returns the queued mode. Draw renders the selected screen
 * with Direct3D, measuring text with GDI+.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace mylib {
	class WaitScreen {

		public const int Logo=1;
		public const int Info=2;
		public const int Gameover=3;
		public const int Title=100;

		private EnvManager manager;
		private int innerTimer;
		private int mode;
		private int nextMode;
		/// <summary>
		/// Counts down once per Action call; at zero or below, Action returns nextMode.
		/// </summary>
		private int waitTimer;
		/// <summary>
		/// Transition amount read through Mozaic: set on entry, lowered afterwards, and raised
		/// again by moz as the countdown nears its end.
		/// </summary>
		private int mozaic;

		private System.Drawing.Font infoFont;
		private System.Drawing.Font logoFont;
		private Microsoft.DirectX.Direct3D.Font dxInfoFont;
		private Microsoft.DirectX.Direct3D.Font dxLogoFont;
		private int gameoverFlag;

		/// <summary>
		/// srcRect and center keep their zero origin, so images are drawn whole from their top-left
		/// corner.
		/// </summary>
		private Point point;
		private Rectangle srcRect;
		private Matrix scaleMatrix;
		private Vector3 center;
		private Vector3 pos;

		public WaitScreen(EnvManager E) {
			manager = E;
		}

		public int Mozaic {
			get { return mozaic; }
		}

		/// <summary>
		/// Sizes follow screen height: 480 pixels gives 24 for info text and 32 for the logo.
		/// </summary>
		private void initFont() {
			double sh=manager.ScreenHeight;
			infoFont = new System.Drawing.Font("ＭＳ ゴシック",(float)sh/20,FontStyle.Bold );
			logoFont = new System.Drawing.Font("ＭＳ ゴシック",(float)sh/15,FontStyle.Bold );

			dxInfoFont = new Microsoft.DirectX.Direct3D.Font(manager.DxDevice,infoFont);
			dxLogoFont = new Microsoft.DirectX.Direct3D.Font(manager.DxDevice,logoFont);


		}

		public int Action() {
			int r=0;
			innerTimer++;
			waitTimer--;
			switch(mode) {
				case Logo:
					r=actLogo();
					break;
				case Info:
					r=actInfo();
					break;
				case Gameover:
					r=actGameover();
					break;
				// Mode is still 0 before any Set call, so no screen runs and 0 is returned.
				default:
					return 0;
			}

			if (r!=0) return nextMode;	//ユーザー操作

			if (waitTimer<=0) return nextMode;

			return manager.Mode;
		}

		public void Draw(Graphics g) {
			switch(mode) {
				case Logo:
					drawLogo(g);
					break;
				case Info:
					drawInfo(g);
					break;
				case Gameover:
					drawGameover(g);
					break;
				default:
					break;
			}		
		}








		/// <summary>
		/// The logo lasts tm Action calls, then leads to the title; drawLogo lowers mozaic by one
		/// per draw.
		/// </summary>
		public void SetLogoMode(Graphics g, int tm) {
			if (infoFont == null) initFont();
			manager.ClsFlag = true;
			manager.GetGamePad().Reset();
			mode=Logo;
			manager.Mode=EnvManager.Waiting;
			waitTimer=tm;
			mozaic=0;
			nextMode=EnvManager.Title;
			mozaic=50;
		}
		private int actLogo() {
			if (padCheck()) {
				mozaic=0;
				return 1;
			}else{
				return 0;
			}
		}
		private int drawLogo(Graphics g) {
			manager.DxDevice.Clear(Microsoft.DirectX.Direct3D.ClearFlags.Target,System.Drawing.Color.White,1,0);

			if (mozaic>0) mozaic--;
		    string str="スーパーマリョーワールド(仮)";
			float h=logoFont.Height;
			float w=g.MeasureString(str,logoFont).Width;
			drawText(str,(manager.ScreenWidth-w)/2,(manager.ScreenHeight-h)/2,Color.Blue,dxLogoFont);

			return 0;
		}



		public void SetInfoMode(Graphics g , int tm) {
			if (infoFont==null) initFont();
			manager.ClsFlag = true;
			manager.GetGamePad().Reset();
			mode=Info;
			manager.Mode=EnvManager.Waiting;
			waitTimer=tm;
			mozaic=30;
			nextMode=EnvManager.Gaming;
		}
		private int actInfo() {
						moz(30);
			if (padCheck()) {
				mozaic=30;
				return 1;
			}else{
				return 0;
			}
		}
		private int drawInfo(Graphics g) {
			manager.DxDevice.Clear(Microsoft.DirectX.Direct3D.ClearFlags.Target,System.Drawing.Color.Black,1,0);
			Player p=manager.GetPlayerObject();
			string str;
			float h=infoFont.Height;
			float w;

			str="WORLD "+manager.GetWorldNumber()+" - "+manager.GetAreaNumber() ;
			w=g.MeasureString(str,infoFont).Width;
			drawText(str,(manager.ScreenWidth-w)/2,manager.ScreenHeight*0.4,Color.White,dxInfoFont);
			string l=null;
			// Lives above 15 are shown as a fixed text instead of the number.
			if (p.Life>15) l="人大杉"; else l=""+p.Life;
			str="   x   "+l;
			float ww=g.MeasureString(str,infoFont).Width;
			// Right-aligns the lives text with the world line: its left edge is the world line's
			// left plus w minus its own width ww.
			drawText(str,(manager.ScreenWidth-w)/2+w-ww,manager.ScreenHeight*0.6+h/2,Color.White,dxInfoFont);
			int n=manager.GetImageID("img/PLstandR.gif");
			drawImage(n,(manager.ScreenWidth-w)/2,manager.ScreenHeight*0.6+
				p.SpriteHeight*manager.DrawY*0.5,
				p.SpriteWidth*manager.DrawX,p.SpriteHeight*manager.DrawY);

			str="NOW LOADING...";
			w=g.MeasureString(str,infoFont).Width;
			drawText(str,(manager.ScreenWidth-w),manager.ScreenHeight-h,Color.White,dxInfoFont);

			str=manager.GameStage.InfoText1;
			w=g.MeasureString(str,infoFont).Width;
			drawText(str,(manager.ScreenWidth-w)/2,manager.ScreenHeight*0.2,Color.Cyan,dxInfoFont);

			str=manager.GameStage.InfoText2;
			w=g.MeasureString(str,infoFont).Width;
			drawText(str,(manager.ScreenWidth-w)/2,manager.ScreenHeight*0.8,Color.Cyan,dxInfoFont);


			return 0;
		}



		/// <summary>
		/// flag 1 gives drawGameover a blue background; any other value gives red.
		/// </summary>
		public void SetGameoverMode(Graphics g , int tm ,int flag) {
			if (infoFont==null) initFont();
			gameoverFlag=flag;
			manager.ClsFlag = true;
			manager.GetGamePad().Reset();
			mode=Gameover;
			manager.Mode=EnvManager.Waiting;
			waitTimer=tm;
			mozaic=5;
			// After game over, a press or timeout leads back to the title.
			nextMode=EnvManager.Title;
		}

		private int actGameover() {
						moz(30);
			if (padCheck()) {
				manager.ClsFlag=true;
				mozaic=30;
				return 1;
			}else{
				return 0;
			}
		}


		private int drawGameover(Graphics g) {
			if (gameoverFlag==1) {
				manager.DxDevice.Clear(Microsoft.DirectX.Direct3D.ClearFlags.Target,Color.Blue,1,0);
			}else{
				manager.DxDevice.Clear(Microsoft.DirectX.Direct3D.ClearFlags.Target,Color.Red,1,0);
			}
			Player p=manager.GetPlayerObject();

			string str="  *  G A M E    O V E R  *  ";
			float h=infoFont.Height;
			float w=g.MeasureString(str,infoFont).Width;
			drawText(str,(manager.ScreenWidth-w)/2,manager.ScreenHeight*0.4,Color.White,dxInfoFont);

			// Scores are right-aligned to the banner width w, with their labels at its left edge.
			string l=""+p.Score;
			float ww=g.MeasureString(l,infoFont).Width;
			drawText("SCORE",(manager.ScreenWidth-w)/2,manager.ScreenHeight*0.6,Color.White,dxInfoFont);
			drawText(l,(manager.ScreenWidth-w)/2+w-ww,manager.ScreenHeight*0.6,Color.White,dxInfoFont);

			l=""+manager.HiScore;
			ww=g.MeasureString(l,infoFont).Width;
			drawText("HI SCORE",(manager.ScreenWidth-w)/2,manager.ScreenHeight*0.6+h*2,Color.White,dxInfoFont);
			drawText(l,(manager.ScreenWidth-w)/2+w-ww,manager.ScreenHeight*0.6+h*2,Color.White,dxInfoFont);
	
			return 0;
		}















		/// <summary>
		/// Once waitTimer drops below m, mozaic is m minus it (m 30 with 10 left gives 20),
		/// reaching 30 at zero; before that it drops by 2 per call while positive.
		/// </summary>
		private void moz(int m) {
			if (waitTimer<m) {
				mozaic=m-waitTimer;
				return;
			}
			if (mozaic>0) mozaic-=2;
		}

		private bool padCheck() {
			GamePad gp=manager.GetGamePad();
			if (gp.ButtonA!=0 || gp.ButtonB!=0) return true;
			return false;
		}



		private int r(double x) { return (int) Math.Round(x); }
		private void setP(double x,double y) { point.X=r(x);point.Y=r(y); }




		/// <summary>
		/// Rounds the position to whole pixels before drawing through the manager's Direct3D
		/// sprite.
		/// </summary>
		private void drawText(string str, double x, double y,Color col,Microsoft.DirectX.Direct3D.Font dxFont) {
			setP(x,y);
			dxFont.DrawText(manager.DxSprite,str,point,col);
		}



		/// <summary>
		/// The sprite transform scales the position too, so the position is divided by the scale
		/// first: a 16-pixel image drawn 32 wide has scale 2, and x 100 becomes 50, which lands at
		/// 100.
		/// </summary>
		private void drawImage(int imageID, double x, double y, double w, double h) {
			System.Drawing.Image img=manager.GetImageData(imageID);
			Microsoft.DirectX.Direct3D.Texture tex=manager.GetTextureData(imageID);


			double wWidth=w/img.Width,wHeight=h/img.Height;

			srcRect.Width=img.Width;
			srcRect.Height=img.Height;

			pos.X=(int)Math.Round(x/wWidth);
			pos.Y=(int)Math.Round(y/wHeight);
			pos.Z=1.0f;

			scaleMatrix.Scale((float)wWidth,(float)wHeight,0.0f);
			manager.DxSprite.Transform=scaleMatrix;

			manager.DxSprite.Draw(tex,srcRect,center,pos,Color.FromArgb(255,255,255,255));

			// Restores unit X and Y scale so later draws on the shared sprite are not stretched.
			scaleMatrix.Scale(1,1,0.0f);
			manager.DxSprite.Transform=scaleMatrix;


		}




	}
}
