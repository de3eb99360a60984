using System.Windows.Forms;
using System.Resources;

namespace mylib {
	/// <summary>
	/// Object codes placed on the map or created at run time. Plain enemies and gimmicks use 128 to
	/// 244, items start at 12288 (0x3000), and effects start at 16384 (0x4000).
	/// </summary>
	class CharCode{
		/* 敵キャラ */
		public const int Chubo    = 128;          // ちゅーぼー
		public const int KameGR   = 129;          // 亀(緑)
		public const int KameRD   = 130;          // 亀(赤)
		public const int KameBK   = 131;          // 亀(黒)
		public const int Pata     = 132;          // パタ
		public const int PataV    = 133;          // パタ(縦)
		public const int PataH    = 134;          // パタ(横)
		public const int Toge     = 135;          // トゲ
		/// <summary>
		/// A value built as (16&lt;&lt;8)+n keeps n in the low byte. Tamago is 4096+146 = 4242.
		/// </summary>
		public const int Tamago   = (16<<8) + 146;  // タマゴ
		public const int PakkunGR = 136;          // パッくん(緑)
		public const int PakkunRD = 137;          // パッくん(赤)
		public const int CannonBall = 138;        // キャノン球
		public const int Cannon     = 139;        // キャノン
		public const int Sakana     = 140;        // 魚
		/// <summary>
		/// 4096+140 = 4236, whose low byte 140 is the same as Sakana's.
		/// </summary>
		public const int Sakanakana = (16<<8) + 140; // サカナカナ
		public const int Tobiuo   = 141;          // 飛び魚
		public const int Ika      = 142;          // イカ
		public const int FireBubble   = 143;      // ファイヤー泡
		public const int HammerBaki   = 144;      // ハンマー投げバキ
		/// <summary>
		/// 4096+144 = 4240, whose low byte matches HammerBaki at 144.
		/// </summary>
		public const int Hammer       = (16<<8) + 144;   // ハンマー
		public const int Kumozo = 145;            // クモ蔵
		public const int Breath = 147;            // 吐き出す炎
		public const int Kamezo = 176;            // カメゾー
		/// <summary>
		/// 4096+176 = 4272, whose low byte matches Kamezo at 176.
		/// </summary>
		public const int KamezoBreath   = (16<<8) + 176;   // カメゾーの火
		public const int FirebarR = 192;          // 時計回りFireBar
		public const int FirebarL = 193;          // 反時計回りFireBar
		public const int FirebarLR = 194;         // 短い時計回りFireBar
		public const int FirebarLL = 195;         // 短い反時計回りFireBar

		public const int JumpBlock = 200;         // ジャンプブロック
		public const int SuperJumpBlock = 201;    // スーパージャンプブロック

		/* リフト */
		public const int LiftUp   = 224;          // リフト上昇
		public const int LiftDown = 225;          // リフト下降
		public const int LiftLeft = 226;          // 左リフト
		public const int LiftRight = 227;         // 右リフト
		public const int LiftFall = 228;          // リフト落下
		public const int LiftRise = 229;          // リフト上昇2
		public const int LiftUpDown = 230;        // リフト上下動
		public const int LiftLR = 231;            // リフト左右動
		public const int Kumo_Right = 232;        // クモッと右移動
		public const int BalanceLift = 233;       // 釣りリフト

		/* アイテム */
		public const int Bounce   = 8192;         // 跳ねるｱｲﾃﾑ
		public const int BounceBlock = 8192;      // 跳ねるﾌﾞﾛｯｸ
		public const int Kinoko  = 12288;         // キノコ
		public const int Flower  = 12289;         // 花
		public const int Star    = 12290;         // 星
		public const int Iget    = 12291;         // いっちゅー牛乳
		public const int Tsuta   = 12292;         // つた
		public const int TenCoin = 12293;         //10コイン
		public const int Poison  = 12294;         // どくきのこ
		public const int Coin    = 12295;         // コイン

		/* ステージギミック */
		public const int GoldenAxe   = 240;       // ゴールデンアックス
		public const int DokanUp  = 241;          //  上にワープ
		public const int DokanDown = 242;         //  下にワープ
		public const int DokanLeft = 243;         //  左にワープ
		public const int DokanRight = 244;        //  右にワープ
		/// <summary>
		/// (0x50&lt;&lt;8)+5 = 20480+5 = 20485, which lies outside the item and effect ranges.
		/// </summary>
		public const int TsutaUp  = (0x50 << 8) + 5;   //  つた登場
		/* ステージ終わり */
		public const int Castle = 202;
		public const int CastleExcellent = 203;
		public const int Princess = 204;

		/* Effect */
		public const int ScoreEffect  = 16384;
		public const int DyingEffect  = 16385;    // エフェクト
		public const int FireballEffect = 16386;
		public const int DustEffect  = 16387;     // 土煙
		public const int HanabiEffect  = 16388;    // 花火
		public const int BrokenEffect  = 16389;   // 壊れる
		public const int BounceEffect  = 16390;   // 跳ねる
		public const int AwaEffect  = 16391;      // あわ
		public const int BounceCoinEffect  = 16392;      // コイン
		public const int ShadowCharacterEffect  = 16393;      // 影キャラエフェクト
	}
}
