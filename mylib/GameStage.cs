/*
 * Holds one stage's tile map and settings and answers tile queries for the rest of the game. Map
 * text comes from a file or URL, a string array or the built-in default, and is kept in dat as
 * rows of two-hex-digit tile codes. Create parses it into two grids indexed [column][row]: ram,
 * read by the Get methods, and vram, read by Draw and CreateObjects. The two start identical and
 * are then changed separately through SetXYBlockObject. Load(url) also reads name=value settings
 * through getParam, which picks the BlockObjects image set. A map must be loaded and created
 * before CreateObjects or Draw, and DxSprite must be set before Draw.
 */
namespace mylib
{
	using System;
	using System.Drawing;
	using System.Collections;
	using Microsoft.DirectX;
	using Microsoft.DirectX.Direct3D;
	


	public class GameStage
	{
		/// <summary>
		/// Xmax is the first (column) index of ram and vram and Ymax the second (row) index, so a
		/// map row can carry at most Xmax*2 hex characters.
		/// </summary>
		public const int Xmax = 300;
		public const int Ymax = 300;
		/// <summary>
		/// Bit masks for the target layer: 1 selects vram, 16 selects ram, 17 both.
		/// </summary>
		public const int WriteVram = 1;
		public const int WriteRam = 16;
		public const int WriteAll = 17;

		/// <summary>
		/// Raw map rows, one string per tile row and two hex characters per tile; erase sets every
		/// entry to an empty string, and Create stops at the first empty entry.
		/// </summary>
		private string[] dat;

		private string[] vdat;

		/// <summary>
		/// Tile codes returned by GetXYBlockObject and GetXYPointObject, indexed [column][row].
		/// </summary>
		private int[][] ram;

		/// <summary>
		/// Tile codes drawn by Draw and scanned by CreateObjects; same shape as ram, and equal to
		/// it right after Create.
		/// </summary>
		private int[][] vram;

		private StageManager manager;

		private BlockObjects blocks;

		private System.Drawing.Color bgColor;

		/// <summary>
		/// cols and rows are the map size in tiles as found by Create; they bound the loops in
		/// CreateObjects and the range checks in the Get and Set methods.
		/// </summary>
		private int cols;

		private int rows;

		private int stageMode;

		private int gameTimer;

		private double liftWidth;

		private int plStartX;

		private int plStartY;

		private int plStartHFace;

		private int plStartAnime;

		private int plRestartX;

		private int plRestartY;

		private int plRestartHFace;

		private int plRestartAnime;

		private int[] warpStartX;

		private int[] warpStartY;

		private int[] warpStartHFace;

		private int[] warpStartAnime;

		private string[] warpSrc;

		private string infoText1;

		private string infoText2;

		private bool leftScroll;

		private bool rightScroll;

		private bool upScroll;

		private bool downScroll;

		private double autoScrollX;

		private double autoScrollY;

		private bool sakanakana;

		private bool kamezoBreath;

		private bool tobiuo;

		private bool cannonBall;

		private bool randomEnemy;

		private int maxEnemies;

		private int enemyRate;

		private double virtualWidth;

		private double virtualHeight;

		/// <summary>
		/// Line buffer reused by every LoadFrom and LoadFromURI call; each call clears it, so a
		/// list returned earlier is emptied by the next load.
		/// </summary>
		private ArrayList loader;
		/// <summary>
		/// Shared by all stages; it is set through DxSprite and used by every Draw.
		/// </summary>
		private static Microsoft.DirectX.Direct3D.Sprite dxSprite;
		private Microsoft.DirectX.Vector3 center, pos;
		private Microsoft.DirectX.Matrix scaleMatrix;
		private System.Drawing.Rectangle srcRect;
		
		/// <summary>
		/// The grids are allocated here, but no map is present until CreateDefault,
		/// Create(string[]), Load or Load(url) fills dat.
		/// </summary>
		public GameStage(StageManager E)
		{
			manager = E;
			init();
			blocks = new BlockObjects(manager);
		}
		
		private void  init()
		{
			// 30 warp slots; getParam reads warp keys numbered 0 to 29, one per slot.
			warpSrc = new string[30];
			warpStartAnime = new int[30];
			warpStartHFace = new int[30];
			warpStartY = new int[30];
			warpStartX = new int[30];
			// Outer index is the column (x), inner index the row (y), so a cell is ram[x][y].
			vram = new int[Xmax][];
			ram = new int[Xmax][];
			vdat = new string[Xmax];
			dat = new string[Xmax];
			for (int i = 0; i < Xmax; i++)
			{
				ram[i] = new int[Ymax];
				vram[i] = new int[Ymax];
			}
			loader = new ArrayList();
		}
		
		public System.Drawing.Color BgColor
		{
			get
			{
				return bgColor;
			}
			
		}
		public int Cols
		{
			get
			{
				return cols;
			}
			
		}
		public int Rows
		{
			get
			{
				return rows;
			}
			
		}
		public int StageMode
		{
			get
			{
				return stageMode;
			}
			
		}
		public int GameTimer
		{
			get
			{
				return gameTimer;
			}
			
		}
		public double LiftWidth
		{
			get
			{
				return liftWidth;
			}
			
		}
		public int PLStartX
		{
			get
			{
				return plStartX;
			}
			
		}
		public int PLStartY
		{
			get
			{
				return plStartY;
			}
			
		}
		public int PLStartHFace
		{
			get
			{
				return plStartHFace;
			}
			
		}
		public int PLStartAnime
		{
			get
			{
				return plStartAnime;
			}
			
		}
		public int PLRestartX
		{
			get
			{
				return plRestartX;
			}
			
		}
		public int PLRestartY
		{
			get
			{
				return plRestartY;
			}
			
		}
		public int PLRestartHFace
		{
			get
			{
				return plRestartHFace;
			}
			
		}
		public int PLRestartAnime
		{
			get
			{
				return plRestartAnime;
			}
			
		}
		public int[] WarpStartX
		{
			get
			{
				return warpStartX;
			}
			
		}
		public int[] WarpStartY
		{
			get
			{
				return warpStartY;
			}
			
		}
		public int[] WarpStartHFace
		{
			get
			{
				return warpStartHFace;
			}
			
		}
		public int[] WarpStartAnime
		{
			get
			{
				return warpStartAnime;
			}
			
		}
		public string[] WarpSrc
		{
			get
			{
				return warpSrc;
			}
			
		}
		public string InfoText1
		{
			get
			{
				return infoText1;
			}
			
		}
		public string InfoText2
		{
			get
			{
				return infoText2;
			}
			
		}
		public bool LeftScroll
		{
			get
			{
				return leftScroll;
			}
			
		}
		public bool RightScroll
		{
			get
			{
				return rightScroll;
			}
			
		}
		public bool UpScroll
		{
			get
			{
				return upScroll;
			}
			
		}
		public bool DownScroll
		{
			get
			{
				return downScroll;
			}
			
		}
		public double AutoScrollX
		{
			get
			{
				return autoScrollX;
			}
			
		}
		public double AutoScrollY
		{
			get
			{
				return autoScrollY;
			}
			
		}
		public bool Sakanakana
		{
			get
			{
				return sakanakana;
			}
			
		}
		public bool KamezoBreath
		{
			get
			{
				return kamezoBreath;
			}
			
		}
		public bool Tobiuo
		{
			get
			{
				return tobiuo;
			}
			
		}
		public bool CannonBall
		{
			get
			{
				return cannonBall;
			}
			
		}
		public bool RandomEnemy
		{
			get
			{
				return randomEnemy;
			}
			
		}
		public int MaxEnemies
		{
			get
			{
				return maxEnemies;
			}
			
		}
		public int EnemyRate
		{
			get
			{
				return enemyRate;
			}
			
		}
		public double VirtualWidth
		{
			get
			{
				return virtualWidth;
			}
			
		}
		public double VirtualHeight
		{
			get
			{
				return virtualHeight;
			}
			
		}
		public static Microsoft.DirectX.Direct3D.Sprite DxSprite
		{
			set{ dxSprite = value; }
		}

		/// <summary>
		/// Resets the map only: every dat row becomes empty, both grids become 0 and the size
		/// becomes 0 by 0. Stage settings read by getParam keep their values.
		/// </summary>
		private void  erase()
		{
			for (int i = 0; i < dat.Length; i++)
			{
				dat[i] = "";
			}
			for (int i = 0; i < Xmax; i++)
			{
				for (int j = 0; j < Ymax; j++)
				{
					ram[i][j] = 0;
					vram[i][j] = 0;
				}
			}
			rows = 0;
			cols = 0;
		}
		
		public virtual void  CreateDefault()
		{
			erase();
			
			// The built-in map below is 28 rows of 64 hex characters, so Create makes it 32 tiles
			// wide and 28 tall.
			int r = 0;
			//                   1         2         3         4         5         6         7         8         9         0         1         2         3         4         5         6 
			//          1234567890123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789
			dat[r++] = "0000000000000000000000000000000000000000000000000000000000000000";
			dat[r++] = "0000000000000000000000000000000000000000000000000000000000000000";
			dat[r++] = "0000000000000000000000000000000000000000000000000000000000000000";
			dat[r++] = "0000000000000000000000000000000000000000000000000000000000000000";
			dat[r++] = "0000000000000000000006000006000000060000060000000000000000000000";
			dat[r++] = "0000000000000006000006000006000000060000060000060000000000000000";
			dat[r++] = "0000000000000006000006000006000000060000060000060000000000000000";
			dat[r++] = "0000000006000006008080808080808080808080808000060000060000000000";
			dat[r++] = "0000000006000000000101010101010101010101010100000000060000000000";
			dat[r++] = "0000000006000000010001010101010101010101010001000000060000000000";
			dat[r++] = "0000000000000001000001010101010101010101010000010000000000000000";
			dat[r++] = "0006000000000100000001010101010101010101010000000100000000060000";
			dat[r++] = "0006000000010000000001010101010101010101010000000001000000060000";
			dat[r++] = "0006000001000000000001010101010101010101013300000000010000060000";
			dat[r++] = "0e00000100000000000001010101010101010101010000000000000100000000";
			dat[r++] = "0ff3010000000000000000010101010101010101000000000000000001000000";
			dat[r++] = "0000000000000000000000000000000000000000000000000000000000010000";
			dat[r++] = "0100000000000000010180808080808080808080800101000000000000000000";
			dat[r++] = "0100000000000001010000000000000000000000000001010000000000000000";
			dat[r++] = "0100000000000101000000000000000000000000000000010100000000000100";
			dat[r++] = "0100000000010100000000010000000000000001000000000101000000000100";
			dat[r++] = "0100000000010100000000000101010101010000000000000101000000000100";
			dat[r++] = "0100000000000000000000000101010101010101010100000000000000000100";
			dat[r++] = "0021010101010000000000000001010101010000000000000000010000010000";
			dat[r++] = "0000000000010101000000000000010101000001010101010101010000000000";
			dat[r++] = "0000000000000000000606060606060106060606060606010000000100000000";
			dat[r++] = "0000000100000001000606060606060606060606060606000000000001000000";
			dat[r++] = "02020201020202020102020202020202020202020202020102020202010202c8";

			// Create recomputes rows itself; what matters is the empty row written next, which is
			// what ends Create's scan.
			rows = r;
			dat[r++] = "";

			Create();
		}
		
		/// <summary>
		/// Parses dat into both grids, two hex characters per tile, from row 0 down to the first
		/// empty row. For example, the row "0a1f" stores 10 at column 0 and 31 at column 1. A pair
		/// that does not parse is logged and stored as 0. A trailing odd character also becomes 0,
		/// because substring returns "00" when the slice runs past the end. cols is the widest
		/// row's tile count.
		/// </summary>
		public virtual void  Create()
		{
			int row, col;
			string s;
			int maxcols = 0;
			
			for (row = 0; row < dat.Length; row++)
			{
				if (row >= Ymax)
				{
					// タイルマップがY方向に大きすぎる時
					manager.DBG("screen Y buffer overflow.\n");
					break;
				}
				if (dat[row].Equals("") || dat[row] == null)
				{
					break;
				}
				
				s = dat[row];
				// Rows over Xmax*2 characters are cut so that col/2 stays below Xmax.
				if (dat[row].Length > (Xmax * 2))
				{
					// タイルマップがX方向に大きすぎる時
					manager.DBG("screen X buffer overflow.\n");
					s = substring(dat[row], 0, Xmax * 2);
				}
				for (col = 0; col < s.Length; col = col + 2)
				{
					ram[col / 2][row] = pInt(substring(s, col, col + 2), 16);
					vram[col / 2][row] = ram[col / 2][row];
				}
				
				// When the loop ends, col is the row length rounded up to even, because it steps
				// by two: "0a1f0" ends at 6, giving 3 tiles (10, 31, 0).
				if (maxcols < col)
				{
					maxcols = col;
				}
			}
			
			cols = maxcols / 2;
			rows = row;
		}
		
		/// <summary>
		/// Takes characters n up to but not including p; any failure, such as a range past the end,
		/// is logged and yields "00", which parses as tile 0.
		/// </summary>
		private string substring(string s, int n, int p)
		{
			// 文字列を部分分割するメソッド
			try
			{
				return s.Substring(n, p - n);
			}
			catch (System.Exception e)
			{
				manager.DBGn("\t'" + s + "': " + e + " ");
				return "00";
			}
		}

		/// <summary>
		/// Parses s in base x; on failure it logs and returns 0.
		/// </summary>
		private int pInt(string s, int x)
		{
			//x進数文字列を10進数数値に変換するメソッド
			try
			{
				return System.Convert.ToInt32(s, x);
			}
			catch (System.Exception e)
			{
				manager.DBGn("\t'" + s + "': " + e + " ");
				return 0;
			}
		}

		/// <summary>
		/// Turns special codes in vram into live objects, scanning column by column over cols by
		/// rows, so it must run after Create.
		/// </summary>
		public virtual void  CreateObjects()
		{
			int row, col;
			for (col = 0; col < cols; col++)
			{
				for (row = 0; row < rows; row++)
				{
					int num = vram[col][row];
					// The goal code is tested first, so it is handled as the goal even if it also
					// falls in a range below. Its pixel position is the tile column and row times
					// the block size.
					if (num == Blocks.GoalFlag)
					{
						// GoalFlag
						manager.SetGoalFlag(col * manager.BlockWidth, row * manager.BlockHeight, true);
					}
					else if (num >= 192)
					{
						// ブロック系
						manager.SetXYBlockObject(col, row, 0, WriteMode.Vram);
						// For codes 192 and up only vram is cleared, so ram keeps the code while
						// the object does the drawing; codes 128 to 191 are cleared from both
						// grids before the enemy is created.
						manager.CreateXYBlockObject(num, col, row, 1);
					}
					else if (num >= 128)
					{
						// ENEMY
						manager.SetXYBlockObject(col, row, 0, WriteMode.All);
						manager.CreateXYBlockEnemy(num, col, row, 1);
					}
				}
			}
		}
		
		/// <summary>
		/// Load alone only fills dat; this overload also builds the grids.
		/// </summary>
		public virtual void  Create(string[] src)
		{
			Load(src);
			Create();
		}
		
		/// <summary>
		/// Clears the map and copies src into dat, dropping rows past Ymax. Rows after the last
		/// source row stay empty, which ends Create's scan there.
		/// </summary>
		public virtual void  Load(string[] src)
		{
			erase();
			
			// Source rows go straight into dat. A row longer than the Xmax*2 characters Create
			// accepts is cut to that length.
			for (int r = 0; r < src.Length; r++)
			{
				if (r >= Ymax)
				{
					return ;
				}
				dat[r] = src[r].Length > Xmax * 2 ? substring(src[r], 0, Xmax * 2) : src[r];
			}
		}
		
		/// <summary>
		/// Returns ram at tile (x, y). A y outside 0..rows or a negative x gives 0, the empty-tile
		/// code, so positions above or below the map read as empty.
		/// </summary>
		public virtual int GetXYBlockObject(int x, int y)
		{
			//ゲームメモリ上のxyブロック配置情報を取得
			if (y > rows || y < 0 || x < 0)
				return 0;
			return ram[x][y];
		}
		
		/// <summary>
		/// Converts pixels to a tile by flooring each coordinate over the block size: with blocks
		/// 32 wide, xx = 70 gives column 2, and xx = -1 gives column -1, which reads as 0.
		/// </summary>
		public virtual int GetXYPointObject(double xx, double yy)
		{
			//ゲームメモリ上のxyブロック配置情報を頂点座標から取得
			int x = (int) System.Math.Floor(xx / manager.BlockWidth);
			int y = (int) System.Math.Floor(yy / manager.BlockHeight);
			return GetXYBlockObject(x, y);
		}
		
		/// <summary>
		/// Writes code to ram, vram or both according to the bits of option: 2 selects ram, 1
		/// selects vram, and 0 is treated as 3, meaning both. Coordinates outside 0..cols or
		/// 0..rows write nothing and return 0; otherwise code is returned, so a returned 0 alone
		/// does not show whether a write happened.
		/// </summary>
		public virtual int SetXYBlockObject(int x, int y, int code, WriteMode option)
		{
			//ゲームメモリ上のxyブロック配置情報を設定
			int optCode = (int) option;
			if (y < 0 || x < 0 || y > rows || x > cols)
				return 0;
			if (optCode == 0)
			{
				optCode = 3;
			}
			if ((optCode & 2) != 0)
				ram[x][y] = code;
			if ((optCode & 1) != 0)
				vram[x][y] = code;
			return code;
		}
		
		/// <summary>
		/// Pixel form of SetXYBlockObject, flooring coordinates the same way as GetXYPointObject.
		/// </summary>
		public virtual int SetXYPointObject(double xx, double yy, int code, WriteMode option)
		{
			//ゲームメモリ上のxyブロック配置情報を頂点座標から設定
			int x = (int) System.Math.Floor(xx / manager.BlockWidth);
			int y = (int) System.Math.Floor(yy / manager.BlockHeight);
			return SetXYBlockObject(x, y, code, option);
		}
		
		/// <summary>
		/// Side-collision class of a tile code: 1 for a wall, negative for other kinds. Codes 0 and
		/// below, 48 to 63, 80 to 95 and 128 and above give -1, as do 5 and 96 to 98. Codes 6, 109
		/// to 111 and 127 give -2, 108 gives -3, and every other code gives 1; for example 1 gives
		/// 1 and 97 gives -1.
		/// </summary>
		public virtual int CheckWallBlock(int n)
		{
			//与えられたブロック番号が壁として扱われるかどうか
			if ((n <= 0) || ((n >= 80) && (n <= 95)) || ((n >= 0x30) && (n <= 0x3f)) || (n >= 0x80))
			{
				return -1;
			}
			switch (n)
			{
				
				case 5:  
				case 96:  
				case 97:  
				case 98: 
					return -1;
				
				case 6:  
					return -2;
				
				case 109: 
					return -2;
				
				case 110: 
					return -2;
				
				case 111: 
					return -2;
				
				case 127: 
					return -2;
				
				
				case 108: 
					return -3;
				}
			return 1;
		}
		
		/// <summary>
		/// Floor version of the same table. It gives -1 for 0 and below, 48 to 63, 80 to 95, 122 to
		/// 127, 128 and above, and for 6, 96 to 98 and 108; 109 to 111 give -2, and everything else
		/// gives 1.
		/// </summary>
		public virtual int CheckFloorBlock(int n)
		{
			//与えられたブロック番号が床として扱われるかどうか
			if ((n <= 0) || ((n >= 80) && (n <= 95)) || ((n >= 0x30) && (n <= 0x3f)) || (n >= 0x7a) && (n <= 0x7f) || (n >= 0x80))
			{
				return -1;
			}
			if ((n >= 0x7a) && (n <= 0x7f))
			{
				return - 2; // アニメ表示中の？ブロック
			}
			switch (n)
			{
				case (6): 
					return -1;
				
				case (96): 
					return -1;
				
				case (97): 
					return -1;
				
				case (98): 
					return -1;
				
				case (109): 
					return -2;
				
				case (110): 
					return -2;
				
				case (111): 
					return -2;
				
				
				case (108): 
					return -1;
				}
			return 1;
		}
		
		/// <summary>
		/// Ceiling version: -1 for 0 and below, 80 to 95, 128 and above, and for 5, 6, 96 to 98 and
		/// 108 to 111; 1 otherwise. Unlike the wall and floor tables, 48 to 63 are not excluded
		/// here, so they count as ceilings.
		/// </summary>
		public virtual int CheckUpperBlock(int n)
		{
			//与えられたブロック番号が天井として扱われるかどうか
			if ((n <= 0) || ((n >= 80) && (n <= 95)) || (n >= 0x80))
			{
				return -1;
			}
			switch (n)
			{
				
				case (5): 
					return -1;
				
				case (6): 
					return -1;
				
				case (109): 
					return -1;
				
				case (110): 
					return -1;
				
				case (111): 
					return -1;
				
				case (96): 
					return -1;
				
				case (97): 
					return -1;
				
				case (98): 
					return -1;
				
				case (108): 
					return -1;
				}
			return 1;
		}
		
		/// <summary>
		/// Maps the three stream codes to 1, 2 and 3 (96 gives 1, 98 gives 3) and every other code
		/// to -1.
		/// </summary>
		public virtual int CheckWaterStream(int n)
		{
			//与えられたブロック番号が水流関連かどうか
			if ((n >= 96) && (n <= 98))
			{
				return n - 95;
			}
			return -1;
		}
		
		/// <summary>
		/// Only code 6 gives 1; every other code gives -1.
		/// </summary>
		public virtual int CheckCoin(int n)
		{
			//与えられたブロック番号がコインに関連するかどうか
			switch (n)
			{
				
				case (6): 
					return 1;
				}
			return -1;
		}
		
		/// <summary>
		/// Returns 1 for 122 to 126 and for 110 and 111, 99 for 127, and -1 for everything else.
		/// </summary>
		public virtual int CheckEventBlock(int n)
		{
			//与えられたブロック番号が特殊かどうか
			if ((n >= 0x7a) && (n <= 0x7e))
			{
				// アニメ表示中の？ブロック
				return 1;
			}
			if ((n >= 0x6e) && (n <= 0x6f))
			{
				// キノコ関連ブロック
				return 1;
			}
			if (n == 0x7f)
			{
				// アニメ表示終わった？ブロック
				return 99;
			}
			return -1;
		}

		/// <summary>
		/// Draws the visible part of vram with the shared sprite. Drawing starts at the tile under
		/// the scroll position and covers MaxX+1 columns by MaxY+1 rows, so tiles cut by the right
		/// and bottom edges are still drawn. Offsets are in scaled pixels (block size times DrawX
		/// or DrawY). The sprite transform scales positions as well as images, so each position is
		/// divided by the matrix scale. Tiles at negative indices and codes without an image are
		/// skipped.
		/// </summary>
		public virtual void  Draw(System.Drawing.Graphics g)
		{
			// オフセット値
			double BW = manager.BlockWidth * manager.DrawX;
			double BH = manager.BlockHeight * manager.DrawY;
			double DrawLeft = manager.ScrollLeft * manager.DrawX;
			double DrawTop = manager.ScrollTop * manager.DrawY;
			// Scaled block size rounded up to whole pixels; these set the sprite scale below.
			int BlockWidth = (int) System.Math.Ceiling(BW);
			int BlockHeight = (int) System.Math.Ceiling(BH);

			// 座標から取得すべきブロック番号の算出
			long StartX = (long) System.Math.Floor(manager.ScrollLeft / manager.BlockWidth);
			long StartY = (long) System.Math.Floor(manager.ScrollTop / manager.BlockHeight);
			long xx = StartX;
			long yy = StartY;
			int MaxX = (int) System.Math.Floor(manager.VirtualWidth / manager.BlockWidth);
			int MaxY = (int) System.Math.Floor(manager.VirtualHeight / manager.BlockHeight);

			// drawブロックを補完しない場合用
			double sy = (int) System.Math.Floor((StartY * BH - DrawTop));

			pos.X = (float) (StartX / (BlockWidth / manager.BlockWidth));
			pos.Y = (float) (StartY / (BlockHeight / manager.BlockHeight));

			scaleMatrix.Scale((float) (BlockWidth / manager.BlockWidth), (float) (BlockHeight / manager.BlockHeight), 1f);
			dxSprite.Transform = scaleMatrix;
			// Advances block animation once per frame, before any tile is drawn.
			blocks.UpdateFrames();
			for (long j = 0; j <= MaxY; j++)
			{
				long x = xx;
				if (yy >= 0)
				{
					// sy starts as the screen y of the first row's top edge: with BH 32 and
					// ScrollTop 40 at scale 1, StartY is 1 and sy is 32 - 40 = -8, a row partly
					// scrolled off the top.
					int scy = (int) System.Math.Round(sy / scaleMatrix.M22);
					double sx = StartX * BW - DrawLeft;
					for (long i = 0; i <= MaxX; i++)
					{
						if (x >= 0)
						{
							int t = vram[(int) x][(int) yy];
							if (blocks[t] != null)
							{
								pos.X = (int)System.Math.Round(sx / scaleMatrix.M11);
								pos.Y = scy;
								dxSprite.Draw(blocks.GetTexture(t), srcRect, center, pos, System.Drawing.Color.FromArgb(255, 255, 255, 255));
							}
						}
						sx += BW;
						x++;
					}
				}
				sy += BH;
				yy++;
			}
		}
		
		
		public virtual System.Drawing.Image GetBlockImage(int num)
		{
			//指定した番号のブロックのImageを返す
			if (num < 0 || num > blocks.Length)
				return null;
			// Codes 48 to 63 all share block 3's image; codes with no image give null.
			if (num >= 0x30 && num <= 0x3f)
				return blocks[3];
			
			if (blocks[num] == null)
				return null;
			return blocks[num];
		}
		
		/// <summary>
		/// Same lookup as GetBlockImage, giving the file name, or an empty string where that gives
		/// null.
		/// </summary>
		public virtual string GetBlockImageName(int num)
		{
			if (num < 0 || num > blocks.Length)
				return "";
			if (num >= 0x30 && num <= 0x3f)
				return blocks.FileNames[3];
			
			if (blocks[num] == null)
				return "";
			return blocks.FileNames[num];
		}
		
		/// <summary>
		/// Erases the map, reads the lines, sorts them into map rows and settings, applies the
		/// settings, then runs Create. Returns false only when no non-empty line was read, leaving
		/// the map erased; otherwise returns true, using a fallback floor when no map rows were
		/// found.
		/// </summary>
		public bool Load(System.String url)
		{
			manager.DBG("\n------------------------------\nLoading file " + url + " ...");
			erase();
			
			ArrayList queue = LoadFrom(url);
			if (queue.Count > 0)
			{
				manager.DBG("OK.\n");
			}
			else
			{
				manager.DBG("error!?\n");
			}
			if (queue.Count < 1)
				return false;
			
			manager.DBG("loading param...");
			System.Collections.Hashtable lr = new System.Collections.Hashtable();
			int lineno = 0;
			System.Collections.IEnumerator enu = queue.GetEnumerator();
			while (enu.MoveNext())
			{
				string r = ((System.String) enu.Current);
				// Lines starting with # are skipped. LoadFrom drops empty lines, which is what
				// lets r[0] be read without an index error.
				if (r[0] != '#')
				{
					// Spaces become 0 before the delimiters become spaces, so Trim strips only the
					// delimiters: "0101  01"; becomes "01010001";, then " 01010001 ", then
					// 01010001.
					if (r[0] == '"')
					{
						// 地形定義だった場合
						r = r.Replace(' ', '0').Replace('"', ' ').Replace(';', ' ').Replace(',', ' ').Replace('\r', ' ').Trim();
						// Map rows past Ymax are dropped, but the scan continues, so settings
						// after them are still read.
						if (lineno < Ymax)
						{
							dat[lineno++] = r;
						}
						manager.DBG(".");
					}
					else if (r.IndexOf("=") > 0)
					{
						// name=value 方式だった場合
						int k;
						System.String oKey;
						System.String oVal;
						
						k = r.IndexOf("=");
						manager.DBG(".");
						// The key is the uppercased text before the first = and the value the text
						// after it, so timer=300 stores TIMER as 300. A line starting with = is
						// ignored, and a repeated key keeps its last value.
						oKey = substring(r, 0, k).ToUpper().Trim();
						oVal = r.Substring(k + 1).Replace('\r', ' ').Replace('\n', ' ').Trim();
						if (lr.Contains(oKey))
						{
							manager.DBGn("\nオプション" + oKey + "は二重設定の可能性があります。");
							lr.Remove(oKey);
						}
						lr.Add(oKey, oVal);
					}
				}
			}
			// Without any map rows, the stage falls back to a two-row floor 13 blocks wide at rows
			// 13 and 14, under empty rows 0 to 12.
			if (lineno == 0)
			{
				// 地形情報が1行もない場合
				for (int i = 0; i < 13; i++)
				{
					dat[i] = "00";
				}
				dat[13] = "01010101010101010101010101";
				dat[14] = "01010101010101010101010101";
			}
			manager.DBG("OK\n");
			
			manager.DBG("get param...");
			getParam(lr);
			manager.DBG("OK\n");
			
			manager.DBG("create stage...");
			Create();
			manager.DBG("OK\n");
			
			lr = null;
			
			return true;
		}
		
		/// <summary>
		/// Copies settings from the parsed table into fields, each with a default when the key is
		/// absent or does not parse. Lookups ignore letter case because both the stored keys and
		/// the requested names are uppercased. Restart values default to the start values just
		/// read, so a stage giving only PLStartX restarts at that same x.
		/// </summary>
		protected virtual void  getParam(System.Collections.Hashtable mp)
		{
			gameTimer = param(mp, "timer", GameConfig.DefaultGameTimer);
			
			plStartX = param(mp, "PLStartX", 0);
			plStartY = param(mp, "PLStartY", 0);
			plStartHFace = param(mp, "PLStartHFace", 1);
			plStartAnime = param(mp, "PLStartAnime", 0);
			plRestartX = param(mp, "PLRestartX", plStartX);
			plRestartY = param(mp, "PLRestartY", plStartY);
			plRestartHFace = param(mp, "PLRestartHFace", plStartHFace);
			plRestartAnime = param(mp, "PLRestartAnime", plStartAnime);
			
			leftScroll = param(mp, "scrollLeft", true);
			rightScroll = param(mp, "scrollRight", true);
			upScroll = param(mp, "scrollUp", false);
			downScroll = param(mp, "scrollDown", false);
			autoScrollX = param(mp, "autoScrollX", 0.0);
			autoScrollY = param(mp, "autoScrollY", 0.0);
			
			virtualWidth = param(mp, "virtualWidth", SystemConfig.DefaultVScreenWidth);
			virtualHeight = param(mp, "virtualHeight", SystemConfig.DefaultVScreenHeight);
			
			sakanakana = param(mp, "Sakanakana", false);
			kamezoBreath = param(mp, "KamezoBreath", false);
			tobiuo = param(mp, "Tobiuo", false);
			cannonBall = param(mp, "CannonBall", false);
			
			randomEnemy = param(mp, "randomEnemy", false);
			maxEnemies = param(mp, "maxEnemmies", EnemyParameter.LiveCannonMax);
			enemyRate = param(mp, "enemyRate", 50);
			
			infoText1 = param(mp, "infoText1", "");
			infoText2 = param(mp, "infoText2", "");
			int j;
			// For each warp slot the decimal key is read first and the hex key then overrides it:
			// slot 10 reads warpTo10 and then warpTo0Xa.
			for (j = 0; j < warpStartX.Length; j++)
			{
				warpStartX[j] = param(mp, "warpStartX" + j, 0);
				warpStartY[j] = param(mp, "warpStartY" + j, 0);
				warpStartHFace[j] = param(mp, "warpStartHFace" + j, 1);
				warpStartAnime[j] = param(mp, "warpStartAnime" + j, 0);
				warpSrc[j] = param(mp, "warpTo" + j, "");
				warpSrc[j] = param(mp, "warpTo0X" + System.Convert.ToString(j, 16), warpSrc[j]);
			}
			
			stageMode = param(mp, "stageMode", mylib.StageMode.Normal);
			liftWidth = param(mp, "liftWidth", manager.BlockWidth * 3.0);
			
			// The block set is chosen before bgColor and the Block overrides below: the fallback
			// background is taken from the chosen set, and custom block images are applied after
			// it. An unknown stageMode uses the normal set.
			switch (stageMode)
			{
				
				case mylib.StageMode.Normal:
					blocks.Normal();
					break;
				
				case mylib.StageMode.Underground:
					blocks.Underground();
					break;
				
				case mylib.StageMode.Water:
					blocks.Water();
					break;
				
				case mylib.StageMode.Castle:
					blocks.Castle();
					break;

				case mylib.StageMode.Heaven:
					blocks.Heaven();
					break;
				
				default: 
					blocks.Normal();
					break;
				
			}
			
			string rs;
			rs = param(mp, "bgColor", "");
			if (!rs.Equals(""))
			{
				// bgColor is given as RRGGBB hex, for example ff8000 for orange. A pair that is not
				// hex is logged and reads as 0.
				bgColor = System.Drawing.Color.FromArgb(pInt(substring(rs, 0, 2), 16), pInt(substring(rs, 2, 4), 16), pInt(substring(rs, 4, 6), 16));
			}
			else
			{
				bgColor = blocks.BgColor;
			}
			
			// Block images for codes 0 to 255: BlockN in decimal, overridden by Block0x plus hex,
			// so Block0x1f wins over Block31.
			for (j = 0; j < (16 * 16); j++)
			{
				rs = param(mp, "Block" + j, "");
				rs = param(mp, "Block0x" + System.Convert.ToString(j, 16), rs);
				if (!rs.Equals(""))
				{
					blocks.SetBlock(j, rs);
					rs = "";
				}
			}
		}
		
		/// <summary>
		/// A missing key gives def; a value that Int32.Parse rejects is logged and also gives def.
		/// </summary>
		private int param(System.Collections.Hashtable mp, System.String k, int def)
		{
			System.String v = k.ToUpper();
			try
			{
				if (mp.ContainsKey(v))
				{
					return System.Int32.Parse((System.String) mp[v]);
				}
				else
				{
					return def;
				}
			}
			catch (System.Exception e)
			{
				manager.DBGn(e + " value = " + v + " : " + mp[v]);
				return def;
			}
		}
		
		/// <summary>
		/// Boolean.Parse accepts true or false in any letter case; other text such as 1 is logged
		/// and gives def.
		/// </summary>
		private bool param(System.Collections.Hashtable mp, System.String k, bool def)
		{
			System.String v = k.ToUpper();
			try
			{
				if (mp.ContainsKey(v))
				{
					return System.Boolean.Parse((System.String) mp[v]);
				}
				else
				{
					return def;
				}
			}
			catch (System.Exception e)
			{
				manager.DBG(e + " value = " + v + " : " + mp[v]);
				return def;
			}
		}
		
		/// <summary>
		/// Same pattern for doubles, parsed with Double.Parse.
		/// </summary>
		private double param(System.Collections.Hashtable mp, System.String k, double def)
		{
			System.String v = k.ToUpper();
			try
			{
				if (mp.ContainsKey(v))
				{
					return System.Double.Parse((System.String) mp[v]);
				}
				else
				{
					return def;
				}
			}
			catch (System.Exception e)
			{
				manager.DBG(e + " value = " + v + " : " + mp[v]);
				return def;
			}
		}
		
		/// <summary>
		/// String settings are returned as written, with no parsing and no error path.
		/// </summary>
		private System.String param(System.Collections.Hashtable mp, System.String k, System.String def)
		{
			System.String v = k.ToUpper();
			if (mp.ContainsKey(v))
			{
				return (System.String) mp[v];
			}
			else
			{
				return def;
			}
		}
		
		
		protected virtual System.Collections.ArrayList LoadFrom(System.String str)
		{
			loader.Clear();
			
			try
			{
				if (manager.CodeBase.IndexOf("http://") == 0)
				{
					return LoadFromURI(str);
				}
				else
				{
					System.IO.StreamReader r = new System.IO.StreamReader(str, System.Text.Encoding.UTF8);
					string s;
					while ((s = r.ReadLine()) != null)
					{
						if (!s.Equals(""))
						{
							loader.Add(s);
						}
					}
					r.Close();
				}
			}
			catch (System.Exception e)
			{
				manager.DBGn("\n error" + e);
			}
			
			return loader;
		}
		
		
		protected virtual System.Collections.ArrayList LoadFromURI(System.String str)
		{
			loader.Clear();
			
			try
			{
				System.Uri url;
				if (str.IndexOf("http://") < 0)
				{
					url = new System.Uri(manager.CodeBase + str);
				}
				else
				{
					url = new System.Uri(str);
				}
				
				System.IO.StreamReader r = new System.IO.StreamReader(System.Net.WebRequest.Create(url).GetResponse().GetResponseStream(), System.Text.Encoding.UTF8);
				System.String s;
				while ((s = r.ReadLine()) != null)
				{
					if (!s.Equals(""))
					{
						loader.Add(s);
					}
				}
				r.Close();
			}
			catch (System.Exception e)
			{
				manager.DBGn("\n error" + e);
			}
			
			return loader;
		}
	}
}
