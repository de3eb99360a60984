/*
 * Holds a single drawable element with a world position and draws it in bitmap, text or rectangle
 * mode. The mode is decided by whichever of Face, BitmapID, BitmapImageName or Text was set last.
 * All instances share a static ScreenManager and a Direct3D sprite, both of which must be assigned
 * before sizing or drawing. Draw converts the world position to screen space by subtracting the
 * manager's scroll offsets and multiplying by DrawX and DrawY. Kill hides the element and drops
 * its resources.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;

namespace mylib
{
	public class Sprite 
	{
		

		private double x;
		private double y;
		private double z;
		private double width;
		private double height;
		private double drawWidth;
		private double drawHeight;
		public double rotate;

		private bool flipV;
		private bool flipH;
		private double opacity;
		private bool visible;
		private int alive;

		public  const int BitmapMode = 0;
		public  const int TextMode = 1;
		public  const int RectMode = 2;

		public double Width 
		{
			get { return width; }
		}
		public double Height 
		{
			get { return height; }
		}

		public int mode;
		private string text;
		private string currentBitmapName;
		private int currentBitmapID;
		private Image face ;
		static ScreenManager manager;
		private int id;
		static int idcnt = 0;

		static Microsoft.DirectX.Direct3D.Sprite dxSprite;

		public static Microsoft.DirectX.Direct3D.Sprite DxSprite 
		{ set { dxSprite = value; } }

		public Sprite() : this(0, 0, 0)
		{
		}
		public Sprite(double xx, double yy, double zz)
		{
			MoveTo(xx, yy, zz);
			// IDs come from a static counter, so each instance gets a distinct number in creation
			// order.
			id = idcnt++;
			Opacity = 1;
		}

		
		public static ScreenManager Manager
		{ 
			set 
			{ 
				manager = value;
				if (DefaultFont == null) 
				{
					// The default font and colour are created only on the first assignment of
					// Manager, with a font size of one twentieth of the screen height.
					defaultFont = new Font("ＭＳ ゴシック" ,(float)(manager.ScreenHeight / 20), FontStyle.Bold );
					defaultColor = Color.White;
					defaultBrush = Brushes.White;
				}
			} 
		}

		public int ID
		{
			get { return id; }
		}

		public double X { get { return x; } set { x = value; } }
		public double Y { get { return y; } set { y = value; } }
		public double Z { get { return z; } set { z = value; } }
		public double Rotate { get { return rotate; } set { rotate = value; } }
		public double Opacity { 
			get { return opacity; } 
			set  
			{
				// opa caches the alpha value 0 to 255 for bitmap drawing; for example, 0.8 gives
				// round(204) = 204. The field starts at 0, so the constructor's Opacity = 1 passes
				// the change check and sets opa to 255.
				if (opacity != value) 
				{
					opacity = value; 
					opa = (int)(Math.Round(255 * opacity));
				}
			}
		}


		public bool Visible { get { return visible; } set { visible = value; } }
		public bool FlipV { get { return flipV; } set { flipV = value; } }
		public bool FlipH { get { return flipH; } set { flipH = value; } }
		public int Alive { get { return alive; } set { alive = value; } }
		public int Mode { get { return mode; }  }


		public string Text 
		{
			set 
			{
				text = value;
				mode = TextMode;
			}
			get 
			{
				return text; 
			}
		}


		private static Font defaultFont;
		private static Brush  defaultBrush;
		private static Color defaultColor;

		private Font drawFont;
		private Brush drawBrush;
		private Color drawColor;
		public  static Font DefaultFont { get { return defaultFont; } set { defaultFont = value; } }
		public  static Color DefaultColor { get { return defaultColor; } 
			set 
			{ 
				defaultColor = value; 
				// The default brush is rebuilt so that rectangle drawing uses the same colour.
				defaultBrush = new SolidBrush(value);
			}
		}
		public static Brush DefaultBrush { get { return defaultBrush; } set { defaultBrush = value; } }

		/// <summary>
		/// Setting the font builds a new Direct3D font on the manager's device each time, and
		/// releases the one it replaces.
		/// </summary>
		public Font Font { set { drawFont  = value; if (dxFont != null) dxFont.Dispose(); dxFont = new Microsoft.DirectX.Direct3D.Font(manager.DxDevice, value ); } get { return drawFont; } }
		public Color Color 
		{ 
			set 
			{
				drawColor = value;
				// Setting a colour also sets drawBrush. Text mode uses drawColor only while
				// drawBrush is non-null, and otherwise falls back to defaultColor.
				drawBrush = new SolidBrush(value);
			}

			get {
					return drawColor; 
				}
		}

		public Brush Brush { set { drawBrush  = value; } get { return drawBrush; } }

		public int BitmapID {
			set 
			{
				face = manager.GetImageData(value);
				currentBitmapName = manager.GetImageName(value);
				currentBitmapID = value;
				mode = BitmapMode;
			}
			get 
			{
				return currentBitmapID;
			}
		}

		public string BitmapImageName 
		{
			set 
			{
				currentBitmapID = manager.GetImageID( value );
				face = manager.GetImageData( currentBitmapID );
				currentBitmapName = value;
				mode = BitmapMode;
			}
			get 
			{
				return currentBitmapName;
			}
		}

		public Image Face 
		{
			set 
			{
				face = value;
				mode = BitmapMode;
			}
			get 
			{
				return face;
			}
		}

		public void SetSize() 
		{
			drawWidth = width * manager.DrawX;
			drawHeight = height * manager.DrawY;
		}
		public void SetSize(double ww , double hh) 
		{
			// A negative argument keeps the current dimension. The draw size is always recomputed;
			// for example, width 384 with DrawX 1.5 gives drawWidth 576.
			if (ww >= 0) 
			{
				width = ww;
			}
			if (hh >= 0) 
			{
				height = hh;
			}
			drawWidth = width * manager.DrawX;
			drawHeight = height * manager.DrawY;
		}
		public void MoveTo(double xx ,double yy , double zz) 
		{
			x = xx;
			y = yy;
			z = zz;
		}
		public void MoveTo(double xx, double yy) 
		{
			MoveTo(xx, yy, z);
		}

		public bool DrawEntry() 
		{
			return manager.DrawEntry(this);
		}

		public int Draw(Graphics g) 
		{
			// Returns -1 and draws nothing when the element is hidden or dead, and 1 otherwise.
			if (!visible) 
			{
				return -1;
			}
			if (alive < 0) 
			{
				return -1;
			}

			double psx = x - manager.ScrollLeft;
			double psy = y - manager.ScrollTop;

			double pdx = psx * manager.DrawX;
			double pdy = psy * manager.DrawY;


			if (mode == TextMode)
			{
				Color color = drawBrush != null ? drawColor : defaultColor;
				// The Direct3D font is created lazily from the default font when none was set
				// through Font.
				if (dxFont == null) 
				{
					dxFont = new Microsoft.DirectX.Direct3D.Font(manager.DxDevice, defaultFont);
				}
				point.X = (int)Math.Round(pdx);
				point.Y = (int)Math.Round(pdy);
				// The shared dxSprite may still carry a scale from an earlier bitmap draw, so the
				// scale is reset before drawing text.
				scaleMatrix.Scale(1,1,0);
				dxSprite.Transform = scaleMatrix;
				dxFont.DrawText(dxSprite,text,point,color);
			}
			else if (mode == RectMode)
			{
				Brush brush = drawBrush != null ? drawBrush : defaultBrush;
				g.FillRectangle(brush,(float)(pdx), (float)(pdy), (float)drawWidth,(float)drawHeight);

			}
			else if (mode == BitmapMode)
			{
				// tableX and tableY stretch the image to the draw size. Because the transform also
				// scales the position, the position is divided by them. Depth is z / 1000, so z
				// 150 becomes 0.15.
				double tableX = drawWidth / face.Width;
				double tableY = drawHeight / face.Height;
				sourceRect.Width = face.Width;
				sourceRect.Height = face.Height;
				pos.X = (float)(pdx / tableX);
				pos.Y = (float)(pdy / tableY);
				pos.Z = (float)(z / 1000);
				scaleMatrix.Scale((float)tableX,(float)tableY,1);

				if (flipH)
				{
					// A negative scale mirrors the image about the origin, so the position is
					// negated and shifted by the image size to keep the image at the same screen
					// spot.
					scaleMatrix.M11 *= -1;
					pos.X = -pos.X - face.Width;
				}
				if (flipV) 
				{
					scaleMatrix.M22 *= -1;
					pos.Y = -pos.Y - face.Height;
				}
				dxSprite.Transform = scaleMatrix;
				dxSprite.Draw(manager.GetTextureData(currentBitmapID),sourceRect,center,pos,Color.FromArgb(opa,255,255,255));
			}

			return 1;
		}

		public int Kill() 
		{
			visible = false;
			face = null;
			text = null;
			currentBitmapName = null;
			drawFont = null;
			drawBrush = null;
			System.GC.Collect();
			// Only the element's own Direct3D font is disposed. The shared dxSprite and the
			// textures held by the manager stay as they are.
			if (dxFont != null) 
			{
				dxFont.Dispose();
				dxFont = null;
			}

			return -1;
		}

		Rectangle sourceRect;
		Rectangle destRect;
		Vector3 center = new Vector3(0,0,0);
		Vector3 pos;
		Matrix scaleMatrix;

		Point point;
		int opa;
		Microsoft.DirectX.Direct3D.Font dxFont;
	}



}
