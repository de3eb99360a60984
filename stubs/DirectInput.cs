// Stand-in for Managed DirectX (Microsoft.DirectX.DirectInput): only the members the game calls.
// No controller is attached unless a test sets Manager.Attached; an attached controller has to be
// acquired before it can be polled, as a real one does.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectInput
{
	public enum DeviceClass { GameControl = 4 }
	public enum EnumDevicesFlags { AttachedOnly = 1 }
	public enum DeviceDataFormat { Joystick = 1 }
	public enum ParameterHow { ById = 1 }
	[Flags] public enum CooperativeLevelFlags { Exclusive = 1, Foreground = 4 }
	[Flags] public enum DeviceObjectTypeFlags { Axis = 3, Button = 12 }

	public class InputException : Exception { }
	public class NotAcquiredException : InputException { }
	public class InputLostException : InputException { }

	public struct InputRange
	{
		public int Min, Max;

		public InputRange(int min, int max)
		{
			Min = min;
			Max = max;
		}
	}

	public struct JoystickState
	{
		int x, y;
		byte[] buttons;

		public JoystickState(int x, int y, byte[] buttons)
		{
			this.x = x;
			this.y = y;
			this.buttons = buttons;
		}

		public int X { get { return x; } }
		public int Y { get { return y; } }
		public byte[] GetButtons() { return buttons; }
		public int[] GetPointOfView() { return new int[] { -1, -1, -1, -1 }; }
	}

	public class DeviceInstance
	{
		public Guid InstanceGuid;
	}

	public class DeviceObjectInstance
	{
		public int ObjectId;
	}

	public class DeviceProperties
	{
		public InputRange Range;

		public void SetRange(ParameterHow how, int objectId, InputRange range)
		{
			Range = range;
		}
	}

	public static class Manager
	{
		static readonly Guid attachedGuid = Guid.NewGuid();

		/// <summary>
		/// The state of the one attached controller, or null when none is attached.
		/// </summary>
		public static JoystickState? Attached;

		public static ArrayList GetDevices(DeviceClass deviceClass, EnumDevicesFlags flags)
		{
			ArrayList list = new ArrayList();
			if (Attached != null)
			{
				DeviceInstance d = new DeviceInstance();
				d.InstanceGuid = attachedGuid;
				list.Add(d);
			}
			return list;
		}
	}

	public class Device
	{
		bool acquired;
		DeviceProperties properties = new DeviceProperties();

		public Device(Guid instance) { }

		public void SetDataFormat(DeviceDataFormat format) { }
		public void SetCooperativeLevel(Control window, CooperativeLevelFlags flags) { }

		/// <summary>
		/// The X and Y axes of the attached controller.
		/// </summary>
		public ArrayList Objects
		{
			get
			{
				ArrayList list = new ArrayList();
				for (int i = 0; i < 2; i++)
				{
					DeviceObjectInstance o = new DeviceObjectInstance();
					o.ObjectId = (int)DeviceObjectTypeFlags.Axis | (i << 8);
					list.Add(o);
				}
				return list;
			}
		}

		public DeviceProperties Properties { get { return properties; } }

		public void Acquire()
		{
			if (Manager.Attached == null) throw new InputLostException();
			acquired = true;
		}

		public void Poll()
		{
			if (Manager.Attached == null) throw new InputLostException();
			if (!acquired) throw new NotAcquiredException();
		}

		public JoystickState CurrentJoystickState
		{
			get
			{
				if (!acquired || Manager.Attached == null) throw new NotAcquiredException();
				return Manager.Attached.Value;
			}
		}
	}
}
