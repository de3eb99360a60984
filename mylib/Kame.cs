/*
 * A walking enemy in three kinds, chosen by charCode, that turns into a shell when stepped on or
 * hit from below and slides when a player touches the shell. kameMode holds walk, sleep or kick;
 * SetKameMode switches it and sets mind, gravity and floor checking together, and mind decides how
 * other characters treat this one. Action animates the current mode and wakes a shell when
 * sleepCounter runs out, while OnCollision changes mode in response to contacts. ghostCounter, set
 * after a kick, a stomp or a conversion, holds off player contact for a few frames.
 */
using System;
using System.Windows.Forms;

namespace mylib
{
	/// {<doc>
	/// クリボー、ノコノコ、パタパタ
	///  </doc>
	/// }
  class Kame : Chubo
  {
	int sleepCounter = 0;
	int sleepCounterStart = EnemyParameter.KameSleepTime;
	int ghostCounter = 0;

	protected int imgSleep;
	protected int imgWake;

	double xMoveDefault = 2;
	double kickXMove = EnemyParameter.KameKickSpeed;

	bool checkFloorDefault;

	int kameType = kameKuribo;
	int walkmodeYAccel = 6;
	int kickmodeYAccel = 6;
	int kameMode = kameWalk;
	int kickBonus = 0;

	private const int ghostCounterStart = 8;

	private const int kameWalk = 0;
	private const int kameKick = 1;
	private const int kameSleep = 2;

	private const int kameKuribo = CharCode.KameGR;
	private const int kameNokono = CharCode.KameRD;
	private const int kameBakky = CharCode.KameBK;

	public Kame(StageManager E, double xx, double yy, int code, int option)
		: base(E, xx, yy, code, option)
	{ }

	protected override void init(double xx, double yy, int option)
	{
		charSpriteHeight = 38;
		string imgWalkFile;
		string imgSleepFile;
		string imgDieFile;
		string imgWakeFile;

		switch (charCode)
		{
			case kameKuribo:
				imgWalkFile = "img/KMGwalkR.gif";
				imgSleepFile = "img/KMGsleep.gif";
				imgDieFile = "img/KMGsleep.gif";
				imgWakeFile = "img/KMGwake.gif";
				score = 200;
				break;
			case kameNokono:
				imgWalkFile = "img/KMRwalkR.gif";
				imgSleepFile = "img/KMGsleep.gif";
				imgDieFile = "img/KMGsleep.gif";
				imgWakeFile = "img/KMRwake.gif";
				score = 200;
				checkFloor = true;
				break;
			case kameBakky:
				score = 400;
				// This alternate look also gives 4000 points and turns on checkFloor.
				if (manager.M(100) == 0x40)
				{
					// まれに出る特別な見た目
					imgWalkFile = "img/katochanwalkR.gif";
					imgSleepFile = "img/katochansleep.gif";
					imgDieFile = "img/katochansleep.gif";
					imgWakeFile = "img/katochanwake.gif";
					score = score * 10;
					checkFloor = true;
				}
				else
				{
					imgWalkFile = "img/KMBwalkR.gif";
					imgSleepFile = "img/KMBsleep.gif";
					imgDieFile = "img/KMBsleep.gif";
					imgWakeFile = "img/KMBwake.gif";
				}
				registFire = 1;
				break;
			default:
				imgWalkFile = "img/KMGwalkR.gif";
				imgSleepFile = "img/KMGsleep.gif";
				imgDieFile = "img/KMGsleep.gif";
				imgWakeFile = "img/KMGwake.gif";
				score = 200;
				break;
		}

		imgWalk = getImageID(imgWalkFile);
		imgSleep = getImageID(imgSleepFile);
		imgDie = getImageID(imgDieFile);
		imgWake = getImageID(imgWakeFile);
		Face = imgWalk;
		// Kept so that returning to walk restores this kind's own floor checking.
		checkFloorDefault = checkFloor;

		kameType = charCode;
		kameMode = kameWalk;
		charCode = kameType;

		SetSize();
	} // ^^^ init ^^^

	public override bool Action()
	{
		if (alive < 0)
			return false;

		if (manager.CheckScreen(this) < 0)
		{
			if (kameMode == kameKick)
				SetKameMode(kameWalk);

			return false;
		}
		innerTimer++;

		basicMove();

		switch (kameMode)
		{
			case kameWalk: // walk
				// Face follows the sign of xMove: -2 gives -1 and 2 gives 1.
				HFace = (int)Math.Round(xMove / Math.Abs(xMove));
				Face = imgWalk;
				break;
			case kameSleep: // sleep
				// A moving shell keeps resetting its timer, so the wake countdown runs only after
				// it stops, which happens on landing when yMove is 0. The last 64 frames show the
				// wake image.
				if (xMove != 0)
					sleepCounter = sleepCounterStart;
				if (yMove == 0)
					xMove = 0;

				if (sleepCounter < 64)
					Face = imgWake;
				else
					Face = imgSleep;

				if (sleepCounter-- <= 0)
					SetKameMode(kameWalk);
				break;
			case kameKick: // kick

				Face = imgSleep;
				break;
		}
		ghostCounter--;

		if (dropKillCheck())
		{
			Kill(KillMode.Drop);
			return false;
		}

		return true;
	} // ^^^ Action ^^^


	public int SetKameMode(int mm)
	{
		switch (mm)
		{
			case kameSleep: // kameSleep

				// Only a change from walk to sleep records the walking speed, so a kicked shell
				// that goes back to sleep keeps the earlier speed for walking again.
				if (kameMode == kameWalk)
					xMoveDefault = Math.Abs(xMove);
				kameMode = kameSleep;

				mind = Mind.Enemy;

				sleepCounter = sleepCounterStart;
				xMove = 0;
				yMove = 0;

				yAccel = walkmodeYAccel;
				kickBonus = 0;

				checkFloor = false;

				hasGroupCollision = true;
				break;

			case kameKick: // kameKick

				kameMode = kameKick;

				mind = Mind.Kick;
				checkFloor = false;

				yAccel = kickmodeYAccel;
				break;

			case kameWalk: // kameWalk

				kameMode = kameWalk;

				mind = Mind.Enemy;				
				// Walking restarts at the saved speed in the facing direction.
				xMove = xMoveDefault * hFace;
				yAccel = walkmodeYAccel;
				checkFloor = checkFloorDefault;
				VFace = 1;
				kickBonus = 0;

				hasGroupCollision = true;
				break;
		}

		return kameMode;
	} // ^^^ SetKameMode ^^^

	/// <summary>
	/// Places this character where m was, with m's facing. A positive upperFlag turns it over into
	/// a shell and pops it up. ghostCounter 3 keeps the player from touching it for a few frames.
	/// </summary>
	public void ConvertKame(MCharacter m, int upperFlag)
	{
		x = m.X;
		y = m.Y;
		HFace = m.HFace;

		ghostCounter = 3;

		if (upperFlag > 0)
		{
			VFace = -1;

			SetKameMode(kameSleep);
			yMove = -yBounce;
		}
	} // ^^^ ConvertKame ^^^

	public override int GetKickBonus()
	{
		if (master == null)
		{
			manager.DBG("error kickbonus");
			return 0;
		}

		// Each chained kick raises the bonus tier; ItemCode.IgetNum marks an extra life instead of points.
		int bonus = master.GetBonus(kickBonus++);
		if (bonus == ItemCode.IgetNum)
		{
			manager.CreateMessage("+ 1GET +", x, y);
		}
		else
		{
			manager.CreateMessage("" + bonus, x, y);
		}
		return bonus;
	} // ^^^ GetKickBonus ^^^

  	public override bool OnCollision(MCharacter obj)
  	{
		if (alive < 0) // もう死んでる
			return false;

		if (manager.CheckScreen(this) < 0) // 見えてない
			return false;

		switch (obj.Mind)
		{
			case Mind.Enemy:

				// Two walking, group-colliding enemies turn so that each heads away from the
				// other.
				if (hasGroupCollision)
				if (obj.HasGroupCollision)
				if (kameMode == kameWalk)
				{
					xMove = xMove * -1;
					if (x >= obj.X)
						xMove = Math.Abs(xMove);
					else
						xMove = -Math.Abs(xMove);
				}
				break;

			case Mind.Kick:
				// When struck by a kicked shell, a shell that is itself kicked takes the points;
				// otherwise the striking shell gets the score and its chained kick bonus. Either
				// way this one dies.
				if (registKick <= 0)
				{
					if (mind == Mind.Kick)
					{
						if (obj != null)
							GetScore(score);
					}
					else
					{
						obj.GetScore(score);
				        obj.GetKickBonus();
					}
				    Kill(KillMode.Kick);
				}
				break;

			case Mind.Upper:

				if (kameMode == kameSleep)
				if (sleepCounter < 64)
				{
					// The bonus tier grows as waking nears: sleepCounter 63 gives 0, 40 gives 2
					// and 0 gives 7.
					int b = ((64 - sleepCounter - 1) / 8);
					int bonus = obj.GetBonus(b);
					manager.CreateMessage("" + bonus, x, y);
				}

				SetKameMode(kameSleep);
				obj.GetScore(score);

				VFace = -1;
				yMove = -yBounce;
				if (x > obj.X)
					xMove = Math.Abs(xMoveDefault);
				else
					xMove = -Math.Abs(xMoveDefault);

				break;

			case Mind.Player:
				if (obj.Star)
				{
					obj.GetStarBonus();
					Kill(KillMode.Star);
				}
				else if (ghostCounter <= 0)
				{
					bool stepped = stepCollision(obj);
					if (kameMode == kameSleep)
					{
						// ビリヤードばあっつ
						SetMaster(obj);
						SetKameMode(kameKick);

						// The shell is sent away from the player and moves one step at once.
						// ghostCounter 8 then keeps the player from hitting it again right away.
						if (x > obj.X)
							xMove = kickXMove;
						else
							xMove = -kickXMove;

						x = x + xMove;
						if (sleepCounter < 64)
						{
							int b = ((64 - sleepCounter - 1) / 8);

							int bonus = obj.GetBonus(b);

							manager.CreateMessage("" + bonus, x, y);
						}

						ghostCounter = ghostCounterStart;
					}
					else if (stepped)
					{
						// クリボダメージブースト
						ghostCounter = 4;
						obj.StepEnemy(this);
						SetKameMode(kameSleep);
					}
					else if (kameMode == kameKick)
					{
						// A kicked shell spares a player who is chasing it, meaning moving the
						// same way, more than 20 pixels behind and faster than 10. For a shell
						// moving right, a player 30 pixels to its left with XMove 12 is not hurt.
						if (!(((xMove * obj.XMove) > 0)
						 && ((( (obj.X - x < -20) && (obj.XMove > 10) ) || ( (obj.X - x > 20) && (obj.XMove < -10) )))))
						{
							obj.Damage(this);
						}
					}
					else // 通常のノコノコ状態
						obj.Damage(this);
				}
				break;
			default:
				return base.OnCollision(obj);
		} // switch

		return true;
  	} // ^^^ OnCollision ^^^

  } // class Kame
} // namespace
