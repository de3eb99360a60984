/*
 * Collects per-enemy tuning data: image paths, numeric constants, and a few static mutable fields,
 * such as the live counters and the movement values, that any code can change at runtime. Several
 * constants hold the same path; for example, KMGsleep.gif serves as the sleep or die image of both
 * the green and red kame and of both pata. GetKamezoNakami is the only ordinary method, and it
 * maps an index to an image path with a fallback.
 */
using System.Windows.Forms;
using System.Resources;

namespace mylib {
	class EnemyParameter{
		// 通常の歩行敵
		public const string  Chubo_imgWalk = "img/KRwalkR.gif";
		public const string  Chubo_imgDie = "img/KRwalkR.gif";

		// カメ
		public const string  KameGR_imgWalk = "img/KMGwalkR.gif";
		public const string  KameGR_imgDie = "img/KMGsleep.gif";
		public const string  KameGR_imgSleep = "img/KMGsleep.gif";
		public const string  KameGR_imgWake = "img/KMGwake.gif";

		public const string  KameRD_imgWalk = "img/KMRwalkR.gif";
		public const string  KameRD_imgDie = "img/KMGsleep.gif";
		public const string  KameRD_imgSleep = "img/KMGsleep.gif";
		public const string  KameRD_imgWake = "img/KMRwake.gif";

		public const string  KameBK_imgWalk = "img/KMBwalkR.gif";
		public const string  KameBK_imgDie = "img/KMBsleep.gif";
		public const string  KameBK_imgSleep = "img/KMBsleep.gif";
		public const string  KameBK_imgWake = "img/KMBwake.gif";

		public const string  KameK_imgWalk = "img/katochanwalkR.gif";
		public const string  KameK_imgSleep = "img/katochansleep.gif";
		public const string  KameK_imgWake = "img/katochanwake.gif";
		public const string  KameK_imgDie =  "img/katochansleep.gif";
		/// <summary>
		/// KameSleepTime and KameKickSpeed are shared by every kame colour, including KameK;
		/// because they are const, their values are fixed when the code is built.
		/// </summary>
		public const int  KameSleepTime = 150;
		public const double KameKickSpeed = 11.5;


		// トゲ
		public const string  Toge_imgWalk = "img/togeR.gif";
		public const string  Toge_imgSleep = "img/togeR.gif";
		public const string  Toge_imgWake = "img/togeR.gif";
		public const string  Toge_imgDie =  "img/togeR.gif";

		// クモ蔵
		public const string  Kumozo_imgWalk = "img/kumozo.gif";
		public const string  Kumozo_imgDie = "img/kumozo.gif";

		// パタ
		public const string PataGR_imgWalk = "img/PATAgrnR.gif";
		public const string PataGR_imgDie = "img/KMGsleep.gif";
		public const string PataRD_imgWalk = "img/PATAredR.gif";
		public const string PataRD_imgDie = "img/KMGsleep.gif";

		// パックン
		public const string MFlowerGR_imgWalk = "img/Mflower.gif";
		public const string MFlowerGR_imgDie="img/Mflower.gif";
		public const string MFlowerRD_imgWalk = "img/Mflower.gif";
		public const string MFlowerRD_imgDie="img/Mflower.gif";
		public const int MFlowerWaitTop = 25;

		// カメゾー炎
		public const string KamezoBreath_imgWalk = "img/breath.gif";


		/* 飛んでいく敵 */

		public const string CannonBall_imgWalk = "img/cannonballR.gif";
		/// <summary>
		/// Cannon_attackRate, LiveCannonMax and liveCannonCnt are static and not readonly, so every
		/// caller shares one copy, and a change lasts until something sets the field again.
		/// </summary>
		public static int Cannon_attackRate = 300;
		public static int LiveCannonMax = 4;
		private static int liveCannonCnt = 0;

		/// <summary>
		/// Plain read-write access with no bounds check: nothing here keeps the count at or above 0
		/// or at or below LiveCannonMax, so it is only as accurate as the increments and decrements
		/// callers make.
		/// </summary>
		public static int LiveCannonCnt {
			get {
				return liveCannonCnt;
			}
			set {
				liveCannonCnt = value;
			}
		}
		
		/* 泳ぐ魚 */
		public const string Toriyama_imgWalk = "img/toriyamaR.gif";

		public const string Sakana_imgWalk = "img/sakanaR.gif";
		public const string Sakana_imgDie = "img/sakanaR.gif";
		public const string Sakana2_imgWalk = "img/sakanaGR.gif";
		public const string Sakana2_imgDie = "img/sakanaGR.gif";
		public const string Tobiuo_imgWalk = "img/sakanaR.gif";
		public const string Tobiuo_imgDie = "img/sakanaR.gif";
		public const string Ika_imgWalk = "img/ika.gif";
		public const string Ika_imgWalk2 = "img/ikaswim.gif";
		public const string Ika_imgDie = "img/ika.gif";


		/* ハンマーを投げるハンマーブロス */
		public static int LiveCnt {
			get {
				return liveCnt;
			}
			set {
				liveCnt = value;
			}
		}
		private static int liveCnt = 0;

		public const string Cannon_imgWalk = "img/cannon.gif";

		/* タマゴ */
		public const string Tamago_imgWalk = "img/tamago.gif";
		public const string Tamago_imgDie = "img/togeR.gif";

		/* ハンマーブロブ */
		public const string HammerBaki_imgWalk = "img/bakiR.gif";
		public const string HammerBaki_imgDie = "img/bakiR.gif";
		public const int HammerBaki_hammerRate=80;        // ハンマーを投げる確率80
		public const int HammerBaki_hammerRate2=15;        // 小キャラからハンマーを投げる確率15
		public const int HammerBaki_jumpRate=40;         // ジャンプ確率40
		public const double HammerBaki_ySpeedMax = 11.0;     // 上昇限界
		/// <summary>
		/// HammerBaki_xMove through HammerBaki_dashStart are static fields that can be changed at
		/// runtime, unlike the const rates above them, which are fixed at build time.
		/// </summary>
		public static double HammerBaki_xMove = 1.5;
		public static double HammerBaki_xAccel = 1.0;
		public static double HammerBaki_yAccel = 4.0;
		public static double HammerBaki_yJump = 23.5;
		public static int HammerBaki_dashStart  = 1920;

		/* ハンマー */
		public static double HammerObject_xMove = 5;
		public static double HammerObject_yAccel = 2;
		public static double HammerObject_yMove = -22.2;
		public static double HammerObject_ySpeedMax = 20;
		public static string HammerObject_imgWalk = "img/hammer.gif";
		public static string HammerObject_imgDie = "img/hammer.gif";


		/* カメゾーClone君 */
		public static readonly string[] Kamezo_nakami = {"img/KRwalkR.gif", "img/KRwalkR.gif", "img/KMGsleep.gif",
				"img/KMBsleep.gif", "img/sakanaR.gif", "img/togeR.gif", "img/kumozo.gif", "img/bakiR.gif",
				"img/kamezoR.gif"};

		/// <summary>
		/// Returns Kamezo_nakami[n] for n from 0 to 8 and kamezoR.gif for any other n. For example,
		/// n = 2 gives img/KMGsleep.gif, while n = -1 or n = 9 both fall back, so out-of-range
		/// input never throws. Indices 0 and 1 return the same file, and index 8 equals the
		/// fallback.
		/// </summary>
		public static string GetKamezoNakami(int n) {
			if (n < 0 || n >= Kamezo_nakami.Length) {
				return "img/kamezoR.gif";
			}
			return Kamezo_nakami[n];
		}

		/* カメゾー */
		public const string Kamezo_imgWalk = "img/kamezoR.gif";
		public const string Kamezo_imgDie = "img/kamezoR.gif";
		public const string Kamezo_imgBreath = "img/kamezoR.gif";
		public static double Kamezo_life = 5;
		public static double Kamezo_xAccel = 0.5;
		public static double Kamezo_yAccel = 0.3;
		public static double Kamezo_yJump = 6.5;
		public const int Kamezo_jumpRate = 150;       // ジャンプ150分の１
		public static double Kamezo_fireReach = 5;       // ファイヤーの届く範囲
		public static int Kamezo_hammerWorld = 6;       // ハンマーを投げるワールド
		public static int Kamezo_breathRate = 60;        // 火を吐く 60の1
		public static int Kamezo_hammerRate = 200;       // ハンマーを投げる 200の1


		/* 火を吐く敵 */
		public const string FireBubble_imgWalk = "img/bubble.gif";
		public const string FireBubble_imgDie = "img/bubble.gif";
		public const double FireBubble_yJump = 40.1;
		public const double FireBubble_yAccel = 2.0;
		public const int FireBubble_jumpRate = 40;         // ジャンプ確率1/40

		/* FireBar */

		public const string FireBar_imgWalk = "img/fireball.gif";
		public static double FireBar_rotSpeed = 2.0;

		/* リフト */
		public const string Lift_imgWalk = "img/lift.gif";
		public const string Lift_imgDie = "img/lift.gif";
		public const string KumoLift_imgWalk = "img/kumolift.gif";
		/// <summary>
		/// Lift_defaultWidth is const, while Lift_liftWidth is a static field that starts at the
		/// same 96; the field can be changed at runtime, and the const keeps the original value.
		/// </summary>
		public const double Lift_defaultWidth = 96;
		public static double Lift_liftWidth = 96;

		/* 釣りリフト */
		public const string BalanceLift_imgWalk = "img/wiretop.gif";
		public const string BalanceLift_imgArm = "img/wiretop.gif";
		public const string BalanceLift_imgWire = "img/wire.gif";


		/* ジャンプブロック */
		public const string JumpBlock_imgWalk = "img/jump.gif";


		/* 小物アイテム */
		public const string Kinoko_imgWalk = "img/kinoko.gif";
		public const string Flower_imgWalk = "img/flower.gif";
		public const string Star_imgWalk = "img/star.gif";
		public const string Tsuta_imgWalk = "img/tsutatop.gif";
		public const string Iget_imgWalk = "img/1up.gif";
		public const string Poison_imgWalk = "img/inoko.gif";

		/* ステージギミック */
		public const string GoalFlag_imgWalk = "img/goalflag.gif";
		public const string CastleFlag_imgWalk = "img/castleflag.gif";
		public const string GoldenAxe_imgWalk = "img/axe.gif";
		public const string GoldenAxe_imgDie = "img/axe.gif";
	}
}
