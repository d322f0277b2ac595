/*
 * Drops a title texture from Y = −175 toward a target Y at 0.1 px per ms from a given begin time,
 * then keeps moving it about that target by 5 times the result of GameMath.Oscillator. Cancelling
 * jumps straight to that second phase, and X never changes after construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace VellaLin
{
    public class TitleFont
    {
        public Texture2D texture;
        private static int msecAnimeDur = 4000;
        private static double animeWidth = 5f;

        private static double fontSpeed = 0.1f;
        private static int fontInitY = -175;

        private float endYPosition;
        private double msecBeginTime;
        protected Vector2 animePosition;
        public Vector2 AnimePosition
        {
            get { return animePosition; }
        }

        public TitleFont(int _startXPosition, int _endYPosition, double _msecBeginTime, Texture2D _texture)
        {
            animePosition = new Vector2(_startXPosition, fontInitY);
            endYPosition = _endYPosition;
            msecBeginTime = _msecBeginTime;
            texture = _texture;
        }

        public void Update(GameTime gameTime, double msecProgressTime, bool animeCanceled)
        {
            double current = msecProgressTime - msecBeginTime;
            // Time needed to land: a target Y of 25 gives (25 + 175) / 0.1 = 2000 ms after the
            // begin time.
            double endTiming = ((endYPosition - fontInitY) / fontSpeed);
            if (current > endTiming || animeCanceled)
            {
                // The oscillator gets 4000 and the milliseconds since landing, which is negative
                // if the animation is cancelled early.
                animePosition.Y = endYPosition + (int)(animeWidth * GameMath.Oscillator(msecAnimeDur, current - endTiming));
            }
            else
            {
                if (current > 0)
                {
                    animePosition.Y = (int)(current * fontSpeed + fontInitY);
                }
            }
        }
    }
}
