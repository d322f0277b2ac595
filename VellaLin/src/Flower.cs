/*
 * Holds a flower sprite's position, rotation origin and texture, and turns a shared progress time
 * into a rotation angle. Update must be called each frame with that time. The angle then repeats
 * on a fixed cycle, offset by each flower's own begin time so several flowers turn out of phase.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace VellaLin {
	public class Flower {
		//field--------------------------------------------------------------------------
		public Texture2D texture;

		/// <summary>
		/// Length of one full turn in milliseconds, shared by every flower.
		/// </summary>
		private static int msecAnimeDur = 13000;

		private double msecBeginTime;

		protected Vector2 position;

		protected Vector2 oPosition;   //origin

		private float radFlowerAngle;

		//get,set------------------------------------------------------------------------
		public Vector2 Position {
			get { return position; }
		}

		public Vector2 OPosition {
			get { return oPosition; }
		}

		public float RadFlowerAngle {
			get { return radFlowerAngle; }
		}

		//constructor-------------------------------------------------------------------
		//フィールドの初期化
		public Flower(Vector2 _position, Vector2 _oPosition, double _msecBeginTime, Texture2D _texture) {
			position = _position;
			oPosition = _oPosition;
			msecBeginTime = _msecBeginTime;
			texture = _texture;
		}

		//method-------------------------------------------------------------------------
		public void Update(GameTime gameTime, double msecProgressTime) {
			// Example: begin 1000 and progress 7500 give 6500 ms, ratio 0.5 and an angle of π;
			// before the begin time the remainder is negative, so the angle is too.
			double msecElapsedTime = msecProgressTime - msecBeginTime;
			double msecOnCycleTime;
			double ratioOnCycle;
			msecOnCycleTime = msecElapsedTime % msecAnimeDur;
			ratioOnCycle = msecOnCycleTime / msecAnimeDur;
			radFlowerAngle = MathHelper.ToRadians((float)(360.0 * ratioOnCycle));
		}
	}
}
