/*
 * An exception carrying two int codes set by its constructor; StageClear, Goal, Die and Warp name
 * the values 1–4.
 */
using System;
using System.Windows.Forms;
using System.Resources;

namespace mylib {
	class GameException : Exception {
		public const int StageClear = 1;
		public const int Goal = 2;
		public const int Die = 3;
		public const int Warp = 4;

		public int Code1 = 0;
		public int Code2 = 0;

		public GameException(int msg1, int msg2){
			Code1 = msg1;
			Code2 = msg2;
		}
	}
}
