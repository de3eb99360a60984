/*
 * Holds the state of a pad with a direction key (X, Y) and four buttons, each normally -1, 0 or 1.
 * GetPadStatus packs all six values into one six-digit decimal number, and SetPadStatus unpacks
 * it.
 */
namespace mylib
{
    /// <summary>
    /// ゲームパッド制御
    /// </summary>
    public class GamePad
    {
        /// <summary>
        /// 十字キーのX座標状態
        /// 0は中点、1,-1は押された状態
        /// </summary>
        public int X
        {
            set { this.x = value; }
            get { return x; }
        }

        /// <summary>
        /// 十字キーのY座標状態
        /// 0は中点、1,-1は押された状態
        /// </summary>
        public int Y
        {
            set { this.y = value; }
            get { return y; }
        }

        /// <summary>
        /// Aボタンの状態
        /// 0は押されていない状況、1,-1は押されている状況
        /// </summary>
        public int ButtonA
        {
            set { this.buttons[0] = value; }
            get { return buttons[0]; }
        }
        /// <summary>
        /// Bボタンの状態
        /// 0は押されていない状況、1,-1は押されている状況
        /// </summary>
        public int ButtonB
        {
            set { this.buttons[1] = value; }
            get { return buttons[1]; }
        }
        /// <summary>
        /// Cボタンの状態
        /// 0は押されていない状況、1,-1は押されている状況
        /// </summary>
        public int ButtonC
        {
            set { this.buttons[2] = value; }
            get { return buttons[2]; }
        }
        /// <summary>
        /// Dボタンの状態
        /// 0は押されていない状況、1,-1は押されている状況
        /// </summary>
        public int ButtonD
        {
            set { this.buttons[3] = value; }
            get { return buttons[3]; }
        }

        private int x = 0;
        private int y = 0;
        /// <summary>
        /// Buttons A to D in order, so ButtonA reads and writes index 0.
        /// </summary>
        private int[] buttons = new int[4];

        /// <summary>
        /// パッドの状態を一つの整数に変換して返す
        /// </summary>
        /// <returns>状態</returns>
        public int GetPadStatus()
        {
            // Each value plus 2 becomes one decimal digit, with x first; x = 1, y = 0 and A = 1
            // give 323222, and a cleared pad gives 222222. Values outside -2 to 7 spill into
            // neighbouring digits.
            return (x + 2) * 100000
              + (y + 2) * 10000
              + (buttons[0] + 2) * 1000
              + (buttons[1] + 2) * 100
              + (buttons[2] + 2) * 10
              + (buttons[3] + 2) * 1;
        }

        /// <summary>
        /// パッドの状態を一つに整数の値から読み出す
        /// </summary>
        /// <param name="st">パッドの状態を表す整数</param>
        /// <returns>実際に読んだ値</returns>
        public int SetPadStatus(int st)
        {
            // Each digit minus 2 is read back, so 323222 restores x = 1, y = 0 and A = 1; the
            // modulo drops any digits above the sixth.
            this.x = (st / 100000) % 10 - 2;
            this.y = (st / 10000) % 10 - 2;
            this.buttons[0] = (st / 1000) % 10 - 2;
            this.buttons[1] = (st / 100) % 10 - 2;
            this.buttons[2] = (st / 10) % 10 - 2;
            this.buttons[3] = (st / 1) % 10 - 2;
            // Returns the argument as given, not a re-encoding of what was read.
            return (st);
        }

        /// <summary>
        /// パッドの状態をクリアする。
        /// </summary>
        public void Reset()
        {
            this.x = 0;
            this.y = 0;
            this.buttons[0] = 0;
            this.buttons[1] = 0;
            this.buttons[2] = 0;
            this.buttons[3] = 0;
        }

    }
}
