using System;
using System.Drawing;
using System.Reflection;
using Microsoft.DirectX.Direct3D;
using mylib;
using Font = System.Drawing.Font;
using Xunit;

// The game keeps its screen manager and counters in static fields, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// The game as WinMain.initEnv builds it, driven frame by frame as WinMain's timer does.
	/// </summary>
	class Play
	{
		public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
		public readonly Device Device;
		public readonly EnvManager Env;
		public readonly GamePad Pad;
		public int Damages;
		bool playing;

		public Play() : this(Folder) { }

		public Play(string codeBase)
		{
			Environment.CurrentDirectory = Folder;
			Device = new Device(0, DeviceType.Hardware, null, CreateFlags.SoftwareVertexProcessing, new PresentParameters());
			Env = new EnvManager(codeBase, 640, 480, Device);
			Pad = Env.GetGamePad();
			Env.SetVirtualScreenSize(512, 448);
			Env.SetGameFont(new Font("Impact", (float)(Env.ScreenHeight / 18), FontStyle.Bold), Color.White);
			Env.SetScoreFont(new Font("ＭＳ ゴシック", (float)(Env.ScreenHeight / 30), FontStyle.Bold), Color.White);
			Env.SetInfoFont(new Font("ＭＳ 明朝", (float)(Env.ScreenHeight / 12), FontStyle.Bold), Color.White);
			P.PlayerDamage += (d, m) => Damages++;
			Env.Start();
		}

		public Player P { get { return Env.GetPlayerObject(); } }

		public void Frame()
		{
			Env.Action();
			Env.Scroll();
			Env.Draw();
		}

		public void Frames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		/// <summary>
		/// Runs frames until done holds, at most max of them; press runs before each frame.
		/// </summary>
		public bool Until(Func<bool> done, int max, Action press = null)
		{
			for (int i = 0; i < max && !done(); i++)
			{
				if (press != null) press();
				Frame();
			}
			return done();
		}

		/// <summary>
		/// Presses X through the logo and the title, then lets the info screen run out.
		/// </summary>
		public void NewGame()
		{
			Assert.True(Until(() => Env.Mode == EnvManager.Waiting && Env.GameStage.InfoText1 == "SELECT A WORLD", 400, () => Pad.ButtonA = 1));
			Pad.ButtonA = 0;
			Assert.True(Until(() => Env.Mode == EnvManager.Gaming, 100));
			playing = true;
		}

		/// <summary>
		/// Starts a game and plays on from stage n of StageMode.StageSrc, past its info screen.
		/// </summary>
		public void Go(int n)
		{
			if (!playing) NewGame();
			Env.SetWorldNumber(P, (n + 3) / 4);
			while ((Env.GetWorldNumber() - 1) * 4 + Env.GetAreaNumber() < n) Env.NextStage(P);
			SkipInfo();
		}

		public void SkipInfo()
		{
			Assert.True(Until(() => Env.Mode == EnvManager.Gaming, 100, () => Pad.ButtonB = 1));
			Pad.ButtonB = 0;
		}

		/// <summary>
		/// Reads a private field of the game, for state it does not show.
		/// </summary>
		public static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}
	}
}

namespace Game.Tests
{
	/// <summary>
	/// The game's own window, without its message loop: the tests tick its timer handler and
	/// hand it key events.
	/// </summary>
	class Window : System.IDisposable
	{
		public readonly WinMain Form;
		public readonly EnvManager Env;

		public Window()
		{
			System.Environment.CurrentDirectory = Play.Folder;
			typeof(WinMain).GetField("argv", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new string[0]);
			Form = new WinMain();
			Env = (EnvManager)Play.Field(Form, "env");
		}

		public Player P { get { return Env.GetPlayerObject(); } }

		public object Call(string name, params object[] args)
		{
			for (System.Type t = Form.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
				if (m != null) return m.Invoke(Form, args);
			}
			throw new System.MissingMethodException(name);
		}

		public void Tick(int n = 1)
		{
			for (int i = 0; i < n; i++) Call("GameTimerEvent", null, System.EventArgs.Empty);
		}

		public void Down(System.Windows.Forms.Keys k) { Call("OnKeyDown", new System.Windows.Forms.KeyEventArgs(k)); }
		public void Up(System.Windows.Forms.Keys k) { Call("OnKeyUp", new System.Windows.Forms.KeyEventArgs(k)); }

		/// <summary>
		/// Presses X, a frame at a time, until play begins in the hub.
		/// </summary>
		public void NewGame()
		{
			for (int i = 0; i < 400 && !(Env.Mode == EnvManager.Gaming && Env.GameStage.InfoText1 == "SELECT A WORLD"); i++)
			{
				Down(System.Windows.Forms.Keys.X);
				Tick();
			}
			Up(System.Windows.Forms.Keys.X);
			Assert.Equal(EnvManager.Gaming, Env.Mode);
			Tick(20);
		}

		public void Dispose()
		{
			Form.Dispose();
		}
	}
}
