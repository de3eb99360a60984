/*
 * Runs the game's characters, each with a body box at x,y and a sprite drawn offset by cSprX,cSprY
 * so the body sits centred in a larger sprite. The full constructor takes an id from a static
 * counter, sizes and places the sprite, then calls the virtual init hook. Each frame, Action
 * advances innerTimer and runs basicMove, which applies gravity and probes the stage manager's
 * block map for floors, walls and ledges before adding the velocity. Kill sets alive to -1, which
 * the action, collision and draw methods test, and drops the sprite, master and manager.
 * BackgroundObject keeps a separate base position so it can add parallax scrolling.
 */
using System;
using System.Drawing;

namespace mylib {
	public class MCharacter {
		protected enum Valign { Bottom=0, Middle, Top };

		protected double x = -500;
		protected double y = -500;
		protected double z = 103;
		/// <summary>
		/// Set by basicMove to the position held before that frame's move.
		/// </summary>
		protected double oldX;
		protected double oldY;
		protected int life  = 0;
		/// <summary>
		/// Becomes 1 in the full constructor and -1 in Kill; checks test only alive&lt;0, so the 0
		/// left by the parameterless constructor does not count as dead.
		/// </summary>
		protected int alive = 0;
		protected int score = 100;
		protected bool  peta = false;

		protected int  innerTimer = 0;
		protected int  vFace = 0;
		/// <summary>
		/// The sign picks the sprite flip, and a negative value mirrors it; basicMove sets this to
		/// the sign of xMove.
		/// </summary>
		protected int  hFace = 1;
		/// <summary>
		/// Per-frame horizontal velocity, negated when a wall or ledge is hit; basicMove does not
		/// read xAccel, but BackgroundObject.Action adds it each frame.
		/// </summary>
		protected double  xMove = -2;
		protected double  xAccel = 3;
		protected double  xSpeedMax = 6;
		protected double  xSpeedMin = 0.9;
		protected double  yMove = 0;
		/// <summary>
		/// basicMove adds this to yMove each frame and caps the result at ySpeedMax, so with the
		/// defaults a fall reaches 6 per frame at once.
		/// </summary>
		protected double  yAccel = 6;
		protected double  ySpeedMax = 6;
		protected double  ySpeedMin = 6;
		/// <summary>
		/// When yMove is exactly 0 (resting after a floor snap), basicMove sets yMove to -yJump, so
		/// any nonzero value bounces the character on every landing.
		/// </summary>
		protected double  yJump = 0;
		protected double  yBounce = 22.5;
		
		/// <summary>
		/// checkStage gates every block test in basicMove; checkWall turns at walls; checkFloor
		/// turns at ledges while standing.
		/// </summary>
		protected bool checkStage = true;
		protected bool checkFloor = false;
		protected bool checkWall = true;
		protected bool hasGroupCollision = true;
		protected bool screenDrop = false;
		protected bool yDropKill = true;
		protected bool fire = false;
		protected bool star = false;
		protected bool ghost = false;

		protected int charBodyWidth = 24;
		protected int charBodyHeight = 24;
		protected int charSpriteWidth = 32;
		protected int charSpriteHeight = 32;
		/// <summary>
		/// Offsets recomputed by SetSize; the defaults match a 32 sprite over a 24 body with bottom
		/// alignment: (32-24)/2=4 and 32-24-1=7.
		/// </summary>
		protected int cSprX = 4;
		protected int cSprY = 7;
		Valign vAlign = Valign.Bottom;
		protected int registFire = -1;
		protected int registUpper = -1;
		protected int registKick = -1;

		protected int registPress = -1;

		protected int charCode = 0;
		protected int imgDie = 0;
		protected int imgWalk = 0;
		protected int imgStand = 0;
		protected bool visible = false;
		int face = 0;

		protected Mind   mind = Mind.Other;
		protected int id = 0;

		/// <summary>
		/// Shared across all subclasses and incremented by each full construction, giving each such
		/// character a distinct id.
		/// </summary>
		protected static int idCnt = 0;

		/// <summary>
		/// Bonus and score calls are forwarded here, up a chain of masters.
		/// </summary>
		protected MCharacter master;
		protected ObjGroup myGroup;
		protected Sprite sprite;
		protected StageManager manager;

		/// <summary>
		/// Leaves sprite and manager null and alive 0; members that touch sprite need the full
		/// constructor first.
		/// </summary>
		public MCharacter() {}
		public MCharacter(StageManager E, double xx, double yy) : this(E, xx,yy,0,0) {}
		public MCharacter(StageManager E, double xx, double yy, int code) : this(E, xx,yy,code,0) {}
		/// <summary>
		/// The sprite must exist before SetSize and Visible run; init gets x,y after MoveTo has
		/// placed the character.
		/// </summary>
		public MCharacter(StageManager E, double xx, double yy, int code, int option) {
			manager = E;
			alive = 1;
			id = idCnt++;
			charCode = code;
			sprite = new Sprite();
			SetSize();

			Visible = true;
			// Placed at depth BasicZ, then init lets subclasses adjust using the final position.
			MoveTo(xx,yy, Zindex.BasicZ);
			init(x,y,option);
		}

		public virtual double X {
			get { return x; }
			set {
				x = value;
				// The sprite follows at the body position minus the alignment offset.
				sprite.X = x-cSprX;
			}
		}

		public virtual double Y {
			get { return y; }
			set {
				y = value;
				sprite.Y = y-cSprY;
			}
		}

		public virtual double Z {
			get { return z; }
			set {
				z = value;
				sprite.Z = z;
			}
		}

		public virtual int Life {
			get { return life; }
		}

		public virtual int Alive {
			get { return alive; }
		}

		public virtual int Score {
			get { return score; }
		}

		public bool Peta {
			get { return peta; }
		}

		public int InnerTimer {
			get { return innerTimer; }
		}

		public int VFace {
			get { return vFace; }
			set {
				vFace = value;
				sprite.FlipV = vFace<0?true:false;
			}
		}

		public int HFace {
			get { return hFace; }
			set {
				hFace = value;
				sprite.FlipH = hFace<0?true:false;
			}
		}

		public double XMove { 
			get { return xMove; } 
			set { xMove = value; } 
		}

		public double XAccel { 
			get { return xAccel; } 
			set { xAccel = value; } 
		}

		public double YMove { 
			get { return yMove; } 
			set { yMove = value; } 
		}

		public double YAccel { 
			get { return yAccel; } 
			set { yAccel = value; } 
		}

		public double YSpeedMax { 
			get { return ySpeedMax; } 
			set { ySpeedMax = value; } 
		}

		public double YSpeedMin { 
			get { return ySpeedMin; } 
			set { ySpeedMin = value; } 
		}

		public double YJump { 
			get { return yJump; } 
			set { yJump = value; } 
		}

		public virtual bool HasGroupCollision {
			get { return hasGroupCollision; }
		}

		public bool ScreenDrop {
			set { screenDrop = value; }
		}

		public virtual bool Fire {
			get { return fire; }
		}

		public virtual bool Star {
			get { return star; }
		}

		public virtual bool Ghost {
			get { return ghost; }
		}

		public int Width {
			get { return charBodyWidth; }
		}

		public int Height {
			get { return charBodyHeight; }
		}

		public int SpriteWidth {
			get { return charSpriteWidth; }
		}

		public int SpriteHeight {
			get { return charSpriteHeight; }
		}

		protected Valign verticalAlign {
			get {	return vAlign;	}
			// Re-running SetSize makes the sprite offsets follow the new alignment.
			set { vAlign = value;
				SetSize();
			}
		}

		public int Code {
			get { return charCode; }
		}

		public int ImgDie {
			get { return imgDie; }
		}

		public int ImgWalk {
			get { return imgWalk; }
		}

		public int ImgStand {
			get { return imgStand; }
		}

		public ObjGroup Group {
			get { return myGroup; }
		}

		public virtual Sprite Sprite {
			get { return sprite;}
		}

		public virtual bool Visible {
			get { return visible;}
			set { visible = value;
				sprite.Visible = visible;
			}
		}

		public int Face {
			get { return face;}
			set {
				// The sprite bitmap is changed only when the face differs, and the first nonzero
				// face set while imgWalk is 0 becomes imgWalk.
				if(face!=value) sprite.BitmapID = value;
				if(imgWalk==0) imgWalk = value;
				face = value;
			}
		}

		public virtual Mind Mind {
			get { return mind; }
		}

		public virtual int ID {
			get {return id;}
		}

		protected virtual void init(double xx, double yy, int option) { }



		/// <summary>
		/// Skipped when invisible, dead or reported off screen by CheckScreen; otherwise it syncs
		/// the flip and sprite position before queueing the sprite.
		/// </summary>
		public virtual bool DrawEntry() {
			if(!visible) return false;
			if(alive<0) return false;
			if(manager.CheckScreen(this) < 0) return false;
			sprite.FlipH = hFace<0;
			MoveTo(x, y);
			return sprite.DrawEntry();
		}

		public virtual bool Action() {
			if(alive<0) return false;
			innerTimer++;
			if(basicMove() < 0) return false;
			return true;
		}

		public virtual bool Collision(MCharacter m) {
			if(m==this) return false;
			if(alive<0) return false;
			return basicCollision(m);
		}

		public virtual bool Collision(double xx,double yy,double ww,double hh) {
			if(alive<0) return false;
			return basicCollision(xx,yy,ww,hh);
		}

		public virtual bool OnCollision(MCharacter obj) {
			if(alive<0) return false;
			return true;
		}

		public virtual int Kill() {
			return Kill(KillMode.Other);
		}
		/// <summary>
		/// A second call returns -1 without doing anything; afterwards manager is null, so members
		/// that call through manager need a live character.
		/// </summary>
		public virtual int Kill(KillMode Kmode) {
			if(alive<0) return -1;
			alive = -1;
			if(sprite!=null) sprite.Kill();
			sprite = null;
			master = null;
			manager = null;
			return -1;
		}

		/// <summary>
		/// Each bonus method returns the master's answer, or 0 with no master; GetScore returns s
		/// unchanged instead.
		/// </summary>
		public virtual int GetBonus(int s) {	
			if(master!=null) return master.GetBonus(s);	
			return 0;
		}

		public virtual int GetKickBonus() {	
			if(master!=null) return master.GetKickBonus();	
			return 0;
		}

		public virtual int GetStarBonus() {	
			if(master!=null) return master.GetStarBonus();	
			return 0;
		}

		public virtual int GetScore(int s) {	
			if(master!=null) return master.GetScore(s);	
			return s;
		}

		public virtual void GetItem(int s) {
			if(master!=null) master.GetScore(s);	
		}

		public virtual int StepEnemy(MCharacter m) {	
			if(master!=null) return master.StepEnemy(m);	
			return 0;
		}

		/// <summary>
		/// Returns current life without changing it.
		/// </summary>
		public virtual int Damage(MCharacter m) {
			return life;
		}

		bool basicCollision(MCharacter m) {
			if(m==this) return false;
			return basicCollision(m.X, m.Y, m.Width, m.Height);
		}

		/// <summary>
		/// Comparisons are strict, so touching edges count as a hit: x=0 with width 24 against
		/// xx=24 passes 24&lt;24 as false and is not rejected.
		/// </summary>
		bool basicCollision(double xx,double yy,double ww,double hh) {
			if(alive<0) return false;

			if(x+charBodyWidth < xx)      return false;
			if(y+charBodyHeight < yy)     return false;
			if(x > xx+ww)  return false;
			if(y > yy+hh)  return false;

			return true;
		}

		/// <summary>
		/// Decides whether m lands on top of this character, where p is m's bottom, q is this
		/// bottom and v is m's centre x; a swimming player never counts. With m.YMove 16 and yMove
		/// 0 the difference is 16, giving true at once. m standing still with its bottom below ours
		/// gives false, and m's bottom above the point 80% down our body gives true.
		/// </summary>
		protected virtual bool  stepCollision(MCharacter m) {
			if(m is Player && ((Player)m).ActionMode == ActionMode.Swim) return false;
			double p = m.Y+m.Height;
			double q = y+charBodyHeight;
			double v = m.X+m.Width/2;

			if(m.YMove - yMove >= 16) {
				return true;
			}
			if(p<q && m.yMove>10) { return true; }
			if(m.yMove==0 && p>q) {
				return false; }
			if(y+charBodyHeight*0.8 > p) { return true; }
			if(m.YMove>10 && v>x && v<x+charBodyWidth) { return true; }
			if(q <= p) { return false; }

			return true;
		}

		public virtual void SetSize() {SetSize(charSpriteWidth, charSpriteHeight);}
		/// <summary>
		/// Middle alignment halves the vertical offset, Bottom subtracts 1 and Top keeps it whole;
		/// sprite 32 over body 24 gives 4, 7 or 8, and odd differences truncate.
		/// </summary>
		public virtual void SetSize(int ww,int hh) {
			sprite.SetSize(ww, hh);

			cSprX = (ww-charBodyWidth)/2;
			cSprY = hh-charBodyHeight;
			if(verticalAlign == Valign.Middle) { cSprY /=2; }
			else if(verticalAlign == Valign.Bottom ) { cSprY--; }
		}
		public virtual void SetSize(int ww,int hh, int www,int hhh) {
			// The body size is set first so the offsets are computed from the new body.
			charBodyWidth = www;
			charBodyHeight = hhh;
			SetSize(ww, hh);
		}

		public virtual void MoveTo(double xx, double yy) {
			MoveTo(xx,yy,z);
		}
		public virtual void MoveTo(double xx, double yy, double zz) {
			x = xx;
			y = yy;
			z = zz;
			sprite.MoveTo(x-cSprX, y-cSprY, z);
		}

		public virtual void MoveBy(double xx, double yy) {
			// Keeps the current depth and moves the sprite in x,y only.
			x += xx;
			y += yy;
			sprite.MoveTo(x-cSprX, y-cSprY);
		}
		public virtual void MoveBy(double xx, double yy, double zz) {
			x += xx;
			y += yy;
			z += zz;
			sprite.MoveTo(x-cSprX, y-cSprY, z);
		}

		public ObjGroup SetGroup(ObjGroup obj) { return myGroup = obj; }
		/// <summary>
		/// Adds this character to grp but does not set myGroup; SetGroup stores that separately.
		/// </summary>
		public MCharacter GroupEntry(ObjGroup grp) {
			grp.Add(this);
			return this;
		}

		public virtual void SetMaster(MCharacter m) {
			master = m;
		}

		protected virtual int getImageID(string str) {
			return manager.GetImageID(str);
		}
		protected virtual System.Drawing.Image getImageData(int ID) {
			return manager.GetImageData(ID);
		}


		/// <summary>
		/// Returns 1 after the move. Vertical speed is settled first, then stage probes may snap
		/// the position and flip velocities, and only then is the velocity added.
		/// </summary>
		protected int  basicMove() {
			oldX = x;
			oldY = y;
			if(yMove==0 && yJump!=0) {
				yMove = -yJump;
			}else{
				yMove += yAccel;
				if(yMove>ySpeedMax) { yMove = ySpeedMax; }
			}

			if(checkStage) {
				if(yMove>0) {
					// Probes the point below the body's centre where the bottom would land. With
					// BlockHeight 32, y=40 and yMove 6, yobi is 70, floor(70/32)*32-24 gives 40,
					// and yMove becomes 0.
					double yobi = y+charBodyHeight+yMove;
					int hit = manager.GetXYPointObject(x+charBodyWidth*0.5, yobi);
					if(manager.CheckFloorBlock(hit)>0) {
						y = Math.Floor(yobi/manager.BlockHeight) * manager.BlockHeight - charBodyHeight;
						yMove = 0;
					}
				}

				if(checkWall) {
					if(xMove>0) {
						// Probes half a step ahead at mid height and snaps the right edge to the
						// left side of the hit block column. With BlockWidth 32, x=70 and xMove 4,
						// xobi is 96, so x becomes 72 and then moves by -4.
						double xobi = x+charBodyWidth+xMove/2;
						int hit = manager.GetXYPointObject(xobi, y+charBodyHeight*0.5);
						if(manager.CheckWallBlock(hit)>0) {
							x = Math.Floor(xobi/manager.BlockWidth) * manager.BlockWidth - charBodyWidth;
							xMove = -xMove;
						}
					}else if(xMove<0) {
						double xobi = x + xMove/2;
						int hit = manager.GetXYPointObject(xobi, y+charBodyHeight*0.5);
						if(manager.CheckWallBlock(hit)>0) {
							// Snaps the left edge to the right side of the block column holding
							// the probe point.
							x = Math.Floor(xobi/manager.BlockWidth+1) * manager.BlockWidth;
							xMove = -xMove;
						}
					}
				}

				// Runs in the same frame as a floor snap, because that snap sets yMove to 0; a
				// probe a full step ahead at foot level with no floor turns the character around.
				if(checkFloor && yMove==0) {
					if(xMove>0) {
						double xobi = x+charBodyWidth+xMove;
						int hit = manager.GetXYPointObject(xobi, y+charBodyHeight);
						if(manager.CheckFloorBlock(hit)<0) {
							x = Math.Floor(xobi/manager.BlockWidth) * manager.BlockWidth - charBodyWidth/2;
							xMove = -xMove;
						}
					}else if(xMove<0) {
						double xobi = x + xMove;
						int hit = manager.GetXYPointObject(xobi, y+charBodyHeight);
						if(manager.CheckFloorBlock(hit)<0) {
							x = Math.Floor(xobi/manager.BlockWidth+1) * manager.BlockWidth + charBodyWidth/2;
							xMove = -xMove;
						}
					}
				}
			}
			x += xMove;
			y += yMove;

			// Floor(xMove/|xMove|) gives 1 or -1; facing is kept when xMove is 0.
			if(xMove!=0) { hFace = (int)Math.Floor(xMove/Math.Abs(xMove)); }
			return 1;
		}
	}

	/// <summary>
	/// baseX,baseY hold the unscrolled position, and x,y are where it is shown after parallax.
	/// </summary>
	public class BackgroundObject : MCharacter {
		protected bool scroll = false;
		protected bool zoom = false;
		protected double baseX = 0;
		protected double baseY = 0;
		protected double scrollZ = 0;

		public bool Scroll {
			get { return scroll; }
			set { scroll = value; }
		}

		public bool Zoom {
			get { return zoom; }
			set { zoom = value; }
		}

		/// <summary>
		/// Snaps to the block grid, for example xx=70 with BlockWidth 32 gives 64, and uses one
		/// block as body and sprite with no motion. init runs twice: from the base constructor and
		/// again here with the unsnapped xx,yy.
		/// </summary>
		public BackgroundObject(StageManager E, double xx, double yy, int code, int option) : base(E,xx,yy,code,option) {
			mind = Mind.Other;
			x = Math.Floor(xx/manager.BlockWidth) * manager.BlockWidth;
			y = Math.Floor(yy/manager.BlockHeight) * manager.BlockHeight;
			z = 99.9;
			charSpriteWidth = (int) Math.Floor(manager.BlockWidth);
			charSpriteHeight = (int) Math.Floor(manager.BlockHeight);
			charBodyWidth = charSpriteWidth;
			charBodyHeight = charSpriteHeight;
			xMove = 0;
			yMove = 0;
			xAccel = 0;
			yAccel = 0;
			baseX = x;
			baseY = y;
			init(xx,yy,option);
		}
		protected override void init(double xx, double yy, int option) {
		}

		/// <summary>
		/// Integrates accel into velocity and velocity into the base position, with no stage checks
		/// and no alive test.
		/// </summary>
		public override bool Action() {
			innerTimer++;
			xMove += xAccel;
			yMove += yAccel;
			baseX += xMove;
			baseY += yMove;

			Face = imgWalk;
			x = baseX;
			y = baseY;

			if(scroll) {
				// Parallax: z 50 moves by half the scroll amount, and the stage's z does not follow
				// it at all.
				x += manager.ScrollLeft * (Zindex.StageZ-z)/Zindex.StageZ;
				y += manager.ScrollTop * (Zindex.StageZ-z)/Zindex.StageZ;
			}

			return true;
		}

		/// <summary>
		/// With zoom the sprite scales by zz/100 while the body keeps w,h, so w=64 at zz 50 gives a
		/// 32-wide sprite; SetSize then recomputes the offsets.
		/// </summary>
		public void SetBitmap(string src, int w, int h,double zz) {
			imgWalk = manager.GetImageID(src);
			Face = imgWalk;

			if(zoom) {
				double r = zz / 100;
				charSpriteWidth = (int) Math.Round(w * r);
				charSpriteHeight = (int) Math.Round(h * r);
			}else{
				charSpriteWidth = w;
				charSpriteHeight = h;
			}
			charBodyWidth = w;
			charBodyHeight = h;
			SetSize();
			Z = zz;
			Visible = true;
		}

		public override void MoveTo(double xx, double yy) {
			// Only the base position changes; the shown x,y follow on the next Action.
			baseX = xx; baseY = yy;
			sprite.MoveTo(x, y);
		}

		public override void MoveBy(double xx, double yy) {
			baseX += xx;
			baseY += yy;
			sprite.MoveTo(x, y);
		}

		public override bool DrawEntry() {
			if(manager.CheckScreen(this) < 0) return false; 
			// The base draw moves to the shown x,y, which for a scrolling object is not the base
			// position, so the base position is kept.
			double bx = baseX, by = baseY;
			bool ret = base.DrawEntry();
			baseX = bx; baseY = by;
			return ret;
		}

	}//BackgroundObject

}// Namespace mylib
