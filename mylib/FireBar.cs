/*
 * Rotating bar of fireballs pinned to a block center. init snaps the pivot to that center, picks
 * the ball count (6, or 11 for the large codes) and the turn direction, and creates one Sprite per
 * ball. Action advances the angle each frame and recomputes the step (rx, ry) from one ball to the
 * next. DrawEntry places ball i at i steps from the pivot, Collision tests a player or fire object
 * against the bar's line and a circle around its middle, and Kill removes the sprites before the
 * base kill.
 */
using System;

namespace mylib
{
    /// <summary>
    /// 回転する炎クラス
    /// </summary>
    class FireBar : Chubo
    {
        /// <summary>
        /// Current angle in degrees; Action adds rotR to it each frame.
        /// </summary>
        private double rotate=0;
        private double rotR=0;
        private int balls=6;
        private double barLength;

        private int charFireWidth;
        private int charFireHeight;

        /// <summary>
        /// Step from one ball to the next, 16 pixels long, recomputed from the angle in each
        /// Action; ball 0 sits on the pivot.
        /// </summary>
        private double rx;
        private double ry;

        private Sprite[] fireball;

        public FireBar(StageManager E, double xx, double yy, int code, int option)
            : base(E, xx, yy, code, option)
        {
        }

        /// <summary>
        /// 初期化関数
        /// </summary>
        /// <param name="xx">X座標</param>
        /// <param name="yy">Y座標</param>
        /// <param name="option">オプション</param>
        protected override void init(double xx, double yy, int option)
        {

            imgWalk = getImageID("img/fireball.gif");
            imgDie = imgWalk;
            Face = imgWalk;

            registFire = 2;
            registUpper = 2;
            registKick = 2;
            registPress = 2;

            balls = 6;

            charBodyWidth = 16;
            charBodyHeight = 16;

            charFireWidth = 16;
            charFireHeight = 16;

            charSpriteWidth = charFireWidth * balls;
            charSpriteHeight = charFireHeight * balls;

            if (charCode == CharCode.FirebarLL || charCode == CharCode.FirebarLR)
            {
                // ビッグな奴ら
                balls = 11;
                // FirebarLR and FirebarLL get 11 balls, but the box only doubles from the 6-ball size,
                // to 192.
                charSpriteWidth *= 2;
                charSpriteHeight *= 2;
            }
            // Starts at half a fireball, 8, and DrawEntry subtracts cSprY on both axes to center
            // each 16-pixel sprite on its point.
            cSprX = charFireWidth / 2;
            cSprY = charFireHeight / 2;

            hasGroupCollision = false;

            // 1ブロック＝32ピクセルなら
            //x=16 x=48 x=80 x=112 … x=16+32n になるよう調整
            x = Math.Floor(x / manager.BlockWidth) * manager.BlockWidth + manager.BlockWidth / 2.0 ;
            // The same snap applies in y: with 32-pixel blocks, y = 70 gives 2 * 32 + 16 = 80.
            y = Math.Floor(y / manager.BlockHeight) * manager.BlockHeight + manager.BlockHeight / 2.0;

            rotate = 0.1 + manager.M(360);
            rotR = EnemyParameter.FireBar_rotSpeed;
            
            // FirebarR and FirebarLR always turn one way and FirebarL and FirebarLL the other, whatever the sign of the
            // parameter.
            switch (charCode)
            {
                case CharCode.FirebarR:
                case CharCode.FirebarLR:
                    rotR = Math.Abs(rotR);
                    break;
                case CharCode.FirebarL:
                case CharCode.FirebarLL:
                    rotR = -Math.Abs(rotR);
                    break;
            }

            // One sprite per ball, all starting at the pivot with the fireball image; DrawEntry
            // moves them each frame.
            fireball = new Sprite[balls];
            for (int i = 0; i < balls; i++)
            {
                fireball[i] = new Sprite(x, y, 106);
                fireball[i].BitmapID = Face;
                fireball[i].SetSize(charFireWidth, charFireHeight);
                fireball[i].Visible = true;
            }
            // For 6 balls this is 6 * 16 - 16 = 80, and for 11 it is 160; Collision uses it for
            // both the coarse reject and the circle radius.
            barLength = balls * charBodyHeight-16;

            rx = 0;
            // Until the first Action, the step points along negative y from the pivot.
            ry = -charBodyHeight;
            manager.SetXYPointObject(x , y , Blocks.Empty);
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
            if (manager.CheckScreen(this) < 0)
            {
                return false;
            }
            
            innerTimer++;

            rotate += rotR;
            // Only negative angles are wrapped, by adding 360, so -3 becomes 357.
            while (rotate < 0)
            {
                rotate = 360+rotate;
            }
            // An angle of exactly 0, 90, 180 or 270 is nudged by 0.01, so rx is never exactly 0
            // and the slope -ry / rx in Collision stays finite.
            if (rotate % 90 == 0)
            {
                rotate += 0.01;
            }
            double rot = Math.PI / 180 * rotate;
            // This gives rx = 16 * sin and ry = -16 * cos; at 30 degrees rx = 8 and ry is about
            // -13.86.
            rx = -(-charBodyWidth) * Math.Sin(rot);
            ry = -charBodyHeight * Math.Cos(rot);

            return true;
        }

        /// <summary>
        /// 衝突判定
        /// </summary>
        /// <param name="obj">衝突キャラ</param>
        /// <returns>真偽</returns>
        public override bool Collision(MCharacter obj)
        {
            // Only the player and fire are tested here.
            if (!(obj.Mind == Mind.Player || obj.Mind==mylib.Mind.Fire))
            {
                return false;
            }
            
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

            // Coarse reject: an object farther from the pivot than the bar length plus its own
            // size, on either axis, cannot touch the bar.
            if (Math.Abs(x - obj.X) > barLength + obj.Width)
            {
                return false;
            }
            if (Math.Abs(y - obj.Y) > barLength + obj.Height)
            {
                return false;
            }

            if (rotate % 180 == 90)
            {
                return false;
            }

            // Corners of the object's box in the order top-left, top-right, bottom-left,
            // bottom-right.
            double[] kx = { obj.X, obj.X + obj.Width, obj.X, obj.X + obj.Width };
            double[] ky = { obj.Y, obj.Y, obj.Y + obj.Height, obj.Y + obj.Height };

            // The circle is centered rx * balls / 2 steps out from the pivot (3 steps for 6
            // balls), and its radius is barLength / 2, e.g. 40 for 6 balls, which gives rr2 =
            // 1600.
            double rrx = rx * balls / 2 + x;
            double rry = ry * balls / 2 + y;

            double rr2 = barLength * barLength / 4;
            // Slope of the bar's line through the pivot; a * (x - kx) + y is the line's y at a
            // corner's x.
            double a = -ry / rx;

            int cnt1=0;
            int cnt2=0;
            // Counts the corners on each side of the unbounded line; corners on both sides mean
            // the line passes through the box.
            for (int i = 0; i < kx.Length; i++)
            {
                double dx2 = x - kx[i];
                if (a * dx2 + y > ky[i])
                {
                    cnt2 ++;
                }
                else
                {
                    cnt1 ++;
                }
            }
            if (cnt1 > 0 && cnt2 > 0)
            {
                // Crossing the line alone is not a hit: a corner must also lie within the circle
                // around the bar's middle, which limits the hit to the bar's reach.
                for (int i = 0; i < kx.Length; i++)
                {
                    double dx = rrx - kx[i];
                    double dy = rry - ky[i];
                    if (dx * dx + dy * dy < rr2)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        
        /// <summary>
        /// オブジェクトを消す
        /// </summary>
        /// <returns>状況</returns>
        public override int Kill()
        {
            return Kill(KillMode.Other);
        }

        /// <summary>
        /// オブジェクトを消す
        /// </summary>
        /// <param name="kmode">殺される状態</param>
        /// <returns>状況</returns>
        public override int Kill(KillMode kmode)
        {
            if (alive < 0)
            {
                return -1;
            }
            // Each sprite is killed and its slot nulled, so DrawEntry and SetSize skip it; an
            // object already dead returns -1 before this.
            for (int i = 0; i < balls; i++)
            {
                if (fireball[i] != null)
                {
                    fireball[i].Kill();
                }
                fireball[i] = null;
            }
            return base.Kill(kmode);
        }

        /// <summary>
        /// エントリに書き込む
        /// </summary>
        /// <returns></returns>
        public override bool DrawEntry()
        {
            for (int i = 0; i < balls; i++)
            {
                if (fireball[i] != null)
                {
                    // At 30 degrees, ball 5 sits 5 * 8 = 40 pixels across from the pivot.
                    fireball[i].MoveTo(x + rx * i - cSprY, y + ry * i - cSprY);
                    fireball[i].DrawEntry();
                }
            }
            
            return true;
        }

        public override void SetSize()
        {
            SetSize(charFireWidth, charFireHeight);
        }

        public override void SetSize(int ww, int hh)
        {
            // fireball stays null until init has run, so a resize before then does nothing.
            if (fireball == null)
            {
                return;
            }

            for (int i = 0; i < balls; i++)
            {
                if (fireball[i] != null)
                {
                    fireball[i].SetSize(ww, hh);
                }
            }
            // Offsets are half the extra size over a fireball, so the default 16 by 16 from
            // SetSize() gives 0.
            cSprX = (ww - charFireWidth) / 2;
            cSprY = (hh - charFireHeight) / 2;
        }
    }
}
