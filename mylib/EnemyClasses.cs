/*
 * Defines a boss enemy, a flying enemy that trails the view and drops Tamago objects, moving lift
 * platforms, a rising and sinking flower enemy, the Pata enemy that turns into a shell when
 * beaten, a container that runs and collides groups of characters, and a mosaic image drawer. Each
 * character sets its parameters in init, advances one frame per Action call (returning false when
 * it skips the frame), and reacts in OnCollision and Kill. Characters share stage state through
 * the StageManager. ObjGroup.Action calls each member's Action, then GroupCollision calls
 * OnCollision both ways on overlapping members, and afterwards check removes members found dead.
 */
using System;
using System.Collections;

namespace mylib
{
	/// <summary>
	/// Kamezo クッパ
	///
	/// Kamezo(...)
	/// Kill()
	/// Kill(KillMode mode)
	/// OnCollision(MCharacter obj)
	/// init()
	///
	/// character[7]
	/// </summary>
	internal class Kamezo: Chubo
	{
		// charCode=7  kamezo
		bool  hammerFlag;
		/// <summary>
		/// Each counter below drops by one per active Action frame. When it goes negative the
		/// matching action fires and the counter is reloaded from manager.M of its rate plus an
		/// offset.
		/// </summary>
		int   hammerRate;
		int   hammerCounter;
		int   jumpRate; // jump rate
		int   jumpCounter;
		int   breathRate;
		int   breathCounter;
		/// <summary>
		/// The breath created most recently on screen. For its first 10 frames Action shows
		/// imgBreath and pushes it down 3.2 per frame.
		/// </summary>
		MCharacter lastBreath;
		/// <summary>
		/// The boss that was registered before this one. init gives it this object as master, and
		/// Kill kills it too, so a chain of bosses dies together.
		/// </summary>
		MCharacter slave;
		/// <summary>
		/// Spawn x. Walking stops once x is 0.8 virtual widths or more from it, and x snaps back to
		/// it whenever the boss is off screen.
		/// </summary>
		double firstX;
		/// <summary>
		/// Activation distance as a fraction of VirtualWidth. While the player is farther away than
		/// this, Action returns before moving or ticking any counter.
		/// </summary>
		double fireReach;
		double headX;			// 頭部判定ポイント左上ｘ
		double headY;			// 頭部判定ポイント左上ｙ
		/// <summary>
		/// A head box beside the body on the facing side. Collision tests it in addition to the
		/// body box.
		/// </summary>
		double charHeadWidth;
		double charHeadHeight;

		/// <summary>
		/// init loads the same image file for this as for imgWalk.
		/// </summary>
		int imgBreath;

		// constructor 20050214
		public Kamezo(StageManager E,double xx,double yy,int code,int option)
			:base(E,xx,yy,code,option)
		{
		}
		//
		//  init override
		//   porting 20050214
		//
		protected override void init(double xx,double yy,int option)
		{
			// The world number decides two things: whether hammers are thrown, and which death
			// image is loaded.
			int world = manager.GetWorldNumber();
			score = 8000;
			life = 5;

			jumpRate = EnemyParameter.Kamezo_jumpRate;
			// First delays add 100 frames to manager.M(rate). Later reloads use offsets of 20 for
			// jumps, 50 for hammers and 100 for breath.
			jumpCounter = manager.M( jumpRate ) + 100;

			// Hammers are enabled only from world EnemyParameter.Kamezo_hammerWorld onward.
			hammerFlag = world >= EnemyParameter.Kamezo_hammerWorld;
			hammerRate = EnemyParameter.Kamezo_hammerRate;
			hammerCounter = manager.M( hammerRate ) + 100;
			breathRate = EnemyParameter.Kamezo_breathRate;
			breathCounter = manager.M( breathRate ) + 100;

			xMove = 0;
			xAccel = EnemyParameter.Kamezo_xAccel;
			yAccel = EnemyParameter.Kamezo_yAccel;
			yJump = EnemyParameter.Kamezo_yJump;
			hasGroupCollision = false;
			fireReach = EnemyParameter.Kamezo_fireReach;

			registFire = -1;
			registUpper = -2;
			registKick = 2;
			registPress = 2;

			charBodyWidth = 32;
			charBodyHeight = 55;
			charSpriteWidth = 64;
			charSpriteHeight = 72;

			imgWalk = getImageID( "img/kamezoR.gif" );
			imgDie = getImageID( EnemyParameter.GetKamezoNakami( world ) );
			imgBreath = getImageID( "img/kamezoR.gif" );
			Face = imgWalk;

			Z = 102;

			charHeadWidth = 16;
			charHeadHeight = 24;
			// This is only a starting value. Action recomputes headX and headY every frame from
			// the current facing.
			headX = x - charHeadWidth;
			headY = y;

			// An existing boss is demoted to slave before this object registers itself as the
			// manager's boss, so the previous boss is not lost.
			MCharacter oldBoss = manager.GetBoss();
			if( oldBoss != null ){
				slave = oldBoss;		// 2004/05/02
				slave.SetMaster( this );
			}
			manager.SetBoss( this );
			firstX = x;

			SetSize();
		}
		//
		//  override action inner_monster_walk
		//  porting 20050214
		//
		override public bool Action()
		{
			// The test is alive<1, so alive == 0 also skips the frame. The other classes here test
			// alive<0.
			if( alive<1 )return false;

			innerTimer+=1;


			bool onScreen = manager.CheckScreen( this ) > 0;
			Player p = manager.GetPlayerObject( 0 );
			// Beyond the reach the boss freezes completely. Its timers do not run, so it resumes
			// with the same counts when the player returns.
			if( Math.Abs( x-p.X ) > manager.VirtualWidth*fireReach ){
				return false;
			}


			Face = imgWalk;
			// xMove is rebuilt from facing every frame, so the walking direction always follows
			// the last HFace set below.
			xMove = hFace * xAccel;
			yMove += yAccel;


			// jump
			double tyy = y+charBodyHeight+yMove;
			// Probes the block under the bottom centre of the body at the next y. If it is solid,
			// vertical speed stops and y snaps so the feet rest on that block's top. Example:
			// BlockHeight 32, body 55, tyy 200 gives floor(200/32)*32 = 192, so y becomes 137.
			if( manager.GetXYPointObject( x+charBodyWidth/2, tyy ) != 0 ){
				yMove = 0;
				y = Math.Floor( tyy/manager.BlockHeight )*manager.BlockHeight-charBodyHeight;
			}

			// A jump needs both a grounded frame (yMove zeroed just above) and an expired timer.
			// An airborne boss with an expired timer jumps on its first grounded frame.
			if( (yMove==0)&&(jumpCounter<0)){
				yMove = -yJump;
				jumpCounter = manager.M(jumpRate)+20;
			}

			// breath
			if( breathCounter<0){
				if( onScreen ){
					// On screen, the breath is placed one head width beyond headX, level with the
					// body top. Off screen it is only requested through CallEnemy, and lastBreath
					// is not updated.
					lastBreath = manager.CreateEnemy( CharCode.KamezoBreath, headX-charHeadWidth, y, hFace );
				}
				else{
					manager.CallEnemy( CharCode.KamezoBreath );
				}
				breathCounter  = manager.M(breathRate)+100;
			}
			if( lastBreath!=null && lastBreath.Alive>0 && lastBreath.InnerTimer<10 ){
				Face = imgBreath;
				lastBreath.Y += 3.2;
			}


			// hammer
			if( hammerFlag ){
				// Hammer burst. After hammerCounter goes negative, a hammer is created at -5, -10,
				// -15, -20 and -25 (five in all). At -30 the counter is reloaded. If the boss is
				// off screen during a burst, the counter keeps falling and is reloaded on the next
				// on-screen frame.
				if( onScreen && hammerCounter<0){
					if( hammerCounter >-30 ){
						if( hammerCounter%5==0){
							MCharacter m = manager.CreateEnemy(CharCode.Hammer,x,y,hFace);
							m.SetMaster(this);		// add 20040502  20050214
						}
					}
					else{
						hammerCounter = manager.M(hammerRate)+50;
					}
				}
			}


			// kamezo
			if( onScreen ){
				// The leash is tested on position, not direction. Once x reaches 0.8 widths from
				// firstX, x stays put even when the boss faces back toward its spawn.
				if( Math.Abs( firstX-x )<manager.VirtualWidth*0.8 ){
					x += xMove;
				}

				y += yMove;
			}else{
				// Off screen, only x resets. y keeps its value and yMove is not applied.
				x = firstX;
			}
			// The boss faces the player. The head sits right of the body when facing right, and
			// one head width left of x when facing left.
			HFace = p.X > x ? 1 : -1;
			headX = hFace>0 ? x + charBodyWidth : x - charHeadWidth;
			headY = y;
			// Counters tick after all checks, so a counter reloaded this frame is already one
			// lower on the next frame.
			jumpCounter -= 1;
			breathCounter -= 1;
			hammerCounter -= 1;


			return true;
		}
		//
		//  OnCollision override
		//  porting 20050214
		//
		override public bool OnCollision( MCharacter obj )
		{
			// Dead objects are ignored, and so is any contact while CheckScreen reports the boss
			// negative.
			if( alive<0 )return false;
			if( obj.Alive<0 )return false;


			if( manager.CheckScreen( this ) < 0 ){
				return false;
			}

			switch( obj.Mind )
			{
				case mylib.Mind.Player:
					// Player contact always calls Damage. The message appears only when the player
					// is not Ghost.
					obj.Damage(this);
					if( !obj.Ghost ){
						manager.CreateMessage( "GA!!", x, y );
					}
					break;


				case mylib.Mind.Fire:
					// Each fire hit removes one life. From 5, the fifth hit lands exactly on 0 and
					// pays the score once. Later hits push life below 0 and never match again. The
					// boss itself is not killed in this method.
					life -= 1;
						
					if( life == 0 ){
						obj.GetScore( score );
						Player player = this.manager.GetPlayerObject(0);
						player.SetSaitama_saitama_saitama();
					}
					break;
			}
			return true;
		}
		//
		//  Collision override  2005/2/14
		// 
		override public bool Collision( MCharacter obj )
		{
			if( obj.Mind!=mylib.Mind.Player && obj.Mind!=mylib.Mind.Fire ){
				return false;
			}
			// Only Player and Fire objects can hit. The body box is tried first through
			// base.Collision, then the head box. Each head test rejects the object when it lies
			// wholly on one side, so boxes whose edges merely touch still count as a hit.
			if( alive<0 ){
				return false;
			}


			// 通常のあたり判定（胴体）
			if( base.Collision( obj ) ){
				return true;
			}


			// 頭部のあたり判定
			if( headX + charHeadWidth < obj.X ){
				return false;
			}
			if( headY + charHeadHeight < obj.Y ){
				return false;
			}
			if( headX > obj.X + obj.Width ){
				return false;
			}
			if( headY > obj.Y + obj.Height ){
				return false;
			}
			return true;
		}
		//
		//  overloaded kill
		//
		override public int Kill()
		{
			// A plain Kill uses KillMode.Other, which creates no dying effect.
			return Kill( KillMode.Other );
		}
		//
		//  override Kill( KillMode kmode )
		//
		override public int Kill( KillMode kmode )
		{
			if( alive<0 )return -1;
			MCharacter m, m2;


			// Drop shows the walking image falling from a standstill, flipped with VFace 1. Fire
			// keeps the current vertical speed. Every other mode creates no effect.
			switch( kmode )
			{
				case KillMode.Drop :
					imgDie = imgWalk;
					m = manager.CreateEffect(CharCode.DyingEffect,x,y,0);
					m.SetMaster( this );
					m.YMove = 0;
					m.YAccel = yAccel;
					m.XMove = xMove;
					m.VFace = 1;
					break;
				case KillMode.Fire:
					m2 = manager.CreateEffect(CharCode.DyingEffect,x,y,0);
					m2.SetMaster( this );
					m2.YMove = yMove;
					m2.YAccel = yAccel;
					m2.XMove = xMove;
					break;
			}

			// alive is set to -1 before the slave is killed, so any re-entry returns at the first
			// check.
			manager.KillBoss();
			alive = -1;
			if( sprite != null )
			{
				base.Kill();
			}
			sprite = null;

			master = null;
			// Once manager is cleared, Action and OnCollision depend on their alive checks
			// returning before manager is used.
			manager = null;
			if( slave!=null )
			{
				slave.Kill( KillMode.Other );
				slave = null;
			}
			return -1;
		}		
	}


	/// <summary>
	/// Kumozo ラカタン
	///
	///Kumozo(...)
	///Action()
	///Kill()
	///Kill(KillMode mode)
	///init()
	///
	///charCode[8]
	/// </summary>
	internal class Kumozo : Chubo
	{

		/// <summary>
		/// Block-aligned placement point. It is used for the respawn screen test and to reset x
		/// when sleep ends.
		/// </summary>
		double firstX;
		double firstY;

		int attackRate;		// attack interval
		int attackCounter;
		/// <summary>
		/// Frames left hidden after a hit. Kill sets it to sleepTime, and Action counts it down
		/// first thing each frame.
		/// </summary>
		int sleepCounter;
		int sleepTime;
		int animateCounter;

		//
		//  constructor
		//
		public Kumozo(StageManager E,double xx,double yy,int code,int option)
			:base(E,xx,yy,code,option)
		{

		}
		override protected void init(double xx, double yy,int option)
		{
			xMove = 2;
			yMove = 0;
			yJump = 0;
			yAccel = 0;
			score = 1000;

			attackRate = 100;
			attackCounter = manager.M( attackRate );
			sleepCounter = 0;
			sleepTime = 50;
			animateCounter = 0;
			x = Math.Floor( xx/manager.BlockWidth)*manager.BlockWidth;		// 起動ドット値が出現位置
			y = Math.Floor( yy/manager.BlockHeight)*manager.BlockHeight;	// 起動ドット値が出現位置
			firstX = x;
			firstY = y;
			// After firstX and firstY keep the placement, x moves to the middle of the current
			// view, so the enemy starts mid-screen wherever it was placed.
			x = manager.ScrollLeft+manager.VirtualWidth*0.5;

			registFire = -1;	// regist off
			registUpper = -1;	// regist off
			registKick = -1;	// regist off
			registPress = -1;	// regist off
			hasGroupCollision = false;

			charBodyWidth = 24;
			charBodyHeight = 24;
			charSpriteWidth = 32;
			charSpriteHeight = 48;
			verticalAlign = Valign.Middle;

			imgWalk = getImageID( "img/kumozo.gif" );
			imgDie = getImageID( "img/kumozo.gif" );
			Face = imgWalk;

			SetSize();
		}
		override public bool Action()
		{
			if( alive<0 )return false;
			// The decrement comes first. After Kill sets 50, calls 1 to 49 return here, and call
			// 50 reaches 0 and falls through. In normal play the counter keeps going negative and
			// never equals 0 again.
			if( (sleepCounter = sleepCounter - 1)>0 ){ return false; }

			innerTimer+=1;

			int screenCheck = manager.CheckScreen( this );
			int spawnCheck = manager.CheckScreen( firstX, firstY, charBodyWidth, charBodyHeight );
			Player player = manager.GetPlayerObject( 0 );

			// The frame where sleep ends. If CheckScreen reports the spawn box negative, the enemy
			// reappears at firstX with its current y. Otherwise it is killed with Drop.
			if( sleepCounter==0 ){
				if( spawnCheck < 0 ){
					x = firstX;
					MoveTo( x, y );
					Visible = true;
				}else{
					Kill( KillMode.Drop );
				}
				return false;
			}

			// Every 50 frames the speed keeps its size and its sign is set toward the player.
			if( innerTimer%50==0 ){
				xMove = Math.Abs( xMove );
				if( x > player.X ){
					xMove *= -1;
				}
			}

			// While the player is right of the spawn point, xMove is forced to -8 every frame,
			// which overrides the 50-frame turn.
			if( firstX < player.X ){
				xMove = -8;
			}
			// When CheckScreen is negative it moves ten steps per frame, for example 20 pixels at
			// xMove 2.
			if( screenCheck < 0 ){
				x += xMove * 10;
			}else{
				// scroll
				if( manager.GameStage.LeftScroll && player.XCameraControl < 0){
					x += player.XCameraControl;
				}
				if( manager.GameStage.RightScroll && player.XCameraControl > 0){
					x += player.XCameraControl;
				}
				x += xMove;
				y += yMove;

				attackCounter--;

				// ------ attack
				if( attackCounter < 0 ){
					// The attack timer reloads whether or not a Tamago is created. Creation is
					// skipped while LiveCannonCnt has reached LiveCannonMax.
					if( EnemyParameter.LiveCannonCnt < EnemyParameter.LiveCannonMax ){
						manager.CreateEnemy( CharCode.Tamago, x, y, 0 );
					}
					attackCounter = manager.M(attackRate)+10;
				}
			}
			animateCounter-- ;


			return true;
		}


		//
		//  overloaded kill()
		//  killed by PlayerChara
		//
		override public int Kill()
		{
			return Kill( KillMode.Other );
		}
		//
		//  override Kill(KillMode)
		//  killed by enemy or Effect
		//
		override public int Kill( KillMode kmode )
		{
			if( alive<0 )return -1;
			Visible = false;
			// StarEffect
			MCharacter m;

			// Hit modes knock the enemy out only for a while. It is hidden, leaves an effect and
			// is parked at x -100, and sleepCounter makes Action revive it. alive is not changed.
			// Other modes end it for good through base.Kill(Drop).
			switch( kmode ){
			case KillMode.Star :
			case KillMode.Upper :	// from Player MUpper 20050227
			case KillMode.Fire :	// fire
			case KillMode.Kick :	// kick
			case KillMode.Press :	// stomp
				sleepCounter = sleepTime;
				m = manager.CreateEffect(CharCode.DyingEffect,x,y,0);
				m.SetMaster(this);
				m.XMove = xMove;
				x = -100;
				return -1;

				
			default:
				return base.Kill(KillMode.Drop);
			}
		}
	}


	/// <summary>
	/// Lift クラス（四角い床板）
	/// 2005/01/29 - 06 porting
	/// Lift(...)
	/// Action()
	/// init()
	/// 
	/// [character(10]
	/// </summary>
	public class Lift: MCharacter
	{
		// codes
		public const int liftUp   = 0;
		/// <summary>
		/// Values stored in liftMode. Action reads them for speed rules and screen wrap-around.
		/// Kumo_Right lifts use liftRight.
		/// </summary>
		public const int liftDown = 1;
		public const int liftLeft = 2;
		public const int liftRight= 3;
		public const int liftFall = 4;
		public const int liftRise = 5;
		public const int liftUpDown = 6;
		public const int liftLR = 7;
		public const int liftKumo = 8;

		// local flags
		private double floorTop;
		/// <summary>
		/// floorTop and floorBottom are offsets from y to a floorHeight band centred in the body
		/// box, which is the surface the player stands on. Example: body 32 and floorHeight 8 give
		/// floorTop 12 and floorBottom 20.
		/// </summary>
		private double floorBottom;
		private double floorHeight;
		/// <summary>
		/// True if the player stood on the lift during the last Action. Comparing it with the
		/// previous value hands over momentum when the player steps off.
		/// </summary>
		private bool catching=false;
		/// <summary>
		/// A negative value keeps the lift still until it is first ridden; Kumo_Right starts at -1.
		/// A value of 0 or more lets it move. 1 or more also lets Fall and Rise lifts move without
		/// a rider.
		/// </summary>
		private int autoMove=0;
		private int liftMode=0;


		//
		//  constructor
		//
		public Lift(StageManager E,double xx,double yy,int code,int option)
			:base(E, xx, yy, code, option)
		{
		}
		/// <summary>
		/// init
		/// </summary>
		protected override void init(double xx,double yy,int option)
		{
			mind = mylib.Mind.Other;
			x = xx;
			y = yy;
			oldX = x;
			oldY = y;
			z = Zindex.LiftZ;
			liftMode = 0;

			score = 1000;
			autoMove = 0;

			xMove = 0;
			xSpeedMax = 8;
			xSpeedMin = 0.9;
			xAccel = 4;
			yMove = -6;
			yAccel = 0;
			ySpeedMax = 8;
			yJump = 0;

			imgWalk = getImageID( "img/lift.gif" );
			imgDie = getImageID( "img/lift.gif" );

			// The charCode picks the motion. Up, Down, Left and Right move at a constant 5. Fall
			// accelerates down to at most 10. Rise accelerates upward. UpDown and LR swing back
			// and forth through the acceleration flip in Action.
			switch( charCode ){
			case CharCode.LiftUp:
				xMove = 0;
				yMove = -5;
				xAccel = 0;
				yAccel = 0;
				liftMode = liftUp;
				break;
			case CharCode.LiftDown:
				xMove = 0;
				yMove = 5;
				xAccel = 0;
				yAccel = 0;
				liftMode = liftDown;
				break;
			case CharCode.LiftLeft:
				xMove = -5;
				yMove = 0;
				xAccel = 0;
				yAccel = 0;
				liftMode = liftLeft;
				break;
			case CharCode.Kumo_Right:
				imgWalk = getImageID( "img/kumolift.gif" );
				imgDie = imgWalk;
				autoMove = -1;
				xMove = 5;
				yMove = 0;
				xAccel = 0;
				yAccel = 0;
				liftMode = liftRight;
				break;
			case CharCode.LiftRight:
				xMove = 5;
				yMove = 0;
				xAccel = 0;
				yAccel = 0;
				liftMode = liftRight;
				break;
			case CharCode.LiftFall:
				xMove = 0;
				yMove = 0;
				xAccel = 0;
				yAccel = 0.8;
				ySpeedMax = 10;
				liftMode = liftFall;
				break;
			case CharCode.LiftRise:
				xMove = 0;
				yMove = 0;
				xAccel = 0;
				yAccel = -0.8;
				liftMode = liftRise;
				break;
			case CharCode.LiftUpDown:
				xMove = 0;
				yMove = 0;
				xAccel = 0;
				yAccel = 0.25;
				liftMode = liftUpDown;
				break;
			case CharCode.LiftLR:
				xMove = 0;
				yMove = 0;
				xAccel = -0.3;
				yAccel = 0;
				liftMode = liftLR;
				break;
			}

			Face = imgWalk;


			charBodyWidth = (int)Math.Floor( EnemyParameter.Lift_liftWidth );
			charBodyHeight = 32;
			charSpriteWidth = (int)Math.Floor( EnemyParameter.Lift_liftWidth );
			charSpriteHeight = 32;
			floorHeight = 8;

			// Water stages use a 24-high body, which gives floorTop (24-8)/2 = 8.
			if( manager.GetStageMode() == StageMode.Water ){
				charBodyHeight = 24;
				floorTop = (charBodyHeight - floorHeight) / 2;
			}

			floorTop = ( charBodyHeight - floorHeight ) / 2;
			floorBottom = floorTop + floorHeight;
			// y is raised by floorTop so that the standing surface lines up with the placement y.
			y -= floorTop;


			SetSize();
		}
		//
		//  override action  porting 20050204
		//
		override public bool Action()
		{
			if( alive <0 )return false;


			// Lifts off screen skip the whole frame, including motion and wrap-around.
			if( manager.CheckScreen( this ) < 0 ){
				return false;
			}
			//hit collision
			innerTimer+=1;
			Player p = manager.GetPlayerObject(0);


			bool nextCatching = catching;
			catching = false;

			if( Collision( p ) ){
				// pBound is the player's centre x. While the player rises or holds still, a centre
				// left or right of the lift pushes the player out to that side, and an upward move
				// bumps the player's head under floorBottom with a small downward speed of 0.1.
				double pBound = p.X + p.Width/2;
				if( p.YMove <= 0 ){
					if( pBound < x ){	// left side hit
						if(p.XMove > 0)p.XMove = 0;
						p.X = x - p.Width;
					}else if( pBound > x + charBodyWidth ){	// right side hit
						if(p.XMove < 0)p.XMove = 0;
						p.X = x + charBodyWidth;
					}else if( p.YMove < 0 ){	// hit from below
						// A player rising faster than the lift always bumps. Otherwise the bump
						// happens only when the player's top is inside the body box.
						if( p.YMove < yMove ){
							p.YMove = 0.1;
							p.Y = y + floorBottom;
						}else{
							if( p.Y <= y+charBodyHeight && p.Y > y ){
								p.YMove = 0.1;
								p.Y = y + floorBottom;
							}
						}
					}


				}else{	// floor catching
					// When falling, the player lands if its top is above y and its bottom is
					// within the body box. The feet are placed on y + floorTop.
					if( p.Y < y && p.Y + p.Height <= y + charBodyHeight ){
						p.YMove = 0;
						catching = true;
						p.Y = y + floorTop - p.Height;	// y  2005/06/07
					}
				}

			}
			// On the frame the player steps off, the lift's horizontal speed is added to the
			// player's.
			if( catching == false && nextCatching == true ){
				p.XMove += xMove;	//leftside plus  rightside minus
			}
			xMove += xAccel;
			yMove += yAccel;


			//20050607 lift updown case especially 9-2 / lift stop case
			if( liftMode == liftFall || liftMode == liftRise ){
				// Fall and Rise lifts reset vertical speed to zero on every frame without a rider
				// unless autoMove is 1 or more. Speed builds up only while ridden.
				if( catching == false && autoMove < 1 ){
					yMove = 0;
				}
			}


			// 20050606
			if( liftMode == liftUpDown || liftMode == liftLR ){
				// Oscillation for UpDown: yMove grows by 0.25 from 0 and passes 8 at 8.25 after 33
				// frames. The flip then reverses the growth, and the clamp below keeps speed
				// within plus or minus 8. LR works the same way with xAccel -0.3, but xMove is not
				// clamped.
				if( Math.Abs( xMove ) > xSpeedMax || Math.Abs( yMove ) > ySpeedMax ){
					xAccel *= -1;
					yAccel *= -1;
				}
			}
			// Clamps yMove to plus or minus ySpeedMax with its sign kept. Division by zero cannot
			// happen here, because abs(yMove) exceeds a positive ySpeedMax.
			if( Math.Abs( yMove ) > ySpeedMax ){
				yMove = ySpeedMax * ( yMove / Math.Abs( yMove ) );
			}
			if( yMove > ySpeedMax ){
				yMove = ySpeedMax;
			}

			// --------- catch ------
			if( catching == true ){
				// The first ride activates a waiting lift for good, because a negative autoMove is
				// cleared.
				if( autoMove < 0 ){
					autoMove = 0;
				}
				p.CatchLift( this );
			}

			// -------- move lift ------
			if( autoMove >= 0 ){
				x += xMove;
				y += yMove;
			}

			double top = manager.ScrollTop;
			double left = manager.ScrollLeft;
			double vw = manager.VirtualWidth;
			double vh = manager.VirtualHeight;
			double xmax = manager.ScrollXmax;
			double ymax = manager.ScrollYmax;

			switch(liftMode){
			// Wrap-around. Up lifts that leave the top of the view reappear below its bottom. Down
			// lifts reappear above the top. Right lifts past xmax+vw restart at minus their width.
			// Left lifts reappear at xmax+vw. Fall and Rise lifts never wrap.
			case liftUp:
				if(top>y+charBodyHeight)
				{
					y=top+vh+charBodyHeight;
				}
				break;


			case liftDown:
				if(top+vh<y)
				{
					y=top-charBodyHeight;
				}
				break;


			case liftRight:
				if(x>xmax+vw)
				{
					x = -charBodyWidth;
				}
				break;


			case liftLeft:
				if(x<-charBodyWidth)
				{
					x = xmax+vw;	// right
				}
				break;
			
			case liftFall:
				break;
			case liftRise:
				break;
			}


			return true;
		}
		//
		override public bool OnCollision( MCharacter obj )
		{
			// Contact with the player is resolved inside Action, so group collision has no effect
			// on lifts.
			return false;
		}
		//
		public int AutoMove{
			set{	autoMove = value;	}
		}

		public double FloorTop{
			get{	return floorTop;	}
		}

		override public void SetSize()
		{
			SetSize(charSpriteWidth, charSpriteHeight );
		}


		//
		//  setSize
		//
		override public void SetSize(int ww,int hh)
		{
			// The sprite is centred horizontally over the body and bottom-aligned. floorTop and
			// floorBottom are recomputed from the current body height. Example: a 32 sprite over a
			// 24 water body gives cSprY 8.
			sprite.SetSize( ww, hh );	// width, height
			cSprX = (charSpriteWidth - charBodyWidth) / 2;
			cSprY = charSpriteHeight-charBodyHeight;

			floorTop = ( charBodyHeight - floorHeight ) / 2;
			floorBottom = floorTop + floorHeight;
		}
	}


	/// <summary>
	/// MonsterFlower
	/// </summary>
	internal class MonsterFlower: Chubo
	{
		/// <summary>
		/// Travel range. The body first ends at the bottom of the placed block, and topY sits 2
		/// pixels below that. bottomY is two blocks lower. Example: BlockHeight 32 and yy 100 give
		/// y 104, topY 106 and bottomY 168.
		/// </summary>
		double topY;
		double bottomY;
		int animateCounter;
		const int animax = 50;


		/// <summary>
		/// Frames spent holding at the top. PakkunRD halves it, and it also bounds the wait drawn
		/// after sinking.
		/// </summary>
		int waitTop = EnemyParameter.MFlowerWaitTop;
		// 上昇開始周期。


		bool ignoreTouch = false;
		// 接触判定無視フラグ


		//
		//  constructor
		//

		public MonsterFlower( StageManager E, double xx, double yy, int code, int option )
			:base( E, xx, yy, code, option )
		{
		}
		//
		//  init
		//
		protected override void init( double xx, double yy, int option )
		{
			xMove = 0;
			yMove = 1.5;
			string walk,die;


			// PakkunRD moves twice as fast, holds for half as long, and is not held back by a
			// nearby player.
			if( charCode == CharCode.PakkunRD ){
				yMove *= 2;
				waitTop /= 2;
				ignoreTouch = true;
				walk = "img/Mflower.gif";
				die = "img/Mflower.gif";
			}else{
				walk = "img/Mflower.gif";
				die = "img/Mflower.gif";
			}

			score = 800;
			// The counter starts at or below zero, so the flower begins in the waiting phase,
			// fully sunk.
			animateCounter = - manager.M(20);
			imgWalk = getImageID( walk );
			imgDie = getImageID( die );
			Face = imgWalk;


			registFire = -1;
			registUpper = -1;
			registKick = -1;
			registPress = 1;
			hasGroupCollision = false;
			charBodyWidth = 24;
			charBodyHeight = 24;
			charSpriteWidth = 32;
			charSpriteHeight = 48;


			x = Math.Floor( xx/manager.BlockWidth)*manager.BlockWidth - manager.BlockWidth/2;
			y = Math.Floor( yy/manager.BlockHeight)*manager.BlockHeight+manager.BlockHeight - charBodyHeight;
			topY = y+2;
			y += manager.BlockHeight*2;
			bottomY = y;

			Z = 99;
			x += cSprX;


			SetSize();
		}


		//
		//  action
		//
		override public bool Action()
		{
			if( alive<0 )return false;
			if( manager.CheckScreen( this ) < 0 ){
				return false;
			}			innerTimer+=1;
			bool near = false;

			Player p = manager.GetPlayerObject( 0 );

			// touchCode
			double pSideL, pSideR;
			pSideL = p.X;
			pSideR = p.X + p.Width;
			// The nearness band reaches tempV beyond each side of the body. Example: BlockWidth 32
			// and body 24 give 32 - 12 + 3 = 23 pixels.
			double tempV = manager.BlockWidth - charBodyWidth/2 + 3;
			if( pSideR > x-tempV && pSideL < x+charBodyWidth+tempV ){
				near = true;
			}

			// Cycle: a counter of zero or below means waiting, during which a nearby player holds
			// it back by one frame each frame (except PakkunRD). Counts 1 to animax-1 mean rising,
			// up to animax+waitTop means holding at the top, and beyond that means sinking, after
			// which a random negative wait starts again.
			if( animateCounter <= 0 ){
				if( near && ignoreTouch == false ){
					animateCounter--;
				}

			}else if( animateCounter < animax ){
				// Rising moves yMove per frame. Reaching topY sets the counter to animax-1, so
				// after the increment below it holds at the top. No branch runs while the counter
				// is from animax to animax+waitTop-1, which is the hold.
				y -= yMove;
				if( y < topY ){
					y = topY;
					animateCounter = animax-1;
				}

			}else if( animateCounter >= animax + waitTop ){
				y += yMove;
				if( y > bottomY ){
					y = bottomY;
					// Reaching bottomY starts a new wait of manager.M(waitTop) plus 10 frames,
					// counted up from the negative value.
					animateCounter =
						-manager.M(waitTop)-10;
				}
			}

			animateCounter += 1;
			return true;
		}

		//
		//  OnCollision override
		//
		override public bool OnCollision( MCharacter obj )
		{
			if( alive<0 )return false;
			if( obj.Alive<0 )return false;


			if( manager.CheckScreen( this ) < 0 ){
				return false;
			}


			// Contacts are ignored while y is a full body height or more below topY, that is,
			// while the flower is mostly sunk.
			if( y >= topY + charBodyHeight ){
				return false;
			}


			switch( obj.Mind )
			{
				case mylib.Mind.Kick:
					// A kick pays the kick bonus and kills with Kick. Fire pays the score. A
					// player with Star pays both bonuses and kills with Star. Any other player
					// contact is damaged.
					obj.GetKickBonus();
					Kill( KillMode.Kick );
					break;

				case mylib.Mind.Fire:
					obj.GetScore( score );
					Kill(KillMode.Fire);
					break;

				case mylib.Mind.Player:
					if( obj.Star ){
						obj.GetStarBonus();
						obj.GetScore( score );
						Kill( KillMode.Star );
					}else{
						obj.Damage( this );
					}
					break;
			}
			return true;
		}
	}


	/// <summary>
	/// メッセージやアイテム表示等、当たり判定なしで
	/// 一連の機構を解決する場合のオブジェクト通信用クラス
	/// </summary>
	public class ObjGroup
	{

		/// <summary>
		/// members holds each character at most once, because Add refuses duplicates. ret is reused
		/// by every Collision call, so the next call overwrites what it returned. dead collects
		/// members found dead during Action.
		/// </summary>
		ArrayList members;
		ArrayList ret;
		ArrayList dead;

		private void InitBlock()
		{

			members = new ArrayList();
			ret = new ArrayList();
			dead = new ArrayList();
		}
		//
		//
		//
		public ObjGroup()
		{
			InitBlock();
		}
		//
		//
		//
		public bool Add( MCharacter cc )
		{

			// Add links the character back to this group. Remove does not call SetGroup.
			if( members.Contains( cc ) == true ){ return false; }
			members.Add( cc );
			cc.SetGroup( this );
			return true;
		}
		//
		//
		//
		public bool Remove( MCharacter cc )
		{

			if( members.Contains( cc ) == false ){ return false; }
			members.Remove( cc );
			return true;
		}
		//
		//
		//
		public bool Clear()
		{

			IEnumerator i = members.GetEnumerator();
			// Killing a member may remove it from the list, and an ArrayList enumerator then throws; the
			// count test only stops the loop once the list is empty.
			while( i.MoveNext() == true && members.Count > 0 ){
				MCharacter mc = (MCharacter)i.Current;
				// Every member with Alive of 0 or more is killed before all three lists are
				// emptied.
				if( mc.Alive >= 0 ){
					mc.Kill();
				}
			}


			members.Clear();
			ret.Clear();
			dead.Clear();
			return true;
		}
		//
		//
		//
		public void DrawEntry()
		{

			IEnumerator i = members.GetEnumerator();
			while( i.MoveNext() == true && members.Count != 0 ){
				MCharacter mc = (MCharacter)i.Current;
				// Only members with Alive above 0 are drawn. Those at exactly 0 are kept but
				// skipped.
				if( mc.Alive > 0 ){
					mc.DrawEntry();
				}
			}
		}

		public void check()
		{
			// dead is emptied after each pass, so it only ever holds the members from one Action
			// call.
			foreach( object i in dead ){
				if( members.Contains( i ) == true ){
					members.Remove( i );
				}
			}
			dead.Clear();
		}

		public void Action()
		{
			try{
				// Dead members are only collected in dead during the pass and removed by check
				// afterwards, so indexes stay valid while the list is walked.
				for( int i = 0 ; i < members.Count ; ++i ){
					MCharacter mc = (MCharacter)members[i];
					if( mc.Alive < 0 ){
						dead.Add( mc );
						continue;
					}
					// A member gets group collision only when its own Action returned true and
					// HasGroupCollision is set.
					if( mc.Action() == true ){
						// 相対接触判定が有効なら
						if( mc.HasGroupCollision == true ){
							GroupCollision(mc);
						}
					}

				}
			}catch( Exception e ){	// 2005/05/11 added
				// An exception from any member stops the rest of this pass, but check below still
				// removes the dead members gathered so far.
				Console.WriteLine( "Exception in ObjGroup.Action:" + e );
			}
			check();
		}
		//
		//
		//
		public ArrayList Collision(MCharacter m)
		{

			// The returned list is the shared ret field. A caller must copy it before the next
			// Collision or GroupCollision call if it needs to keep it.
			ret.Clear();
			IEnumerator i = members.GetEnumerator();
			while( i.MoveNext() == true ){
				MCharacter mc = (MCharacter)i.Current;
				if( mc != m && mc.Alive >= 0 && mc.Collision(m) == true ){
					ret.Add( mc );
				}
			}
			return ret;
		}
		//
		//
		//
		public ArrayList GroupCollision(MCharacter m)
		{

			// For each overlapping member, OnCollision runs in both directions, first on the other
			// member and then on m.
			ArrayList ret_ = Collision(m);
			IEnumerator i = ret_.GetEnumerator();
			while( i.MoveNext() == true ){
				MCharacter mc = (MCharacter)i.Current;
				if( mc != m ){
					// 双方に OnCollision を呼ぶ
					mc.OnCollision(m);
					m.OnCollision(mc);
				}
			}
			return ret_;
		}

		//
		//
		//
		private void DBG(string str)
		{
			System.Console.Out.WriteLine( str );
		}
	}
	/// <summary>
	/// Pata
	/// </summary>
	internal class Pata: Chubo
	{

		public Pata( StageManager E, double xx, double yy, int code, int option )
			:base( E, xx, yy, code, option )

		{
		}

		protected override void init( double xx, double yy, int option )
		{
			score = 400;
			charSpriteHeight = 38;

			// Pata (also the default) has yJump 12.1 and gravity 1. PataV bobs vertically and
			// skips wall, floor and stage checks and group collision. PataH swings horizontally
			// and skips wall, floor and stage checks.
			switch( charCode ){
			case CharCode.Pata:
			default:
				xMove = -3;
				yMove = 0.1;
				registPress = 0;
				yJump = 12.1;
				yAccel = 1;

				break;
			case CharCode.PataV:
				xMove = 0;
				yMove = 3.6;		// 1.2*3
				xAccel = 0;
				yAccel = 0.2;
				ySpeedMax = 7.2;	// 2.4*3
				registPress = 0;
				yDropKill = false;
				checkWall = false;
				checkFloor = false;
				checkStage = false;
				hasGroupCollision = false;
				break;
			case CharCode.PataH:
				xMove = -3.6;
				yMove = 0;
				xAccel = -0.2;
				yAccel = 0;
				xSpeedMax = 7.2;
				registPress = 0;
				checkWall = false;
				checkFloor = false;
				checkStage = false;
				break;
			}

			string walk = "img/PATAgrnR.gif";
			string die = "img/KMGsleep.gif";
			if( charCode == CharCode.PataV || charCode == CharCode.PataH ){
				walk = "img/PATAredR.gif";
				die = "img/KMGsleep.gif";
			}

			imgWalk = getImageID( walk );
			imgDie = getImageID( die );
			Face = imgWalk;
			SetSize();
		}


		//
		//  override action  inner_monster_walk
		//
		override public bool Action()
		{
			if( alive<0 )return false;
			if( manager.CheckScreen( this ) < 0 ){
				return false;
			}
			innerTimer+=1;


			// basicMove runs before the per-type steering below.
			basicMove();		// 20050214
			Player player = manager.GetPlayerObject( 0 );


			switch( charCode ){
			case CharCode.PataV:
				// The PataV flyer faces the player and bobs: its vertical acceleration reverses
				// whenever speed reaches ySpeedMax.
				hFace = x > player.X ? -1 : 1;
				if( Math.Abs( yMove ) >= ySpeedMax ){
					yAccel *= -1;
				}
				break;


			case CharCode.PataH:
				// PataH starts at -3.6 and accelerates by -0.2, so it reaches the 7.2 limit after
				// about 18 frames and reverses. After that it swings between about -7.2 and +7.2.
				xMove += xAccel;
				if( Math.Abs( xMove ) >= xSpeedMax ){
					xAccel *= -1;
				}
				break;


			case CharCode.Pata:
				break;
			}


			// A Drop kill ends the frame with false after steering.
			if( dropKillCheck() ){
				Kill(KillMode.Drop);
				return false;
			}


			return true;
		}

		//
		//  OnCollision override
		//  porting 20050214
		//
		override public bool OnCollision( MCharacter obj )
		{
			if( alive<0 )return false;
			if( obj.Alive<0 )return false;


			if( manager.CheckScreen( this ) < 0 )
			{
				return false;
			}
			switch( obj.Mind )
			{
				case mylib.Mind.Player : // 接触して
					if( obj.Star == true ){
						obj.GetStarBonus();
						obj.GetScore( score );
						Kill(KillMode.Star);
						return true;
					}


					// A stomp hides this enemy and creates a shell 3 pixels lower: KameRD for
					// PataV and PataH, KameGR otherwise. This enemy is then killed with Press and
					// the shell is converted from it with upmove 0.
					if( stepCollision( obj ) ){
						Visible = false;
						obj.StepEnemy( this );
						MCharacter shell;
						if( charCode == CharCode.PataV || charCode == CharCode.PataH ){
							shell = manager.CreateEnemy( CharCode.KameRD, x, y+3, 0 );
						}else{
							shell = manager.CreateEnemy( CharCode.KameGR, x, y+3, 0 );
						}
						Kill(KillMode.Press);
						((Kame)shell).ConvertKame( this, 0 );
						return false;
					}

					obj.Damage( this );
					return true;


				case mylib.Mind.Upper :
					obj.GetScore( score );


					MCharacter m;
					// Pata becomes KameGR, and PataV and PataH become KameRD. The shell is placed
					// 3 pixels higher and converted with upmove 1.
					if( charCode == CharCode.Pata || charCode == CharCode.PataV ){
						m = manager.CreateEnemy( charCode == CharCode.Pata ? CharCode.KameGR : CharCode.KameRD, x, y-3, 0 );	//yMove change 20050428
					}else{
						m = manager.CreateEnemy( CharCode.KameRD, x, y-3, 0 );
					}
					Visible = false;
					((Kame)m).ConvertKame( this, 1 );	// upmove is 1
					if( m != null ){
						// If the hitter's centre is right of the body centre, the shell's xMove is
						// 3; otherwise it is -3.
						if( obj.X + obj.Width / 2 > x + charBodyWidth / 2 ){
							m.XMove = 3;
						}else{
							m.XMove = -3;
						}
					}
					Kill(KillMode.Upper);
					return false;
			}
			// Minds not handled above fall through to the Chubo behaviour.
			return base.OnCollision( obj );
		}

		//
		//  overloaded kill()
		//
		override public int Kill()
		{
			return Kill( KillMode.Other );
		}
		//
		//  override Kill( KillMode kmode )
		//
		override public int Kill( KillMode kmode )
		{
			// Upper and Press both end as Drop in the base class. Other modes pass through
			// unchanged.
			switch( kmode ){
			case KillMode.Upper :
				return base.Kill( KillMode.Drop );


			// 20050428 fix
			case KillMode.Press:
				return base.Kill( KillMode.Drop );


			default :
				return base.Kill( kmode );
			}


		}
		override protected bool stepCollision( MCharacter m )
		{
			// A falling speed above 5 counts as a stomp whenever this enemy's own yMove is under
			// 10. Only if that fails is the base test tried.
			if( m.YMove	> 5 && yMove < 10 ){
				return true;
			}
			return base.stepCollision( m );
		}

	}
	/// <summary>
	/// ピクセルエフェクトクラス。
	/// </summary>
	public class PixelEffector
	{

		/// <summary>
		/// Size of the image passed to SetBuffer. The mosaic reduction size is derived from it.
		/// </summary>
		int w, h;
		System.Drawing.Image img;	// 読み込んだ画像
		System.Drawing.Image buf;	// 画像バッファ
		System.Drawing.Graphics gt;	// バッファのグラフィックコンテキスト
		/// <summary>
		/// Every DrawImage call passes this field. It is never assigned, so it keeps the enum
		/// default, GraphicsUnit.World.
		/// </summary>
		System.Drawing.GraphicsUnit unit;
		System.Drawing.Rectangle rect1;
		System.Drawing.Rectangle rect2;
		System.Drawing.Rectangle rect3;

		ScreenManager manager;

		//
		//
		//
		public PixelEffector( ScreenManager E, System.Drawing.Image I )
		{
			manager = E;
			SetBuffer( I );
		}

		//
		//
		//
		public bool SetBuffer( System.Drawing.Image I )
		{
			try{
				w = I.Width;
				h = I.Height;
				img = I;
				// rect3 is the source rectangle for both draw paths. Its origin is half the screen
				// size, and it is one screen wide and one screen tall.
				rect3.X = (int)Math.Round(manager.ScreenWidth/2);
				rect3.Y = (int)Math.Round(manager.ScreenHeight/2);
				rect3.Width = (int)Math.Round(manager.ScreenWidth);
				rect3.Height = (int)Math.Round(manager.ScreenHeight);
				// buf is created only on the first call, sized to that image. Later calls reuse
				// it, while gt is disposed and recreated each time.
				if( buf == null ){ buf = new System.Drawing.Bitmap(w,h); }
				if( gt != null ){ gt.Dispose(); }
				gt = System.Drawing.Graphics.FromImage( buf );
				gt.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				gt.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				return true;
			}catch( Exception e ){
				manager.DBG( "Exception PixelEffector.SetBuffer" + e );return false;
			}
		}
		//
		//
		//
		public void Draw( System.Drawing.Graphics g, int x, int y, int width, int height)
		{
			// In mosaic mode the source is first shrunk into the top-left ww by hh corner of buf
			// using nearest neighbour. That corner is then stretched to the destination, which
			// gives blocky pixels. Example: w 640 with Mozaic 4 gives ww 160. rect2.X and rect2.Y
			// stay 0.
			if( manager.Mozaic>1 ){
				double ms = manager.Mozaic;
				int ww = (int)Math.Round(w/ms);
				int hh = (int)Math.Round(h/ms);
				// 描画先の位置,大きさ
				rect1.X = x; rect1.Y = y; rect1.Width = width; rect1.Height = height;
				// 縮小後の大きさ
				rect2.Width = ww; rect2.Height = hh;
				gt.DrawImage( img, rect2, rect3, unit );
				g.DrawImage( buf, rect1, rect2, unit );
			}else{
				rect1.X = x; rect1.Y = y; rect1.Width = width; rect1.Height = height;
				// With Mozaic 1 or less, the source rectangle is drawn straight to the destination
				// without passing through buf.
				g.DrawImage( img, rect1, rect3, unit );
			}
		}
	}
}
