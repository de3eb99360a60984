/*
 * A pickup item whose kind comes from charCode, plus a growing vine. init snaps the spawn point to
 * the block grid and sets speed and image per kind. Action first raises the item out of its block
 * for 12 frames with no collisions, then moves it with basicMove and either grows the vine or
 * turns the flower toward the player. OnCollision gives the item to a touching player and bounces
 * it when it is hit from below.
 */
using System;
using System.Windows.Forms;

namespace mylib
{
	/// {<doc>
	/// アイテム
	///  </doc>
	/// }
	class Item : MCharacter
	{
		int cCounter = 12;

		int mode = 0;

		private const int itemKinoko = CharCode.Kinoko;
		private const int itemFlower = CharCode.Flower;
		private const int itemStar = CharCode.Star;
		private const int itemUpLife = CharCode.Iget;
		private const int itemTsuta = CharCode.Tsuta;
		private const int itemInoko = CharCode.Poison;
		private const int tsutaObject = CharCode.TsutaUp;
		private const int wallBlock = Blocks.Tsuta;

		public Item(StageManager E, double xx, double yy, int code, int option)
			: base(E, xx, yy, code, option)
		{ }

		protected override void init(double xx, double yy, int option)
		{			
			score = 1000;

			// Spawn coordinates are floored to the block grid; with BlockWidth 32, xx 70 gives x
			// 64.
			x = Math.Floor(xx / manager.BlockWidth) * manager.BlockWidth;
			y = Math.Floor(yy / manager.BlockHeight) * manager.BlockHeight;

			charBodyWidth = 24;
			charBodyHeight = 24;
			charSpriteWidth = 32;
			charSpriteHeight = 32;
			z = 99;

			xMove = 5;
			xSpeedMax = 6;
			xAccel = 3;
			yMove = 0;
			yAccel = 3;
			ySpeedMax = 12;
			yJump = 0;

			checkStage = true;
			checkFloor = false;
			checkWall = true;

			mode = charCode;

			string imgFile = "";
			switch (charCode)
			{
				case itemKinoko:
					imgFile = "img/kinoko.gif";
					break;
				case itemFlower:
					imgFile = "img/flower.gif";
					xAccel = 0;
					xMove = 0;
					break;
				case itemStar:
					imgFile = "img/star.gif";
					yJump = 20.5;
					xAccel = 3;
					break;
				case itemTsuta:
					charBodyWidth = 32;
					charBodyHeight = 20;
					charSpriteWidth = 32;
					charSpriteHeight = 32;
					xMove = 0;
					yMove = -6;
					yAccel = 0;

					imgFile = "img/tsutatop.gif";
					break;
				case itemUpLife:
					imgFile = "img/1up.gif";
					break;
				case itemInoko:
					imgFile = "img/inoko.gif";
					break;
				default:
					break;
			}
			imgWalk = getImageID(imgFile);
			imgDie = imgWalk; // No Walk
			Face = imgWalk;

			x = x + cSprX;

		} // ^^^ init ^^^

		public override bool Action()
		{
			innerTimer++;

			// Vines skip the alive and screen checks, so only the other kinds are removed when off
			// screen.
			if (charCode != itemTsuta)
			{
				if (alive < 0)
					return false;
				if (manager.CheckScreen(this) < 0)
				{
					Kill();
					return false;
				}
			}

			// Twelve frames of 2 pixels raise the item 24 pixels before it moves normally;
			// OnCollision ignores it for this whole time.
			if (cCounter-- > 0)
			// キック出現時は当たり判定はしない
			{
				oldY = y;
				y -= 2;
				return true;
			}

			basicMove();

			if (charCode == itemTsuta)
			{
				// On reaching the top of the stage the vine leaves a tsutaObject there and removes
				// itself.
				if (y <= 0)
				{
					manager.CreateObject(tsutaObject, x, y, 0);
					Kill(KillMode.Drop);
					return false;
				}
				int tsutaTurn = manager.CheckWallBlock(
					manager.GetXYPointObject(x + charBodyWidth / 2, y + charBodyHeight / 2));
				// Results -1 and 0 mark the centre cell with the vine wall block, -2 and -3 leave
				// it as it is, and any other result ends this Action with false.
				switch (tsutaTurn)
				{
					case -3:
					case -2:
						break;
					case -1:
					case 0:
						manager.SetXYPointObject(x + charBodyWidth / 2, y + charBodyHeight / 2, wallBlock);
						break;
					default:
						return false;
				}
			}
			else
			{
				Z = Zindex.ItemZ;
			}

			
			if (charCode == itemFlower)
			{
				MCharacter player = manager.GetPlayerObject(0);

				if (x < player.X)
					HFace = 1;
				else
					HFace = -1;
			}
			return true;
		} // ^^^ Action ^^^


		public override bool OnCollision(MCharacter obj)
		{
			if (cCounter > 0) // キック出現時は当たり判定はしない
				return false;

			if (alive < 0) // もう死んでる
				return false;

			if (charCode == itemTsuta)
				return false; // 決められたとおりにしか動けません＝＝＝


			switch (obj.Mind)
			{
				case Mind.Enemy:
					break;
				case Mind.Player:
					obj.GetItem(charCode);
					if (mode == itemUpLife)
						manager.CreateMessage("+1GET+", x, y);
					Kill();
					break;
				case Mind.Upper:
					// The item is pushed away from the hitter's centre at xAccel and popped up by
					// yBounce; a flower, whose xAccel is 0, only pops up.
					if (obj.X + obj.Width / 2 > x + charBodyWidth / 2)
						xMove = -xAccel;
					else
						xMove = xAccel;
					yMove = -yBounce;
					break;
			} // switch
			return true;
		} // ^^^OnCollision^^^

	} // class Item
} // namespace
