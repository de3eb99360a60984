/*
 * Integer player-state codes and the player's image paths. The codes fall into groups: 0–2 for
 * forms, 10–20 for special states, 30–39 for dokan and tsuta movement, 50 and 60 for pause and
 * scroll, with 12345 outside every group.
 */
using System.Windows.Forms;
using System.Resources;

namespace mylib {
	class PlayerMode{
		/// <summary>
		/// playerZ is an int, 103, and does not equal Zindex.PlayerZ (110), so the two constants
		/// give different depths for the player.
		/// </summary>
		public const int playerZ = 103;            // プレイヤーZ位置
		public const int Normal = 0;            // 通常状態
		public const int Super  = 1;            // スーパー状態
		public const int Fire   = 2;            // ファイヤー状態
		public const int Damage   = 10;         // ダメージ状態
		public const int Die      = 11;         // 死亡状態
		public const int Ghost    = 12;         // Ghost状態
		public const int NGhost   = 13;         // Noncollisionゴースト状態
		public const int Star     = 14;         // 無敵スター状態
		public const int NStar    = 15;         // 無敵Noncollisionスター状態
		public const int Timeover = 16;         // タイムオーバー
		public const int Goal     = 17;         // ゴール状態
		public const int Axe      = 18;         // Axe状態
		public const int TimeBonus   = 19;      // タイムボーナス状態

		public const int Drop   = 20;         // 落下状態

		public const int Saitama   = 12345;

		/// <summary>
		/// Entering and leaving codes for the same direction differ by exactly 4; for example,
		/// DokanUp is 30 and DokanUpOut is 34, and DokanRight is 33 and DokanRightOut is 37.
		/// </summary>
		public const int  DokanUp = 30;           // 上ドカンに入っている状態 
		public const int  DokanDown = 31;         // 下ドカンに入っている状態
		public const int  DokanLeft = 32;         // 左ドカンに入っている状態
		public const int  DokanRight = 33;        // 右ドカンに入っている状態

		public const int DokanUpOut = 34;         // 上ドカンから出てきている状態 
		public const int DokanDownOut = 35;       // 下ドカンから出てきている状態
		public const int DokanLeftOut = 36;       // 左ドカンから出てきている状態
		public const int DokanRightOut = 37;      // 右ドカンから出てきている状態

		/// <summary>
		/// TsutaUp (38) and TsutaUpOut (39) follow the leaving codes and close the 30–39 block.
		/// </summary>
		public const int TsutaUp   = 38;       // つたに乗っている状態
		public const int TsutaUpOut   = 39;    // つたに登っている状態


		public const int Pause     = 50;          // Pause
		public const int Scroll      = 60; 

		public const string imgStand       = "img/PLstandR.gif";       // 通常状態
		public const string imgWalk        = "img/PLwalkR.gif";        // 通常状態
		public const string imgRun         = "img/PLrunR.gif";        // 通常状態
		public const string imgJump        = "img/PLjumpR.gif";       // 通常状態
		public const string imgBrake       = "img/PLbrakeR.gif";       // 通常状態
		public const string imgDie         = "img/PLdieR.gif";       // 通常状態
		/// <summary>
		/// imgFire is the same path as imgStand, so the fire state has no image file of its own.
		/// </summary>
		public const string imgFire        = "img/PLstandR.gif";       // 通常状態
		public const string imgSit         = "img/PLsitR.gif";       // 通常状態
		public const string imgClimb       = "img/PLwall.gif";       // しがみつき状態
		public const string imgClimbMove   = "img/PLwallC.gif";        // しがみつき状態
		public const string imgSwim   = "img/PLswimR.gif";        // 泳ぎ状態
		public const string imgSwimMove   = "img/PLswimBR.gif";        // 泳ぎ状態
		public const string imgBar   = "img/PLbarR.gif";        // しがみつき状態

		/// <summary>
		/// imgFireball is the same path as EnemyParameter.FireBar_imgWalk.
		/// </summary>
		public const string imgFireball = "img/fireball.gif";
	}
}
