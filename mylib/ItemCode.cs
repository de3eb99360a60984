/*
 * Item codes. DokanUp–DokanRight (30–33) and TsutaUp (38) equal PlayerMode's same-named constants,
 * so one value compares equal under either class.
 */
using System.Windows.Forms;
using System.Resources;

namespace mylib {
	class ItemCode{
		public const int Coin = 1;
		public const int Kinoko = 2;
		public const int Flower = 3;
		public const int Star = 4;
		public const int Iget = 5;
		public const int IgetNum = 999999;
		public const int GoldenAxe = 10;
		public const int DokanUp = 30;
		public const int DokanDown = 31;
		public const int DokanLeft = 32;
		public const int DokanRight = 33;
		public const int TsutaUp   = 38;    // つたに乗っている状態
		public const int Poison = 99;
	}
}
