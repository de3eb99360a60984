/*
 * Holds four parallel lookup tables that turn a numeric block code into an image path, plus named
 * integer constants for codes that other code tests against. Each table (SetA, SetB, SetD, SetC)
 * has 129 entries, so every code from 0 to 128 picks the same slot in each, and changing the table
 * changes a code's image without changing its number. All four tables agree on the coin at 6, the
 * dokan pieces at 8–15 and 76–79, hatenaA.gif at 16–20 and the images at 108–110. They differ at
 * 1–5, 7, 32–37 and 80–81, and empty strings fill every unused slot so the indices stay aligned.
 */
using System.Windows.Forms;
using System.Resources;

namespace mylib {
	// 各Bodyではなく、マップ定義に使われる要素を定義
	class Blocks{
		/// <summary>
		/// In this base table SoftBlock (1), Bridge (5) and the hidden codes 32–37 all use
		/// block1.gif, so only the code number tells these cells apart. Slot 7 is empty here but
		/// holds water.gif in SetC, and slot 127, the Goal code, is empty in all four tables.
		/// readonly fixes only the array reference: any caller can still overwrite an element such
		/// as SetA[1], and every user of the shared static table then sees the change. Index 128 is
		/// the last valid one, so a code of 129 or more, or a negative code, throws
		/// IndexOutOfRangeException.
		/// </summary>
		public static readonly string[] SetA = {
				"",                       //  0:Blank
				"img/block1.gif",         //  1:SoftBlock
				"img/block2.gif",         //  2:Ground
				"img/block3.gif",         //  3:Empty
				"img/block4.gif",         //  4:HardBlock
				"img/block1.gif",         //  5:Bridge
				"img/coinA.gif",          //  6:Coin
				"",                       //  7:
				"img/dokanVL.gif",          //  8:dokanIn
				"img/dokanVR.gif",          //  9:dokanIn
				"img/dokanVHL.gif",          //  10:dokanIn
				"img/dokanVHR.gif",          //  11:dokanIn
				"img/dokanHU.gif",          //  12:dokanIn
				"img/dokanHD.gif",          //  13:dokanIn
				"img/dokanHHU.gif",          //  14:dokanIn
				"img/dokanHHD.gif",          //  15:dokanIn
				"img/hatenaA.gif",           //  16:CoinBlock
				"img/hatenaA.gif",           //  17:kinokoBlock
				"img/hatenaA.gif",           //  18:StarBlock
				"img/hatenaA.gif",           //  19:
				"img/hatenaA.gif",           //  20:
				"",                       //  21
				"",                       //  22:
				"",                       //  23:block
				"",                       //  24:
				"",                       //  25:
				"",                       //  26:
				"",                       //  27:
				"",                       //  28:
				"",                       //  29:
				"",                       //  30:
				"",                       //  31
				"img/block1.gif",         //  32:CoinBlock
				"img/block1.gif",            //  33:KinokoBlock
				"img/block1.gif",            //  34: StarBlock
				"img/block1.gif",         //  35
				"img/block1.gif",         //  36
				"img/block1.gif",         //  37
				"",                       //  38
				"",                       //  39
				"",                       //  40
				"",                       //  41
				"",                       //  42
				"",                       //  43
				"",                       //  44
				"",                       //  45
				"",                       //  46
				"",                       //  47
				"",                       //  48
				"",                       //  49
				"",                       //  50
				"",                       //  51
				"",                       //  52
				"",                       //  53
				"",                       //  54
				"",                       //  55
				"",                       //  56
				"",                       //  57
				"",                       //  58
				"",                       //  59
				"",                       //  60
				"",                       //  61
				"",                       //  62
				"",                       //  63
				"",                       //  64
				"",                       //  65
				"",                       //  66
				"",                       //  67
				"",                       //  68
				"",                       //  69
				"",                       //  70
				"",                       //  71
				"",                       //  72
				"",                       //  73
				"",                       //  74
				"",                       //  75
				"img/dokanDR.gif",        //  76
				"img/dokanLD.gif",        //  77
				"img/dokanUR.gif",        //  78
				"img/dokanLU.gif",        //  79
				"",                       //  80
				"",                       //  81
				"",                       //  82
				"",                       //  83
				"",                       //  84
				"",                       //  85
				"",                       //  86
				"",                       //  87
				"",                       //  88
				"",                       //  89
				"",                       //  90
				"",                       //  91
				"",                       //  92
				"",                       //  93
				"",                       //  94
				"",                       //  95
				"",                       //  96
				"",                       //  97
				"",                       //  98
				"",                       //  99
				"",                       // 100
				"",                       // 101
				"",                       // 102
				"",                       // 103
				"",                       // 104
				"",                       // 105
				"",                       // 106
				"",                       // 107
				"img/tsuta.gif",          // 108
				"img/ball.gif",           // 109
				"img/bar.gif",            // 110
				"",                       // 111
				"",                       // 112
				"",                       // 113
				"",                       // 114
				"",                       // 115
				"",                       // 116
				"",                       // 117
				"",                       // 118
				"",                       // 119
				"",                       // 120
				"",                       // 121
				"",                       // 122
				"",                       // 123
				"",                       // 124
				"",                       // 125
				"",                       // 126
				"",                       // 127
				"",                       // 128
		};
		/// <summary>
		/// Same layout as SetA except for eleven slots that use D-suffixed files: block1D.gif at 1,
		/// 5 and 32–37, and block2D, block3D and block4D at 2–4. Every other slot matches SetA
		/// entry for entry.
		/// </summary>
		public static readonly string[] SetB = {
				"",                       //  0:Blank
				"img/block1D.gif",         //  1:SoftBlock
				"img/block2D.gif",         //  2:Ground
				"img/block3D.gif",         //  3:Empty
				"img/block4D.gif",         //  4:HardBlock
				"img/block1D.gif",         //  5:Bridge
				"img/coinA.gif",          //  6:Coin
				"",                       //  7:
				"img/dokanVL.gif",          //  8:dokanIn
				"img/dokanVR.gif",          //  9:dokanIn
				"img/dokanVHL.gif",          //  10:dokanIn
				"img/dokanVHR.gif",          //  11:dokanIn
				"img/dokanHU.gif",          //  12:dokanIn
				"img/dokanHD.gif",          //  13:dokanIn
				"img/dokanHHU.gif",          //  14:dokanIn
				"img/dokanHHD.gif",          //  15:dokanIn
				"img/hatenaA.gif",           //  16:CoinBlock
				"img/hatenaA.gif",           //  17:kinokoBlock
				"img/hatenaA.gif",           //  18:StarBlock
				"img/hatenaA.gif",           //  19:
				"img/hatenaA.gif",           //  20:
				"",                       //  21
				"",                       //  22:
				"",                       //  23:block
				"",                       //  24:
				"",                       //  25:
				"",                       //  26:
				"",                       //  27:
				"",                       //  28:
				"",                       //  29:
				"",                       //  30:
				"",                       //  31
				"img/block1D.gif",         //  32:CoinBlock
				"img/block1D.gif",            //  33:KinokoBlock
				"img/block1D.gif",            //  34: StarBlock
				"img/block1D.gif",         //  35
				"img/block1D.gif",         //  36
				"img/block1D.gif",         //  37
				"",                       //  38
				"",                       //  39
				"",                       //  40
				"",                       //  41
				"",                       //  42
				"",                       //  43
				"",                       //  44
				"",                       //  45
				"",                       //  46
				"",                       //  47
				"",                       //  48
				"",                       //  49
				"",                       //  50
				"",                       //  51
				"",                       //  52
				"",                       //  53
				"",                       //  54
				"",                       //  55
				"",                       //  56
				"",                       //  57
				"",                       //  58
				"",                       //  59
				"",                       //  60
				"",                       //  61
				"",                       //  62
				"",                       //  63
				"",                       //  64
				"",                       //  65
				"",                       //  66
				"",                       //  67
				"",                       //  68
				"",                       //  69
				"",                       //  70
				"",                       //  71
				"",                       //  72
				"",                       //  73
				"",                       //  74
				"",                       //  75
				"img/dokanDR.gif",        //  76
				"img/dokanLD.gif",        //  77
				"img/dokanUR.gif",        //  78
				"img/dokanLU.gif",        //  79
				"",                       //  80
				"",                       //  81
				"",                       //  82
				"",                       //  83
				"",                       //  84
				"",                       //  85
				"",                       //  86
				"",                       //  87
				"",                       //  88
				"",                       //  89
				"",                       //  90
				"",                       //  91
				"",                       //  92
				"",                       //  93
				"",                       //  94
				"",                       //  95
				"",                       //  96
				"",                       //  97
				"",                       //  98
				"",                       //  99
				"",                       // 100
				"",                       // 101
				"",                       // 102
				"",                       // 103
				"",                       // 104
				"",                       // 105
				"",                       // 106
				"",                       // 107
				"img/tsuta.gif",          // 108
				"img/ball.gif",           // 109
				"img/bar.gif",            // 110
				"",                       // 111
				"",                       // 112
				"",                       // 113
				"",                       // 114
				"",                       // 115
				"",                       // 116
				"",                       // 117
				"",                       // 118
				"",                       // 119
				"",                       // 120
				"",                       // 121
				"",                       // 122
				"",                       // 123
				"",                       // 124
				"",                       // 125
				"",                       // 126
				"",                       // 127
				"",                       // 128
		};
		/// <summary>
		/// Differs from SetA more widely. Slots 1, 2 and 33–37 use G-suffixed images, HardBlock (4)
		/// uses block5G.gif, Bridge (5) uses block6.gif so it no longer shares SoftBlock's file,
		/// and Empty (3) keeps SetA's block3.gif. Slot 32 is the only hidden code here that uses
		/// block1D.gif rather than block1G.gif, so HiddenCoinBlockA and HiddenKinokoBlockA get
		/// different paths in this table. Slots 80 and 81 hold akakage.gif and magma.gif; these two
		/// codes have a non-empty path only in SetD.
		/// </summary>
		public static readonly string[] SetD = {
				"",                       //  0:Blank
				"img/block1G.gif",         //  1:SoftBlock
				"img/block2G.gif",         //  2:Ground
				"img/block3.gif",         //  3:Empty
				"img/block5G.gif",         //  4:HardBlock
				"img/block6.gif",         //  5:Bridge
				"img/coinA.gif",          //  6:Coin
				"",                       //  7:
				"img/dokanVL.gif",          //  8:dokanIn
				"img/dokanVR.gif",          //  9:dokanIn
				"img/dokanVHL.gif",          //  10:dokanIn
				"img/dokanVHR.gif",          //  11:dokanIn
				"img/dokanHU.gif",          //  12:dokanIn
				"img/dokanHD.gif",          //  13:dokanIn
				"img/dokanHHU.gif",          //  14:dokanIn
				"img/dokanHHD.gif",          //  15:dokanIn
				"img/hatenaA.gif",           //  16:CoinBlock
				"img/hatenaA.gif",           //  17:kinokoBlock
				"img/hatenaA.gif",           //  18:StarBlock
				"img/hatenaA.gif",           //  19:
				"img/hatenaA.gif",           //  20:
				"",                       //  21
				"",                       //  22:
				"",                       //  23:block
				"",                       //  24:
				"",                       //  25:
				"",                       //  26:
				"",                       //  27:
				"",                       //  28:
				"",                       //  29:
				"",                       //  30:
				"",                       //  31
				"img/block1D.gif",         //  32:CoinBlock
				"img/block1G.gif",            //  33:KinokoBlock
				"img/block1G.gif",            //  34: StarBlock
				"img/block1G.gif",         //  35
				"img/block1G.gif",         //  36
				"img/block1G.gif",         //  37
				"",                       //  38
				"",                       //  39
				"",                       //  40
				"",                       //  41
				"",                       //  42
				"",                       //  43
				"",                       //  44
				"",                       //  45
				"",                       //  46
				"",                       //  47
				"",                       //  48
				"",                       //  49
				"",                       //  50
				"",                       //  51
				"",                       //  52
				"",                       //  53
				"",                       //  54
				"",                       //  55
				"",                       //  56
				"",                       //  57
				"",                       //  58
				"",                       //  59
				"",                       //  60
				"",                       //  61
				"",                       //  62
				"",                       //  63
				"",                       //  64
				"",                       //  65
				"",                       //  66
				"",                       //  67
				"",                       //  68
				"",                       //  69
				"",                       //  70
				"",                       //  71
				"",                       //  72
				"",                       //  73
				"",                       //  74
				"",                       //  75
				"img/dokanDR.gif",        //  76
				"img/dokanLD.gif",        //  77
				"img/dokanUR.gif",        //  78
				"img/dokanLU.gif",        //  79
				"img/akakage.gif",           //  80
				"img/magma.gif",           //  81
				"",                       //  82
				"",                       //  83
				"",                       //  84
				"",                       //  85
				"",                       //  86
				"",                       //  87
				"",                       //  88
				"",                       //  89
				"",                       //  90
				"",                       //  91
				"",                       //  92
				"",                       //  93
				"",                       //  94
				"",                       //  95
				"",                       //  96
				"",                       //  97
				"",                       //  98
				"",                       //  99
				"",                       // 100
				"",                       // 101
				"",                       // 102
				"",                       // 103
				"",                       // 104
				"",                       // 105
				"",                       // 106
				"",                       // 107
				"img/tsuta.gif",          // 108
				"img/ball.gif",           // 109
				"img/bar.gif",            // 110
				"",                       // 111
				"",                       // 112
				"",                       // 113
				"",                       // 114
				"",                       // 115
				"",                       // 116
				"",                       // 117
				"",                       // 118
				"",                       // 119
				"",                       // 120
				"",                       // 121
				"",                       // 122
				"",                       // 123
				"",                       // 124
				"",                       // 125
				"",                       // 126
				"",                       // 127
				"",                       // 128
		};
		/// <summary>
		/// SoftBlock (1) uses sango.gif, while Ground (2) and HardBlock (4) share block7.gif, so
		/// those two codes look alike in this set. Empty (3) uses block3D.gif, Bridge (5) keeps
		/// SetA's block1.gif, and the hidden codes 32–37 use block1D.gif as in SetB. Slot 7 holds
		/// water.gif here and is empty in the other three tables.
		/// </summary>
		public static readonly string[] SetC = {
				"",                       //  0:Blank
				"img/sango.gif",         //  1:SoftBlock
				"img/block7.gif",         //  2:Ground
				"img/block3D.gif",         //  3:Empty
				"img/block7.gif",         //  4:HardBlock
				"img/block1.gif",         //  5:Bridge
				"img/coinA.gif",          //  6:Coin
				"img/water.gif",         //  7:
				"img/dokanVL.gif",          //  8:dokanIn
				"img/dokanVR.gif",          //  9:dokanIn
				"img/dokanVHL.gif",          //  10:dokanIn
				"img/dokanVHR.gif",          //  11:dokanIn
				"img/dokanHU.gif",          //  12:dokanIn
				"img/dokanHD.gif",          //  13:dokanIn
				"img/dokanHHU.gif",          //  14:dokanIn
				"img/dokanHHD.gif",          //  15:dokanIn
				"img/hatenaA.gif",           //  16:CoinBlock
				"img/hatenaA.gif",           //  17:kinokoBlock
				"img/hatenaA.gif",           //  18:StarBlock
				"img/hatenaA.gif",           //  19:
				"img/hatenaA.gif",           //  20:
				"",                       //  21
				"",                       //  22:
				"",                       //  23:block
				"",                       //  24:
				"",                       //  25:
				"",                       //  26:
				"",                       //  27:
				"",                       //  28:
				"",                       //  29:
				"",                       //  30:
				"",                       //  31
				"img/block1D.gif",         //  32:CoinBlock
				"img/block1D.gif",            //  33:KinokoBlock
				"img/block1D.gif",            //  34: StarBlock
				"img/block1D.gif",         //  35
				"img/block1D.gif",         //  36
				"img/block1D.gif",         //  37
				"",                       //  38
				"",                       //  39
				"",                       //  40
				"",                       //  41
				"",                       //  42
				"",                       //  43
				"",                       //  44
				"",                       //  45
				"",                       //  46
				"",                       //  47
				"",                       //  48
				"",                       //  49
				"",                       //  50
				"",                       //  51
				"",                       //  52
				"",                       //  53
				"",                       //  54
				"",                       //  55
				"",                       //  56
				"",                       //  57
				"",                       //  58
				"",                       //  59
				"",                       //  60
				"",                       //  61
				"",                       //  62
				"",                       //  63
				"",                       //  64
				"",                       //  65
				"",                       //  66
				"",                       //  67
				"",                       //  68
				"",                       //  69
				"",                       //  70
				"",                       //  71
				"",                       //  72
				"",                       //  73
				"",                       //  74
				"",                       //  75
				"img/dokanDR.gif",        //  76
				"img/dokanLD.gif",        //  77
				"img/dokanUR.gif",        //  78
				"img/dokanLU.gif",        //  79
				"",                       //  80
				"",                       //  81
				"",                       //  82
				"",                       //  83
				"",                       //  84
				"",                       //  85
				"",                       //  86
				"",                       //  87
				"",                       //  88
				"",                       //  89
				"",                       //  90
				"",                       //  91
				"",                       //  92
				"",                       //  93
				"",                       //  94
				"",                       //  95
				"",                       //  96
				"",                       //  97
				"",                       //  98
				"",                       //  99
				"",                       // 100
				"",                       // 101
				"",                       // 102
				"",                       // 103
				"",                       // 104
				"",                       // 105
				"",                       // 106
				"",                       // 107
				"img/tsuta.gif",          // 108
				"img/ball.gif",           // 109
				"img/bar.gif",            // 110
				"",                       // 111
				"",                       // 112
				"",                       // 113
				"",                       // 114
				"",                       // 115
				"",                       // 116
				"",                       // 117
				"",                       // 118
				"",                       // 119
				"",                       // 120
				"",                       // 121
				"",                       // 122
				"",                       // 123
				"",                       // 124
				"",                       // 125
				"",                       // 126
				"",                       // 127
				"",                       // 128
		};
		/// <summary>
		/// Codes 0–6 index the same slots the tables label. For example, Blocks.SetA[Blocks.Ground]
		/// gives img/block2.gif and Blocks.SetC[Blocks.Ground] gives img/block7.gif.
		/// </summary>
		public const int Blank     = 0;
		/// <summary>
		/// In SetA, SoftBlock shares block1.gif with Bridge and with codes 32–37, so an image path
		/// alone cannot identify it.
		/// </summary>
		public const int SoftBlock = 1;
		public const int Ground    = 2;
		/// <summary>
		/// Empty (3) is a different cell from Blank (0): Blank has an empty path in every table,
		/// while Empty points to block3.gif or block3D.gif in all four.
		/// </summary>
		public const int Empty     = 3;
		/// <summary>
		/// HardBlock uses block4.gif or block4D.gif in SetA and SetB, block5G.gif in SetD, and
		/// block7.gif in SetC, where Ground uses the same file.
		/// </summary>
		public const int HardBlock = 4;
		/// <summary>
		/// Bridge shares SoftBlock's file in SetA and SetB only; SetD gives it block6.gif and SetC
		/// gives it block1.gif, while SoftBlock there is sango.gif.
		/// </summary>
		public const int Bridge    = 5;
		/// <summary>
		/// Blocks.Coin is 6, a different number from CharCode.Coin (12295) and ItemCode.Coin (1).
		/// These are separate code spaces, so a value from one never equals another's Coin
		/// constant.
		/// </summary>
		public const int Coin      = 6;
		/// <summary>
		/// Goal is 127, which is an empty slot in every table, so no table gives it an image path.
		/// It still lies within 0–128, so indexing a table with it does not throw.
		/// </summary>
		public const int Goal       = 127;
		/// <summary>
		/// GoalFlag and BarTop are both 109, the slot holding ball.gif in every table, so a test
		/// against either constant also matches a cell holding the other.
		/// </summary>
		public const int GoalFlag   = 109;
		/// <summary>
		/// Tsuta is 108, which holds tsuta.gif in every table; CharCode.Tsuta is the separate
		/// number 12292.
		/// </summary>
		public const int Tsuta      = 108;
		/// <summary>
		/// BarTop (109) sits directly before Bar (110); ball.gif and bar.gif are the only files at
		/// these two slots in all four tables.
		/// </summary>
		public const int BarTop     = 109;
		public const int Bar        = 110;
		/// <summary>
		/// The block codes here follow one pattern: a base code of 16–18, an A variant at base + 16
		/// and a B variant at base + 32. For coins that gives 16, 32 and 48; SetA draws 16 with
		/// hatenaA.gif, 32 with block1.gif, and gives 48 an empty path.
		/// </summary>
		public const int CoinBlock = 16;
		/// <summary>
		/// HiddenCoinBlockA (32) is block1.gif in SetA and block1D.gif in SetB, SetC and SetD.
		/// </summary>
		public const int HiddenCoinBlockA = 32;
		/// <summary>
		/// Slots 48–50 are empty in all four tables, so none of the B variants has an image path of
		/// its own.
		/// </summary>
		public const int HiddenCoinBlockB = 48;

		/// <summary>
		/// Kinoko variants step the same way: 17, then 33, then 49.
		/// </summary>
		public const int KinokoBlock = 17;
		/// <summary>
		/// In SetD, slot 33 is block1G.gif while slot 32 is block1D.gif; in the other three tables
		/// the two slots share a file.
		/// </summary>
		public const int HiddenKinokoBlockA = 33;
		public const int HiddenKinokoBlockB = 49;

		/// <summary>
		/// Star variants are 18, 34 and 50. Slots 19–20 also hold hatenaA.gif and slots 35–37 hold
		/// block1 images, but no constant here names those slots.
		/// </summary>
		public const int StarBlock = 18;
		/// <summary>
		/// In SetA, SetB and SetC, slot 34 uses the same file as 32 and 33, so the three hidden A
		/// codes differ only by number there.
		/// </summary>
		public const int HiddenStarBlockA  = 34;
		public const int HiddenStarBlockB  = 50;
	}
}
