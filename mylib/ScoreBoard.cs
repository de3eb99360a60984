/*
 * Draws the status line (world, lives, coins, scores and timer) through a Direct3D font and
 * sprite. Init must run first: it measures the fixed labels with the given GDI Graphics and
 * creates the Direct3D font, sprite and coin texture that Draw uses. Draw places each column as a
 * fraction of 98% of the screen width, inside one sprite Begin/End pair. Dispose releases the
 * Direct3D font and sprite.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using mylib;

namespace mylib
{
	class ScoreBoard 
	{
		StageManager manager;
		System.Drawing.Font font;
		Brush brush;
		Brush brushY;
		Brush brushR;
		float fontHeight;
		float worldWidth;
		float maryoWidth;
		float coinWidth;
		float hiscWidth;
		float scoreWidth;
		float timeWidth;
		Image kinta;
		float kintaWidth;

		Microsoft.DirectX.Direct3D.Sprite dxSprite;
		Microsoft.DirectX.Direct3D.Font dxFont;
		Point point;
		Texture kintaTX;

		Color color;
		Color colorY;
		Color colorR;

		public ScoreBoard(StageManager E)
		{
			manager = E;
			color = Color.White;
			colorY = Color.Yellow;
			colorR = Color.Red;
		}




		public void Init(Graphics  g ,System.Drawing.Font f ,Brush b)
		{
			font = f;
			brush = b;
			fontHeight = font.Height;
			worldWidth = getWidth(g,"WORLD");
			maryoWidth = getWidth(g,"MARYO");
			coinWidth = getWidth(g,"COIN");
			hiscWidth = getWidth(g,"HI-SCORE");
			scoreWidth = getWidth(g,"SCORE");
			timeWidth = getWidth(g,"TIME");
			kinta = manager.GetImage("img/coinA.gif");
			kintaWidth = getWidth(g,"0") + 5;

			dxFont = new Microsoft.DirectX.Direct3D.Font(manager.DxDevice,font);
			dxSprite = new Microsoft.DirectX.Direct3D.Sprite(manager.DxDevice);

			kintaTX = manager.GetTextureData(manager.GetImageID("img/coinA.gif"));


		}
		
		
		/// <summary>
		/// Measures with the font stored by Init, so it cannot be used before Init.
		/// </summary>
		float getWidth(Graphics  g, string s) 
		{
			return g.MeasureString(s,font).Width;
		}


		public void Draw(Graphics g ,Player p,int hiScore)
		{
			Color col = color;
			dxSprite.Begin(SpriteFlags.AlphaBlend);
			// Text turns yellow while the player has fire power.
			if (p.Fire) 
			{
				col = colorY;
			}


			int wno = manager.GetWorldNumber();
			int ano = manager.GetAreaNumber();

			// mw is an int, so the column math below uses integer division; with ScreenWidth 640,
			// mw = 627 and mw / 10 = 62.
			int mw = (int)Math.Round(manager.ScreenWidth * 0.98);
			float x = 0;
			float y = fontHeight;

			float w = 0;
			float w2 = 0;

			// World
			w = worldWidth;
			w2 = getWidth(g, "" + wno + "-" + ano);
			x = mw / 10 - w / 2;
			drawText("WORLD",x,0 , col);
			drawText("" + wno + "-" + ano, x + (w-w2) / 2 ,y, col);

			// Mario
			w = maryoWidth;
			w2 = getWidth(g, "" + p.Life);
			x = mw / 5 + mw / 10 - w / 2;
			drawText("MARYO",x,0 , col);
			// The life count is right-aligned under the label, while the world number above is
			// centred under its label.
			drawText("" + p.Life, x + (w-w2) ,y, col);

			
			// coin
			w = coinWidth;
			w2 = getWidth(g, "" + p.Coin);

			x = mw*2 / 5 - w / 2 + mw / 10 - w / 2;
			drawText("COIN",x,0 , col);
			drawText("" + p.Coin, x + (w-w2) ,y, col);
			// The coin icon sits just left of the coin column on the value row, kintaWidth wide
			// and one font height tall.
			drawKinta(x - kintaWidth / 3, y,kintaWidth,y);

			// hi-score / score

			w = hiscWidth;
			w2 = scoreWidth;
			x = mw*4 / 5 - w / 2;
			drawText("HI-SCORE",x,0 , col);
			drawText("SCORE",x + (w-w2) ,y, col);

			// Both score numbers are right-aligned to the mw edge.
			x = mw;
			w = getWidth(g, hiScore.ToString());
			w2 = getWidth(g, p.Score.ToString());
			drawText(hiScore.ToString(),x-w ,0, col);
			drawText(p.Score.ToString(),x-w2,y , col);

			// time
			w = timeWidth;
			w2 = getWidth(g, manager.GameTimer.ToString());
			x = mw * 3 / 5 - w + mw / 10 - w / 2;
			// The colour switch is left in place after this, so it is the last change Draw makes
			// and affects only the TIME label and value.
			if (manager.GameTimer < 100) 
			{
				col = colorR;
			}
			drawText("TIME",x,0 , col);
			drawText(manager.GameTimer.ToString(), x + (w-w2) ,y, col);
			
			dxSprite.End();

		}

		public void Dispose()
		{
			if (dxFont != null) 
			{
				dxFont.Dispose();
			}
			if (dxSprite != null) 
			{
				dxSprite.Dispose();
			}
		}

		int r(double b)
		{
			return (int)Math.Round(b);
		}
		void setP(double x,double y)
		{
			point.X = r(x);
			point.Y = r(y);

		}
		void drawText(string str, double x , double y, Color col)
		{
			setP(x,y);
			dxFont.DrawText(dxSprite,str,point,col);



		}

		Rectangle srcRect;
		Matrix scaleMatrix;
		Vector3 center;
		Vector3 pos;
		void drawKinta(double x, double y, double w,double h)
		{
			// The sprite transform scales the position as well as the image, so the target
			// position is divided by the scale. The identity scale is restored afterwards so that
			// text drawn later with dxSprite is not stretched.
			double tableX = w / kinta.Width;
			double tableY = h / kinta.Height;;
			srcRect.Width = kinta.Width;
			srcRect.Height = kinta.Height;
			pos.X = (int)Math.Round(x / tableX);
			pos.Y = (int)Math.Round(y / tableY);
			pos.Z = 1;
			scaleMatrix.Scale((float)tableX,(float)tableY,0);
			dxSprite.Transform = scaleMatrix;
			dxSprite.Draw(kintaTX,srcRect,center,pos,Color.FromArgb(255,255,255,255));
			scaleMatrix.Scale(1,1,0);
			dxSprite.Transform = scaleMatrix;


		}

	}
}
