/*
 * Z-depth constants as doubles, from BgEnemyZ at 95 to EffectZ at 120; ItemZ shares EnemyZ's 105.
 */
using System.Windows.Forms;

namespace mylib {
	class Zindex {
		public const double BgEnemyZ = 95;
		public const double StageZ = 100;
		public const double BasicZ = 101;
		public const double EnemyZ = 105;
		public const double ItemZ = EnemyZ;
		public const double PlayerZ = 110;
		public const double LiftZ = 115;
		public const double EffectZ = 120;
	}
}
