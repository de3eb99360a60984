/*
 * Animates a defeated character as an effect. SetMaster copies the master's die image, size and
 * position, then each Action call moves the effect and kills it once innerTimer passes actionCnt.
 */
using System;
using System.Windows.Forms;

namespace mylib {
	public class DyingCharacter : EffectObject {
		ObjGroup masterGroup;

		public DyingCharacter(StageManager E, double xx, double yy, int code, int option) : base(E, xx, yy, code, option){
		}

		protected override void init(double xx, double yy, int option) {
		}

		public override void SetMaster(MCharacter m){
			master = m;
			masterGroup = master.Group;
			Face = m.ImgDie;
			HFace = master.HFace;
			charBodyWidth = master.Width;
			charBodyHeight = master.Height;
			charSpriteWidth = master.SpriteWidth;
			charSpriteHeight = master.SpriteHeight;
			x = master.X;
			y = master.Y;
			z = master.Z;

			// Forces a zero facing to 1 so the 4 * HFace fallback below never gives a zero speed.
			if (HFace==0){ HFace=1; }

			// Squashed case: a half-height sprite held in place, with actionCnt 10 instead of 80
			// and group collision on.
			if (master.Peta){
				actionCnt = 10;
				charSpriteHeight /= 2;
				SetSize();
				xMove = 0;
				yMove = 0;
				yAccel = 0;
				MoveTo(x, y);
				hasGroupCollision = true;
			}
			else{
				actionCnt = 80;
				SetSize();
				VFace = -1;
				xMove = master.XMove;

				// Speeds of 1 or less, or above 6, are replaced; for example, an xMove of 0.5 or 8
				// with HFace -1 becomes -4.
				if (Math.Abs(xMove) <= 1 || Math.Abs(xMove) > 6) {
					xMove = 4 * HFace;
				}
				yMove = -18;
				yAccel = 2;
				MoveTo(x, y);

				hasGroupCollision = false;
			}

		}

		public override bool Action() {
			if (alive < 0) { return false; }

			innerTimer++;

			xMove += xAccel;
			yMove += yAccel;
			x += xMove;
			y += yMove;

			if (hasGroupCollision) {
				masterGroup.GroupCollision(this);
			}
	
			if (innerTimer > actionCnt) {
				Kill(KillMode.Other);
			}

			return true;
		}

		public override bool OnCollision(MCharacter obj) {
			if (alive < 0) { return false; }

			if (!hasGroupCollision) {
				return false;
			}

			// Sends a colliding enemy away from this body.
			if (obj.Mind == Mind.Enemy && obj.HasGroupCollision){
				if ( x >= obj.X){
					obj.XMove = -Math.Abs(obj.XMove);
				}
				else{
					obj.XMove = Math.Abs(obj.XMove);
				}
			}

			return true; 
		}

	}
}
