/*
 * Bubble that rests hidden below its spawn block and leaps on a timer, damaging the player while
 * it moves. init aligns it to the block grid and records topY just under the spawn block's top. It
 * then simulates one leap to place the resting point bottomY, so that a leap climbs back to about
 * two blocks below that top. Action applies gravity, clamps at bottomY, counts the wait and
 * relaunches, and OnCollision acts only while the bubble moves.
 */
using System;

namespace mylib
{
    class FireBubble : Chubo
    {
        /// <summary>ジャンプのタイミング</summary>
        private int jumpRate = EnemyParameter.FireBubble_jumpRate;
        /// <summary>タイミング用カウンタ</summary>
        private int animateCounter = 0;
        
        /// <summary>
        /// Top of the span passed to CheckScreen: 2 pixels below the spawn block's top.
        /// </summary>
        private double topY;
        /// <summary>
        /// Resting height; reaching or passing it ends a leap.
        /// </summary>
        private double bottomY;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="E">校舎</param>
        /// <param name="xx">位置(X)</param>
        /// <param name="yy">位置(Y)</param>
        public FireBubble(StageManager E, double xx, double yy, int code, int option)
            : base(E, xx, yy, code, option)
        {
        }

        /// <summary>
        /// 初期化関数
        /// </summary>
        /// <param name="xx">X座標</param>
        /// <param name="yy">Y座標</param>
        /// <param name="option">オプション</param>
        protected  override void init(double xx, double yy, int option)
        {
            xMove = 0;

            yMove = 0;
            yJump = EnemyParameter.FireBubble_yJump;
            yAccel = EnemyParameter.FireBubble_yAccel;

            score = 800;

            jumpRate = EnemyParameter.FireBubble_jumpRate;
            // A negative counter is the wait, and a resting bubble launches once the counter has
            // counted up to 0.
            animateCounter = -manager.M(jumpRate);
            
            imgWalk = getImageID("img/bubble.gif");
            imgDie = getImageID("img/bubble.gif");
            Face=imgWalk;

            registFire = 2;
            registUpper = 2;
            registKick = 2;
            registPress = 2;

            hasGroupCollision = false;

            charBodyWidth = 24;
            charBodyHeight = 24;
            charSpriteWidth = 32;
            charSpriteHeight = 32;
            verticalAlign = Valign.Middle;

            // Centers the 24-pixel body in its block column; with 32-pixel blocks, xx = 70 gives
            // 64 + 4 = 68.
            x = Math.Floor(xx / manager.BlockWidth) * manager.BlockWidth + (manager.BlockWidth - charBodyWidth) / 2.0;
            y = Math.Floor(yy / manager.BlockHeight) * manager.BlockHeight;

            topY = y + 2;
            // Two blocks down first; the leap height found below is then added on top of this.
            y += manager.BlockHeight * 2;

            bottomY = y;
            Z = 99;

            // Simulates one leap to find its height: speed rises from -40.1 by 2 each frame and
            // rise adds up the moves (a negative sum).
            double yadd = yAccel;
            double speed = -yJump;
            double rise = 0;
            // Capped at 100 frames, so the loop ends even if speed never turns non-negative.
            for (int i = 0; i < 100; i++)
            {
                speed += yadd;
                rise += speed;
                if (speed >= 0)
                {
                    break;
                }
            }
            // rise is negative, so subtracting it moves the resting point down by the leap's
            // height, and the bubble starts out resting there.
            y -= rise;
            bottomY = y;
            SetSize();
        }

        /// <summary>
        /// 駆動
        /// </summary>
        /// <returns>生死</returns>
        public override bool Action()
        {
            if (alive < 0)
            {
                return false;
            }
            // Checks the whole leap span from topY to bottomY rather than the current position
            // only.
            if (manager.CheckScreen(x, topY, charSpriteWidth, bottomY) < 0)
            {
                return false;
            }
            innerTimer++;

            yMove += yAccel;
            // On landing the bubble is clamped, stopped and hidden, and the wait restarts at
            // -jumpRate; counting up once per frame, it reaches 0 after jumpRate frames, and the
            // leap starts on the frame after that.
            if (y > bottomY)
            {
                y = bottomY;                
                yMove = 0;
                animateCounter = -jumpRate;
                Visible = false;
            }
            else if (y == bottomY)
            {
                // Relies on the clamp above leaving y exactly equal to bottomY; while waiting,
                // yMove is forced back to 0 each frame so gravity cannot pull it down.
                if (animateCounter >= 0)
                {
                    yMove = -yJump;
                    Visible = true;
                }
                else
                {
                    yMove = 0;
                }
            }
            // VFace is 1 while rising and -1 while falling or resting.
            if (yMove < 0)
            {
                VFace = 1;
            }
            else
            {
                VFace = -1;
            }

            y += yMove;

            animateCounter++;
            return true;
        }

        /// <summary>
        /// 接触判定
        /// </summary>
        /// <param name="obj">接触キャラ</param>
        /// <returns>結果</returns>
        public override bool OnCollision(MCharacter obj)
        {
            if (alive < 0)
            {
                return false;
            }
            if (obj.Alive < 0)
            {
                return false;
            }
            if (manager.CheckScreen(this) < 0)
            {
                return false;
            }
            // A resting bubble has yMove 0 and harms nothing; while moving, it returns true for
            // any object but damages only the player.
            if (yMove == 0)
            {
                return false;
            }
            
            if (obj.Mind == mylib.Mind.Player)
            {
                obj.Damage(this);
            }
            
            return true;
        }

    }
}
