/*
 * Defines stage objects for a side-scrolling block game, plus shared constant tables. Castle and
 * Princess are background pieces: the castle sizes itself in blocks and, when built past the first
 * screen, adds a gate, a wall or flag, and goal cells; killing either one calls the manager's
 * rescue routine. BalanceLift hangs two LiftFall lifts from one wire so that moving one lift
 * repositions the other. EffectObject moves short-lived effects by speed and acceleration until a
 * tick count runs out, and the bouncing and broken block classes build on it. Chubo is the walking
 * enemy base, whose regist fields decide how each kind of hit affects it. Cannon fires CannonBall
 * objects, and the two share a live counter in EnemyParameter; CannonBall also covers the Sakana,
 * Tobiuo, Ika and Tamago variants and a default breath-image variant.
 */
using System;
using mylib;

namespace mylib {
 /// <summary>
 /// Background piece whose size and image depend on its char code: CharCode.Castle is 5 by 6
 /// blocks, and any other code is 9 by 12 blocks with an extra wall image.
 /// </summary>
 class Castle : BackgroundObject {
	Sprite gate;
	Sprite wall;
	protected string img, img2, img3; // bitmap image names
	public Castle(StageManager E,double xx,double yy,int code ,int option) : base(E,xx,yy,code,option){}
	/// <summary>
	/// The size is computed first because both the flag height and the final anchor need h. The
	/// gate and wall use the raw cell position, before x and y are shifted at the end.
	/// </summary>
	protected override void init(double xx, double yy, int option) {
		double  w, h;
		double cs = manager.BlockWidth;
		double rs = manager.BlockHeight;
		if (charCode == CharCode.Castle) {
			w=cs*5;
			h=rs*6;
			img="img/castle.gif";
			img2="img/castlegate.gif";
		}
		else { 
			w=cs*9;
			h=rs*12;
			img="img/bigcastle.gif";
			img2="img/castlegate.gif";
			img3="img/castlewall.gif";
		}
		// Only a castle built beyond the visible width gets its gate, its wall or flag, and the
		// two RAM writes of the goal block one block to its right. A castle placed on the first screen
		// gets only its bitmap.
		if(x > manager.VirtualWidth){//画面外作成の場合
			//cannon出現阻止
			manager.SetXYPointObject(x+cs,y,Blocks.Goal,WriteMode.Ram);
			manager.SetXYPointObject(x+cs,y,Blocks.Goal,WriteMode.Ram);
			//城の壁、門
			gate=new Sprite(x,y-rs,112);
			gate.BitmapImageName=img2;
			gate.SetSize(cs*2,rs*2); 
			gate.Visible=true;
			if (charCode == CharCode.Castle) {
				// The flag sits h minus two blocks above the cell; for the 6-block castle that is
				// 4 block heights above y.
				manager.SetCastleFlag(x,y-(h-(manager.BlockHeight*2)),true);
			}
			else {
				// The wall starts four blocks right of the cell and 5.5 blocks up. It is 10 blocks
				// wide and 6.5 blocks tall, with one extra pixel on its top and height.
				wall=new Sprite(x+cs*4,y-rs*5.5+1,100);
				wall.BitmapImageName=img3;
				wall.SetSize(cs*10,rs*6.5+1); 
				wall.Visible=true;
			}
		}
		// Centres the bitmap on the cell and puts its bottom row on the cell's row. With 32-pixel
		// blocks and the small castle, w is 160, so x moves left by 80 minus 16 = 64, and y moves
		// up by 192 minus 32 = 160.
		x=(x-w/2+cs/2);
		y=y-h+rs;
		baseX=x;baseY=y;
		SetBitmap(img, (int)Math.Round(w), (int)Math.Round(h),100); 
	}
	public override bool DrawEntry(){ // Spriteの表示
		// Nothing is drawn, gate and wall included, while the screen check returns a negative
		// value.
		if(manager.CheckScreen(this)<0)return false;
		if(gate!=null)gate.DrawEntry();//画面表示
		if(wall!=null)wall.DrawEntry();//画面表示
		return base.DrawEntry();
	}
	public override int Kill(){return Kill(KillMode.Other);}
	/// <summary>
	/// Every kill mode becomes KillMode.Other. The manager's rescue call runs before the gate and
	/// wall sprites are removed.
	/// </summary>
	public override int Kill(KillMode kmode) {
		manager.RescuePrincess();
		if(gate!=null)gate.Kill();
		if(wall!=null)wall.Kill();
		return base.Kill(KillMode.Other);
	}
 }
 /// <summary>
 /// Background figure that registers itself with the manager and shows messages chosen by world
 /// number.
 /// </summary>
 class Princess : BackgroundObject {
	System.Drawing.Font f=null;
	public Princess(StageManager E,double xx,double yy,int code,int option) : base(E,xx,yy,code,option){}
	/// <summary>
	/// Creates the message font at one twentieth of the screen height, so a 448-pixel screen gives
	/// 22.4. It then picks the bitmap by world: worlds 0, 1 and 8 share one image, 6 has its own,
	/// and 7 and every other world keep the default.
	/// </summary>
	protected override void init(double xx, double yy, int option) {
		//ビットマップセット
		f=new System.Drawing.Font("ＭＳ ゴシック",(float)(manager.ScreenHeight/20.0),System.Drawing.FontStyle.Bold);

		int world = manager.GetWorldNumber();
		int w = 32, h = 48;
		string ph ="img/hiroyuko.gif";
		switch(world) { 
		case 0:
		case 1:
		case 8:
			ph ="img/pinch.gif";
			break;
		case 6:
			ph ="img/lynch.gif";
			break;
		case 7:
			break;
		}
		SetBitmap(ph, w, h, 101);
		// Raises the 48-pixel-tall bitmap so its bottom lines up with the bottom of a block at y;
		// with 32-pixel blocks it moves up 16.
		MoveTo(x,y-(h-manager.BlockHeight));
		manager.SetPrincess(this);
	}
	public override int Kill(){return Kill(KillMode.Other);}
	/// <summary>
	/// Clears the font, then passes any mode on to the base as KillMode.Other.
	/// </summary>
	public override int Kill(KillMode kmode) {
		manager.RescuePrincess();
		f=null;
		return base.Kill(KillMode.Other);
	}
	public void ShowMessage() {
		int world = manager.GetWorldNumber();
		double yy = manager.VirtualHeight;
		switch(world) {
		case 0:
		case 1:
			manager.CenterMessage("にんぎょうの ピンチひめだった", yy*0.4, 300, f).YMove=-1;
			manager.CenterMessage("ほんもののひめを たすけだせ\u3000", yy*0.6, 300, f).YMove=-1;
			break;
		case 2:
			manager.CenterMessage("へんじがない。\u3000\u3000\u3000\u3000\u3000\u3000", yy*0.4, 300, f).YMove=-1;
			manager.CenterMessage("ただのにんぎょうのようだ。", yy*0.6, 300, f).YMove=-1;
			break;
		case 3:
			manager.CenterMessage("みずのなかでも苦るしゅうない", yy*0.4, 300, f).YMove=-1;
			break;
		case 4:
			manager.CenterMessage("ゲーマー\u3000ヒロユコデス", yy*0.4, 300, f).YMove=-1;
			manager.CenterMessage("オテガミ\u3000\u3000アリガトウ", yy*0.6, 300, f).YMove=-1;
			break;
		case 5:
			manager.CenterMessage("ここはカメゾウのしろです", yy*0.4, 300, f).YMove=-1;
			break;
		case 6:
			manager.CenterMessage(">>ピンチひめの母です。\u3000\u3000", yy*0.4, 300, f).YMove=-1;
			break;
		case 7:
			manager.CenterMessage("かいはつちゅう か゛ あらわれた！", yy*0.4, 300, f).YMove=-1;
			manager.CenterMessage("コマンド？\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", yy*0.6, 300, f).YMove=-1;
			break;
		default:
			manager.CenterMessage("えらいっ\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000\u3000", yy*0.4, 300, f).YMove=-1;
			break;
		}
	}
 }
 /// <summary>
 /// Pulley that hangs two LiftFall lifts from one wire of fixed length. Whenever a lift moves, the
 /// other is placed so that the two hanging depths add up to wireLength.
 /// </summary>
 public class BalanceLift : MCharacter {
	private int imgWire=0, imgArm=0;
	private double charWireWidth=0,charWireHeight=0;
	private int wireLength=0;
	private Lift LL=null,RR=null;
	private Sprite l=null,r=null;
	private bool active=true;
	public BalanceLift(StageManager E,double xx,double yy,int code,int option) :
	base(E, xx, yy, code, option) { }
	/// <summary>
	/// Snaps the anchor to the block grid and then moves it half a block left. The bar sprite is
	/// six blocks wide, starting three blocks left of that point, and each lift hangs 2.5 blocks to
	/// its side, half the wire length down.
	/// </summary>
	protected override void init(double xx, double yy, int option) { //description of character feature
		active=true;
		imgWalk = getImageID("img/wiretop.gif");
		imgArm=imgWalk;
		imgWire=getImageID("img/wire.gif");
		Face = imgWalk; 
		score=1000;
		charBodyWidth  = (int)Math.Round(manager.BlockWidth);
		charBodyHeight = (int)Math.Round(manager.BlockHeight);
		charSpriteWidth  = charBodyWidth*6;
		charSpriteHeight = charBodyHeight;
		// The wire is twelve block heights long, so each lift starts six blocks below the bar;
		// with 32-pixel blocks that is 384 and 192.
		wireLength = charBodyHeight*12;
		charWireWidth = 32;
		charWireHeight = wireLength/2;
		// Example with 32-pixel blocks: x = 100 floors to 96, and minus 16 gives 80.
		x=Math.Floor(x/manager.BlockWidth)*manager.BlockWidth-manager.BlockWidth*0.5; 
		y=Math.Floor(y/manager.BlockHeight)*manager.BlockHeight;
		sprite.MoveTo(x-charBodyWidth*3,y+2);
		Z = 99;
		Visible = true;
		double SS = manager.BlockWidth;
		// S is half the amount by which a lift is wider than a block; subtracting it centres each
		// lift under its wire position.
		double S = (EnemyParameter.Lift_liftWidth-manager.BlockWidth)*0.5;
		//--------スプライトLift作る
		LL = (Lift)manager.CreateObject(CharCode.LiftFall,x-SS*2.5-S,y+wireLength*0.5,0);
		RR = (Lift)manager.CreateObject(CharCode.LiftFall,x+SS*2.5-S,y+wireLength*0.5,0);
		//--------スプライトLift終了
		RR.Y=(y +wireLength*0.5);
		LL.Y=(y +wireLength*0.5);
		//----ワイヤースプライト
		l = new Sprite(x+charBodyWidth*-2.5,y+charBodyHeight,z);
		l.BitmapID = imgWire;
		// Each wire runs from one block below the bar down to the lift's floor top: the lift's
		// drop below y plus FloorTop, minus one block.
		l.SetSize(charWireWidth,(LL.Y-y+LL.FloorTop)-charBodyHeight);
		l.Visible=true;
		r = new Sprite(x+charBodyWidth*2.5,y+charBodyHeight,z);
		r.BitmapID = imgWire;
		r.SetSize(charWireWidth,(RR.Y-y+RR.FloorTop)-charBodyHeight);
		r.Visible=true;
		SetSize();
	}
	/// <summary>
	/// Only one lift is followed per tick, the left one first. If the left lift has vertical speed,
	/// the right lift is set to wireLength minus the left depth; otherwise the same is done the
	/// other way round. Example: with wireLength 384 and the left lift 250 below y, the right lift
	/// goes to 134 below.
	/// </summary>
	public override bool Action() { //instruction of the character. It is called every game timer.
		if (alive<0) return false;
		if (!active) return false;
		double d = wireLength;	
		bool moved = false;	
		if (LL.YMove!=0) {
			double a= LL.Y-y;
			d = d-a;
			RR.Y = y+d;
			moved = true;
		}
		else if(RR.YMove!=0) {
			double a= RR.Y-y;
			d = d-a;
			LL.Y = y+d;
			moved = true;
		}
		if(moved) {
			// Wire heights get three extra pixels and are taken as absolute values, so a lift
			// above the bar still gives a positive size.
			l.SetSize(charWireWidth,Math.Abs(LL.Y-y+LL.FloorTop-charBodyHeight+3));
			r.SetSize(charWireWidth,Math.Abs(RR.Y-y+RR.FloorTop-charBodyHeight+3));
		}
		// d stays at the full wire length when neither lift moved, so this only fires after a move
		// leaves the other lift less than 1.5 blocks below the bar. Then both lifts get YMove -10
		// and AutoMove 1, the pulley stops for good, and the first player receives the 1000 score
		// with a popup.
		if (d < charBodyHeight*1.5) {//天井終了
			LL.YMove=-10;
			RR.YMove=-10;
			LL.AutoMove=1;
			RR.AutoMove=1;
			active = false;
			Player player = manager.GetPlayerObject(0);
			player.GetScore(score);
			manager.CreateMessage(score.ToString(),player.X,player.Y);
		}
		return true;
	}
	public override void SetSize() {
		SetSize(charSpriteWidth ,charSpriteHeight);
		// Re-applying each wire's own width and height keeps its current size while the bar is
		// resized.
		if(l!=null)l.SetSize(l.Width, l.Height); // update size
		if(r!=null)r.SetSize(r.Width, r.Height); // update size

	}
	public override bool OnCollision(MCharacter obj) { //process to do when collide character
		return false;
	}
	public override bool DrawEntry(){ // Spriteの表示
		if (l!=null) l.DrawEntry();
		if (r!=null) r.DrawEntry();
		return base.DrawEntry();  
	}
	public override int Kill(){ return Kill(KillMode.Other);}
	/// <summary>
	/// Returns -1 without work if already dead; otherwise the wire sprites are removed before the
	/// base kill.
	/// </summary>
	public override int Kill(KillMode kmode){ //process when deleted
		if(alive < 0)return -1; 
		if(l!=null)l.Kill();
		if(r!=null)r.Kill();
		return base.Kill(kmode);
	}
 }
 /// <summary>
 /// Base for short effects. Every tick the speed gains acceleration, the position gains speed, and
 /// once the count passes actionCnt (30 by default) the object kills itself with KillMode.Drop.
 /// </summary>
 public class EffectObject : MCharacter { 
	/// <summary>
	/// init is called last, so a subclass's init runs after these defaults and can override any of
	/// them.
	/// </summary>
	public EffectObject(StageManager E,double xx,double yy,int code,int option) : base(E, xx, yy, code, option) {
		xMove = 0; 
		yMove = 0; 
		xAccel = 0; 
		yAccel = 0; 
		charBodyWidth  = 32; 
		charBodyHeight = 32; 
		charSpriteWidth  = 32; 
		charSpriteHeight = 32; 
		Z = Zindex.EffectZ; 
		mind = mylib.Mind.Other; 
		SetSize(); 
		MoveTo(xx,yy,z); 
		init(xx, yy, option); 
	}
	protected override void init(double xx, double yy, int option) { //description of character feature
	}
	public int ActionCnt {
		get { return actionCnt; }
		set { actionCnt = value; }
	}
	/// <summary>
	/// Number of ticks the effect lives; it is exposed through ActionCnt.
	/// </summary>
	protected int actionCnt=30;
	public override bool Action() { //instruction of the character. It is called every game timer.
		if (alive<0) return false; 
		innerTimer++; 
		xMove = xMove + xAccel;
		yMove = yMove + yAccel; 
		x += xMove;
		y += yMove; 
		// The kill happens on the first tick where innerTimer exceeds actionCnt, not the tick
		// where it equals it.
		if (innerTimer > actionCnt) 
			Kill (KillMode.Drop); 
		return true;  
	}
	public override bool OnCollision(MCharacter obj) { return false;}
 }
 /// <summary>
 /// Block that jumps up and falls back to its cell. While rising it tests enemies and others as an
 /// Upper collider, and once back on its start row it removes itself.
 /// </summary>
 public class BounceBlock : EffectObject { 
	/// <summary>
	/// When this is 0 or more, that item is written into the stage at the start cell on the next
	/// tick and then reset to -1.
	/// </summary>
	public int replaceItem = -1; 
	double firstY=0; 
	public int maxcnt = 30; 
	public BounceBlock(StageManager E,double xx,double yy,int code,int option) : base(E, xx, yy, code, option) {}
	protected override void init(double xx, double yy, int option) {
		x = Math.Floor(xx/manager.BlockWidth)*manager.BlockWidth;
		y = Math.Floor(yy/manager.BlockHeight)*manager.BlockHeight;
		firstY = y;
		xMove = 0; 
		// Speed is updated before the move, so with gravity 2 the steps are -6, -4, -2, 0, 2, 4,
		// 6. The block rises 12 pixels over three ticks and is back at its start after seven.
		yMove = -8; 
		xAccel = 0; 
		yAccel = 2.0; 
		charBodyWidth  = 24; 
		charBodyHeight = 32; 
		charSpriteWidth  = (int)Math.Round(manager.BlockWidth); 
		charSpriteHeight = (int)Math.Round(manager.BlockHeight); 
		//-- bit map image selection
		Visible = true; 
		// The option value picks the block image through the manager.
		sprite.BitmapImageName = manager.GetBlockImageName(option); 
		mind = mylib.Mind.Upper;
		SetSize(); 
		x += cSprX; 
		MoveTo(x,y,z); 
	}
	public override bool Action() { //instruction of the character. It is called every game timer.
		if (replaceItem>=0) {
			manager.SetXYPointObject(x,firstY,replaceItem,WriteMode.All);//Item放置
			replaceItem = -1;
		}
		// Hits are checked only while rising; since mind is Upper, Chubo's OnCollision treats this
		// block as a hit from below.
		if (yMove < 0) { 
			manager.Enemies.GroupCollision(this);
			manager.Others.GroupCollision(this);
		}
		// This test runs before the base move, so the block is removed on the tick after it comes
		// back down to firstY.
		if (y >= firstY && yMove > 0) Kill(KillMode.Drop); 
		return base.Action();  
	}
	public override bool OnCollision(MCharacter obj) { //process to do when collide character
		return true; 
	}
	/// <summary>
	/// Every mode, including Drop from the timer and from the landing test, is passed on as Other.
	/// </summary>
	public override int Kill(KillMode kmode){ return base.Kill(KillMode.Other); }
 }
 /// <summary>
 /// Splits a block into four half-size sprites, one per quarter, each flying with its own speed and
 /// gravity for 80 ticks.
 /// </summary>
 public class BrokenBlock : EffectObject { 
	double firstY=0; 
	Sprite[] blk = new Sprite[4]; 
	double[] xb=new double[4],yb=new double[4]; 
	double[] xm=new double[4],ym=new double[4];
	double[] xa=new double[4],ya=new double[4]; 
	public BrokenBlock(StageManager E,double xx,double yy,int code,int option) : base(E, xx, yy, code, option) {}
	protected override void init(double xx, double yy, int option) {
		actionCnt = 80; 
		x = Math.Floor(xx/manager.BlockWidth)*manager.BlockWidth;
		y = Math.Floor(yy/manager.BlockHeight)*manager.BlockHeight;
		firstY = y;
		Z = Zindex.EffectZ; 
		//-- bit map image selection 
		charSpriteWidth = (int)Math.Ceiling(manager.BlockWidth/2); 
		charSpriteHeight = (int)Math.Ceiling(manager.BlockHeight/2); 
		charBodyWidth = charSpriteWidth; 
		charBodyHeight = charSpriteHeight;
		//-- create 4 small bricks
		xb[0]=x; 
		yb[0]=y; 
		// Top pieces are thrown higher (-22.1) and less far sideways than bottom pieces (-18.1).
		// All pieces fall with gravity 3 and drift outward by 0.4 per tick.
		xm[0]=-3; 
		ym[0]=-22.1; 
		xa[0]=-0.4; 
		ya[0]=3; 
		xb[1]=x+charSpriteWidth; 
		yb[1]=y; 
		xm[1]=4; 
		ym[1]=-22.1; 
		xa[1]=0.4; 
		ya[1]=3; 
		xb[2]=x; 
		yb[2]=y+charSpriteHeight; 
		xm[2]=-6; 
		ym[2]=-18.1; 
		xa[2]=-0.4; 
		ya[2]=3; 
		xb[3]=x+charSpriteWidth; 
		yb[3]=y+charSpriteHeight; 
		xm[3]=6; 
		ym[3]=-18.1; 
		xa[3]=0.4; 
		ya[3]=3; 
		for(int i=0;i<4;i++) {
			blk[i]=new Sprite(xb[i],yb[i],z); 
			blk[i].BitmapImageName=manager.GetBlockImageName(option); 
			blk[i].MoveTo(xb[i],yb[i]); 
			blk[i].SetSize(charSpriteWidth,charSpriteHeight); 
			blk[i].Visible=true; 
		}
		mind = mylib.Mind.Other; 
	}
	public override bool Action() { 
		// Each piece speeds up by its own acceleration and then moves by its speed.
		for ( int i = 0; i < 4; i++) { 
			xm[i] += xa[i]; 
			ym[i] += ya[i]; 
			xb[i] += xm[i]; 
			yb[i] += ym[i]; 
			if ( blk[i] != null) blk[i].MoveTo(xb[i],yb[i]); 
		}
		return base.Action(); 
	}
	/// <summary>
	/// Returns -1 on a second call. The pieces are removed and set to null, so Action and DrawEntry
	/// skip them.
	/// </summary>
	public override int Kill ( KillMode kmode ) {
		if ( alive < 0) return -1; 
		for ( int i = 0; i < 4; i++) { 
			if ( blk[i] != null)blk[i].Kill(); 
			blk[i] = null ;
		}
		return base.Kill(KillMode.Other); 
	}
	/// <summary>
	/// Only the pieces are drawn, never the object's own sprite, and the result is always true.
	/// </summary>
	public override bool DrawEntry() { 
		for(int i = 0 ; i<4; i++) { 
			if ( blk[i] != null) blk[i].DrawEntry();
		}
		return true; 
	}
 }
 /// <summary>
 /// Walking enemy base. The constructor runs basicInit, sets the images and then calls init, which
 /// subclasses override to change those basic values.
 /// </summary>
 public class Chubo : MCharacter { 
	public Chubo(StageManager s , double xx ,double yy ,int code ,int option ):base(s ,xx ,yy ,code ,option ){
		basicInit(); 
		hasGroupCollision=true; 
		imgWalk=getImageID("img/KRwalkR.gif"); 
		imgDie=getImageID("img/KRwalkR.gif"); 
		Face=imgWalk; 
		init(xx ,yy ,option ); 
	}
	protected virtual void init ( double xx , double yy , int option ) {
		peta = true; 
	}
	public override bool Action() { 
		if ( alive< 0) return false; 
		// Off screen the enemy does nothing, and it is removed only when screenDrop is set.
		if(manager.CheckScreen(this)<0){if(screenDrop){Kill(KillMode.Drop);return false;}else return false;}
		innerTimer++; 
		if( basicMove()<0) return false;
		Face=imgWalk; 
		if ( dropKillCheck( )){Kill(KillMode.Drop);return false;}
		return true; 
	}
	public override bool OnCollision(MCharacter obj) { 
		if ( alive< 0) return false; 
		if(manager.CheckScreen(this)<0)return false;
		// Each hit kind is checked against its regist field: a value of 0 or less means Fire and
		// Kick kill. For Upper, 1 bounces the enemy, 0 or less kills it, and 2 or more is ignored.
		switch(obj.Mind) { 
		case mylib.Mind.Enemy: 
			// When both enemies collide as a group they turn away from each other: the one on the
			// right gets positive speed.
			if ( hasGroupCollision && obj.HasGroupCollision) { 
				if ( x >= obj.X) xMove = Math.Abs ( xMove ); 
				else xMove = -Math.Abs ( xMove ); 
			} 
			break;
		case mylib.Mind.Fire: 
			if ( registFire <=0 ) { obj.GetScore(score); Kill(KillMode.Fire);} 
			break;
		case mylib.Mind.Upper: 
			if ( registUpper <= 1) { 
				if( registUpper> 0 ) yMove = -yBounce; 
				else { obj.GetScore(score); Kill(KillMode.Upper); } 
			} 
			break; 
		case mylib.Mind.Kick: 
			if ( registKick <= 0) { 
				obj.GetScore(score); obj.GetKickBonus(); Kill(KillMode.Kick); 
			} 
			break;
		case mylib.Mind.Player: 
			if (obj.Star) { obj.GetStarBonus(); obj.GetScore(score); Kill(KillMode.Star); 
			} 
			else { 
				// A stomp kills only when registPress is negative; at 0 it does nothing. With a
				// positive value, or without a stomp, the player is damaged.
				if ( stepCollision(obj) && registPress <=0 ) { 
					if ( registPress < 0 ) {
						Kill(KillMode.Press); 
						obj.StepEnemy(this); 
					}
				} 
				else obj.Damage(this); 
			} 
			break; 
		}	
		return true; 
	}
	public override int Kill(){ return Kill(KillMode.Other);}
	/// <summary>
	/// Star, Upper, Fire and Kick clear peta and leave a dying effect; Press leaves the effect but
	/// keeps peta; Drop and other modes leave none. The mode itself is passed to the base.
	/// </summary>
	public override int Kill ( KillMode Kmode ) { 
		if ( alive< 0 )return -1; 
		MCharacter k;
		switch(Kmode) {
		case KillMode.Star: 
		case KillMode.Upper: 
		case KillMode.Fire: 
		case KillMode.Kick: peta = false; 
			k =manager.CreateEffect(CharCode.DyingEffect, x, y, 0);
			k.SetMaster(this);
 			break; 
		case KillMode.Press: 
			k = manager.CreateEffect(CharCode.DyingEffect, x, y, 0);
			k.SetMaster(this);
			break; 
		case KillMode.Drop: break; 
		default: break; 
		}
		return base.Kill(Kmode); 
	}
	/// <summary>
	/// With screenDrop on, returns true past the right scroll edge minus the body width or left of
	/// ScrollXmin. Because &amp;&amp; binds tighter than ||, yDropKill guards only the test below
	/// the bottom edge.
	/// </summary>
	virtual protected bool dropKillCheck(){
		if ( !screenDrop )return false;
		if(x > manager.ScrollXmax+manager.VirtualWidth-charBodyWidth||
			x < manager.ScrollXmin||
			y > manager.ScrollYmax+manager.VirtualHeight&&yDropKill){ 
			return true;
		}
		return false; 
	}
	/// <summary>
	/// All resistances default to -1, so a plain Chubo dies to fire, hits from below, kicks and
	/// stomps.
	/// </summary>
	virtual protected void basicInit ( ) {
		alive = 1; 
		charBodyWidth = 24; 
		charBodyHeight= 24; 
		charSpriteWidth = 32; 
		charSpriteHeight= 32; 
		registFire  = -1;
		registUpper = -1; 
		registKick  = -1; 
		registPress = -1; 
		mind  = mylib.Mind.Enemy; 
		xMove = -2; 
		z = Zindex.EnemyZ; 
		xSpeedMax = 6;
		xSpeedMin = 0.9; 
		xAccel    = 3; 
		yMove     = 0; 
		yAccel    = 3; 
		ySpeedMax 	= 15;
		yJump 		= 0;  
		yBounce     = 35.5;
		checkStage 	= true; 
		checkFloor 	= false; 
		checkWall	= true; 
		hasGroupCollision = true; 
		screenDrop  = false;
		yDropKill = true;
		oldX = x; oldY = y; 
		SetSize(); 
	}
 }
/// <summary>
/// Fixed enemy that fires a CannonBall toward the player when its countdown reaches zero and the
/// live ball count is below LiveCannonMax.
/// </summary>
class Cannon : Chubo {
	int attackRate = 0;
	int attackCounter = 0;
	public Cannon(StageManager E ,double xx ,double yy ,int code ,int option ):base(E ,xx ,yy ,code ,option ) {}
	protected override void init(double xx, double yy,int option){
		x=Math.Floor(xx/manager.BlockWidth)*manager.BlockWidth;
		y=Math.Floor(yy/manager.BlockHeight)*manager.BlockHeight;
		Z=Zindex.EnemyZ;
		attackRate=EnemyParameter.Cannon_attackRate;
		// The countdown starts from the value manager.M returns for attackRate.
		attackCounter=manager.M(attackRate);  
		imgWalk=getImageID("img/cannon.gif");  
		imgDie=imgWalk; 
		Face=imgWalk; 
		charBodyWidth = (int)Math.Round(manager.BlockWidth); 
		charBodyHeight = (int)Math.Round(manager.BlockHeight);
		charSpriteWidth = charBodyWidth;
		charSpriteHeight = charBodyHeight+3;
		// This writes a hard block into the RAM map at the cannon's own cell.
		manager.SetXYPointObject(x,y,Blocks.HardBlock,WriteMode.Ram);
		MoveTo(x,y); 
		SetSize(); 
	}
	public override bool Action() { 
		if ( alive< 0) return false; 
		if(manager.CheckScreen(this)<0)return false;
		innerTimer++; 
		//-------------attackCommand
		Player player= manager.GetPlayerObject(); 
		// The cannon faces the player, and HFace is passed as the new ball's option, which sets
		// the ball's direction.
		if(x<player.X) HFace=1;
		else HFace=-1;
		if (attackCounter <= 0 && EnemyParameter.LiveCannonCnt < EnemyParameter.LiveCannonMax) {
			manager.CreateEnemy(CharCode.CannonBall,x,y,HFace);	
			// After a shot, the counter is refilled with 50 extra ticks.
			attackCounter=manager.M(attackRate)+50; 
		}
		double px=player.X,
		pxx=player.X+player.Width;
		// While the player's span, widened by 2 pixels on each side, overlaps the cannon, the
		// counter is reset every tick, which keeps pushing the next shot back.
		if ( x <= pxx+2 && x+charBodyWidth >= px-2 ) { 
			attackCounter=manager.M(attackRate)+10;
			
		}
		attackCounter --;
		return true; 
	}
	/// <summary>
	/// Returns false for every collision, so contact with the cannon has no effect here.
	/// </summary>
	public override bool OnCollision(MCharacter obj) { //process to do when collide character
		return false; 
	}
 }
 /// <summary>
 /// One class for several enemies chosen by charCode. Objects created on screen count toward
 /// LiveCannonCnt until they are killed; objects created off screen are not counted and are not
 /// dropped when off screen.
 /// </summary>
 internal class CannonBall : Chubo { 
	private int imgWalk2 = 0;
	/// <summary>
	/// True when this object was counted; Kill uses it so that it only decrements what was added.
	/// </summary>
	private bool calledEnemy = true; 
	public CannonBall(StageManager E ,double xx ,double yy ,int code ,int option ):base(E ,xx ,yy ,code ,option ) {}
	protected override void init(double xx, double yy, int option) { 
		screenDrop = true;
		xAccel = 0 ; 
		yAccel = 0 ; 
		xMove = -4; 
		hasGroupCollision = false; 
		checkWall = false; 
		checkFloor = false; 
		checkStage = false; 
		Z = 100;
		Player player; 
		switch(charCode) {
		case CharCode.CannonBall: 
			imgWalk=getImageID("img/cannonballR.gif"); 
			imgDie =imgWalk; 
			charSpriteWidth = 32; 
			charSpriteHeight = 32;
			charBodyWidth = 24; 
			charBodyHeight = 24; y += 3;
			// Kick and Upper at 2 and Fire at 1 mean those hits do nothing. Stomps still kill it
			// through the default registPress of -1, and a star player always kills it.
			registKick = 2; 
			registFire = 1; 
			registUpper = 2; 
			xAccel = 0.05; 
			// When manager.M(128) returns exactly 64, the ball takes another image and 20 times
			// the score, with speed 6 and acceleration 0.1. The direction step at the end gives
			// speed and acceleration the same sign.
			if (manager.M(128) == 64) { 
				score *= 20; 
				imgWalk = getImageID("img/toriyamaR.gif"); 
				imgDie = imgWalk; 
				xMove = -6; 
				xAccel = -0.1; 
			}
			break;
		case CharCode.Sakana: 
			score=400; 
			checkFloor = false; 
			checkWall = false; 
			checkStage = false; 
			xMove = -2; 
			// The vertical speed is (M(1000)*0.01 - 5)/4: a result of 0 gives -1.25, and 500 gives
			// 0.
			yMove = (manager.M(1000)*0.01-5)/4; 
			xAccel = 0; 
			yAccel = 0; 
			hasGroupCollision = false; 
			imgWalk=getImageID("img/sakanaR.gif"); 
			imgDie =imgWalk; 
			// When M(10) returns 7 or more, another image is used and the speed rises by a fifth,
			// from 2 to 2.4.
			if (manager.M(10) >= 7) {  
				imgWalk = getImageID("img/sakanaGR.gif"); 
				imgDie =imgWalk; 
				xMove *= 1.2; 
			}
			break;
		case CharCode.Tobiuo: 
			score = 400; 
			// Example: M results of 200 and 400 give xMove -8 and yMove -25.5; yAccel 1 then bends
			// the path back down.
			xMove = -6 - manager.M(400)*0.01; 
			yMove = -21.5 - manager.M(800) * 0.01; 
			yAccel = 1; 
			checkFloor = false; 
			checkWall = false; 
			checkStage = false; 
			hasGroupCollision = false; 
			imgWalk = getImageID("img/sakanaR.gif"); 
			imgDie =imgWalk; 
			break;
		case CharCode.Ika: score = 400; 
			checkFloor = false; 
			checkWall = false; 
			checkStage = false; 
			xMove = -4; 
			yMove = 3; 
			hasGroupCollision = false; 
			imgWalk = getImageID("img/ika.gif"); 
			imgWalk2 = getImageID("img/ikaswim.gif"); 
			imgDie =imgWalk; 
			break;
		// Jumps up at 15.1, falls with gravity 1.5 capped at 10, and lands on the stage.
		// registPress 1 means any contact with a non-star player damages the player.
		case CharCode.Tamago: 
			screenDrop = true; 
			checkFloor = true; 
			checkStage = true; 
			score = 200; 
			registPress = 1; 
			xMove = xAccel = 0; 
			yMove = -15.1; 
			yAccel = 1.5; 
			ySpeedMax = 10; 
			imgWalk = getImageID("img/tamago.gif"); 
			imgDie = getImageID("img/togeR.gif"); 
			break;
		// registPress 2 also damages a player who stomps it; together with the other resistances,
		// only a star player can destroy it.
		default: 
			//---ブレス+1999.2.25
			imgWalk = getImageID("img/breath.gif"); 
			imgDie =imgWalk; 
			registPress = 2; 
			charSpriteWidth = 48; 
			charSpriteHeight = 24; 
			charBodyWidth = 32; 
			charBodyHeight = 8; 
			registKick = 2; 
			registFire = 1; 
			registUpper = 2; 
			break; 
		}
		Face=imgWalk; 
		// An object created off screen is not counted, is not dropped when off screen, and is
		// aimed left if the first player is left of it, overriding the option.
		if(manager.CheckScreen(this)<0) {
			screenDrop=false;
			calledEnemy=false;
			player = manager.GetPlayerObject(0); 
			if(player.X<x)option=-1;
		}
		if(calledEnemy)inc();
		// A positive option sends speed and acceleration right; zero or negative sends both left,
		// whatever sign the case gave them.
		if(option>0){
			xMove=Math.Abs(xMove);
			xAccel=Math.Abs(xAccel);
			HFace=1;
		}else{
			xMove=-Math.Abs(xMove);
			xAccel=-Math.Abs(xAccel);
			HFace=-1;
		}
		SetSize(); 
	}
	void inc() {
		EnemyParameter.LiveCannonCnt++;
	}
	/// <summary>
	/// The counter never goes below zero.
	/// </summary>
	void dec() { 
		if(EnemyParameter.LiveCannonCnt>0)EnemyParameter.LiveCannonCnt--;
	}

	public override bool Action() { 
		if ( alive < 0 ) return false;
		// Leaving the screen kills the object only when screenDrop is set, and no move is made
		// that tick.
		if(manager.CheckScreen(this)<0){if(screenDrop)Kill(KillMode.Drop);return false;}
		innerTimer ++ ; 
		basicMove();
		Player p = manager.GetPlayerObject(0);
		switch(charCode) {
		case CharCode.Ika: 
			// Ika runs a 30-tick cycle. At 0 it darts toward the player and upward; at 10 it stops
			// sideways and sinks. From 16 to 29 it is held at 2 downward with the idle image, and
			// ticks 0 to 15 show the swim image.
			int sc = innerTimer % 30; 
			if ( sc == 0 ) { 
				xMove = (x > p.X ) ? -4 : 4; 
				yMove = -5 - manager.M(5); 
			} 
			else if ( sc == 10 ) { 
				xMove = 0; 
				yMove = 5 + manager.M(5); 
			} 
			if ( sc <= 15) { 
				Face = imgWalk2 ; 
			} else { 
				xMove = 0; 
				yMove = 2; 
				Face = imgWalk ; 
			} 
			keepInWater();
			break;
		case CharCode.Sakana: 
		case CharCode.Tobiuo: 
			keepInWater();
			break; 
		case CharCode.Tamago: 
			// The egg hatches into a Toge on the first tick its vertical speed is zero, which is
			// taken as landing.
			if ( yMove == 0 ) { 
				HFace = ( x > p.X ) ? -1 : 1 ; 
				manager.CreateEnemy(CharCode.Toge ,x ,y ,-1 ) ;
				Kill(KillMode.Drop); 
			}
			break; 
		default: break; 
		}
		return true; 
	}
	/// <summary>
	/// Within one block of the scroll top, the vertical speed is made downward; within 2.5 blocks
	/// of the bottom, it is made upward. In both cases one extra step is taken at once.
	/// </summary>
	void keepInWater() {
		if ( y < manager.ScrollTop +manager.BlockHeight*1 ) {  
			yMove = Math.Abs ( yMove ); 
			y += yMove; 
		} 
		else if ( y > manager.ScrollTop + manager.VirtualHeight - manager.BlockHeight*2.5 ) { 
			yMove = -Math.Abs ( yMove );
			y += yMove ;
		}  
	}
	public override int Kill(){ return Kill(KillMode.Other); }
	/// <summary>
	/// Uncounts the object first if it was counted. Press leaves a motionless effect, with VFace 1
	/// for CannonBall, and the base always gets KillMode.Drop.
	/// </summary>
	public override int Kill ( KillMode kmode ) { 
		if ( alive < 0 ) return -1; 
		if ( calledEnemy ) dec(); 
		MCharacter k1, k2; 
		switch( kmode ) { 
		case KillMode.Star: 
		case KillMode.Upper: 
		case KillMode.Fire: 
		case KillMode.Kick: 
			k1 = manager.CreateEffect(CharCode.DyingEffect,x,y,0);
			k1.SetMaster(this); break; 
		case KillMode.Press: 
			k2 = manager.CreateEffect(CharCode.DyingEffect,x,y,0);
			k2.SetMaster(this);
			k2.XMove=0; 
			k2.YMove=0; 
			if (charCode == CharCode.CannonBall) k2.VFace=1;
			break; 
		case KillMode.Drop: 
			break; 
		default: break; 
		}
		return base.Kill(KillMode.Drop); 
	}
	///---踏みつけ条件更新
	protected override bool stepCollision(MCharacter m) {
		// A swimming player can never stomp these. Ika and Tobiuo count as stomped when the player
		// falls faster than 5 while their own vertical speed is below 10; otherwise the base test
		// applies.
		if (m is Player && ((Player)m).ActionMode == ActionMode.Swim) return false;
		if ( charCode == CharCode.Ika  || charCode == CharCode.Tobiuo)
			if ( m.YMove > 5&& yMove < 10)
				return true;
		return base.stepCollision ( m ); 
	}
 }
/// <summary>
/// Flag image that starts hidden with an upward speed of 6. Both Kill overloads return 1 without
/// doing anything, and Action only counts ticks.
/// </summary>
public class CastleFlag : MCharacter { 
	public CastleFlag(StageManager E,double xx,double yy,int code,int option) : base(E, xx, yy, code, option) {}
	protected override void init(double xx, double yy,int option) {
		mind = mylib.Mind.Other;
		charBodyWidth=32;
		charBodyHeight=48;
		charSpriteWidth=32;
		charSpriteHeight=48;
		z=99;
		yMove=-6; 
		imgWalk=getImageID("img/castleflag.gif");
		Face=imgWalk; 
		Set(x,y,false,null);
		MoveTo(x,y);
	}
	/// <summary>
	/// Moves and resizes the flag, sets its visibility and, when a group is given, enters that
	/// group; init calls it hidden with no group.
	/// </summary>
	public void Set(double xx,double yy,bool v,ObjGroup group) {
		x=xx;y=yy;
		SetSize();
		MoveTo(x,y);	
		Face=imgWalk; Visible=v; 
		if(group!=null)GroupEntry(group);
	}
	public void Reset() {
		Visible=false; 
	}
	public override bool Action() {
		innerTimer ++ ;  
		return true; 
	}
	public override bool OnCollision(MCharacter obj) { return false; } 
	public override int Kill(){ return 1; }
	public override int Kill ( KillMode Kmode ) { return 1; }
 }
//===============================
// システムコンフィグ
//===============================
 class SystemConfig {
	public const int MaxSprites=1024; // スプライトの最大数
	public const int DefaultVScreenWidth=512; // デフォルトバーチャル画面の横サイズ
	public const int DefaultVScreenHeight=448; // デフォルトバーチャル画面の縦サイズ
 }

//================================
// ゲームコンフィグ
//================================
 class GameConfig {
	/// <summary>
	/// Both tables have eight entries, and the last two flag bonuses are equal.
	/// </summary>
	public static readonly int[] FlagBonusTable = { 
			 50, 100, 200, 400, 800, 1000, 2000, 2000 };
	public static readonly int[] BonusTable = { 
			400, 500, 800, 1000, 2000, 4000, 5000, 8000 };
	public const int Life = 3;
	public const int HiScore=100000;
	public const int DefaultGameTimer=300;
	public const int DefaultFireballs=2;
	public const int MaxFireballs=40;
 }

//=================================
// ステージ
//=================================
 class StageMode { 
   public const int Normal=0;		// 地上
   public const int Underground=1;	// 地下
   public const int Water=2;		// 水中
   public const int Castle=3;		// 城中
   public const int Heaven=4;		// 空中
   // ステージファイルのテーブル
   public static readonly string[] StageSrc = {"stage0.txt", "stage1-1.txt", "stage1-2.txt", 
			   "stage1-3.txt", "stage1-4.txt", "stage2-1.txt", "stage2-2.txt", 
			   "stage2-3.txt", "stage2-4.txt", "stage3-1.txt", "stage3-2.txt", 
			   "stage3-3.txt", "stage3-4.txt", "stage4-1.txt", "stage4-2.txt", 
			   "stage4-3.txt", "stage4-4.txt", "stage5-1.txt", "stage5-2.txt", 
			   "stage5-3.txt", "stage5-4.txt", "stage6-1.txt", "stage6-2.txt", 
			   "stage6-3.txt", "stage6-4.txt", "stage7-1.txt", "stage7-2.txt", 
			   "stage7-3.txt", "stage7-4.txt", "stage8-1.txt", "stage8-2.txt", 
			   "stage8-3.txt", "stage8-4.txt", "stage9-1.txt"};
 }

//================================
// 背景色
//================================
 class BGcolor {
 	// スカイブルー
    public static readonly System.Drawing.Color SkyBlue 
	= System.Drawing.Color.FromArgb(0, 0xdf, 0xff);
 	// ナイトブラック
    public static readonly System.Drawing.Color NightBlack 
	= System.Drawing.Color.FromArgb(0, 0, 0x33);
 	// アンダーグラウンド
    public static readonly System.Drawing.Color UgBlack 
	= System.Drawing.Color.FromArgb(0, 0, 0);
 	// ウォーターブルー
    public static readonly System.Drawing.Color WaterBlue 
	= System.Drawing.Color.FromArgb(0x38, 0x38, 0xff);
 	// サンセットオレンジ
    public static readonly System.Drawing.Color SunsetOrange 
	= System.Drawing.Color.FromArgb(0xff, 0x66, 0);
 	// ペーパーホワイト
    public static readonly System.Drawing.Color PaperWhite 
	= System.Drawing.Color.FromArgb(0xff, 0xf0, 0xf0);
 }
} // end of namespace mylib
