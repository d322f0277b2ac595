using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VellaLin
{
    /// <summary>
    /// A message on the popup texture during the puzzle. It shows for msecPopupDur of puzzle time
    /// from its start, fading out over the last msecFadeDur, then ends and draws nothing.
    /// </summary>
    public class Popup
    {
        protected Texture2D texture;
        protected SpriteFont font;
        protected Vector2 position; // 左下座標
        protected double msecStartTime;
        protected string text;
        protected Color col;

        protected bool isEnd;

        protected static double msecPopupDur = 2000;
        protected static double msecFadeDur = 500;

        public bool IsEnd { get { return isEnd; } }

        public Popup(Texture2D _texture, SpriteFont _font, Vector2 _position, double _msecStartTime, string _text)
        {
            texture = _texture;
            font = _font;
            position = _position;
            msecStartTime = _msecStartTime;
            text = _text;
            col = new Color((byte)255, (byte)255, (byte)255, (byte)255);
            isEnd = false;
        }

        /// <summary>
        /// msec is the puzzle time in milliseconds, the same clock as the start time.
        /// </summary>
        public void Update(double msec)
        {
            double msecElapsed = msec - msecStartTime;
            if (msecElapsed > msecPopupDur)
            {
                isEnd = true;
            }
            else if (msecElapsed > msecPopupDur - msecFadeDur)
            {
                // e.g. 250 ms before the end the alpha is 255 × 250 / 500 = 127
                col.A = (byte)(255 * (msecPopupDur - msecElapsed) / msecFadeDur);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (isEnd)
            {
                return;
            }
            // The position is the lower-left corner, and the text sits in the middle of the texture.
            Vector2 topLeft = new Vector2(position.X, position.Y - texture.Height);
            Vector2 textPos = topLeft + (new Vector2(texture.Width, texture.Height) - font.MeasureString(text)) / 2;
            spriteBatch.Draw(texture, topLeft, col);
            spriteBatch.DrawString(font, text, textPos, new Color((byte)0, (byte)0, (byte)0, col.A));
        }
    }
}
