/*
 * Hosts the game in a form. Main stores the arguments and runs the form. The constructor creates a
 * Direct3D device (fullscreen when any argument is given), chooses a local or remote data
 * location, builds the EnvManager and starts a 30 ms timer. Each tick runs the environment's
 * action, scroll and draw steps, then copies its buffer into the client area, letterboxed to the
 * virtual screen's aspect. cpuLock is the shared gate that stops ticks during construction, device
 * loss and disposal and keeps action from re-entering. Keyboard and joypad both write into the
 * environment's GamePad; Enter toggles fullscreen by resetting the device.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Font = System.Drawing.Font;

namespace mylib
{
	internal class WinMain : Form
	{
		private GamePad gamePad;
		private EnvManager env;
		private System.Windows.Forms.Timer gameTimer;

		/// <summary>
		/// Static because Main sets it before the constructor reads argv.Length.
		/// </summary>
		static string[] argv;

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		public static void Main(string[] args)
		{
			argv = args;
			Console.WriteLine("Maryo World!");
			WinMain win = new WinMain();
			win.Text="\"SUPER MARYO WORLD\" - .NET Framework";
			Application.Run(win);
		}
		
		/// <summary>
		/// Starts true so action and draw do nothing until the constructor finishes.
		/// </summary>
		bool cpuLock=true;
		string codeBase = AppDomain.CurrentDomain.BaseDirectory; 
		string webCodeBase = "http://www.gamedata.example/users/player/";
		bool isDisposing = false;
		bool isDisposed  = false;

		private JoyPad joyPad = null;

		Graphics formGraphics;
		EventHandler onLost=null;
		EventHandler onReset=null;
		Device device=null;
		bool fullscreen=false;
		bool lostflag=false;

		public WinMain()
		{
			ClientSize=new Size(400, 300);
			ClientSize=new Size(640, 480);

			// The device must exist before initEnv, which passes it to EnvManager.
			initMDX(argv.Length>0);

			try{
				// When the base is not already a web location and stage0.txt is missing from the
				// working directory, data is read from the web base instead; exceptions are logged
				// and startup continues, leaving joyPad null if its creation threw.
				if(codeBase.IndexOf("http://")<0) {
					if(!System.IO.File.Exists("stage0.txt")) {
						Console.WriteLine("データファイルが見つからないため、Webから読み込みます");
						codeBase = webCodeBase;
					}
					joyPad = new DXJoyPad(this);
					Console.WriteLine("Joypad=" + joyPad.Enabled);
				}
			}catch(FileNotFoundException ex) {
				Console.WriteLine("WinMain:FileNotFoundException"+ex);
			}catch(Exception ex) {
				Console.WriteLine("WinMain:Exception"+ex);
			}

			// Used by each timer tick; nearest-neighbour scaling keeps pixels sharp, and OnResize
			// recreates it.
			formGraphics = CreateGraphics();
			formGraphics.SmoothingMode     = SmoothingMode.None;
			formGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;

			SetStyle(ControlStyles.AllPaintingInWmPaint|
					ControlStyles.DoubleBuffer|
					ControlStyles.UserPaint, true);

			initEnv(gamePad);
			env.Start();

			gameTimer = new System.Windows.Forms.Timer();
			gameTimer.Tick += new EventHandler(GameTimerEvent);
			// 30 ms gives roughly 33 ticks a second, subject to the timer's resolution.
			gameTimer.Interval = 30;
			gameTimer.Start();

			GotFocus += new EventHandler(OnFocus);
			LostFocus += new EventHandler(OnBlur);

			cpuLock=false;
		}

		void initEnv(GamePad gp)
		{
			// The height is three quarters of the width, so a 640-wide client gives a 640x480
			// buffer.
			env = new EnvManager(codeBase, ClientRectangle.Width, ClientRectangle.Width*3/4, device);

			// The pad is taken from env so that keyboard and joypad input reach the environment.
			gamePad = env.GetGamePad();
			env.SetVirtualScreenSize(SystemConfig.DefaultVScreenWidth, SystemConfig.DefaultVScreenHeight);
			env.SetGameFont(new Font("Impact", (float)(env.ScreenHeight/18), FontStyle.Bold)   ,Color.White);
			env.SetScoreFont(new Font("ＭＳ ゴシック", (float)(env.ScreenHeight/30), FontStyle.Bold), Color.White);
			env.SetInfoFont(new Font("ＭＳ 明朝",    (float)(env.ScreenHeight/12), FontStyle.Bold), Color.White);
			Player player = env.GetPlayerObject();
			player.PlayerDamage += new PlayerDamageHandler(OnPlayerDamage);
		}

		void action()
		{
			// The check-and-set keeps a tick from running action while another is still inside it.
			if(cpuLock) return;
			cpuLock = true;

			joyCheck();

			env.Action();
			env.Scroll();
			env.Draw();

			cpuLock = false;
		}

		void joyCheck() {
			if(joyPad==null) return;
			// While the joypad is enabled it overwrites both buttons and both axes each tick,
			// replacing key states set since the last tick.
			if(joyPad.Enabled) {
				joyPad.GetData();
				gamePad.ButtonA = joyPad.ButtonA;
				gamePad.ButtonB = joyPad.ButtonB;

				gamePad.X = joyPad.X;
				gamePad.Y = joyPad.Y;
			}
		}

		void OnPlayerDamage(int damage, MCharacter m) {
			env.DBGn("damage!");
		}

		/// <summary>
		/// Scales the virtual screen by the smaller ratio and centres it: a 960x480 client over
		/// 320x240 gives ratios 3 and 2, so w=640 and left=(960-640)/2=160.
		/// </summary>
		void draw(Graphics g) {
			if(cpuLock) return;
			int w = ClientRectangle.Width;
			int h = ClientRectangle.Height;
			double wr = w/env.VirtualWidth;
			double hr = h/env.VirtualHeight;
			if(wr<hr) {
				h = (int) Math.Round(wr*env.VirtualHeight);
			} else {
				w = (int) Math.Round(hr*env.VirtualWidth);
			}
			int left = (ClientRectangle.Width-w)/2;
			int top = (ClientRectangle.Height-h)/2;

			env.BufferToScreen(g, left,top, w, h);
		}

		void GameTimerEvent(Object obj, EventArgs e) {
			// Ticks are ignored while there is no device, as when creating it failed, and after it
			// has been disposed.
			if(device==null || device.Disposed) {
				return;
			}
			// The cursor is hidden only in fullscreen.
			device.ShowCursor(!fullscreen);
			if(fullscreen) {
				Cursor.Hide();
			} else {
				Cursor.Show();
			}
			action();
			draw(formGraphics);
		}

		/// <summary>
		/// Frames are drawn from the timer through formGraphics, so paint messages draw nothing
		/// here.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e) {
		}

		protected void OnFocus(object o, EventArgs e) {
			Console.WriteLine("get focus");
			// After a device loss, focus retries initMDX in the current mode; lostflag clears only
			// on success, so a failed retry is tried again on the next focus.
			if(lostflag && initMDX(fullscreen)) {
				lostflag = false;
			}
		}

		protected void OnBlur(object o, EventArgs e) {
			Console.WriteLine("lost focus");
			if(cpuLock) return;
			// Pauses the environment unless a tick, construction or device loss holds the lock.
			env.Pause(true);
		}

		protected override void OnResize(EventArgs e) {
			if(formGraphics!=null) formGraphics.Dispose();
			formGraphics = CreateGraphics();
			formGraphics.SmoothingMode     = SmoothingMode.None;
			formGraphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			// Clearing blanks the whole client, so old letterbox margins do not remain after the
			// size changes.
			formGraphics.Clear(BackColor);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			Keys key = (Keys)(e.KeyValue%256);
			switch(key){
				// Several keys map to each button, so releasing either key of a pair clears the
				// button even if the other is held.
				case Keys.X: gamePad.ButtonA = 1; break;
				case Keys.Z: gamePad.ButtonB = 1; break;
				case Keys.C: gamePad.ButtonB = 1; break;
				case Keys.ShiftKey: gamePad.ButtonA = 1; break;
				case Keys.ControlKey: gamePad.ButtonB = 1; break;
				case Keys.Space: gamePad.ButtonA = 1; break;
				case Keys.Left: gamePad.X = -1;      break;
				case Keys.Right: gamePad.X =  1;      break;
				case Keys.Up: gamePad.Y = -1;      break;
				case Keys.Down: gamePad.Y =  1;      break;
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			Keys key = (Keys)(e.KeyValue%256);
			switch(key){
				case Keys.X: gamePad.ButtonA = 0; break;
				case Keys.Z: gamePad.ButtonB = 0; break;
				case Keys.C: gamePad.ButtonB = 0; break;
				// Enter toggles fullscreen by recreating or resetting the device through initMDX.
				case Keys.Enter: initMDX(!fullscreen); break;
				case Keys.ShiftKey: gamePad.ButtonA = 0; break;
				case Keys.ControlKey: gamePad.ButtonB = 0; break;
				case Keys.Escape: env.Pause(); env.DBGn("Pause!"); break;
				case Keys.Space: gamePad.ButtonA = 0; break;
				case Keys.Left: gamePad.X = 0;       break;
				case Keys.Right: gamePad.X = 0;       break;
				case Keys.Up: gamePad.Y = 0;       break;
				case Keys.Down: gamePad.Y = 0;       break;
				case Keys.M: {
					Graphics g = env.GetGraphics();
					// Cycles Bilinear, NearestNeighbor, Bicubic, HighQualityBicubic and back to
					// Bilinear; any other mode is left unchanged, and the new mode's name is shown
					// drifting upward.
					switch(g.InterpolationMode) {
						case InterpolationMode.Bilinear: g.InterpolationMode = InterpolationMode.NearestNeighbor; break;
						case InterpolationMode.NearestNeighbor:  g.InterpolationMode = InterpolationMode.Bicubic; break;
						case InterpolationMode.Bicubic:  g.InterpolationMode = InterpolationMode.HighQualityBicubic; break;
						case InterpolationMode.HighQualityBicubic:  g.InterpolationMode = InterpolationMode.Bilinear; break;
					}
					env.CenterMessage(""+g.InterpolationMode, 100,100).YMove = -1;
					}
					break;
				// The test actions that change the stage or damage the player run only when
				// env.Mode is Gaming.
				case Keys.Delete: if(env.Mode!=EnvManager.Gaming) break;
						env.GetPlayerObject().Damage(null);
						break;
				case Keys.P:
						MCharacter p = env.GetPlayerObject();
						env.DBGn(" Player x="+p.X+" y="+p.Y);
						break;
				case Keys.L:
						MCharacter player = env.GetPlayerObject();
						if(env.Mode!=EnvManager.Gaming) break;
						// Writes the goal block at the player's position and one block to the right.
						env.SetXYPointObject(player.X,player.Y, Blocks.Goal);
						env.SetXYPointObject(player.X+env.BlockWidth,player.Y, Blocks.Goal);
						break;
				case Keys.O:
						env.GetPlayerObject().Axe();
						break;
				case Keys.I:
						env.GetPlayerObject().GetItem(ItemCode.Flower);
						break;
				case Keys.U:
						env.GetPlayerObject().GetItem(ItemCode.Iget);
						break;
				case Keys.F:
						Player flyer = env.GetPlayerObject();
						flyer.ActionMode = ActionMode.Fly;
						env.CreateMessage("I can fly!", flyer.X+flyer.Width, flyer.Y);
						break;
				case Keys.R:
						env.GetPlayerObject().ActionMode = ActionMode.Run;
						break;
				case Keys.T:
						env.Mozaic = 50;
						break;
			}
		}

		//Direct3D******************************************
		protected override void Dispose( bool disposing )
		{
			// The flags are set first so timer ticks and device events arriving during teardown
			// return early; isDisposed makes repeat calls skip the teardown.
			isDisposing = true;
			cpuLock = true;
			if(!isDisposed) {
				gameTimer.Stop();
				env.Dispose();
				if(device!=null) device.Dispose();
			}
			base.Dispose (disposing);
			isDisposed = true;
		}

		/// <summary>
		/// The first call creates the device and later calls reset it with the new parameters and
		/// hand it to env; any exception is logged and gives false. Fullscreen uses a borderless
		/// topmost 640x480 16-bit R5G6B5 back buffer, while windowed uses Format.Unknown so the
		/// desktop format is taken.
		/// </summary>
		bool initMDX(bool f) {
			fullscreen = f;
			this.Text="\"SUPER MARYO WORLD\" - .NET Framework + Managed DirectX";
			PresentParameters d3dpp = new PresentParameters();
			d3dpp.SwapEffect      = SwapEffect.Discard;
			d3dpp.BackBufferCount = 1;

			ClientSize=new Size(640, 480);
			if(fullscreen) {
				FormBorderStyle       = FormBorderStyle.None;
				d3dpp.Windowed        = false;
				d3dpp.BackBufferFormat = Format.R5G6B5;
				d3dpp.BackBufferWidth  = 640;
				d3dpp.BackBufferHeight = 480;
				TopMost=true;
			}else{
				d3dpp.Windowed          = true;
				d3dpp.BackBufferWidth   = 640;
				d3dpp.BackBufferHeight  = 480;
				d3dpp.BackBufferFormat  = Format.Unknown;
				TopMost=false;
			}

			// Handlers are built once and subscribed only when the device is created, so a reset
			// does not subscribe them twice.
			if(onLost==null) {
			    onLost = new EventHandler(onLostDevice);
			}
			if(onReset==null) {
			    onReset = new EventHandler(onResetDevice);
			}

			try {
				if(device == null) {
					Console.WriteLine("Create Direct3D.Device");
					device = new Device(0, DeviceType.Hardware, this, CreateFlags.SoftwareVertexProcessing, d3dpp);
					device.DeviceLost  += onLost;
					device.DeviceReset += onReset;
				}else{
					device.Reset(new PresentParameters[]{d3dpp});
					if(env!=null) env.ResetDevice(device);
					// The sizable border is restored only on the reset path, after leaving
					// fullscreen.
					if(!fullscreen) FormBorderStyle       = FormBorderStyle.Sizable;
				}
			} catch(Exception ex) {
				Console.WriteLine("Exception:initMDX:"+ex);
				return false;
			}

			return true;
		}

		void onLostDevice(object o, EventArgs e) {
			// Ignored while the lock is held or during disposal; otherwise it stops the timer and
			// sets lostflag so the next focus can rebuild the device.
			if(cpuLock || isDisposing)  return;
			if(o==null) return;
			cpuLock = true;
			gameTimer.Stop();
			Console.WriteLine("Device Lost:"+o+":"+e);
			lostflag = true;
		}

		void onResetDevice(object o, EventArgs e) {
			if(isDisposing)  return;
			// A reset with a sender unlocks the loop and restarts the timer that onLostDevice
			// stopped.
			if(o!=null) {
				Console.WriteLine("Device Reset:"+o+":"+e);

				cpuLock = false;
				gameTimer.Start();
			}
		}

	}
}
