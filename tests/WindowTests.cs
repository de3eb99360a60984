/*
 * Drives the game through a Window helper that raises key, focus and timer events, then checks P
 * and Env state for pause, full screen, the test keys and the joypad. Play.Field reads a field by
 * its name string, so renaming offTexture or joyPad breaks these tests. Manager.Attached is static
 * and shared between windows, and it is reset in a finally block so later tests start with no
 * controller.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;
using mylib;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Pause, full screen, the test keys and the joypad, through WinMain's own key, focus, timer
	/// and device handlers.
	/// </summary>
	public class WindowTests
	{
		[Fact]
		public void EscapePausesAndResumesAndLosingFocusPauses()
		{
			using (Window w = new Window())
			{
				w.NewGame();
				w.Down(Keys.Right);
				// Escape acts on key up. Right stays held, so any movement while paused would
				// change P.X.
				w.Up(Keys.Escape);
				double x = w.P.X;
				w.Tick(10);
				Assert.Equal(x, w.P.X);
				w.Up(Keys.Escape);
				w.Tick(10);
				Assert.True(w.P.X > x);
				// Invokes the focus handler by name, as if the form had lost focus.
				w.Call("OnLostFocus", EventArgs.Empty);
				x = w.P.X;
				w.Tick(10);
				Assert.Equal(x, w.P.X);
			}
		}

		[Fact]
		public void EnterTogglesFullScreenAndTheGameRebuildsItsDeviceResources()
		{
			using (Window w = new Window())
			{
				w.NewGame();
				// The reference is kept so the check after the toggle can prove the texture was
				// replaced.
				object texture = Play.Field(w.Env, "offTexture");
				w.Up(Keys.Enter);
				Assert.Equal(FormBorderStyle.None, w.Form.FormBorderStyle);
				Assert.True(w.Form.TopMost);
				Assert.NotSame(texture, Play.Field(w.Env, "offTexture"));
				// Input still moves P.X after the device resources are rebuilt.
				w.Down(Keys.Right);
				double x = w.P.X;
				w.Tick(10);
				Assert.True(w.P.X > x);
				w.Up(Keys.Enter);
				Assert.Equal(FormBorderStyle.Sizable, w.Form.FormBorderStyle);
				Assert.False(w.Form.TopMost);
			}
		}

		[Fact]
		public void TheTestKeysDoWhatTheySay()
		{
			using (Window w = new Window())
			{
				w.NewGame();
				StringWriter log = new StringWriter();
				TextWriter console = Console.Out;
				// Console output is captured only around the P key and restored right after.
				Console.SetOut(log);
				w.Up(Keys.P);
				Console.SetOut(console);
				Assert.Contains("Player x=" + w.P.X + " y=" + w.P.Y, log.ToString());

				var mode = w.Env.GetGraphics().InterpolationMode;
				w.Up(Keys.M);
				// Any different interpolation mode passes.
				Assert.NotEqual(mode, w.Env.GetGraphics().InterpolationMode);
				w.Up(Keys.T);
				Assert.Equal(50, w.Env.Mozaic);
				w.Up(Keys.F);
				Assert.Equal(ActionMode.Fly, w.P.ActionMode);
				w.Up(Keys.R);
				Assert.Equal(ActionMode.Run, w.P.ActionMode);
				int life = w.P.Life;
				w.Up(Keys.U);
				Assert.Equal(life + 1, w.P.Life);
				w.Up(Keys.I);
				// The mode change is not immediate. Super is checked after 40 ticks and Normal
				// after 30 more.
				w.Tick(40);
				Assert.Equal(PlayerMode.Super, w.P.Mode);
				w.Up(Keys.Delete);
				w.Tick(30);
				Assert.Equal(PlayerMode.Normal, w.P.Mode);
				w.Tick(100);
				w.Up(Keys.L);
				// After L, the block at P's position is Goal, and one more tick moves on to world
				// 1.
				Assert.Equal(Blocks.Goal, w.Env.GetXYPointObject(w.P.X, w.P.Y));
				w.Tick();
				Assert.Equal(1, w.Env.GetWorldNumber());
				w.Up(Keys.O);
				Assert.True(w.P.Animate);
			}
		}

		[Fact]
		public void TheJoypadStaysOffWithoutAControllerAndPlaysWithOne()
		{
			using (Window w = new Window())
			{
				// With no attached state set, the joypad stays disabled.
				Assert.False(((JoyPad)Play.Field(w.Form, "joyPad")).Enabled);
				w.NewGame();
			}
			byte[] buttons = new byte[128];
			// The high bit marks button 1 pressed. With a first value of 1000, the pad reads X as
			// 1.
			buttons[1] = 128;
			Manager.Attached = new JoystickState(1000, 0, buttons);
			try
			{
				using (Window w = new Window())
				{
					Assert.True(((JoyPad)Play.Field(w.Form, "joyPad")).Enabled);
					w.Tick();
					GamePad pad = w.Env.GetGamePad();
					Assert.Equal(1, pad.X);
					Assert.Equal(1, pad.ButtonA);
					// button 1 held starts a game, then the stick walks the player
					Manager.Attached = new JoystickState(0, 0, buttons);
					// Allows up to 300 ticks for the held button to start a game.
					for (int i = 0; i < 300 && w.Env.Mode != EnvManager.Gaming; i++) w.Tick();
					// A second value of 50 still leaves pad.Y at 0, and clearing the buttons
					// releases A.
					Manager.Attached = new JoystickState(1000, 50, new byte[128]);
					w.Tick(20);
					double x = w.P.X;
					w.Tick(10);
					Assert.Equal(0, pad.Y);
					Assert.Equal(0, pad.ButtonA);
					Assert.True(w.P.X > x);
				}
			}
			finally
			{
				Manager.Attached = null;
			}
		}
	}
}
