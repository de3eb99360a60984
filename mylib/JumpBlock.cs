/*
 * A springboard two blocks tall that launches player 0. On contact from above it starts an 8-frame
 * squash, handing the player a jump strength each frame through CatchJumpBlock, and it releases
 * the player when the counter reaches 0. Side contact pushes the player out instead. ReleasePlayer
 * lets outside code end the catch early.
 */
using System;
using System.Windows.Forms;

namespace mylib
{
	/// {<doc>
	///  ジャンプブロック 
	/// </doc>
	/// }
	public class JumpBlock : MCharacter
	{
		private const int aCounterStart = 8;

		private int animateCounter;
		public int AnimateCounter
		{ get { return animateCounter; } }

		bool catching = false;

		public JumpBlock(StageManager E, double xx, double yy, int code, int option)
			: base(E, xx, yy, code, option)
		{ }

		protected override void init(double xx, double yy, int option)
		{			
			oldX = x;
			oldY = y;

			hasGroupCollision = false;

			catching = false;

			charBodyWidth = (int)Math.Floor(manager.BlockWidth);
			charBodyHeight = (int)Math.Floor(manager.BlockHeight * 2);
			charSpriteWidth = (int)Math.Floor(manager.BlockWidth);
			charSpriteHeight = (int)Math.Floor(manager.BlockHeight * 2);
			cSprX = (charSpriteWidth - charBodyWidth) / 2;
			cSprY = (charSpriteHeight - charBodyHeight) / 2;

			x = Math.Floor(x / manager.BlockWidth) * manager.BlockWidth;
			// Moving up one block row makes the two-block body end at the row it was placed in;
			// the map cell at its new top-left is then set to 0.
			y = Math.Floor(y / manager.BlockHeight - 1) * manager.BlockHeight;
			Z = 99;

			imgWalk = getImageID("img/jump.gif");
			imgDie = imgWalk;
			Face = imgWalk;

			SetSize();

			manager.SetXYPointObject(x, y, 0);
		}

		public override bool Action()
		{
			if (alive < 0)
				return false;

			if (manager.CheckScreen(this) < 0)
				return false;

			innerTimer++;

			Player player = manager.GetPlayerObject(0);

			if (catching == false && animateCounter <= 0)
			{
				if (Collision(player))
				{
					if (stepCollision(player))
					{
						animateCounter = aCounterStart;
						catching = true;
						player.ResetJumpBonus();
					}
					else
					{
						// A side contact moves the player flush against the nearer edge and
						// cancels only speed toward the block.
						if (player.X + player.Width / 2 > x + charBodyWidth / 2)
						{
							player.X = x + charBodyWidth;
							if (player.XMove < 0)
								player.XMove = 0;
						}
						else
						{
							player.X = x - player.Width;
							if (player.XMove > 0)
								player.XMove = 0;
						}
						catching = false;
					}

				}
				else
					catching = false;
			} // ^^^ catching

			// Counters 8 down to 1 give s = 3, 1, 2, 3, 3, 3, 2, 1. s of 3 squashes the sprite by
			// 45 pixels and offers a jump of 46.1, while s of 1 gives 5 and 28.1.
			if (animateCounter > 0)
			{
				int s = animateCounter;
				int sWait = 4;
				if (s > sWait)
					s = sWait - s % sWait;

				if (s > 3)
					s = 3;

				int squash = s * s * 5;
				charSpriteHeight = charBodyHeight - squash;
				SetSize();

				if (catching)
				{
					double jump = 10.1 + 9 * (s + 1);

					player.CatchJumpBlock(this, jump);
				}
			}

			if (animateCounter == 0)
			{
				if (catching)
					player.ReleaseJumpBlock(this);

				charSpriteHeight = charBodyHeight;
				SetSize();
				catching = false;
			}
			animateCounter--;

			return true;
		} // ^^^ Action ^^^

		public void ReleasePlayer()
		{
			catching = false;	
		}

	} // class JumpBlock
} // namespace
