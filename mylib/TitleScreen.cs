/*
 * Runs the title screen as an attract loop. It scrolls each listed stage to the right by xMove per
 * frame with its enemies active, and overlays the logo and scrolling help messages. Near the end
 * of a stage it raises env.Mozaic until the next stage loads, then lowers it again. Action calls
 * init lazily on the first frame after each start. When the A or B button is pressed it returns
 * EnvManager.Gaming and clears initFlag; otherwise it returns EnvManager.Title.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;

namespace mylib
{
	class TitleScreen
	{
		EnvManager env;
		Font infoFont;
		Font logoFont;
		Font smallFont;
		Sprite  spr;
		GamePad pad;

		Sprite  logo;
		Player pl;
		MCharacter prompt;
		MCharacter jumpHelp;
		MCharacter dashHelp;
		MCharacter credit;

		public int Mozaic { get { return mozaic; } }


		public int innerTimer = 0;
		int mozaic = 30;
		bool initFlag = false;

		string[] stage = new string[] {
			"stage1-1.txt",
			"stage1-2.txt",
			"stage1-3.txt",
			"stage1-4.txt",
			"stage2-1.txt",
			"stage2-2.txt",
			"stage2-3.txt",
			"stage2-4.txt",
			"stage3-1.txt",
			"stage3-2.txt",
			"stage3-3.txt",
			"stage3-4.txt",
			"stage4-1.txt",
			"stage4-2.txt",
			"stage4-3.txt" };

		int ptr = 0;
		double xMove = 3;

		public TitleScreen(EnvManager E,GamePad P)
		{
			env = E;
			pad = P;

			spr = new Sprite();
			logo = new Sprite();
			logo.BitmapImageName = "img/logo.gif";
			logo.SetSize(384,150);
			logo.Visible = true;
			logo.Opacity = 0.8;
			logo.Z = 150;

		}


		void resetFont()
		{
			float h = (float)env.ScreenHeight;

			// Font sizes follow the screen height; for a height of 480 they are 19.2, 24 and about
			// 13.7. resetFont runs only once, because init checks infoFont first.
			infoFont = new Font("ＭＳ ゴシック", h / 25,FontStyle.Bold);
			logoFont = new Font("Impact", h / 20,FontStyle.Bold);
			smallFont = new Font("ＭＳ ゴシック", h / 35,FontStyle.Bold);
		}

		public void init() 
		{
			if (infoFont == null) 
			{
				resetFont();
			}

			// Every visit to the title restarts from the first stage. Fonts are created above,
			// before nextStage needs them for its messages.
			ptr = 0;
			nextStage();
			env.Mozaic = 0;

			// padはresetしないと最初から UP扱いになる
			pad.Reset();

			env.ClsFlag = true;

		    pl = env.GetPlayerObject();
			pl.Visible = false;
			initFlag = true;


		}

		public void nextStage() 
		{
			env.ScrollLeft = 0;
			env.ScrollTop = 0;
			env.Enemies.Clear();
			env.Others.Clear();
			env.Effects.Clear();
			// Enemies, other objects and effects are cleared before the next stage loads, so
			// nothing carries over between stages.
			env.LoadStage(stage[ptr]);

			env.SetVirtualScreenSize(512,424);
			env.CreateStageObjects();
			
			prompt = env.CenterMessage("PRESS ANY BUTTON",430,3000,logoFont);
			prompt.XMove = xMove;
			prompt.Y = 350;
			
			jumpHelp = env.CenterMessage("[X] or [SHIFT] or [SPACE] - ジャンプ",440,3000,infoFont);
			jumpHelp.XMove = xMove;
			jumpHelp.Y = 250;
					
			dashHelp = env.CenterMessage("[C] or [Z] or [CTRL] - ダッシュ＆ファイアー",440,3000,infoFont);
			dashHelp.XMove = xMove;
			dashHelp.Y = 300;

			credit = env.CenterMessage("（ ´∀｀）2004 - Hanako Yamada <hanako@game-author.example> 山田 花子",400,3000,smallFont);
			credit.XMove = xMove;

			logo.SetSize(384,170);

			// After the last entry (index 14), (14 + 1) % 15 wraps back to 0.
			ptr = (ptr + 1) % stage.Length;

		}


		/// <summary>
		/// 戻り値：0ゲーム本編に進む、2明合の動きは継続
		/// </summary>
		/// 
		public int Action(Graphics g) 
		{
			if (!initFlag) 
			{
				init();
			}

			innerTimer ++;
			env.ScrollLeft += xMove;
			// Within 2048 of the scroll limit, the mosaic grows by 1 per frame. When it passes 50
			// the next stage loads and the mosaic is held at 50. On the new stage the scroll
			// starts at 0, so the else branch counts it back down to 0 over 50 frames.
			if (env.ScrollLeft  > env.ScrollXmax - 2048) 
			{
				env.Mozaic += 1;
				if (env.Mozaic > 50)
				{
					nextStage();
					env.Mozaic = 50;
				}
			}
			else if (env.Mozaic > 0) 
			{
				env.Mozaic -= 1;
			}

			// The prompt blinks, showing for 15 of every 30 frames.
			prompt.Visible =  innerTimer % 30 < 15;

			// The hidden player is kept at the centre of the view before CallEnemy runs.
			pl.X = env.ScrollLeft + env.VirtualWidth / 2;
			pl.Y = env.ScrollTop + env.VirtualHeight / 2;
			env.CallEnemy();

			logo.MoveTo(env.ScrollLeft + 64,env.ScrollTop + 60) ;
			logo.DrawEntry();
			
			try 
			{
				env.Enemies.Action();
				env.Others.Action();
				env.Effects.Action();

			}
			catch (Exception e)
			{
				// Exceptions from object actions are logged and then ignored, so the title loop
				// keeps running.
				env.DBG("Exception" + e);
			}
			
			if (padCheck()) 
			{
				initFlag = false;
				pl.Visible = true;
				return EnvManager.Gaming;
			}
			return EnvManager.Title;

		}
		bool padCheck()
		{
			if (pad.ButtonA != 0 || pad.ButtonB !=0) 
			{
				return true;
			}
			return false;

		}

	}


}
