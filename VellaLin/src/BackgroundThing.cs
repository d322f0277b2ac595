/*
 * Slides a background texture horizontally from its starting X to a target X over a fixed 6000 ms,
 * starting at a given time on the caller's progress clock. Update moves only X, and the caller
 * reads AnimePosition after each Update to draw the texture.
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
    public class BackgroundThing
    {
        public Texture2D texture;
        private Vector2 initPosition;

        private static int msecAnimeDur = 6000;

        private float endXPosition;

        private float incX;

        private double msecBeginTime;
        protected Vector2 animePosition;
        public Vector2 AnimePosition
        {
            get { return animePosition; }
        }

        public BackgroundThing(Vector2 _initPisition,int _endXPosition, double _msecBeginTime, Texture2D _texture)
        {
            initPosition = _initPisition;
            animePosition = _initPisition;
            endXPosition = _endXPosition;
            // Step in pixels per millisecond: a start X of 0 and an end X of 600 give 0.1, so X
            // reaches 600 after 6000 ms.
            incX = (float)(_endXPosition - _initPisition.X)/msecAnimeDur;
            msecBeginTime = _msecBeginTime;
            texture = _texture;
        }

        public void Update(GameTime gameTime, double msecProgressTime, bool animeCanceled)
        {
            double current = msecProgressTime - msecBeginTime;

            if (current > msecAnimeDur || animeCanceled)
            {
                animePosition.X = endXPosition;
            }
            else
            {
                // Before the begin time, current is zero or negative, so the texture stays at its
                // starting position.
                if (current > 0)
                {
                    animePosition.X = initPosition.X + (float)(current * incX);
                }
            }
        }
    }
}
