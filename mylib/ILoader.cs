/*
 * Loads images by path once and hands out integer IDs for them. The table maps a path to its index
 * in images; names holds the path at the same index, and textures holds an AnimatedTexture built
 * from that bitmap, so one ID reads all three lists. Index 0 is a red 32x32 placeholder made in
 * the constructor, and failed loads also yield that bitmap. AnimatedTexture pads each frame to a
 * power-of-two size for Direct3D and, for multi-frame images, lets ImageAnimator move its current
 * frame.
 */
using System;
using System.IO;
using System.Collections;
using System.Net;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace mylib
{
	public class ILoader
	{
		Hashtable table;
		ArrayList images;
		ArrayList names;
		/// <summary>
		/// Images whose frames changed, waiting for UpdateFrames.
		/// </summary>
		ArrayList animList;

		Bitmap undef;

		ScreenManager manager;

		ArrayList textures;

		Texture undefTex;

		/// <summary>
		///  ローダー
		/// </summary>
		public ILoader(ScreenManager E)
		{
			manager = E;

			table = new Hashtable();
			images = new ArrayList();
			names = new ArrayList();
			animList = new ArrayList();
			createUndefImage();
		}

		/// <summary>
		///  イメージファイルを渡されたファイル名から
		///  イメージファイルを読み込み、
		///  探すのもします。
		/// </summary>
		public Image GetImage(string str)
		{
			return GetImageData(GetImageID(str));
		}

		private void createUndefImage()
		{
			undef = new Bitmap(32, 32);
			Graphics g = Graphics.FromImage(undef);
			g.Clear(Color.Red);
			g.Dispose();

			images.Add(undef);
			names.Add("undefined");
			table.Add("undefined", 0);

			textures = new ArrayList();

			textures.Add(new AnimatedTexture(undef, manager.DxDevice));
			undefTex = ((AnimatedTexture)textures[0]).Texture;
		}


		/// <summary>
		/// 渡された画像名を見つけて、
		/// 1Dテーブルで画像IDを返します。
		/// 画像がない場合は作り、
		/// 画像も見つからない場合は、0を返します。
		/// </summary>
		public int GetImageID(string str)
		{
			if ("".Equals(str))
				return 0;
			if (str == null)
				return 0;

			int result = 0;
			if (table.ContainsKey(str))
			{
				result = (int)table[str];
			}
			else
			{
				// A failed load still gets a new ID, because OpenImage returns the placeholder
				// rather than null. Since index 0 is already taken, key is at least 1, so each new
				// bitmap also gets a texture at the same index.
				int key = images.Count;
				Bitmap add = OpenImage(str);
				if (add == null)
					return 0;
				result = key;
				images.Add(add);
				names.Add(str);
				table.Add(str, result);
				if (key != 0) 
					textures.Add(new AnimatedTexture(add, manager.DxDevice));
			}
			return result;
		}

		/// <summary>
		/// ソースがon internetのときは、http://MainSite/ + str を読み込み、
		/// 同じフォルダのimageから読み込む。（暗黙的）
		/// </summary>
		private Bitmap OpenImage(string str)
		{
			try
			{
				if (manager.CodeBase.IndexOf("http://") >= 0)
				{
					Uri uri = new Uri(manager.CodeBase + str);

					// The response is copied and closed, so its connection is free for the next
					// request; the bitmap keeps the copy open as GDI+ needs.
					using (WebResponse response = WebRequest.Create(uri).GetResponse())
					{
						MemoryStream copy = new MemoryStream();
						response.GetResponseStream().CopyTo(copy);
						copy.Position = 0;
						return new Bitmap(copy);
					}
				}
				else
				{
					return new Bitmap(str);
				}
			}
			catch (Exception ex)
			{
				// Any error is logged and answered with the placeholder bitmap.
				manager.DBGn("Image loading error " + str + " " + ex);
				return undef;
			}
		}

		private void OnFrameChanged(Object o, EventArgs e)
		{
			try
			{
				animList.Add(o);
			}
			catch (Exception ex)
			{
				manager.DBGn("  Exception iLoader.OnFrameChanged" + ex);
			}
		}

		/// <summary>
		/// Advances each queued image to its current frame, then empties the queue so each change
		/// is applied once.
		/// </summary>
		public void UpdateFrames()
		{
			try
			{
				for (int i = 0; i < animList.Count; i++)
				{
					ImageAnimator.UpdateFrames((Image)animList[i]);
				}
				animList.Clear();
			}
			catch (Exception ex)
			{
				manager.DBGn("  Exception iLoader.UpdateFrames" + ex);
			}
		}



		/// <summary>
		/// 渡されたイメージIDから
		/// 画像特研方法を見つけて、
		/// 画像を返します。
		/// 画像がない場合は、
		/// 赤いブロックが返ってきます。
		/// </summary>
		public Image GetImageData(int ID)
		{
			if (ID > images.Count || ID < 0)
			{
				manager.DBG("images 範囲外 [" + ID + "]");
				return undef;
			}
			return (Image)images[ID];
		}

		private Image this[int ID]
		{
			get
			{
				return GetImageData(ID);
			}
		}


		/// <summary>
		/// デバグ用に、画像ファイル名が必要な時は、
		/// 渡された画像IDから
		/// 画像名を返します。
		/// </summary>
		public string GetImageName(int ID)
		{
			if (ID > names.Count || ID < 0)
				return "";
			return (string)names[ID];
		}

		public static bool IsMultiFrame(Image img)
		{
			// Frame counts are summed over all dimensions, so two dimensions of one frame each
			// also count as multi-frame.
			Guid[] guids = img.FrameDimensionsList;
			int fc = 0;

			foreach (Guid guid in guids)
			{
				FrameDimension dimension = new FrameDimension(guid);
					fc += img.GetFrameCount(dimension);
			}
			if (fc > 1)
				return true;
			return false;
		}

		public void Dispose()
		{
			for (int i = 0; i < names.Count; i++)
			{
				((AnimatedTexture)textures[i]).Dispose();
			}
		}

		/// <summary>
		/// Returns the frame that this image's AnimatedTexture currently points to.
		/// </summary>
		public Texture GetTextureData(int ID)
		{
			if (ID > textures.Count || ID < 0)
			{
				manager.DBG("textures 範囲外 [" + ID + "]");
				return undefTex;
			}
			return ((AnimatedTexture)textures[ID]).Texture;
		}
	}






	/// <summary>
	/// Holds one Direct3D texture per frame of a bitmap, plus a frame index that ImageAnimator
	/// callbacks advance.
	/// </summary>
	public class AnimatedTexture
	{
		Bitmap srcBitmap;

		Texture[] texture;

		ArrayList animTexture;

		int currentFrame;
		int frameCount;

		// bitmapからテクスチャに変換するので、
		// サイズが2のべき乗になる。
		// ソースの画像から幅と高さを取りだして、
		// 作るテクスチャは、2^2,2^3,2^4...
		// 最小でも4が適用される。

		Rectangle rect1;
		Rectangle rect2;

		public AnimatedTexture(Bitmap bmp, Device device)
		{
			init(bmp, device);
		}

		private void init(Bitmap bmp, Device device)
		{
			srcBitmap = bmp;

			animTexture = new ArrayList();

			// まずアニメ化bitmapをテクスチャ化する。

			Guid[] guids = srcBitmap.FrameDimensionsList;
			// Each frame in each dimension is made active in turn and copied, so texture order
			// follows frame order.
			foreach (Guid guid in guids)
			{
				FrameDimension dimension = new FrameDimension(guid);
				int frames = srcBitmap.GetFrameCount(dimension);
				for (int af = 0; af < frames; af++)
				{
					srcBitmap.SelectActiveFrame(dimension, af);
					animTexture.Add(bmpToTexture(srcBitmap, device));
				}
			}
			frameCount = animTexture.Count;

			texture = new Texture[animTexture.Count];

			// Only bitmaps with more than one frame are registered with ImageAnimator, so a
			// single-frame texture keeps currentFrame 0.
			if (animTexture.Count > 1)
				ImageAnimator.Animate(srcBitmap, new EventHandler(OnFrameChanged));
			else
				texture[0] = bmpToTexture(srcBitmap, device);


			// テクスチャを移し変える
			for (int i = 0; i < animTexture.Count; i++)
				texture[i] = (Texture)animTexture[i];
			animTexture.Clear();
		}

		private Texture bmpToTexture(Bitmap src, Device device)
		{
			// The active frame of srcBitmap, not src, is drawn at the top-left of a transparent
			// bitmap, leaving padding on the right and bottom; a 48x60 frame becomes 64x64.
			Bitmap padded = new
			Bitmap(size2X(srcBitmap.Width), size2X(srcBitmap.Height));

			Graphics g = Graphics.FromImage(padded);
			g.Clear(Color.FromArgb(0, 0, 0, 0));

			rect1.Width = srcBitmap.Width;
			rect1.Height = srcBitmap.Height;
			rect2.Width = srcBitmap.Width;
			rect2.Height = srcBitmap.Height;

			g.DrawImage(srcBitmap, rect2, rect1, GraphicsUnit.Pixel);
			g.Dispose();

			// The texture holds its own copy, so the padded bitmap is released.
			Texture t = Texture.FromBitmap(device, padded, 0, Pool.Managed);
			padded.Dispose();
			return t;
		}
		private void OnFrameChanged(Object o, EventArgs e)
		{
			// Wraps to 0 after the last frame; with 3 frames the index runs 0, 1, 2, 0.
			currentFrame = ++currentFrame % frameCount;
		}

		public Texture Texture
		{
			get
			{
				return texture[currentFrame];
			}
		}

		/// <summary>
		/// Returns the first power of two from 4 up that is at least l, stopping at 1024: 3 gives
		/// 4, 48 gives 64 and 2000 gives 1024.
		/// </summary>
		private int size2X(int l)
		{
			int xsz = 2;
			for (int i = 1; i < 10; i++)
			{
				xsz = xsz * 2;
				if (xsz >= l)
					return xsz;
			}
			return xsz;
		}

		public void Dispose()
		{
			for (int i = 0; i < frameCount; i++)
			{
				if (texture[i] != null)
					texture[i].Dispose();
			}
		}
	}

}
