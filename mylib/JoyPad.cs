/*
 * Reads a game controller through DirectInput and reduces it to digital directions and two
 * buttons. The DXJoyPad constructor sets up the first attached game controller for the given form
 * and sets Enabled to false if none is found or setup throws. Each GetData call polls the device,
 * tries to reacquire it if it was lost, reads the joystick state and copies axes and buttons into
 * fields that the properties read. NullPad reports no input and is disabled.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX.DirectInput;

namespace mylib
{
	public interface JoyPad
	{
		int X {get;}
		int Y {get;}
		int ButtonA {get;}
		int ButtonB {get;}
		bool Changed {get;}
		bool Enabled {get;}
		void GetData();
	}

	public class NullPad : JoyPad
	{
		public int X {get{ return 0; }}
		public int Y {get{ return 0; }}
		public int ButtonA {get{ return 0; }}
		public int ButtonB {get{ return 0; }}
		public bool Changed {get{ return false; }}
		public bool Enabled {get{ return false; }}
		public void GetData(){}
	}
}

namespace mylib{
	public class MDXcheck
	{
		public static bool check()
		{
			// チェック
			System.Console.Write("MDXcheck:");
			try
			{object foo = new object();
			}
			catch
			{System.Console.WriteLine("error:  ");
				return false;
			}
			System.Console.WriteLine("OK");
			return true;
			// ここまで。
		}
	}
}
namespace mylib
{
	/// <summary>
	/// DirectInput ｵﾌﾞｼﾞｪｸﾄ 列挙子を使用して DirectInput ﾃﾞﾊﾞｲｽの列挙を行います。
	/// </summary>
	/// 
	public class DXJoyPad : JoyPad
	{
		private Microsoft.DirectX.DirectInput.Device applicationDevice = null;
		private int[] buttons = new int[100];
		private int x = 0;
		private int y = 0;
		private bool changed = false;
		private bool enabled = false;

		private static Microsoft.DirectX.DirectInput.JoystickState state;
		private static int numPOVs;

		public int X
		{
			get
			{
				// Raw axes run from -1000 to 1000 (set in InitDirectInput), and ±100 is a dead
				// zone. For example, x=150 gives 1, x=-100 gives 0 and x=-101 gives -1.
				if (Math.Abs(x) <= 100) return 0;
				if (x <= 0) return -1;
				return 1;
			}
		}

		public int Y
		{
			get
			{
				if (Math.Abs(y) <= 100) return 0;
				if (y <= 0) return -1;
				return 1;
			}
		}
		/// <summary>
		/// Buttons 1, 3 and 5 all count as A, so any one of them pressed gives 1.
		/// </summary>
		public int ButtonA
		{
			get
			{
				if (buttons[1]!=0 ||buttons[3]!=0  ||
					buttons[5]!=0) return 1;
				return 0;
			}
		}
		public int ButtonB
		{
			get
			{
				// Buttons 0, 2 and 4 all count as B.
				if (buttons[0]!=0 ||buttons[2]!=0  ||
					buttons[4]!=0) return 1;
				return 0;
			}
		}
		public bool Changed{get{return changed;}}
		public bool Enabled{get{return enabled;}}

		/// <summary>
		/// A failure here is only logged, so callers should check Enabled.
		/// </summary>
		public DXJoyPad(Form f)
		{
			try{
				enabled = InitDirectInput(f);
			}catch(Exception x)
			{
				Console.WriteLine("DXJoyPad:Exception"+x);
				enabled = false;
			}
		}

		/// <summary>
		/// アプリケーションのライフタイムのうちでも早い段階で一度だけ呼び出す事になる、
		/// デバイスの初期化コードを記述するメソッド
		/// </summary>
		/// <returns>ゲームパッドが見つかって初期化できたら true</returns>

		public bool InitDirectInput(Form f)
		{

			// ゲームパッドを探す
			foreach( DeviceInstance device in Manager.GetDevices( DeviceClass.GameControl, EnumDevicesFlags.AttachedOnly ) )
			{
				// もっとも最初に見つけたゲームパッドをキープする。
				applicationDevice = new Microsoft.DirectX.DirectInput.Device( device.InstanceGuid );
				// Keeps only the first attached controller found.
				break;
			}

			if ( null == applicationDevice )
			{
				return false;
			}

			// The data format must be set before CurrentJoystickState can be read in GetData.
			applicationDevice.SetDataFormat( DeviceDataFormat.Joystick );

			// flagsパラメーターの設定については、ドキュメントを参照してください。
			applicationDevice.SetCooperativeLevel( f, CooperativeLevelFlags.Foreground | CooperativeLevelFlags.Exclusive );

			foreach( DeviceObjectInstance deviceObject in applicationDevice.Objects )
			{
				// パッケージごとの絶対軸の値の範囲を設定
				if ( ( deviceObject.ObjectId & (int)DeviceObjectTypeFlags.Axis) !=0 )
					applicationDevice.Properties.SetRange( ParameterHow.ById, deviceObject.ObjectId, new InputRange( -1000, 1000 ) );
			}
			return true;
		}

		/// <summary>
		/// ゲームパッドの現在の状態を取得する。
		/// </summary>
		public void GetData()
		{

			if ( null == applicationDevice )
			{
				return;
			}

			try
			{
				// If Poll reports the device as not acquired or lost, it is acquired again. If
				// that fails, the method returns and the previous values stay. Other input
				// exceptions from Poll are caught, and reading goes on.
				applicationDevice.Poll();
			}
			catch( InputException inputex )
			{
				if ( inputex is Microsoft.DirectX.DirectInput.NotAcquiredException ||
					inputex is Microsoft.DirectX.DirectInput.InputLostException)
				{
					// デバイスの取得を試みる
					try{
						applicationDevice.Acquire();
					}catch(InputException){ // エラーなのでさよなら。
						return;
					}
				}
			}

			try{
				state = applicationDevice.CurrentJoystickState;
			}catch(InputException){ // エラーなのでさよなら。
				return;
			}

			// 状態に基づいて、軸とボタンの情報を更新する
			updateStatus();

		}

		private void updateStatus()
		{
			x = state.X;
			y = state.Y;
			byte[] b = state.GetButtons() ;
			// Copies at most 100 buttons, which is the size of the buttons array, and ignores the
			// rest.
			for(int i=0;i<b.Length;++i){
				if(i>=buttons.Length){
					return;
				}
				buttons[i] = b[i];
			}
		}
		private void tick(Object sender, EventArgs e)
		{
		}
		
	};
}
