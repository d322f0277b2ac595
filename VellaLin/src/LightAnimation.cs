/*
 * Animates a light sprite centred on a given point over 1500 ms, either growing from nothing to
 * 3500 by 3500 pixels or shrinking from that size to nothing. lighten or delighten starts a run
 * from a caller-supplied time. Update must then be called with the current time on the same
 * millisecond scale to set the size, and Draw renders the sprite while a start time is held. A
 * finished brightening run keeps its start time, so the full-size light stays drawn. A finished
 * darkening run clears it, so drawing stops.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VellaLin
{
    public class LightAnimation
    {
        protected static Vector2 lightSizeFin = new Vector2(3500, 3500); //アニメーション終了後の灯りのサイズ
        protected static double animationDur = 1500.0f;

        protected Texture2D tx_light; //灯り画像テクスチャ
        protected Vector2 lightPos;
        protected Vector2 lightSize;

        /// <summary>
        /// Null means Update and Draw do nothing; it is null after construction and after a
        /// darkening run ends.
        /// </summary>
        protected double? animatioStartTime; //アニメーション開始時間
        protected bool isEnd;  //アニメーション終了しているかどうかの判定
        protected bool isLighten; //明るくなるアニメーションか暗くなるアニメーションか

        public bool IsEnd { get { return isEnd; } }//アニメーション終了していたり座している場合にはtrue


        public LightAnimation(Texture2D texture)
        {
            tx_light = texture;
            lightSize = new Vector2(0, 0);
            lightPos = new Vector2(0, 0);
            animatioStartTime = null;
            isEnd = true;
            isLighten = true;
        }
        public void lighten(Vector2 pos, double _animationStartTime) //だんだん明るく
        {
            lightPos = pos;
            lightSize = new Vector2(0, 0);
            animatioStartTime = _animationStartTime;
            isLighten = true;
            isEnd = false;
        }
        public void delighten(Vector2 pos, double _animationStartTime) //だんだん暗く
        {
            lightPos = pos;
            lightSize = new Vector2(lightSizeFin.X, lightSizeFin.Y);
            animatioStartTime = _animationStartTime; 
            isLighten = false;
            isEnd = false;
        }
        public void end() //画像表示をなくす,止めた所で止める
        {
            if (animatioStartTime != null)
            {
                if (isLighten)
                {
                    lightSize = new Vector2(lightSizeFin.X, lightSizeFin.Y); //アニメーションをFinシーンに設定
                    // Setting the start time to 0 lets the next Update finish the run only if
                    // msecProgressTime is above 1500. With smaller times, the size is recomputed
                    // as if the run had started at time zero.
                    animatioStartTime = 0; // 次のUpdateで終了扱いにする
                }
                else
                {
                    animatioStartTime = 0;
                }
            }
        }
        public void Update(double msecProgressTime)
        {
            if (animatioStartTime != null)
            {
                if (isLighten) //だんだん明るく
                {
                    if (msecProgressTime - animatioStartTime > animationDur)
                    {
                        lightSize.X = lightSizeFin.X;
                        lightSize.Y = lightSizeFin.Y;
                        isEnd = true;
                        return;
                    }
                    // Growth is linear: a run started at 1000 and updated at 1750 gives a ratio of
                    // 750 / 1500 = 0.5, so the size is 1750 by 1750.
                    lightSize.X = (float)(lightSizeFin.X * ((msecProgressTime - animatioStartTime) / animationDur));
                    lightSize.Y = (float)(lightSizeFin.Y * ((msecProgressTime - animatioStartTime) / animationDur));
                }
                else //だんだん暗く
                {
                    // With exactly 1500 ms elapsed, the size still interpolates to its end value.
                    // The run finishes only on a later Update, once elapsed time exceeds 1500.
                    if (msecProgressTime - animatioStartTime > animationDur)
                    {
                        lightSize.X = 0;
                        lightSize.Y = 0;
                        animatioStartTime = null;
                        isEnd = true;
                        return;
                    }
                    lightSize.X = (float)(lightSizeFin.X * (1.0f- ((msecProgressTime - animatioStartTime) / animationDur)));
                    lightSize.Y = (float)(lightSizeFin.Y * (1.0f - ((msecProgressTime - animatioStartTime) / animationDur)));
                }
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            if (animatioStartTime != null)
            {
                // The rectangle is centred on lightPos: at (400, 300) with size 1750, its top-left
                // corner is (-475, -575).
                Rectangle rect = new Rectangle((int)(lightPos.X - lightSize.X / 2), (int)(lightPos.Y - lightSize.Y / 2), (int)lightSize.X, (int)lightSize.Y);
                spriteBatch.Draw(tx_light,rect, new Color(255, 255, 255, 220));
            }
        }
    }
}
