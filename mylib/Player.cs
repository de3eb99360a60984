/*
 * Runs the player character each frame. Action picks a movement routine from ActionMode. Both
 * routines read the GamePad, apply acceleration, braking, gravity and jumps, probe the tile map
 * through manager (GetXYPointObject plus the Check* tests) for floors, ceilings, walls, ladders,
 * coins and event blocks, then move and pick a sprite image. Power state (mode, fire, star, ghost)
 * changes through SetMode, but a SetMode call with its flag set only queues an animation:
 * animateFlag, animateMode and animateCounter are shared with SpecialAction, which plays the
 * animation frame by frame and applies the real mode change when the counter reaches zero. Goal,
 * death and warp leave the frame by throwing GameException, and stomp, kick and star chains are
 * scored through GetBonus over GameConfig.BonusTable.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace mylib {
	
	/// <summary>
	/// The movement routines, SpecialAction and the item, damage and bonus methods all read and
	/// write the same fields, so changing one path's use of a flag such as jumpFlag, sitdown or
	/// stepCnt affects the others.
	/// </summary>
	public class Player : MCharacter {
		//// define
		//message or Sound
		public event PlayerDamageHandler PlayerDamage {
			// Synchronized on an instance accessor locks the object for the add or remove, so
			// handlers added from several threads are not lost between the read and the write of
			// playerDamage.
			[MethodImpl (MethodImplOptions.Synchronized)]
			add {
				playerDamage += value;
			}
			[MethodImpl (MethodImplOptions.Synchronized)]
			remove {
				playerDamage -= value;
			}
		}

		//// property
		public int Mode {
			// Returns one of the PlayerMode constants; only Normal, Super and Fire are ever stored
			// here, since the Ghost and Star cases of SetMode change other flags and Ghost falls
			// through to Normal.
			get { return mode; }
		}
		/// <summary>
		/// Picks which physics routine Action runs: Swim and Fly both use actionSwim, anything else
		/// uses actionRun.
		/// </summary>
		public ActionMode ActionMode {
			get { return actionMode; }
			set { actionMode = value; }
		}
		/// <summary>
		/// True while a special animation is queued or running; SetMode with its flag set,
		/// SetAnimateMode and StopAnimate set it, and the last step of SpecialAction or
		/// SetAnimateMode(0) clears it.
		/// </summary>
		public bool Animate {
			get { return animateFlag; }
		}
		/// <summary>
		/// Set to 10000 by StepEnemy as a bounce request, then 3 or 5 after a bounce or launch; the
		/// jump-cut rule only applies once it has been counted down to zero or below.
		/// </summary>
		public int StepCnt {
			get { return stepCnt; }
		}
		public bool Sitdown {
			get { return sitdown; }
		}
		public int Coin {
			get { return coin; }
		}
		/// <summary>
		/// Cleared at the start of every Action and rebuilt from this frame's motion (xMove, water
		/// streams, lifts), so it holds only the current frame's camera shift.
		/// </summary>
		public double XCameraControl {
			get { return xCameraControl; }
			set { xCameraControl = value; }
		}
		public double YCameraControl {
			get { return yCameraControl; }
			set { yCameraControl = value; }
		}
		public GamePad GamePad {
			get { return myPad; }
			set { myPad = value; }
		}
		
		//// inner variable
		//mode & action
		private int mode = PlayerMode.Normal;
		/// <summary>
		/// Run is the default, so a new player uses ground physics until ActionMode is set.
		/// </summary>
		private ActionMode actionMode = mylib.ActionMode.Run;
		private bool animateFlag = false;
		/// <summary>
		/// animateCounter counts down once per SpecialAction call; 0 on entry means "not started
		/// yet" so each case can load its own length, and the negative-running modes (Goal, Axe,
		/// TimeBonus) use it as a frame clock instead.
		/// </summary>
		private int animateMode = 0;
		private int animateCounter = 0;
		/// <summary>
		/// Set to 90 when SetMode(Ghost, false) runs, giving 90 frames of damage immunity before
		/// Action calls SetMode(NGhost).
		/// </summary>
		private int ghostTimer = 0;
		private int ghostTimerLength = 90;
		/// <summary>
		/// Set to 240 by the Star mode; Action counts it down and ends the star on the frame it
		/// reaches 0.
		/// </summary>
		private int starTimer = 0;
		private int starTimerLength = 240;
		/// <summary>
		/// Index into the bonus table for enemies defeated during a star; SetMode resets it when a
		/// star starts or ends.
		/// </summary>
		private int starBonus = 0;
		/// <summary>
		/// Latches while B is held so that only the press edge calls fireball.Call; it is cleared
		/// when B reads 0.
		/// </summary>
		private bool fireFlag = false;
		/// <summary>
		/// Set on a jump, stroke or launch; landing clears it only if A is released, so holding A
		/// after landing does not jump again.
		/// </summary>
		public bool jumpFlag = false;
		/// <summary>
		/// Decremented at the end of every actionRun frame with no lower limit, so it is normally
		/// negative.
		/// </summary>
		private int stepCnt = 0;
		/// <summary>
		/// Number of stomps since the player last touched a floor or lift; StepEnemy uses it to
		/// climb the bonus table.
		/// </summary>
		private int jumpBonus = 0;
		/// <summary>
		/// Only Reset clears this, so kick bonuses keep climbing across landings.
		/// </summary>
		private int kickBonus = 0;
		private bool climbFlag = false;
		private bool sitdown = false;
		//item
		private int coin = 0;
		/// <summary>
		/// Stays -1 until DokanWarp stores the target that the Warp GameException carries.
		/// </summary>
		private int warpID = -1;

		//// inner parameter
		//ActionRun
		private double xSpeedMaxTurbo = 11.0;
		/// <summary>
		/// Brakes are per-frame multipliers: with no input on the ground a speed of 4 becomes 3.52,
		/// then 3.10; opposite input multiplies by 0.6, and a squatting slide by 0.93.
		/// </summary>
		private double xBrakeSlow = 0.88;
		private double xBrakeQuick = 0.6;
		private double xBrakeSliding = 0.93;
		private double xAccelTurbo = 0.8;
		/// <summary>
		/// Zero, so every wall hit through the look-ahead checks multiplies xMove by 0 and stops
		/// the player.
		/// </summary>
		private double xBounce = 0.0;
		//ActionRun - Jump
		private double yJumpHigh = 32.1;
		/// <summary>
		/// Applied every frame while A is released during a rise, e.g. -20 becomes -12 before
		/// gravity, so a short press gives a short jump.
		/// </summary>
		private double yJumpSpeeddown = 0.6;
		//ActionRun - Climb
		private double yClimbSpeed = 4;
		//Camera Control
		private double xCameraControl = 0.0;
		private double yCameraControl = 0.0;
		//ActionSwim
		private double xSpeedMaxSwim = 6.0;
		/// <summary>
		/// Water physics: a stroke sets yMove to -9.01, gravity adds 1 per frame up to 8, and
		/// horizontal speed caps at 6.
		/// </summary>
		private double yJumpSwim = 9.01;
		private double yAccelSwim = 1.0;
		private double ySpeedMaxSwim = 8.0;
		//Mode
		private int charSmallHeight = 24;
		private int charSmallSpriteHeight = 32;
		private int charBigHeight = 48;
		private int charBigSpriteHeight = 56;
		//Score
		private int clearTime = 0;
		//AnimSaitama
		private int saitamacnt=0;
		private double saitamaTurbo = 0.1;
		private double saitamaAccel = 0.001;

		//// block class image ID
		private int imgRun, imgJump, imgBrake, imgFire, imgSit, imgBar, imgClimb,
			imgClimbMove, imgSwim, imgSwimMove;

		//// use outer variable
		//fireball
		private FireballGroup fireball;
		//pad
		private GamePad myPad;
		//array enemy
		private ObjGroup enemy;
		//method_set
		private GameEventManager evManager;

		//// PlayerDamage Event
		private PlayerDamageHandler playerDamage;

		//
		// constructor
		//
		public Player (StageManager E, GameEventManager EV, double xx, double yy, GamePad PAD) {
			manager = E;
			evManager = EV;
			myPad = PAD;

			alive = 1;
			x = xx;
			y = yy;
			z = Zindex.PlayerZ;
			mind = Mind.Player;
			// The sprite is created before init, which ends by setting Face and Visible and
			// calling SetSize.
			sprite = new Sprite ();
			init ();
			fireball = new FireballGroup (this, manager);
		}
		
		//
		// init()
		// 
		private void init () {
			// Base run physics: the player adds 0.4 per frame up to 4 without B, gravity adds 3
			// per frame up to 20, and the body starts small at 24 by 24.
			xAccel = 0.4;
			xSpeedMin = 0.3;
			xSpeedMax = 4.0;
			
			yAccel = 3.0;
			ySpeedMax = 20.0;
			yJump = 26.6;

			charBodyWidth = 24;
			charBodyHeight = 24;
			charSpriteWidth = 32;
			charSpriteHeight = 32;
			
			xMove = 0;
			yMove = 0;
			
			// life comes from GameConfig here and again on a full Reset.
			life = GameConfig.Life;
			score = 0;
			
			// Every image ID is resolved once here; imgFire loads the same file as imgStand.
			imgStand = getImageID ("img/PLstandR.gif");
			imgWalk = getImageID ("img/PLwalkR.gif");
			imgRun = getImageID ("img/PLrunR.gif");
			imgJump = getImageID ("img/PLjumpR.gif");
			imgBrake = getImageID ("img/PLbrakeR.gif");
			imgDie = getImageID ("img/PLdieR.gif");
			imgFire = getImageID ("img/PLstandR.gif");
			imgSit = getImageID ("img/PLsitR.gif");
			imgClimb = getImageID ("img/PLwall.gif");
			imgClimbMove = getImageID ("img/PLwallC.gif");
			imgSwim = getImageID ("img/PLswimR.gif");
			imgSwimMove = getImageID ("img/PLswimBR.gif");
			imgBar = getImageID ("img/PLbarR.gif");

			Visible = true;
			SetSize ();
			Face = imgStand;
		}
		
		/// <summary>
		/// Full reset, same as Reset(1).
		/// </summary>
		public void Reset () {
			Reset (1);
		}
		
		//
		// Reset (int all)
		// 
		public void Reset (int all) {
			
			//position
			x = 0;
			// Position is zeroed, so the caller must place the player afterwards; mode and body
			// height are kept, and SetSize below only recomputes the sprite from them.
			y = 0;

			z = Zindex.PlayerZ;
			xMove = 0d;
			xCameraControl = 0d;
			yMove = 0d;
			yCameraControl = 0d;
			
			//flag
			star = false;
			ghost = false;
			fireFlag = false;
			jumpFlag = false;
			stepCnt = 0;
			jumpBonus = 0;
			starBonus = 0;
			kickBonus = 0;
			climbFlag = false;
			sitdown = false;
			
			//anim
			animateFlag = false;
			animateCounter = 0;
			Face = imgStand;
			
			ghostTimer = 0;
			starTimer = 0;
			sprite.Opacity = 1.0;
			SetSize ();
			
			// Active fireballs are removed on every reset, but fireball.Reset, score, coins, lives
			// and fire only on a full reset (all > 0).
			fireball.Kill ();
			
			if (all > 0) {
				fireball.Reset ();
				score = 0;
				coin = 0;
				life = GameConfig.Life;
				fire = false;
			}
		}
		
		//
		// SetEnemyGroup ( ObjGroup o )
		// 
		public void SetEnemyGroup ( ObjGroup o ) {
			// The fireball group receives the same enemy group so its shots can hit those enemies.
			enemy = o;
			fireball.Enemy = o;
		}

		public ObjGroup GetEnemy () {
			return enemy;
		}
		
		//
		// Action()
		// 
		public override bool Action () {
			// innerTimer is also read by actionSwim to release a bubble every 30 ticks.
			innerTimer ++;	// used for effect
			
			// Camera control is rebuilt each frame: the movement routine adds water-stream pushes,
			// then xMove and yMove are added after it returns.
			xCameraControl = 0d;
			yCameraControl = 0d;
			
			bool flag = false;
			
			// Fly has no routine of its own and shares the swim physics.
			switch (actionMode) {
			case ActionMode.Run:
				flag = actionRun ();
				break;
			case ActionMode.Swim:
				flag = actionSwim ();
				break;
			case ActionMode.Fly:
				flag = actionSwim ();
				break;
			default:
				flag = actionRun ();
				break;
			}

			//effect
			fireball.Action ();

			// Decrementing before the compare makes the timer reach 0 exactly once after
			// SetMode(PlayerMode.Ghost); an idle timer keeps going negative and never fires again.
			if ((ghostTimer = ghostTimer - 1) == 0) {
				SetMode (PlayerMode.NGhost, false);
			}
			
			// The star countdown prints digits in its last 30 frames: at 30 it shows "5", then "4"
			// at 24, down to "1" at 6, and the timer ending at 0 releases the star.
			if ((starTimer = starTimer - 1) == 0) {
				SetMode (PlayerMode.NStar, false);
			}
			else if (starTimer > 0) {
				//message count down
				if (starTimer <= 30 && starTimer % 6 == 0) {
					// The digit is placed one block to the right of the player.
					manager.CreateMessage (starTimer / 6 + "", x + manager.BlockWidth, y);
				}
				manager.CreateEffect (CharCode.DustEffect, x + manager.M (charBodyWidth), y + manager.M (charBodyHeight), 0);
			}
			
			//xv set
			xCameraControl += xMove;
			// Added after the movement routine so the camera follows this frame's final
			// velocities.
			yCameraControl += yMove;
			
			// actionRun always returns true; actionSwim returns false only after a drop below the
			// stage.
			return flag;
		}

		//
		// actionRun()
		// 
		public bool actionRun () {
			// Frame-start position, kept before any movement or snapping.
			oldX = x;
			oldY = y;

			// stepCnt=10000 [enemy(koura) to steparea]
			if (stepCnt == 10000) {
				yMove = -23.1;
				if (myPad.ButtonA == 1) {
					yMove = -40.2;
				}
				stepCnt = 3;
				jumpFlag = true;
			}
				
			//Player size
			if (mode != PlayerMode.Normal && yMove == 0) {
				if (myPad.Y > 0 && !climbFlag) {
					//squat
					charBodyHeight = charSmallHeight;
					charSpriteHeight = charSmallSpriteHeight;
					if (!sitdown) {
						// The body shrinks from 48 to 24, so y moves down 24 to keep the feet in
						// place, but only on the frame the squat starts.
						y += charBigHeight - charSmallHeight;
						SetSize ();
					}
					sitdown = true;
				} else if (myPad.Y <= 0 || climbFlag) {
					//stand
					charBodyHeight = charBigHeight;
					charSpriteHeight = charBigSpriteHeight;
					if (sitdown) {
						// Undoes the squat offset: y moves up 24 as the body returns to full
						// height.
						y -= charBigHeight - charSmallHeight;
						SetSize ();
					}
					sitdown = false;
				}
			}
			
			//Change Speed
			double accel = xAccel;
			if (yMove != 0)
				accel *= 0.8;	//falling speed slow
			else if (myPad.ButtonB == 1)
				accel = xAccelTurbo;		//turbo
			
			double absSpeed = System.Math.Abs (xMove);
			// No stick input on the ground: friction, or slide friction while squatting, and once
			// |xMove| is at most 0.3 it is set to myPad.X, which is 0 here, so the player stops.
			if (yMove == 0 && myPad.X == 0) {
				//normal speed & stop
				if (!sitdown) {
					xMove *= xBrakeSlow;
				} else {
					xMove *= xBrakeSliding;
				}
				
				if (System.Math.Abs (xMove) <= xSpeedMin) {
					// Setting xMove to the pad value here writes 0, which is what stops the
					// player.
					xMove = myPad.X;	//stopping
				}
			} else if (yMove == 0 && sitdown) {
				//sliding
				xMove *= xBrakeSliding;
			} else {
				//walk speed
				double acc = xMove * myPad.X;
				
				// acc compares the current direction with the stick: same sign accelerates along
				// the current direction, opposite sign brakes at 0.6, and 0 (no motion, or no
				// stick in the air) brakes at 0.88; the acceleration branch is reached only when
				// xMove is nonzero, so the division by absSpeed never divides by zero.
				if (acc > 0) {
					//acceleration
					xMove += accel * (xMove / absSpeed);
				}
				else if (acc < 0) {
					//brake
					xMove *= xBrakeQuick;
				}
				else if(acc==0){
					xMove *= xBrakeSlow;
				}
				
				//Max speed
				absSpeed = System.Math.Abs (xMove);
				// Any speed above 10 jumps straight to 11 in the same direction, e.g. 10.2 becomes
				// 11, which puts the player in the rush-jump range.
				if (absSpeed > xSpeedMaxTurbo - 1) {
					xMove = xSpeedMaxTurbo * (xMove / absSpeed);
				}
				
				// Without B, speed above 4 decays by 0.88 per frame rather than being clamped,
				// e.g. 5 becomes 4.4, so letting go of turbo slows gradually.
				if (myPad.ButtonB != 1) {
					//run state
					absSpeed = System.Math.Abs (xMove);
					if (absSpeed > xSpeedMax) {
						xMove *= xBrakeSlow;
						absSpeed = System.Math.Abs (xMove);
					}
				}
				
				//Min speed
				if (System.Math.Abs (xMove) <= xSpeedMin) {
					// Starting from rest: xMove 0 with the stick right stays 0 through the braking
					// above, then becomes 0.3 here; the next frame adds 0.4 to reach 0.7.
					xMove = xSpeedMin * myPad.X;	//xAccel
				}
			}
			
			//climb
			if (climbFlag) {
				// On a ladder vertical speed comes only from the stick (4 per frame) and the
				// gravity block below is skipped.
				yMove = 0;
				yMove = myPad.Y * yClimbSpeed;
				//jump & cancel climb mode
				if (myPad.ButtonA == 1) {
					// A leaves the ladder and clears jumpFlag, so the jump check below can start a
					// jump in this same frame when the stick is neutral.
					climbFlag = false;
					jumpFlag = false;
				}
			}
			
			//yv high-low
			if (!climbFlag) {
				// A jump needs A pressed, jumpFlag clear and yMove exactly 0, which is why
				// landing, lifts and springboards set yMove to 0.
				if (myPad.ButtonA == 1 && !jumpFlag && yMove == 0) {
					//jump
					if (System.Math.Abs (xMove) >= xSpeedMaxTurbo - 0.5) {
						//rush-jump
						yMove = 0.0 - yJumpHigh;
					} else if (System.Math.Abs (xMove) >= xSpeedMaxTurbo - 1) {
						//run-jump
						yMove = 0.0 - (yJumpHigh + yJump) / 2;
					} else {
						//walk-jump
						yMove = 0.0 - yJump;
					}
					jumpFlag = true;
				}else {
					//fall down (shorten)
					if (myPad.ButtonA < 1 && yMove < 0 && stepCnt <= 0) {
						// Jump cut: applied before gravity only while rising, with A released and
						// no bounce protection left in stepCnt.
						yMove *= yJumpSpeeddown;
					}
					//falling acceleration
					yMove += yAccel;
					//maxspeed check
					if (yMove > ySpeedMax) {
						yMove = ySpeedMax;
					}
				}
			}
			
			//floor
			double floorY;
			// Floor test only while falling: both bottom corners are probed where the feet will be
			// after this frame's move.
			int floorObjIDLeft, floorObjIDRight;
			if (yMove > 0) {
				floorY = y + charBodyHeight + yMove;
				floorObjIDLeft = manager.GetXYPointObject (x, floorY);
				floorObjIDRight = manager.GetXYPointObject (x + charBodyWidth - 1, floorY);
				
				if (manager.CheckFloorBlock (floorObjIDLeft) > 0 || manager.CheckFloorBlock (floorObjIDRight) > 0) {
					jumpBonus = 0;
					// The snap happens only when the probe lies in a different block row than the
					// current top of the body. With a BlockHeight of 32, y = 35 and a body of 24
					// falling at 10, the probe at 69 is in row 2, so y becomes 64 - 24 = 40 and
					// yMove becomes 0.
					if (System.Math.Floor (floorY / manager.BlockHeight) != System.Math.Floor (y / manager.BlockHeight)) {
						y = System.Math.Floor (floorY / manager.BlockHeight) * manager.BlockHeight - charBodyHeight;
						yMove = 0;
						// jumpFlag stays set while A is still held, so a held button cannot chain
						// jumps on landing.
						if (myPad.ButtonA == 0) {
							jumpFlag = false;
						}
					}
				}
			} else if (yMove < 0) {
				// head y
				double upperY = y + yMove / 2;
				// The head is probed at the body's center, half of this frame's rise above the
				// top.
				int objID = manager.GetXYPointObject (x + charBodyWidth / 2, upperY);
				//floor check (heitht size)
				if (manager.CheckUpperBlock (objID) > 0) {
					// On a hit the top of the body is placed at the bottom of the block row, and
					// yMove is set to 0.1 so the next frame falls and a new jump is refused.
					y = System.Math.Floor (upperY / manager.BlockHeight + 1) * manager.BlockHeight;
					yMove = 0.1;
					// Hands the struck block and its point to the event manager.
					evManager.EventUpper (this, objID, x + charBodyWidth / 2, upperY);
				}
			}
			
			//bg and coin and wall
			int objIDMiddle, objIDMiddleLeft, objIDMiddleRight;
			// A body shorter than one block (small or squatting) uses three probes; a taller one
			// uses six, at 20% and 75% of its height on the left, center and right.
			if (charBodyHeight < manager.BlockHeight) {
				objIDMiddle      = manager.GetXYPointObject (x + charBodyWidth / 2, y + charBodyHeight / 2);
				objIDMiddleLeft  = manager.GetXYPointObject (x + 1,                 y + charBodyHeight * 0.3);
				objIDMiddleRight = manager.GetXYPointObject (x + charBodyWidth - 1, y + charBodyHeight * 0.3);
				
				// CheckWallBlock results are read by sign: above 0 blocks, below 0 is open, and -3
				// at the center marks a ladder; a 0 on one side passes neither one-sided test.
				int wallFlagUC = manager.CheckWallBlock (objIDMiddle);
				int wallFlagL = manager.CheckWallBlock (objIDMiddleLeft);
				int wallFlagR = manager.CheckWallBlock (objIDMiddleRight);

				//wall
				if (wallFlagL > 0 && wallFlagR < 0) {
					// Left side blocked, right open: x moves to the next block boundary on the
					// right, e.g. x = 30 with BlockWidth 32 becomes 32, and leftward speed is
					// cancelled.
					x = System.Math.Ceiling (System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth);
					if (xMove < 0) {
						xMove = 0;
					}
				} else if (wallFlagL < 0 && wallFlagR > 0) {
					// Right side blocked, left open: the right edge is put on the next boundary,
					// e.g. x = 20 with BlockWidth 32 and body width 24 becomes 8.
					x = System.Math.Floor (System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth 
						- charBodyWidth);
					if (xMove > 0) {
						xMove = 0;
					}
				} else if (wallFlagUC > 0) {
					// Center blocked and neither side alone: the player stops and is pushed 3 back
					// against the facing direction.
					xMove = 0;
					x -= 3 * hFace;
				}

				//ladder
				if (wallFlagUC != -3) {
					// Climbing holds only while the center probe is -3; pressing up on such a tile
					// starts climbing and stops horizontal motion.
					climbFlag = false;
				}
				else if (myPad.Y < 0) {
					climbFlag = true;
					xMove = 0;
				}
				
				//@event
				if (objIDMiddle > 0) {
					// Any positive event code other than 99 is forwarded to the event manager with
					// the tile under the body's center.
					int i = manager.CheckEventBlock (objIDMiddle);
					// Event code 99 leaves the frame loop at once through a Goal GameException and
					// runs nothing after it.
					if (i == 99) {
						throw new GameException (GameException.Goal, objIDMiddle);
					}

					if (i > 0) {
						evManager.EventEventBlock (this, objIDMiddle);
					}
				}
				
				// At most one coin is taken per frame: the right probe is checked only when the
				// left found none.
				bool coinFlag = false;

				if (objIDMiddleLeft > 0) {
					if (manager.CheckCoin (objIDMiddleLeft) > 0) {
						// The tile is cleared before GetItem, so a coin cannot be counted twice on
						// later frames.
						manager.SetXYPointObject (x + 1, y + charBodyHeight * 0.3, 0);
						GetItem (ItemCode.Coin);
							
						manager.CreateEffect (CharCode.BounceCoinEffect, x + 1, y + charBodyHeight * 0.3, 0);
						coinFlag = true;
					}
				}

				if (!coinFlag) {
					if (manager.CheckCoin (objIDMiddleRight) > 0) {
						manager.SetXYPointObject (x + charBodyWidth - 1, y + charBodyHeight * 0.3, 0);
						GetItem (ItemCode.Coin);
							
						manager.CreateEffect (CharCode.BounceCoinEffect, x + charBodyWidth - 1, y + charBodyHeight * 0.3, 0);
					}
				}
				
				//xv Value Change: floor & upper and wall
				if (xMove > 0) {
					// Look-ahead at 70% of the body height past the leading edge. Moving right
					// from x = 36 at 5 with width 24 and BlockWidth 32, the probe at 65 is in
					// block 2, so on a wall x becomes 64 - 24 = 40 and xMove becomes 0.
					double nextX = x + charBodyWidth + xMove;
					int nextXObjID = manager.GetXYPointObject (nextX, y + charBodyHeight * 0.7);
					
					if (manager.CheckWallBlock (nextXObjID) > 0) {
						x = System.Math.Floor (nextX / manager.BlockWidth) * manager.BlockWidth - charBodyWidth;
						xMove *= xBounce;
						//enemy "bounce" value 0 player no bounce
					}
				} else if (xMove < 0) {
					double nextX = x + xMove;
					int nextXObjID = manager.GetXYPointObject (nextX, y + charBodyHeight * 0.7);
					
					if (manager.CheckWallBlock (nextXObjID) > 0) {
						// Moving left from x = 66 at -5, the probe at 61 is in block 1, so on a
						// wall x becomes 64, the block's right edge.
						x = System.Math.Floor (nextX / manager.BlockWidth + 1) * manager.BlockWidth;
						xMove *= xBounce;
					}
				}
				
				//Head & body & Feet
			} else {
				// Tall-body probes: three columns (left edge, center, right edge) at two heights.
				double xCenter = x + charBodyWidth / 2;
				double xRight = x + charBodyWidth;
				double xLeft = x;
				double yUpper = y + charBodyHeight * 0.2;
				double yLower = y + charBodyHeight * 0.75;
				
				int objIDUC = manager.GetXYPointObject (xCenter, yUpper);
				int objIDUL = manager.GetXYPointObject (xLeft, yUpper);
				int objIDUR = manager.GetXYPointObject (xRight, yUpper);
				
				int objIDCC = manager.GetXYPointObject (xCenter, yLower);
				int objIDCL = manager.GetXYPointObject (xLeft, yLower);
				int objIDCR = manager.GetXYPointObject (xRight, yLower);
				
				// The same sign rules as the short-body wall test, but a side counts as blocked
				// when either of its two probes is.
				int wallFlagUC = manager.CheckWallBlock (objIDUC);
				int wallFlagCC = manager.CheckWallBlock (objIDCC);
				int wallFlagUL = manager.CheckWallBlock (objIDUL);
				int wallFlagUR = manager.CheckWallBlock (objIDUR);
				int wallFlagCL = manager.CheckWallBlock (objIDCL);
				int wallFlagCR = manager.CheckWallBlock (objIDCR);
				
				//wall
				if ((wallFlagUL > 0 || wallFlagCL > 0) && wallFlagUR < 0 && wallFlagCR < 0) {
					x = System.Math.Ceiling (System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth);
					
					if (xMove < 0) {
						xMove = 0;
					}
				} else if ((wallFlagUR > 0 || wallFlagCR > 0) && wallFlagUL < 0 && wallFlagCL < 0) {
					x = System.Math.Floor (System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth 
						- charBodyWidth);
					
					if (xMove > 0) {
						xMove = 0;
					}
				} else if (wallFlagUC > 0 || wallFlagCC > 0) {
					// Center blocked at either height: stop and push back 3 against the facing
					// direction.
					xMove = 0;
					x -= 3 * hFace;
				}
				
				//ladder
				if (wallFlagUC != -3) {
					climbFlag = false;
				}
				else if (myPad.Y < 0) {
					climbFlag = true;
					xMove = 0;
				}
				
				//@event
				if (objIDUC > 0 || objIDCC > 0) {
					int i = manager.CheckEventBlock (objIDUC);
					int j = manager.CheckEventBlock (objIDCC);
					// Of the upper and lower center tiles, the one with the larger event code is
					// used, the upper one on a tie.
					int mx = objIDUC;
					if (j > i) {
						i = j;
						mx = objIDCC;
					}

					if (i == 99) {
						throw new GameException (GameException.Goal, objIDUC);
					}
					
					if (i > 0) {
						evManager.EventEventBlock (this, mx);
					}

					//@event
				}
				
				// Coin priority runs upper left, upper right, lower left, lower right; the first
				// coin found ends the search for this frame.
				bool coinFlag = false;
				
				if (objIDUL > 0) {
					if (manager.CheckCoin (objIDUL) > 0) {
						manager.SetXYPointObject (xLeft, yUpper, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, xLeft, yUpper, 0);
						coinFlag = true;
					}
				}
				if (!coinFlag && objIDUR > 0) {
					if (manager.CheckCoin (objIDUR) > 0) {
						manager.SetXYPointObject (xRight, yUpper, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, xRight, yUpper, 0);
						coinFlag = true;
					}
				}
				if (!coinFlag && objIDCL > 0) {
					if (manager.CheckCoin (objIDCL) > 0) {
						manager.SetXYPointObject (xLeft, yLower, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, xLeft, yLower, 0);
						coinFlag = true;
					}
				}
				if (!coinFlag && objIDCR > 0) {
					if (manager.CheckCoin (objIDCR) > 0) {
						manager.SetXYPointObject (xRight, yLower, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, xRight, yLower, 0);
						coinFlag = true;
					}
				}
				
				//xv Value Change: floor & upper and wall
				if (xMove > 0) {
					double nextX = x + charBodyWidth + xMove;
					int nextXObjIDU = manager.GetXYPointObject (nextX, yUpper);
					// The lower look-ahead is at 85% of the body height here, against 70% for a
					// short body, so low walls are caught for a tall player too.
					int nextXObjIDC = manager.GetXYPointObject (nextX, y + charBodyHeight * 0.85);
					
					if (manager.CheckWallBlock (nextXObjIDU) > 0 || manager.CheckWallBlock (nextXObjIDC) > 0) {
						x = System.Math.Floor (nextX / manager.BlockWidth) * manager.BlockWidth - charBodyWidth;
						xMove *= xBounce;
						//enemy "bounce" value 0 player no bounce
					}
				} else if (xMove < 0) {
					double nextX = x + xMove;
					int nextXObjIDU = manager.GetXYPointObject (nextX, yUpper);
					int nextXObjIDC = manager.GetXYPointObject (nextX, y + charBodyHeight * 0.85);
					
					if (manager.CheckWallBlock (nextXObjIDU) > 0 || manager.CheckWallBlock (nextXObjIDC) > 0) {
						x = System.Math.Floor (nextX / manager.BlockWidth + 1) * manager.BlockWidth;
						xMove *= xBounce;
					}
				}
			}
			//xv Value Change: Bottom and acceleration
			x += xMove;
			// Movement is applied only after every floor, ceiling and wall correction above.
			y += yMove;

			//animation choice
			int nowFace = Face;
			
			//change player move direction
			if ((yMove <= yAccel && yMove >= 0 && ! jumpFlag) || yMove == 0) {
				// Facing changes only on the ground or while barely falling (0 to yAccel) without
				// a jump, so the player cannot turn in mid-air.
				if (myPad.X > 0) {
					hFace = 1;
				} else if (myPad.X < 0) {
					hFace = -1;
				}
			}

			// Rising shows the jump image unless squatting; falling faster than gravity shows jump
			// or squat; anything else is a ground image chosen from speed.
			if (yMove < 0 && ! sitdown) {
				nowFace = imgJump;
			} else if (yMove > yAccel) {
				if (!sitdown) {
					nowFace = imgJump;
				} else {
					nowFace = imgSit;
				}
			} else {
				//check brake & walk & stop
				if (xMove * hFace < 0) {
					// Moving against the facing direction means the stick has turned while the
					// body still slides, so the brake image is shown.
					nowFace = imgBrake;
				}
				else if (System.Math.Abs (xMove) >= xSpeedMaxTurbo - 1) {
					nowFace = imgRun;
				}
				else if (System.Math.Abs (xMove) > 0) {
					nowFace = imgWalk;
				}else {
					nowFace = imgStand;
				}

				if (sitdown) {
					nowFace = imgSit;
				}
			}

			// Climbing overrides every other image: the moving climb image while yMove is nonzero,
			// the still one otherwise.
			if (climbFlag) {
				if (yMove != 0) {
					Face = imgClimbMove;
				}
				else{
					Face = imgClimb;
				}
			} else {
				Face = nowFace;
			}

			// Images face right, so a left-facing player flips the sprite.
			sprite.FlipH = hFace < 0;
			
			//fire
			if (fire && !sitdown) {
				// Needs fire power and no squat; B both shoots and gives turbo, and each press
				// gives one shot.
				if (myPad.ButtonB == 1 && !fireFlag) {
					fireball.Call ();
					fireFlag = true;
				}
				if (myPad.ButtonB == 0) {
					fireFlag = false;
				}
			}
			
			// Counts down every frame, so a bounce or launch value only blocks the jump cut for
			// that many frames.
			stepCnt--;
			
			//stageend
			if (x < manager.ScrollLeft) {
				// The player is held inside the visible window, and speed pushing out of it is
				// cancelled.
				x = manager.ScrollLeft;

				if (xMove < 0) {
					xMove = 0;
				}
			} else if (x > manager.ScrollLeft + manager.VirtualWidth - charSpriteWidth) {
				x = manager.ScrollLeft + manager.VirtualWidth - charSpriteWidth;

				if (xMove > 0) {
					xMove = 0;
				}
			}
			
			// One block below the stage height counts as a fall; Drop decides between the event
			// manager and the death animation.
			if (y > manager.StageHeight + manager.BlockHeight) {
				//death by drop
				Drop ();
			}
			
			return true;
		}

		//
		// actionSwim()
		// 
		private bool actionSwim () {
			// Frame-start position, as in actionRun.
			oldX = x;
			oldY = y;
			
			//stepCnt=10000[equal enemy(cucumber) to steparea]
			if (stepCnt == 10000) {
				// Same stomp bounce as on land: 23.1 up, or 40.2 with A, then three frames without
				// the jump cut.
				yMove = -23.1;
				if (myPad.ButtonA == 1) {
					yMove = -40.2;
				}
				stepCnt = 3;
				jumpFlag = true;
			}
			
			//Player size
			if (mode != PlayerMode.Normal && yMove == 0) {
				// In water the sprite height tells whether the squat offset is applied: y moves
				// down 24 only when the sprite is big and the player was not squatting.
				if (myPad.Y > 0) {
					charBodyHeight = charSmallHeight;
					//squat animation
					if (charSpriteHeight == charBigSpriteHeight) {
						charSpriteHeight = charSmallSpriteHeight;
						if (!sitdown) {
							y += charBigHeight - charSmallHeight;
						}
						SetSize ();
					}
					sitdown = true;
				} else if (myPad.Y <= 0) {
					// Standing back up moves y up 24 whenever the sprite is still small.
					charBodyHeight = charBigHeight;
					//stand animation
					if (charSpriteHeight != charBigSpriteHeight) {
						y -= charBigHeight - charSmallHeight;
						charSpriteHeight = charBigSpriteHeight;
						SetSize ();
					}
					sitdown = false;
				}
			} else if (mode != PlayerMode.Normal) {
				//stand animation
				if (myPad.Y > 0) {
					// Off the ground, pressing down restores the big sprite without any y offset;
					// the body height is left as it is.
					if (charSpriteHeight != charBigSpriteHeight) {
						charSpriteHeight = charBigSpriteHeight;
						SetSize ();
					}
				} else if (myPad.Y <= 0) {
					charBodyHeight = charBigHeight;
					//stand animation
					if (sitdown) {
						y -= charBigHeight - charSmallHeight;
						sitdown = false;
					}
				}
			}
			
			//Change Speed
			double accel = xAccel;
			// Gravity keeps yMove nonzero most of the time in water, so acceleration is usually
			// halved to 0.2.
			if (yMove != 0) {
				accel *= 0.5;	//falling speed
			}
			
			double absSpeed = System.Math.Abs (xMove);
			// Ground friction rules are the same as on land.
			if (yMove == 0 && myPad.X == 0) {
				//normal speed & stop
				if (!sitdown) {
					xMove *= xBrakeSlow;
				} else {
					xMove *= xBrakeSliding;
				}
				
				if (System.Math.Abs (xMove) <= xSpeedMin) {
					xMove = myPad.X;	//stopping
				}
			} else if (yMove == 0 && sitdown) {
				//sliding
				xMove *= xBrakeSliding;
			} else {
				//walk speed
				if (xMove * myPad.X > 0) {
					//acceleration
					xMove += accel * (xMove / absSpeed);
				} else {
					//brake
					xMove *= xBrakeQuick;
				}
				
				// Any speed above 4 snaps to 6, the swim maximum, e.g. 4.3 becomes 6.
				absSpeed = System.Math.Abs (xMove);
				if (absSpeed > xSpeedMaxSwim - 2) {
					xMove = xSpeedMaxSwim * (xMove / absSpeed);
				}
				
				//Min speed
				if (System.Math.Abs (xMove) <= xSpeedMin) {
					// From rest with the stick right, braking leaves 0 and this sets xMove to the
					// pad value; the next frame adds 0.2 to reach 1.2.
					xMove = myPad.X;	//xAccel
				}
			}
			
			
			//yv high-low down up conversion
			if (myPad.ButtonA == 1 && ! jumpFlag) {
				// A stroke works anywhere, not only on the ground; jumpFlag blocks another stroke
				// until A is released further down.
				yMove = 0.0 - yJumpSwim;
				jumpFlag = true;
			} else {
				//falling acceleration
				yMove += yAccelSwim;
				//maxspeed check
				if (yMove > ySpeedMaxSwim) {
					// Sinking speed caps at 8 per frame.
					yMove = ySpeedMaxSwim;
				}
			}
			
			//floor
			double floorY;
			int floorObjIDLeft, floorObjIDRight;
			// Floor test as on land, except that landing does not touch jumpFlag, since strokes
			// are re-armed by releasing A.
			if (yMove > 0) {
				floorY = y + charBodyHeight + yMove;
				floorObjIDLeft = manager.GetXYPointObject (x, floorY);
				floorObjIDRight = manager.GetXYPointObject (x + charBodyWidth - 1, floorY);
				
				if (manager.CheckFloorBlock (floorObjIDLeft) > 0 || manager.CheckFloorBlock (floorObjIDRight) > 0) {
					jumpBonus = 0;
					if (System.Math.Floor (floorY / manager.BlockHeight) != System.Math.Floor (y / manager.BlockHeight)) {
						y = System.Math.Floor (floorY / manager.BlockHeight) * manager.BlockHeight - charBodyHeight;
						yMove = 0;
					}
				}
			} else if (yMove < 0) {
				// head y
				double upperY = y + yMove / 2;
				int objID = manager.GetXYPointObject (x + charBodyWidth / 2, upperY);
				//floor check (heitht size)
				if (manager.CheckUpperBlock (objID) > 0) {
					y = System.Math.Floor (upperY / manager.BlockHeight + 1) * manager.BlockHeight;
					yMove = 0.1;
				}
			}
			
			//bg and coin and wall
			int objIDMiddle, objIDMiddleLeft, objIDMiddleRight;
			// Same three-probe layout as in actionRun; the centered wall push here is 4 rather
			// than 3.
			if(charBodyHeight<manager.BlockHeight){
				objIDMiddle      = manager.GetXYPointObject (x + charBodyWidth / 2, y + charBodyHeight / 2);
				objIDMiddleLeft  = manager.GetXYPointObject (x + 1,                 y + charBodyHeight * 0.3);
				objIDMiddleRight = manager.GetXYPointObject (x + charBodyWidth - 1, y + charBodyHeight * 0.3);
				
				int wallFlagUC = manager.CheckWallBlock (objIDMiddle);
				int wallFlagL = manager.CheckWallBlock (objIDMiddleLeft);
				int wallFlagR = manager.CheckWallBlock (objIDMiddleRight);
				
				//wall
				if (wallFlagL > 0 && wallFlagR < 0) {
					x = System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth;
					if (xMove < 0) {
						xMove = 0;
					}
				} else if (wallFlagL < 0 && wallFlagR > 0) {
					x = System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth 
									   - charBodyWidth;
					if (xMove > 0) {
						xMove = 0;
					}
				} else if (wallFlagUC > 0) {
					xMove = 0;
					x -= 4 * hFace;
				}

				// Current codes: 1 pushes 2 left and 2 right, each with a matching camera shift
				// because x changes without xMove, and 3 pushes 3.5 down.
				int stream = manager.CheckWaterStream (objIDMiddle);
				
				if (stream > 0) {
					switch (stream) {
					case 1:
						x -= 2;
						xCameraControl -= 2;
						
						break;
					case 2:
						x += 2;
						xCameraControl += 2;
						
						break;
					case 3:
						y += 3.5;
						break;
					}
				}
				
				//@event
				if (objIDMiddle > 0) {
					int i = manager.CheckEventBlock (objIDMiddle);
					if (i == 99) {
						throw new GameException (GameException.Goal, objIDMiddle);
					}
					
					if (i > 0) {
						evManager.EventEventBlock (this, objIDMiddle);
					}
				}
				//@event
				
				bool flag = false;
				
				if (objIDMiddleLeft > 0) {
					if (manager.CheckCoin (objIDMiddleLeft) > 0) {
						manager.SetXYPointObject (x + 1, y + charBodyHeight * 0.3, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, x + 1, y + charBodyHeight * 0.3, 0);
						flag = true;
					}
				}
				
				if (!flag) {
					if (manager.CheckCoin (objIDMiddleRight) > 0) {
						manager.SetXYPointObject (x + charBodyWidth - 1, y + charBodyHeight * 0.3, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, x + charBodyWidth - 1, y + charBodyHeight * 0.3, 0);
					}
				}
				
				//xv Value Change: floor & upper and wall
				if (xMove > 0) {
					double nextX = x + charBodyWidth + xMove;
					int nextXObjID = manager.GetXYPointObject (nextX, y + charBodyHeight * 0.7);
					
					if (manager.CheckWallBlock (nextXObjID) > 0) {
						x = System.Math.Floor (nextX / manager.BlockWidth) * manager.BlockWidth - charBodyWidth;
						xMove *= xBounce;
						//enemy "bounce" value 0 player no bounce
					}
				} else if (xMove < 0) {
					double nextX = x + xMove;
					int nextXObjID = manager.GetXYPointObject (nextX, y + charBodyHeight * 0.7);
					
					if (manager.CheckWallBlock (nextXObjID) > 0) {
						x = System.Math.Floor (nextX / manager.BlockWidth + 1) * manager.BlockWidth;
						xMove *= xBounce;
					}
				}
				
				//Head & body & Feet
			} else {
				double xCenter = x + charBodyWidth / 2;
				double xRight = x + charBodyWidth;
				double xLeft = x;
				double yUpper = y + charBodyHeight * 0.2;
				double yLower = y + charBodyHeight * 0.75;
				
				int objIDUC = manager.GetXYPointObject (xCenter, yUpper);
				int objIDUL = manager.GetXYPointObject (xLeft, yUpper);
				int objIDUR = manager.GetXYPointObject (xRight, yUpper);
				
				int objIDCC = manager.GetXYPointObject (xCenter, yLower);
				int objIDCL = manager.GetXYPointObject (xLeft, yLower);
				int objIDCR = manager.GetXYPointObject (xRight, yLower);
				
				int wallFlagUC = manager.CheckWallBlock (objIDUC);
				int wallFlagCC = manager.CheckWallBlock (objIDCC);
				int wallFlagUL = manager.CheckWallBlock (objIDUL);
				int wallFlagUR = manager.CheckWallBlock (objIDUR);
				int wallFlagCL = manager.CheckWallBlock (objIDCL);
				int wallFlagCR = manager.CheckWallBlock (objIDCR);
				
				//wall
				if ((wallFlagUL > 0 || wallFlagCL > 0) && wallFlagUR < 0 && wallFlagCR < 0) {
					x = System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth;
					
					if (xMove < 0) {
						xMove = 0;
					}
				} else if ((wallFlagUR > 0 || wallFlagCR > 0) && wallFlagUL < 0 && wallFlagCL < 0) {
					x = System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth 
						- charBodyWidth;
					
					if (xMove > 0) {
						xMove = 0;
					}
				} else if (wallFlagUC > 0 || wallFlagCC > 0) {
					xMove = 0;
					x -= 4 * hFace;
				}

				// With a tall body the current is read from the lower center tile.
				int stream = manager.CheckWaterStream (objIDCC);
				
				if (stream > 0) {
					switch (stream) {
					case 1:
						x -= 2;
						xCameraControl -= 2;
						
						break;
					case 2:
						x += 2;
						xCameraControl += 2;
						
						break;
					case 3:
						y += 3.5;
						break;
					}
				}
				
				//@event
				if (objIDUC > 0 || objIDCC > 0) {
					int i = manager.CheckEventBlock (objIDUC);
					int j = manager.CheckEventBlock (objIDCC);
					int mx = objIDUC;
					if (j > i) {
						i = j;
						mx = objIDCC;
					}

					if (i == 99) {
						throw new GameException (GameException.Goal, objIDUC);
					}
					
					if (i > 0) {
						evManager.EventEventBlock (this, mx);
					}
					
					//@event
				}
				
				bool flag = false;
				
				if (objIDUL > 0) {
					if (manager.CheckCoin (objIDUL) > 0) {
						manager.SetXYPointObject (xLeft, yUpper, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, xLeft, yUpper, 0);
						flag = true;
					}
				}
				
				if (!flag && objIDUR > 0) {
					if (manager.CheckCoin (objIDUR) > 0) {
						manager.SetXYPointObject (xRight, yUpper, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, xRight, yUpper, 0);
						flag = true;
					}
				}
				
				if (!flag && objIDCL > 0) {
					if (manager.CheckCoin (objIDCL) > 0) {
						manager.SetXYPointObject (xLeft, yLower, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, xLeft, yLower, 0);
						flag = true;
					}
				}
				
				if (!flag && objIDCR > 0) {
					if (manager.CheckCoin (objIDCR) > 0) {
						manager.SetXYPointObject (xRight, yLower, 0);
						GetItem (ItemCode.Coin);
						
						manager.CreateEffect (CharCode.BounceCoinEffect, xRight, yLower, 0);
						flag = true;
					}
				}
				
				//xv Value Change: floor & upper and wall
				if (xMove > 0) {
					double nextX = x + charBodyWidth + xMove;
					int nextXObjIDU = manager.GetXYPointObject (nextX, yUpper);
					int nextXObjIDC = manager.GetXYPointObject (nextX, y + charBodyHeight * 0.85);
					
					if (manager.CheckWallBlock (nextXObjIDU) > 0 || manager.CheckWallBlock (nextXObjIDC) > 0) {
						x = System.Math.Floor (nextX / manager.BlockWidth) * manager.BlockWidth - charBodyWidth;
						xMove *= xBounce;
						//enemy "bounce" value 0 player no bounce
					}
				} else if (xMove < 0) {
					double nextX = x + xMove;
					int nextXObjIDU = manager.GetXYPointObject (nextX, yUpper);
					int nextXObjIDC = manager.GetXYPointObject (nextX, y + charBodyHeight * 0.85);
					
					if (manager.CheckWallBlock (nextXObjIDU) > 0 || manager.CheckWallBlock (nextXObjIDC) > 0) {
						x = System.Math.Floor (nextX / manager.BlockWidth + 1) * manager.BlockWidth;
						xMove *= xBounce;
					}
				}
			}
			//xv Value Change: Bottom and acceleration resistance
			x += xMove;
			y += yMove;
			
			//change player move direction
			if (myPad.X > 0) {
				// Unlike on land, facing follows the stick at any height.
				HFace = 1;
			} else if (myPad.X < 0) {
				HFace = -1;
			}
		   
			// A stroke sets -9.01 and skips gravity that frame, so this image shows on the stroke
			// frame unless a ceiling stopped the rise.
			if (yMove < -9) {
				Face = imgSwimMove;
			} else if (yMove != 0) {
				Face = imgSwim;
			} else {
				//check brake & walk
				if (xMove * hFace < 0) {
					Face = imgBrake;
				} else if (System.Math.Abs (xMove) > 0) {
					Face = imgWalk;
				} else {
					Face = imgStand;
				}
				
				if (sitdown) {
					Face = imgSit;
				}
			}
			
			//fire
			if (fire) {
				// A squatting player can still shoot while off the ground.
				if (!sitdown || yMove != 0) {
					if (myPad.ButtonB == 1 && !fireFlag) {
						fireball.Call ();
						fireFlag = true;
					}
					if (myPad.ButtonB == 0) {
						fireFlag = false;
					}
				}
			}
			
			//particle
			if (myPad.ButtonA == 0) {
				// Releasing A re-arms the next stroke.
				jumpFlag = false;
			}
			// Bubble effect at the top center of the body every 30 innerTimer ticks.
			if (innerTimer % 30 == 0) {
				manager.CreateEffect (CharCode.AwaEffect, x + charBodyWidth / 2, y, 0);
			}
			
			//stage end
			if (x < manager.ScrollLeft) {
				x = manager.ScrollLeft;
				if (xMove < 0) {
					xMove = 0;
				}
			} else if (x > manager.ScrollLeft + manager.VirtualWidth - charSpriteWidth) {
				x = manager.ScrollLeft + manager.VirtualWidth - charSpriteWidth;
				if (xMove > 0) {
					xMove = 0;
				}
			}
			
			// The top is clamped to ScrollYmin; below the lowest scroll position plus one screen
			// and one block the player drops, and false reaches Action's caller.
			if (y < manager.ScrollYmin ) {
				y = manager.ScrollYmin;
			} else if (y > manager.ScrollYmax + manager.VirtualHeight + manager.BlockHeight) {
				//death by drop
				Drop ();
				return false;
			}
			
			return true;
		}

		//
		// DrawEntry()
		// 
		public override bool DrawEntry () {
			// Size is recomputed at every draw, since animations change charSpriteHeight between
			// frames.
			SetSize ();
			
			// Sprite offsets cSprX and cSprY are applied here; fireballs are queued before the
			// player's sprite.
			sprite.MoveTo (x - cSprX, y - cSprY, z);
			fireball.DrawEntry ();
			
			return sprite.DrawEntry ();
		}

		//
		// GetBonus ( int s )
		// 
		public override int GetBonus ( int s ) {
			// An index past the bonus table means the chain grew long enough for an extra life;
			// ItemCode.IgetNum is the marker value callers check instead of a score.
			if (s >= GameConfig.BonusTable.Length) {
				GetItem (ItemCode.Iget);
				manager.DBGn ("+1GET+ " + life );
				
				return ItemCode.IgetNum;
			} else if (s < 0) {
				s = 0;
			}
			// Negative indexes read entry 0; the score is added here, so callers get the value
			// that has already been credited.
			GetScore (GameConfig.BonusTable[s]);
			return GameConfig.BonusTable[s];
		}
		public override int GetKickBonus () {
			// Post-increment makes the first kick read table entry 0, the next entry 1, and so on.
			int ret = GetBonus (kickBonus++);
			if (ret != ItemCode.IgetNum) {
				GetScore (ret);
				manager.CreateEffect (CharCode.ScoreEffect, x, y, ret);
			}
			
			return ret;
		}
		public override int GetStarBonus () {
			// Star chain: each defeated enemy takes the next entry, and reaching the end of the
			// table shows the extra-life message instead of a score.
			int ret = GetBonus (starBonus++);
			if (ret == ItemCode.IgetNum) {
				manager.CreateMessage ("+1GET+", x, y);
			} else {
				manager.CreateEffect (CharCode.ScoreEffect, x, y, ret);
			}
			
			return ret;
		}

		//
		// GetScore ( int s )
		// 
		public override int GetScore ( int s ) {
			// Returns the new total.
			score += s;
			return score;
		}
		public override int StepEnemy (MCharacter m) {
			// Requests the bounce that the next movement frame performs.
			stepCnt = 10000;
			int ret;
			
			// The first stomp since touching ground scores the enemy's own Score.
			if (++jumpBonus == 1) {
				GetScore (m.Score);
				manager.CreateEffect (CharCode.ScoreEffect, x, y, m.Score);
				return m.Score;
			}
			// Later stomps read the table from index 0: the second stomp uses entry 0, the third
			// entry 1.
			ret = GetBonus (jumpBonus - 2);
			if (ret == ItemCode.IgetNum) {
				manager.CreateMessage ("+1GET+", x, y);
			} else {
				// The shown value is raised to at least the enemy's Score; the score itself was
				// credited inside GetBonus.
				if (ret < m.Score) {
					ret = m.Score;
				}
				manager.CreateEffect (CharCode.ScoreEffect, x, y, ret);
			}
			return ret;
		}
		public void ResetJumpBonus () {
			// Lets other objects restart the stomp chain.
			jumpBonus = 0;
		}
		
		//
		// GetItem ( int n )
		// 
		public override void GetItem (int n) {
			// Any exception during item handling is logged through DBGn and swallowed, so a bad
			// item never ends the frame.
			try {
				int n1 = n;
				
				// Item object codes map to ItemCode values. GoldenAxe and Poison have no case below,
				// so those items do nothing here; ItemCode values pass through as they are.
				switch (n) {
				case CharCode.Coin:
					n1 = ItemCode.Coin;
					break;
				case CharCode.Kinoko:
					n1 = ItemCode.Kinoko;
					break;
				case CharCode.Flower:
					n1 = ItemCode.Flower;
					break;
				case CharCode.Star:
					n1 = ItemCode.Star;
					break;
				case CharCode.Iget:
					n1 = ItemCode.Iget;
					break;
				case CharCode.GoldenAxe:
					n1 = ItemCode.GoldenAxe;
					break;
				case CharCode.Poison:
					n1 = ItemCode.Poison;
					break;
				}
				switch (n1) {
				case ItemCode.Coin:
					//1 coin
					coin++;
					// Every 100th coin gives a life and resets the count to 0.
					if (coin % 100 == 0) {
						life++;
						manager.CreateMessage ("+1GET+", x, y);
						coin = 0;
					}
					break;
				case ItemCode.Kinoko:
					GetScore (1000);
					// Growth is queued as an animation and happens only from Normal.
					if (mode == PlayerMode.Normal) {
						SetMode (PlayerMode.Super, true);
					}
					break;
				case ItemCode.Flower:
					GetScore (2000);
					// A flower grows a small player, gives fire to a big one, and otherwise adds a
					// fireball through fireball.Add with a "2000" message.
					if (mode == PlayerMode.Normal) {
						SetMode (PlayerMode.Super, true);
					} else if (! fire) {
						SetMode (PlayerMode.Fire, true);
					} else {
						manager.CreateMessage ("2000", x, y);
						fireball.Add ();
					}
					break;
				case ItemCode.Star:
					GetScore (2000);
					// A star always queues its animation, whatever the current mode.
					SetMode (PlayerMode.Star, true);
					break;
				case ItemCode.Iget:
					life ++;
					break;
				}
			} catch (System.Exception ex) {
				manager.DBGn ("Exception" + ex + " in Player.GetItem");
			}
		}

		//
		// SetMode ( int m, boolean flag )
		// 
		public void SetMode (int m, bool flag) {
			// With flag true nothing changes yet: the request is queued, and SpecialAction calls
			// SetMode again with false when the animation ends.
			if (flag) {
				//anim transform(true animation)
				animateFlag = true;
				animateMode = m;
				animateCounter = 0;
				return;
			}

			switch (m) {
			// Fire needs an already big player; it then falls through to the growth step,
			// which does nothing if the player is already big.
			case PlayerMode.Fire:
				//human fire mode
				if (mode != PlayerMode.Normal) {
					fire = true;
					mode = PlayerMode.Fire;
				}
				
				goto case PlayerMode.Super;
			case PlayerMode.Super:
				//size big
				if (charBodyHeight != charBigHeight) {
					// Growing keeps the feet in place: y and oldY move up 24 as the body height
					// goes from 24 to 48.
					oldY = y = y - (charBigHeight - charSmallHeight);
					
					charBodyHeight = charBigHeight;
					charSpriteHeight = charBigSpriteHeight;
					SetSize ();
				}
				
				// A Fire player passing through here keeps mode Fire.
				if (mode != PlayerMode.Normal) {
					break;
				}
				mode = PlayerMode.Super;
				
				break;
			case PlayerMode.Ghost:
				//ghost state
				ghost = true;
				// Damage immunity lasts 90 frames with the sprite half transparent, then falls
				// through to shrinking.
				ghostTimer = ghostTimerLength;
				sprite.Opacity = 0.5;
				
				goto case PlayerMode.Normal;
			case PlayerMode.Normal:
				//size small
				if (charBodyHeight != charSmallHeight) {
					// Shrinking moves y and oldY down 24; fire is lost only when the body was
					// actually big.
					oldY = y = y + (charBigHeight - charSmallHeight);
					
					charBodyHeight = charSmallHeight;
					charSpriteHeight = charSmallSpriteHeight;
					SetSize ();
					
					fire = false;
				}
				
				sitdown = false;
				mode = PlayerMode.Normal;
				
				// fireball.Reset runs on every change to Normal, including the shrink after
				// damage.
				fireball.Reset ();
				
				break;
			case PlayerMode.NGhost:
				//release ghost
				ghost = false;
				ghostTimer = 0;
				sprite.Opacity = 1.0;
				break;
			case PlayerMode.Star:
				//star state
				star = true;
				// A new star restarts its 240-frame timer and its bonus chain.
				starTimer = starTimerLength;
				starBonus = 0;
				break;
			case PlayerMode.NStar:
				//release star
				star = false;
				starTimer = 0;
				starBonus = 0;
				break;
			}
		}
		//anim
		public void SetAnimateMode (int anim) {
			// 0 stops any animation; any other value queues it with counter 0, so SpecialAction
			// loads that mode's length on its first call.
			if (anim == 0) {
				animateFlag = false;
			} else {
				animateFlag = true;
				animateMode = anim;
				animateCounter = 0;
			}
		}

		//
		// StopAnimate()
		// 
		public void StopAnimate () {
			// With counter 1, the final decrement in SpecialAction reaches zero on its next call
			// for a mode whose case leaves the counter alone.
			animateFlag = true;
			animateMode = 0;
			animateCounter = 1;
		}

		//
		// SetAnimMaster(MCharacter m, int cnt)
		// 
		public void SetAnimMaster ( MCharacter m, int cnt ) {
			master = m;
			// Pause hands each frame to master.Action(); the counter stays at -1 and is
			// decremented by SpecialAction each frame, so it only ends when SetAnimateMode is
			// called again.
			SetAnimateMode (PlayerMode.Pause);
		}
		public void Drop () {
			// A negative result from EventDrop means the event manager did not take over the fall,
			// so the death animation is queued.
			if (evManager.EventDrop (this) < 0) {
				SetMode (PlayerMode.Drop, true);
			}
		}

		//
		// GoalFlag()
		// 
		public void GoalFlag () {
			// Starts the pole slide animated by animGoal.
			SetAnimateMode (PlayerMode.Goal);
		}

		//
		// block action()
		// 

		public void CatchJumpBlock (JumpBlock m, double jump) {
			// Stands the player on the springboard's current, compressed top: the block's Y plus
			// its unused height, minus the body height.
			y = m.Y + (m.Height - m.SpriteHeight) - charBodyHeight;
			
			// With A pressed and no jump active the block launches the player at its jump speed;
			// stepCnt 5 blocks the jump cut for five frames.
			if (myPad.ButtonA != 0 && !jumpFlag) {
				
				yMove = 0 - jump;
				jumpFlag = true;
				stepCnt = 5;
				
				m.ReleasePlayer ();
			} else {
				// Without A, jumpFlag is cleared so a later press can still launch from the block.
				jumpFlag = false;
			}
		}
		public void ReleaseJumpBlock (JumpBlock m) {
			// The block releasing on its own lifts the player one body height and launches at 18.1
			// up.
			y -= charBodyHeight;

			yMove = -18.1;
			jumpFlag = true;
			stepCnt = 5;
		}
		public void CatchLift (MCharacter m) {
			// yMove 0 counts as grounded, so the player can jump off a lift; the lift's own motion
			// is added to position and to the camera control.
			yMove = 0;
			x += m.XMove;
			y += m.YMove;
			
			xCameraControl += m.XMove;
			yCameraControl += m.YMove;
			
			jumpBonus = 0;
			if (myPad.ButtonA == 0) {
				jumpFlag = false;
			}
		}

		//
		// Damage( MCharacter m )
		// 
		public override  int Damage ( MCharacter m ) {
			// 9 means the hit was ignored (star or immunity).
			if (ghost || star) {
				return 9;
			}
			if (mode == PlayerMode.Normal) {
				SetAnimateMode (PlayerMode.Die);
				// Handlers must be subscribed before any damage: playerDamage is invoked with no null check.
				playerDamage.Invoke (0, m);
				return 0;	//die
			} else {
				// A big player is shrunk through the queued Ghost animation and survives; 1 tells
				// the caller so.
				SetMode (PlayerMode.Ghost, true);
				playerDamage.Invoke (1, m);
				return 1;	//Damage
			}
		}
		public void Die () {
			Die (0);
		}

		//
		// public void Die(int flag)
		// 
		public void Die (int flag) {
			// Shrinking before leaving makes the next life start small; the Die GameException always
			// unwinds to the caller.
			SetMode (PlayerMode.Normal, false);
			// The life is taken before the exception, so the caller sees the reduced count.
			life--;
			animateFlag = false;
			ghost = false;
			sprite.Visible = true;
			
			throw new GameException (GameException.Die, 0);
		}
		public void Timeover () {
			// Running out of time plays the same 80-frame death as a hit.
			SetMode (PlayerMode.Die, true);
		}
		public void DokanWarp (int wtype, int wID) {
			// Each pipe and the vine top map to their entry animation; an unknown type falls back to
			// DokanDown.
			int animMode = PlayerMode.DokanDown;
			
			switch (wtype) {
			case CharCode.DokanUp:
				animMode = PlayerMode.DokanUp;
				break;
			case CharCode.DokanDown:
				animMode = PlayerMode.DokanDown;
				break;
			case CharCode.DokanLeft:
				animMode = PlayerMode.DokanLeft;
				break;
			case CharCode.DokanRight:
				animMode = PlayerMode.DokanRight;
				break;
			case CharCode.TsutaUp:
				animMode = PlayerMode.TsutaUp;
				break;
			}
			
			// warpID is stored before the animation starts, because animDokan throws it when the
			// entry finishes.
			warpID = wID;
			
			SetAnimateMode (animMode);
		}
		
		//
		// Goal
		// 
		public void Axe () {
			// Starts the run to the end area played by animAxe.
			SetAnimateMode (PlayerMode.Axe);
		}
		
		//
		// SpecialAction()
		// 
		public int SpecialAction () {
			innerTimer++;
			
			// Before any special animation a squatting big player is stood back up, except when
			// entering a down pipe, where squatting is the entry pose.
			if (mode != PlayerMode.Normal && sitdown && animateMode != PlayerMode.DokanDown) {
				charBodyHeight = charBigHeight;
				charSpriteHeight = charBigSpriteHeight;
				y -= charBigHeight - charSmallHeight;
				SetSize ();
				sitdown = false;
			}
			
			switch (animateMode) {
			case PlayerMode.Super:
				// The growth animation lasts 30 calls: the counter is loaded to 30, each call ends
				// by decrementing it, and the 30th call reaches zero and runs SetMode(Super,
				// false).
				if (animateCounter == 0) {
					animateCounter = 30;
				}
				animKinoko (30);
				
				// Vertical motion is frozen for the whole animation, and jumpFlag is cleared so a
				// jump is possible right after.
				yMove = 0;
				jumpFlag = false;
				break;
				
			case PlayerMode.Fire:
				// The Fire animation plays its 30 frames only for a player who is already big.
				if (mode == PlayerMode.Normal) {
					break;
				}
				if (animateCounter == 0) {
					animateCounter = 30;
				}
				animFire (30);
				
				yMove = 0;
				jumpFlag = false;
				break;
				
			case PlayerMode.Die:
			case PlayerMode.Drop:
				if (animateCounter == 0) {
					// Death lasts 80 calls; the Die call below ends it one call before the counter
					// would reach zero.
					animateCounter = 80;
				}
				animDie (80);

				// Death throws the Die GameException from Die on the last frame; the counter decrement
				// below is never reached on that frame.
				if (animateCounter == 1) {
					Die ();
				}
				
				break;
				
			case PlayerMode.Ghost:
				if (animateCounter == 0) {
					animateCounter = 24;
				}
				// Damage shrinks the sprite over 24 calls at half opacity; SetMode(Ghost, false)
				// then starts the 90-frame immunity.
				sprite.Opacity = 0.5;
				animDamage (24);
				
				yMove = 0;
				jumpFlag = false;
				break;
				
			case PlayerMode.Goal:
				// Goal, Axe and TimeBonus start at -1 and keep decreasing, so they never reach the
				// zero that ends an animation; their own routines switch phase or mode from the
				// counter's value.
				if (animateCounter == 0) {
					//to animCounter < 0
					animateCounter = -1;
				}
				animGoal (-1);
				break;
				
			case PlayerMode.Axe:
				if (animateCounter == 0) {
					//to animCounter < 0
					animateCounter = -1;
				}
				animAxe (-1);
				break;
				
			case PlayerMode.TimeBonus:
				if (animateCounter == 0)
				{
					//to animCounter < 0
					animateCounter = -1;
				}
				animGoalTimeBonus (-1);
				break;
				
			case PlayerMode.Saitama:
				if (animateCounter == 0) {
					// 5000 calls is the longest this animation can last unless the routine changes
					// the counter or the mode first.
					animateCounter = 5000;
				}
				saitama_saitama_saitama (-1);
				break;
				
			case PlayerMode.Pause:
				// Pinned at -1 every call, so the final decrement never reaches zero.
				animateCounter = -1;
				if (master != null) {
					master.Action ();
				}
				break;
				
			default:
				// Modes DokanUp to TsutaUpOut are pipe and vine warps; any other unknown mode ends on the next
				// decrement.
				if (animateMode >= PlayerMode.DokanUp && animateMode <= PlayerMode.TsutaUpOut) {
					if (animateCounter == 0) {
						animateCounter = 24;
					}
					animDokan (24);
				} else {
					//erro animation
					animateCounter = 1;
				}
				break;
			}
			
			//anim finish
			if (-- animateCounter == 0) {
				// The queued mode is applied for real when the counter reaches zero.
				SetMode (animateMode, false);
				
				animateFlag = false;
				animateMode = 0;
			}
			
			return 1;
		}
		//anim kinoko
		private void animKinoko (int mcnt) {
			// Sprite height grows from 32 to 56: counter 30 gives 32, counter 15 gives 32 + 12 =
			// 44, counter 1 gives 32 + 23.2, rounded to 55.
			double t = (mcnt - animateCounter) / (double)mcnt * (charBigSpriteHeight - charSmallSpriteHeight);
			
			charSpriteHeight = (int)System.Math.Round (charSmallSpriteHeight + t);
			
			SetSize ();
		}
		private void animFire (int mcnt) {
			string message = "SAITAMA SAITAMA!";

			switch (animateCounter) {
			case 10:
				message = "S A I T A M A !";
				break;
			case 20:
				message = "SAITAMA  SAITAMA  SAITAMA!";
				break;
			}
			
			// With a 30-frame run this fires at counters 30 and 15, each time with a red message
			// at the player.
			if (animateCounter % 15 == 0) {
				manager.CreateMessage (message, x, y).Sprite.Color = System.Drawing.Color.Red;
			}
		}

		//
		// animDamage( int mcnt)
		// 
		private void animDamage (int mcnt) {
			ghost = true;
			// The reverse of animKinoko: counter 24 gives 56, counter 12 gives 56 - 12 = 44; ghost
			// stays set so hits are ignored during the shrink.
			double t = (mcnt - animateCounter) / (double)mcnt * (charBigSpriteHeight - charSmallSpriteHeight);
			
			charSpriteHeight = (int)System.Math.Round (charBigSpriteHeight - t);
			SetSize ();
		}
		
		//
		// animDie(int mcnt)
		// 
		private void animDie (int mcnt) {
			Face = imgDie;
			// Once below the bottom of the screen the player is hidden.
			if (y > manager.ScrollTop + manager.VirtualHeight) {
				Visible = false;
			}
			
			// First frame: an on-screen player is launched 22.5 up, and ghost is cleared.
			if (animateCounter == mcnt) {
				if (y < manager.ScrollTop + manager.VirtualHeight) {
					yMove = -22.5;
				}
				
				ghost = false;
				
			} else if (animateCounter <= mcnt - 10) {
				// After 10 still frames (counter 70 and below) gravity adds 2 per frame to the
				// fall.
				yMove += 2;
				y += yMove;
			}
		}
		
		//
		// animGoal(int mcnt)
		// 
		private void animGoal (int mcnt) {
			// Floor probes for the player and for the flag object are taken once per call, before
			// either moves.
			double floorY = y + charBodyHeight + yMove;
			int blockFloorObjID = manager.GetXYPointObject (x + charBodyWidth / 2, floorY);
			int blockFloorFlag = manager.CheckFloorBlock (blockFloorObjID);
			int blockEndObjID = manager.GetXYPointObject (x + 8, y + charBodyHeight / 2);
			// The flag object is read through GetGoalFlagObject and moved down the pole with the
			// player.
			MCharacter m = manager.GetGoalFlagObject ();
			
			//flag
			double flagFloorY = m.Y + m.Height + yMove;
			int flagBlockFloorObjID = manager.GetXYPointObject (x + charBodyWidth / 2, flagFloorY);
			int flagBlockFloorFlag = manager.CheckFloorBlock (flagBlockFloorObjID);

			// A Dummy flag has no floor of its own, so it counts as landed when the player does.
			if (m.Mind == Mind.Dummy) {
				flagBlockFloorFlag = blockFloorFlag;
			}
			
			//anim
			if (animateCounter > -10000) {
				//stay
				if (animateCounter == -1) {
					// Height bonus counts pole tiles (BarTop, Bar) below the feet down to the screen
					// bottom; longer than the table pays 5000.
					int[] gtable = GameConfig.FlagBonusTable;
					double t = 0;
					int bonus = 5000;

					int n = 0;
					
					// Counting starts at the feet and steps down one block per pole tile, e.g.
					// three pole tiles below the feet pay FlagBonusTable[3].
					t = y + charBodyHeight;
					while (t < manager.ScrollTop + manager.VirtualHeight) {
						int flag = manager.GetXYPointObject (x + charBodyWidth / 2, t);
							if (flag != Blocks.BarTop && flag != Blocks.Bar) {
								break;
							}
						t += manager.BlockHeight;
						n++;
					}
					
					if (n < gtable.Length) {
						bonus = gtable[n];
					}
					// On the first frame the player is lined up with the pole's column.
					x = System.Math.Floor ((x + charBodyWidth / 2) / manager.BlockWidth) * manager.BlockWidth - charBodyWidth / 3 + 4;
					
					GetScore (bonus);
					manager.CreateMessage (bonus + "", x + manager.BlockWidth, y);
				}
				// Slides 10 down per frame; when the player's floor is reached y snaps to it while
				// the flag keeps sliding.
				y += 10;
				yMove = 0;
				
				if (m != null) {
					m.Y += 10;
				}
				
				if (blockFloorFlag > 0) {
					y = System.Math.Floor (floorY / manager.BlockHeight) * manager.BlockHeight - charBodyHeight;
				}
				Face = imgBar;
				HFace = 1;
				
				// The flag's landing ends the slide: the counter jumps to -10000 and the flag
				// snaps onto its floor.
				if (flagBlockFloorFlag > 0) {
					animateCounter = -10000;
					if (m != null) {
						m.Y = System.Math.Floor (flagFloorY / manager.BlockHeight) * manager.BlockHeight - m.Height;
					}
					Face = imgWalk;
					hFace = 1;
				}
				
			} else if (animateCounter > -10010) {
				// After the final decrement the next call sees -10001: the player moves to the far
				// side of the pole and faces left for the calls until -10009.
				if (animateCounter == -10001) {
					x = System.Math.Floor (x / manager.BlockWidth + 2) * manager.BlockWidth - charBodyWidth / 2 - 6;
				}
				Face = imgBar;
				HFace = -1;
			} else {
				//move castle
				Face = imgWalk;
				HFace = 1;
				
				// From -10010 on, the player walks right at 4 per frame with gravity while the
				// camera scrolls 4 per frame up to ScrollXmax.
				yMove += yAccel;
				if (blockFloorFlag > 0) {
					y = System.Math.Floor (floorY / manager.BlockHeight) * manager.BlockHeight - charBodyHeight;
					yMove = 0;
				}
				
				manager.ScrollLeft += 4;
				if (manager.ScrollLeft > manager.ScrollXmax) {
					manager.ScrollLeft = manager.ScrollXmax;
				}
				
				x += 4;
				y += yMove;
				
				// The goal tile or the scroll limit stops the walk, sets the player at the castle,
				// clears input and starts the time bonus.
				if (blockEndObjID == Blocks.Goal || x >= manager.ScrollXmax + manager.VirtualWidth - charSpriteWidth) {
					//castle
					xMove = 0;
					yMove = 0;
					x = System.Math.Floor (x / manager.BlockWidth + 1) * manager.BlockWidth + 4;
					y = System.Math.Floor (floorY / manager.BlockHeight) * manager.BlockHeight - charBodyHeight;

					// Input is cleared so held buttons do not skip the time bonus; SetAnimateMode
					// leaves the counter at 0, and the final decrement in SpecialAction makes it
					// -1, which the TimeBonus case keeps.
					myPad.Reset ();
					animateCounter = 0;
					
					SetAnimateMode (PlayerMode.TimeBonus);
				}
			}
			if (m != null) {
				m.DrawEntry ();
			}
		}
		
		//
		// animGoalTimeBonus(int mcnt)
		// 
		private void animGoalTimeBonus (int mcnt) {
			MCharacter castle = manager.GetCastleFlagObject ();
			
			// The first TimeBonus call records the remaining time before it is counted down.
			if (animateCounter == -1) {
				clearTime = manager.GameTimer;
			}
			
			Face = imgStand;
			Z = 0;
			
			//anicount docrease
			if (manager.GameTimer > 0) {
				// Each frame turns one time unit into 50 points; holding A or B turns up to four
				// more, so up to 5 units per frame.
				GetScore (50);
				manager.GameTimer -= 1;
				
				//skip
				if (myPad.ButtonA != 0 || myPad.ButtonB != 0) {
					if (manager.GameTimer > 0) {
						GetScore (50);
						manager.GameTimer -= 1;
					}
					
					if (manager.GameTimer > 0) {
						GetScore (50);
						manager.GameTimer -= 1;
					}
					
					if (manager.GameTimer > 0) {
						GetScore (50);
						manager.GameTimer -= 1;
					}
					
					if (manager.GameTimer > 0) {
						GetScore (50);
						manager.GameTimer -= 1;
					}
				}
			} else {
				// When time is out and the counter is still negative, the last digit of clearTime
				// sets the firework run.
				if (manager.GameTimer == 0 && animateCounter < 0) {
					int digit = clearTime % 10;	//digit

					// A digit of 6 loads 135, 3 loads 90 and 1 loads 60; counting the multiples of
					// 15 above 31 after the next decrement gives 6, 3 and 1 fireworks, so the
					// number shown equals the digit; any other digit loads 39 and gives none.
					if (digit == 6 || digit == 3 || digit == 1) {
						animateCounter = digit * 15 + 15 + 30;
					} else {
						animateCounter = 39;
					}
				} else if (animateCounter > 31) {
					//fireball event
					if (animateCounter % 15 == 0) {
						
						// Each firework is placed in the middle part of the screen relative to the
						// player and rises at 8, and each pays 500 points.
						double xx = x + manager.M (manager.VirtualWidth * 0.6) - manager.VirtualWidth * 0.3 - manager.BlockWidth;
						double yy = manager.VirtualHeight * 0.3 + manager.M (manager.VirtualHeight * 0.2) 
							       - manager.VirtualHeight * 0.1 + manager.ScrollTop;
						
						manager.CreateEffect (CharCode.HanabiEffect, xx, yy, 0).YMove = -8;
						GetScore (500);
					}
					
					// The castle flag moves by its own YMove each frame while the counter is
					// between 32 and 38.
					if (animateCounter <= 38 && castle != null) {
						castle.Y += castle.YMove;
					}
				}
			}
		}
		
		//
		// animDokan(int mcnt)
		// 
		private void animDokan (int mcnt) {
			// newX and newY start at the body's center and are moved in the exit modes to the
			// point just past the leading edge, which is then probed for pipe tiles.
			double newXv = 0;
			double newYv = 0;
			double newX = x + charBodyWidth / 2;
			double newY = y + charBodyHeight / 2;

			// swichFlag marks the exit (Out) modes, which end on leaving the pipe; entry modes warp
			// when their counter runs out.
			bool swichFlag = true;
			bool vineFlag = false;

			// The camera gets no shift during a pipe or vine animation.
			xCameraControl = 0;
			yCameraControl = 0;
			
			switch (animateMode) {
			case PlayerMode.TsutaUp:
				swichFlag = false;
				goto case PlayerMode.TsutaUpOut;
			case PlayerMode.TsutaUpOut:
				newYv = 0 - yClimbSpeed;
				Face = imgClimbMove;
				climbFlag = true;
				vineFlag = true;
				break;
			case PlayerMode.DokanUp:
				swichFlag = false;
				newYv = -2;
				break;
			case PlayerMode.DokanUpOut:
				newYv = -2;
				Face = imgStand;
				newY = y + charBodyHeight - 2;
				break;
			case PlayerMode.DokanDown:
				swichFlag = false;
				newYv = 2;
				break;
			case PlayerMode.DokanDownOut:
				newYv = 2;
				Face = imgStand;
				newY = y + 2;
				break;
			case PlayerMode.DokanRight:
				swichFlag = false;
				// Entering a side pipe moves 1 + 2 = 3 per frame; leaving one moves 2.
				newXv = 1;
				goto case PlayerMode.DokanRightOut;
			case PlayerMode.DokanRightOut:
				newXv += 2;
				Face = imgWalk;
				newX = x - 2;
				break;
			case PlayerMode.DokanLeft:
				swichFlag = false;
				newXv = -1;
				goto case PlayerMode.DokanLeftOut;
			case PlayerMode.DokanLeftOut:
				newXv -= 2;
				Face = imgWalk;
				hFace = -1;
				newX = x + charBodyWidth + 2;
				break;
			}

			// xMove mirrors the horizontal step so other code sees the motion; vertical steps are
			// added to y only.
			x += newXv;
			xMove = newXv;	//without if
			
			y += newYv;
			
			if (!vineFlag) {
				// Depth 90 is used while inside a pipe; the exit modes restore PlayerMode.playerZ
				// when they finish.
				z = 90;
				if (swichFlag) {
					// An exit keeps the counter at 10 while the probe is still inside a wall tile
					// and drops it to 1 once clear, so it lasts until the player is out of the
					// pipe.
					if (manager.CheckWallBlock (manager.GetXYPointObject (newX, newY)) > 0) {
						animateCounter = 10;
					} else {
						animateCounter = 1;
					}
				}
			}
			
			// counter off(over)
			if (animateCounter == 1) {
				// A vine exit ends with a sideways hop: speed 5, jump image, climbing and jumpFlag
				// set off the ladder.
				if (vineFlag) {
					Face = imgClimb;
					if (!swichFlag) {
						// The Warp GameException carries the warp target stored by DokanWarp.
						throw new GameException (GameException.Warp, warpID);
					}
					xMove = 5;
					Face = imgJump;
					climbFlag = false;
					jumpFlag = true;
					return;
				}
				// A finished pipe exit only restores depth; the final decrement in SpecialAction
				// then ends the animation.
				if (swichFlag) {
					Z = PlayerMode.playerZ;
					return;
				}
				
				// Entry is complete: a squatting big player stands back up so the next area starts
				// at full height, and then the warp is thrown.
				if (sitdown && mode != PlayerMode.Normal) {
					charBodyHeight = charBigHeight;
					charSpriteHeight = charBigSpriteHeight;
					y -= charBigHeight - charSmallHeight;
					
					SetSize ();
					sitdown = false;
				}
				throw new GameException (GameException.Warp, warpID);
			}
		}
		
		//
		// animAxe(int mcnt)
		// 
		private void animAxe (int mcnt) {
			// Probes are taken before the counter test, at the body's center, below its center and
			// below both corners.
			double floorY = y + charBodyHeight + yMove;

			int objID = manager.GetXYPointObject (x + charBodyWidth / 2, y + charBodyHeight / 2);
			int blockFloorObjID = manager.GetXYPointObject (x + charBodyWidth / 2, floorY);
			int offsetleft = manager.GetXYPointObject (x, floorY);
			int offsetright = manager.GetXYPointObject (x + charBodyWidth, floorY);

			int blockFloorFlag = manager.CheckFloorBlock (blockFloorObjID);
			
			// A positive counter is the 60-frame wait after EventPrincess, during which nothing
			// moves.
			if (animateCounter > 0) {
				return;
			}
			
			// First phase: run right with gravity, accelerating by xAccel up to 11 and landing on
			// any floor under either bottom corner.
			if (animateCounter > -10000) {
				Face = imgWalk;
				HFace = 1;

				yMove += yAccel;
				if (yMove > ySpeedMax) {
					yMove = ySpeedMax;
				}
				xMove += xAccel;
				if (xMove > xSpeedMaxTurbo) {
					xMove = xSpeedMaxTurbo;
				}

				if (manager.CheckFloorBlock (offsetleft) > 0 || manager.CheckFloorBlock (offsetright) > 0 ) {
					y = System.Math.Floor (floorY / manager.BlockHeight) * manager.BlockHeight - charBodyHeight;
					yMove = 0;
				}
				y += yMove;
				x += xMove;
				
				// The camera follows at 0.8 of the player's speed, so the player gradually moves
				// ahead on screen.
				manager.ScrollLeft += xMove * 0.8;
				
				//stage end
				if (objID == Blocks.Goal || animateCounter < -1000 || y > manager.StageHeight) {
					// The run ends on the Goal tile, after about 1000 frames, or after a fall
					// below the stage.
					animateCounter = -10000;
					xMove = 0;
					yMove = 0;
				}
			} else {
				Face = imgStand;
				HFace = 1;

				// Second phase: the camera scrolls 6 per frame while the player stands, until the
				// player is two blocks left of screen center or about 2000 more frames pass.
				manager.ScrollLeft += 6;
			
				//stage end
				if (x <= manager.ScrollLeft + manager.VirtualWidth / 2 - manager.BlockWidth*2 || animateCounter < -12000) {
					// The leftover time is saved in clearTime and the timer zeroed before
					// EventPrincess; the 60-frame counter then runs out and ends the animation.
					xMove = 0;
					yMove = 0;
					animateCounter = 60;
					clearTime = manager.GameTimer;
					manager.GameTimer = 0;
					
					evManager.EventPrincess (this);
				} else if (y > manager.StageHeight) {
					// Falling below the stage in this phase ends the level at once with a Goal
					// exception.
					throw new GameException (GameException.Goal, 0);
				}
			}
		}
		
		//
		// SetSaitama_saitama_saitama()
		// 
		public void SetSaitama_saitama_saitama () {
			// Resets the shot counter and the firing curve; saitamaAccel starts at 0.1 here
			// instead of its initial 0.001.
			saitamacnt = 0;
			
			saitamaTurbo = 0.1;
			saitamaAccel = 0.1;
			
			SetAnimateMode (PlayerMode.Saitama);
		}
		private void saitama_saitama_saitama (int mcnt) {
			// Unlimited fireballs are on only for this sequence and are switched off on each of
			// its exits.
			fireball.Unlimited = true;
			MCharacter m = manager.GetBoss ();
			
			// Without a boss the counter is set to 1 so the animation ends on this call's final
			// decrement.
			if (m == null) {
				animateCounter = 1;
				fireball.Unlimited = false;
				return;
			}
			
			// Until the first shot is fired, horizontal speed is held at 0 and the camera is
			// nudged 0.5.
			if (saitamacnt == 0) {
				xMove = 0;
				
				xCameraControl = 0.5;
			}
			
			// Each frame the boss is pushed 0.2 and the player speeds up 0.1, both in the facing
			// direction.
			m.X += hFace * 0.2;
			xMove += hFace * 0.1;
			x += xMove;
			
			//effect image change
			manager.CreateEffect (CharCode.ShadowCharacterEffect, x, y, 0).SetMaster (this);
			
			// Hitting either screen edge turns the player back at speed 5.
			if (x + charBodyWidth > manager.ScrollLeft + manager.VirtualWidth) {
				xMove = -5;
				x = manager.ScrollLeft + manager.VirtualWidth - charBodyWidth;
				
			} else if (x < manager.ScrollLeft) {
				xMove = 5;
				x = manager.ScrollLeft;
			}
			
			if (yMove == 0) {
				yMove = (0 - manager.M (28)) + 0.1;
			}
			
			Face = imgJump;
			basicMove ();
			// After the basic move the player is turned to face the boss, so the push and the
			// speed-up above follow it.
			HFace = m.X > x ? 1 : -1;
			
			if (saitamacnt == 30) {
				manager.CenterMessage ("埼玉百烈拳", manager.VirtualHeight * 0.5, 500).YMove = -1.3;
			}
			
			// saitamaTurbo grows by an amount that itself grows by 0.002 each frame; from 0.1 and
			// 0.1 the first shot comes after about eight frames, and later shots come ever closer
			// together.
			saitamaTurbo += saitamaAccel;
			saitamaAccel += 0.002;
			if (saitamaTurbo >= 1) {
				saitamaTurbo--;
				saitamacnt++;
				fireball.Call ();
			}
			fireball.Action ();
			
			// After 100 shots the boss is knocked away by a fire kill and the GoldenAxe is
			// removed.
			if (saitamacnt >= 100) {
				fireball.Unlimited = false;
				fireball.Kill ();
				m.YMove = -10;
				m.XMove = 10 * hFace;
				m.YAccel = 1;
				m.Kill (KillMode.Fire);
				
				manager.KillGoldenAxe();
				
				xMove = 0;
				// The sequence hands over to the Axe run: with the counter at -1, the final
				// decrement makes it -2, so animAxe starts in its running phase.
				animateCounter = -1;
				animateMode = PlayerMode.Axe;
			}
		}
	}
}
