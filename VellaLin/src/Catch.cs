/*
 * Shows a small sprite that spins and fades out over time, then hides. Update must be called each
 * frame with a running time, and Draw paints the sprite only while it is still visible.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VellaLin
{
	public class Catch
	{
		protected int x, y;
		protected float rot;
		protected Color col;
		protected double startTime;
		protected double updateTime;

		protected static double rotSpeed = 0.01;
		protected static double colDur = 1000;

		protected bool show;

		protected Catch()
		{
		}

		public Catch(int _x, int _y, float _rot, double _startTime)
		{
			x = _x;
			y = _y;
			rot = _rot;
			startTime = _startTime;
			updateTime = _startTime;
			col = new Color(255, 255, 255, 255);
			show = true;
		}

		public void Update(double totalPuzzleTime)
		{
			if (show)
			{
				// 前回の更新からの経過時間 × 回転スピード
				rot += (float)(rotSpeed * (totalPuzzleTime - updateTime));

				// Alpha falls in a straight line from 255 at startTime to 0 after colDur; for
				// example, 500 into a 1000 run gives 127. Once it would go negative, the sprite is
				// hidden for good.
				int alpha = (int)(255 - 255 * (totalPuzzleTime - startTime) / colDur);
				if (alpha < 0)
				{
					alpha = 0;
					show = false;
				}

				col.A = (byte)alpha;
			}

			// 前回の時間を今回の時間で更新
			updateTime = totalPuzzleTime;
		}

		public void Draw(SpriteBatch spriteBatch, Texture2D donguriTexture)
		{
			if (show)
			{
				// The origin (15,15) matches the +15 offset, so the unrotated sprite's top-left
				// corner sits at (x,y) and it spins around the point 15 units in.
				spriteBatch.Draw(donguriTexture, new Vector2(x + 15, y + 15), null, col, rot, new Vector2(15, 15), 1, SpriteEffects.None, 0);
			}
		}
	}
}
