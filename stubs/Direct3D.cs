// Stand-in for Managed DirectX (Microsoft.DirectX.Direct3D): only the members the game calls.
// It draws nothing; it keeps the state the game reads (Disposed, the transform) and raises the
// device events the game listens to.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	public enum DeviceType { Hardware = 1 }
	public enum CreateFlags { SoftwareVertexProcessing = 0x20 }
	public enum SwapEffect { Discard = 1 }
	public enum Format { Unknown = 0, X8R8G8B8 = 22, R5G6B5 = 23 }
	public enum Usage { RenderTarget = 1 }
	public enum Pool { Default = 0, Managed = 1 }
	public enum DepthFormat { Unknown = 0 }
	public enum Filter { None = 1 }
	[Flags] public enum ClearFlags { Target = 1 }
	[Flags] public enum SpriteFlags { None = 0, AlphaBlend = 16 }

	public class PresentParameters
	{
		public SwapEffect SwapEffect;
		public int BackBufferCount;
		public bool Windowed;
		public Format BackBufferFormat;
		public int BackBufferWidth;
		public int BackBufferHeight;
	}

	public class Resource : IDisposable
	{
		bool disposed;
		public bool Disposed { get { return disposed; } }
		public event EventHandler Disposing;

		public void Dispose()
		{
			if (disposed) return;
			if (Disposing != null) Disposing(this, EventArgs.Empty);
			disposed = true;
		}
	}

	public class Device : Resource
	{
		public event EventHandler DeviceLost;
		public event EventHandler DeviceReset;

		public Device(int adapter, DeviceType type, Control window, CreateFlags flags, params PresentParameters[] p) { }

		/// <summary>
		/// A reset loses the device's resources and brings it back, raising both events in turn.
		/// </summary>
		public void Reset(params PresentParameters[] p)
		{
			if (DeviceLost != null) DeviceLost(this, EventArgs.Empty);
			if (DeviceReset != null) DeviceReset(this, EventArgs.Empty);
		}

		public void ShowCursor(bool show) { }
		public void Clear(ClearFlags flags, Color color, float z, int stencil) { }
		public void BeginScene() { }
		public void EndScene() { }
		public void Present() { }
	}

	public class Surface : Resource { }

	public class Texture : Resource
	{
		public Texture(Device device, int width, int height, int levels, Usage usage, Format format, Pool pool) { }

		public static Texture FromBitmap(Device device, Bitmap bitmap, Usage usage, Pool pool)
		{
			return new Texture(device, bitmap.Width, bitmap.Height, 1, usage, Format.Unknown, pool);
		}

		public Surface GetSurfaceLevel(int level)
		{
			return new Surface();
		}
	}

	public class RenderToSurface : Resource
	{
		public event EventHandler Lost;

		public RenderToSurface(Device device, int width, int height, Format format, bool depth, DepthFormat depthFormat) { }

		public void BeginScene(Surface surface) { }
		public void EndScene(Filter filter) { }
	}

	public class Sprite : Resource
	{
		public event EventHandler Lost;
		public Matrix Transform;

		public Sprite(Device device) { }

		public void Begin(SpriteFlags flags) { }
		public void End() { }
		public void Draw(Texture texture, Rectangle source, Vector3 center, Vector3 position, Color color) { }
	}

	public class Font : Resource
	{
		public Font(Device device, System.Drawing.Font font) { }

		public int DrawText(Sprite sprite, string text, Point position, Color color)
		{
			// This stub always returns 0; Direct3D's DrawText returns the height of the drawn
			// text.
			return 0;
		}
	}
}
