/*
 * Reads one gamepad snapshot and one keyboard snapshot into a set of action flags, each true when
 * any of its mapped inputs is held. The flags reflect held state, not new presses, so a caller
 * polling every frame sees a held key as repeated.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace VellaLin {
	public class InputState {
		public bool doRight;
		public bool doLeft;
		public bool doDown;
		public bool doUp;
		public bool doRotate;
		public bool doEnter;
		public bool doPause;
		public bool doCancel;

		public InputState(GamePadState gps, KeyboardState ks) {
			// The left stick counts only past half deflection, so small stick drift does not
			// register as movement.
			if (gps.DPad.Right == ButtonState.Pressed ||
				gps.ThumbSticks.Left.X > 0.5 || ks[Keys.Right] == KeyState.Down) {
				doRight = true;
			}
			if (gps.DPad.Left == ButtonState.Pressed ||
				gps.ThumbSticks.Left.X < -0.5 || ks[Keys.Left] == KeyState.Down) {
				doLeft = true;
			}
			if (gps.DPad.Down == ButtonState.Pressed ||
				gps.ThumbSticks.Left.Y < -0.5 || ks[Keys.Down] == KeyState.Down) {
				doDown = true;
			}
			if (gps.DPad.Up == ButtonState.Pressed ||
				gps.ThumbSticks.Left.Y > 0.5 || ks[Keys.Up] == KeyState.Down) {
				doUp = true;
			}
			if (gps.Buttons.X == ButtonState.Pressed ||
				ks[Keys.X] == KeyState.Down ||
				ks[Keys.Up] == KeyState.Down) {
				// The Up key reaches this branch too, so one Up press reports both doUp and
				// doRotate.
				doRotate = true;
			}
			if (gps.Buttons.B == ButtonState.Pressed ||
				ks[Keys.Enter] == KeyState.Down) {
				doEnter = true;
			}
			if (gps.Buttons.Start == ButtonState.Pressed ||
				ks[Keys.Space] == KeyState.Down) {
				doPause = true;
			}
			if (gps.Buttons.A == ButtonState.Pressed ||
				ks[Keys.Back] == KeyState.Down) {
				doCancel = true;
			}
		}

	}
}
