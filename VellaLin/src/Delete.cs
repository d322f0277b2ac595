/*
 * Plays the effect for one cleared group of blocks. The constructor takes the bounding rectangle
 * of the cleared blocks, prepares an "N chain" label when chain is above 1, and lays out a
 * chain-dependent set of flower sprites around that rectangle. Update is called once per frame
 * with the puzzle's running time in milliseconds; the first call only records that time, and later
 * calls derive the label height, label and flower alpha, and flower rotation from the time elapsed
 * since then. IsEnd turns true once more than 700 ms have passed, and Draw renders the current
 * state through the SpriteBatch it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace VellaLin
{
    public class Delete
    {
        protected int chain; /* 連鎖数 */

        /// <summary>
        /// Each entry is taken as a block's top-left corner, because the bounding rectangle adds
        /// one Puzzle.BlockSize past the largest X and Y.
        /// </summary>
        protected List<Vector2> blockApp;
        protected Rectangle blockRect; /*ブロック消去時に表示するブロック*/

        protected bool isEnd;

        /*アニメーション関連*/
        protected double? msecAnimeUpdateTime;
        /// <summary>
        /// Null until the first Update call, which stores the puzzle time here; every elapsed time
        /// in Update is measured from it.
        /// </summary>
        protected double? msecAnimationBeginTime;

        /*文字消去関連*/
        protected SpriteFont chainFont;
        protected string chainStr;
        protected Vector2 chainStrPos;
        protected Color chainStrColor;
        protected int chainStrStartYPos;

        protected static double msecAnimationDur = 700; //bloecksApp描画処理総時間
        /// <summary>
        /// Total rise of the label in pixels over the 700 ms, about 0.07 px per ms.
        /// </summary>
        protected static int chainStrPosEnd = 50; //連鎖文字のアニメ時終端
        protected static double msecChainStrFadeBeginTime = 200; //連鎖数、フェードアウト開始時刻 

        /*花の挙動*/
        protected Texture2D flowerTexture;
        protected List<Rectangle> flowerRect;
        protected List<double> flowerRot; //描画に使用する変数
        protected List<double> flowerRotStart;
        protected Color flowerColor;
        protected static double msedFlowerRotDur = 50;//　角度を変える間隔
        protected static double msecFlowerFadeInEndTime = 100; // フェードインの終了時間
        /// <summary>
        /// Flowers fade in over the first 100 ms, stay opaque until 400 ms, then fade out over the
        /// last 300 ms.
        /// </summary>
        protected static double msecFlowerFadeOutBeginTime = 400; //フェードアウト開始時間

        public bool IsEnd { get { return isEnd; } }

        /// <summary>
        /// Leaves every field at its default, so a derived class must set the lists, texture and
        /// font before Update or Draw use them.
        /// </summary>
        protected Delete() { }

        public Delete(
          int _chain
        , List<Vector2> _blockApp
        , SpriteFont _chainFont
        , Color _chainStrColor
        , Texture2D _flowerTexture
        )
        {
            //消えてるブロックの左上の座標と右下の座標を求める

            chain = _chain;
            blockApp = _blockApp;

            // Sentinels: any coordinate under 1000 replaces left and top, and any above 0 replaces
            // right and bottom. With an empty list they stay, giving a rectangle at (1000, 1000)
            // whose width and height are the block size minus 1000.
            int top, bottom, left, right;
            top = 1000;
            bottom = 0;
            left = 1000;
            right = 0;

            blockApp.ForEach(E =>
            {
                if (E.X < left) left = (int)E.X;
                if (E.X > right) right = (int)E.X;
                if (E.Y < top) top = (int)E.Y;
                if (E.Y > bottom) bottom = (int)E.Y;
            }
            );

            // For blocks at (100, 200) and (140, 240) with a 40 by 40 block size, the rectangle is
            // at (100, 200) and is 80 by 80.
            blockRect = new Rectangle(left, top, (int)(right - left + Puzzle.BlockSize.X), (int)(bottom - top + Puzzle.BlockSize.Y));
            
            isEnd = false;
            msecAnimeUpdateTime = null;
            msecAnimationBeginTime = null;
            chainFont = _chainFont;
            // Chains of 1 or less keep an empty label string, which Update and Draw test to skip
            // the label. Otherwise the label sits 10 px left of and 20 px above the rectangle's
            // top-left corner.
            if (chain > 1)
            {
                chainStr = chain + " chain";
                chainStrPos = new Vector2(blockRect.Left - 10, blockRect.Top - 20);
                chainStrStartYPos = blockRect.Top - 20;
                chainStrColor = _chainStrColor;
            }
            else
            {
                chainStr = "";
            }

            //花の初期化（連鎖数でばらばるに変える）
            flowerTexture = _flowerTexture;
            flowerRect = new List<Rectangle>();
            flowerRotStart = new List<double>();
            flowerRot = new List<double>();

            // White with alpha 0, so flowers stay invisible until Update sets a fade-in alpha.
            flowerColor = new Color(255, 255, 255, 0);


            // Each flower adds one entry at the same index to flowerRect, flowerRotStart and
            // flowerRot. Chains 1 and 2 get three flowers, 3 and 4 get four, and 5 or any other
            // value (including 0) get five. Size grows from 20 px at chain 1 by 5 px per chain;
            // the default case uses 45 px except for its fifth flower at 40 px.
            switch (chain)
            {
                case (1):
                    // Rectangle X and Y mark where the texture's centre lands, because Draw uses
                    // the centre as origin. This flower sits a fifth of the way into the rectangle
                    // from its top-left corner.
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 5, blockRect.Top + blockRect.Height / 5, 20, 20));
                    flowerRotStart.Add(MathHelper.ToRadians(0));
                    flowerRot.Add(MathHelper.ToRadians(0));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 2, blockRect.Top + blockRect.Height, 20, 20));
                    flowerRotStart.Add(MathHelper.ToRadians(45));
                    flowerRot.Add(MathHelper.ToRadians(45));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width, blockRect.Top + blockRect.Height / 2, 20, 20));
                    flowerRotStart.Add(MathHelper.ToRadians(90));
                    flowerRot.Add(MathHelper.ToRadians(90));
                    break;
                case (2):
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 5, blockRect.Top + blockRect.Height / 5, 25, 25));
                    flowerRotStart.Add(MathHelper.ToRadians(0));
                    flowerRot.Add(MathHelper.ToRadians(0));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 2, blockRect.Top + blockRect.Height, 25, 25));
                    flowerRotStart.Add(MathHelper.ToRadians(45));
                    flowerRot.Add(MathHelper.ToRadians(45));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width, blockRect.Top + blockRect.Height / 2, 25, 25));
                    flowerRotStart.Add(MathHelper.ToRadians(90));
                    flowerRot.Add(MathHelper.ToRadians(90));
                    break;
                case (3):
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 5, blockRect.Top + blockRect.Height / 5, 30, 30));
                    flowerRotStart.Add(MathHelper.ToRadians(0));
                    flowerRot.Add(MathHelper.ToRadians(0));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 2, blockRect.Top + blockRect.Height, 30, 30));
                    flowerRotStart.Add(MathHelper.ToRadians(30));
                    flowerRot.Add(MathHelper.ToRadians(30));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width, blockRect.Top + blockRect.Height / 2, 30, 30));
                    flowerRotStart.Add(MathHelper.ToRadians(60));
                    flowerRot.Add(MathHelper.ToRadians(60));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 3, blockRect.Top + blockRect.Height * 2 / 3, 30, 30));
                    flowerRotStart.Add(MathHelper.ToRadians(90));
                    flowerRot.Add(MathHelper.ToRadians(90));
                    break;
                case (4):
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 5, blockRect.Top + blockRect.Height / 5, 35, 35));
                    flowerRotStart.Add(MathHelper.ToRadians(0));
                    flowerRot.Add(MathHelper.ToRadians(0));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 2, blockRect.Top + blockRect.Height, 35, 35));
                    flowerRotStart.Add(MathHelper.ToRadians(30));
                    flowerRot.Add(MathHelper.ToRadians(30));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width, blockRect.Top + blockRect.Height / 2, 35, 35));
                    flowerRotStart.Add(MathHelper.ToRadians(60));
                    flowerRot.Add(MathHelper.ToRadians(60));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 3, blockRect.Top + blockRect.Height * 2 / 3, 35, 35));
                    flowerRotStart.Add(MathHelper.ToRadians(90));
                    flowerRot.Add(MathHelper.ToRadians(90));
                    break;
                case (5):
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 5, blockRect.Top + blockRect.Height / 5, 40, 40));
                    flowerRotStart.Add(MathHelper.ToRadians(0));
                    flowerRot.Add(MathHelper.ToRadians(0));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 2, blockRect.Top + blockRect.Height, 40, 40));
                    flowerRotStart.Add(MathHelper.ToRadians(25));
                    flowerRot.Add(MathHelper.ToRadians(25));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width, blockRect.Top + blockRect.Height / 2, 40, 40));
                    flowerRotStart.Add(MathHelper.ToRadians(50));
                    flowerRot.Add(MathHelper.ToRadians(50));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 3, blockRect.Top + blockRect.Height * 2 / 3, 40, 40));
                    flowerRotStart.Add(MathHelper.ToRadians(75));
                    flowerRot.Add(MathHelper.ToRadians(75));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width * 4 / 5, blockRect.Top + blockRect.Height / 3, 40, 40));
                    flowerRotStart.Add(MathHelper.ToRadians(90));
                    flowerRot.Add(MathHelper.ToRadians(90));
                    break;
                default:
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 5, blockRect.Top + blockRect.Height / 5, 45, 45));
                    flowerRotStart.Add(MathHelper.ToRadians(0));
                    flowerRot.Add(MathHelper.ToRadians(0));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 2, blockRect.Top + blockRect.Height, 45, 45));
                    flowerRotStart.Add(MathHelper.ToRadians(25));
                    flowerRot.Add(MathHelper.ToRadians(25));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width, blockRect.Top + blockRect.Height / 2, 45, 45));
                    flowerRotStart.Add(MathHelper.ToRadians(50));
                    flowerRot.Add(MathHelper.ToRadians(50));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width / 3, blockRect.Top + blockRect.Height * 2 / 3, 45, 45));
                    flowerRotStart.Add(MathHelper.ToRadians(75));
                    flowerRot.Add(MathHelper.ToRadians(75));
                    flowerRect.Add(new Rectangle(blockRect.Left + blockRect.Width * 4 / 5, blockRect.Top + blockRect.Height / 3, 40, 40));
                    flowerRotStart.Add(MathHelper.ToRadians(90));
                    flowerRot.Add(MathHelper.ToRadians(90));
                    break;
            }

        }

        /// <summary>
        /// totalPuzzleTime is a running clock in milliseconds. All animation follows from its
        /// difference from msecAnimationBeginTime, so calls need not come at a fixed rate.
        /// </summary>
        public void Update(double totalPuzzleTime)
        {
            //アニメーション時間、終了判定
            if (msecAnimationBeginTime == null)
            {
                // The else keeps the first call from setting isEnd.
                msecAnimationBeginTime = totalPuzzleTime;
            }
            else if (totalPuzzleTime - msecAnimationBeginTime > msecAnimationDur)
            {
                // Only sets the flag; the rest of Update still runs on this and later calls.
                isEnd = true;
            }


            //アニメーションの更新時間
            if (msecAnimeUpdateTime == null)
            {
                // The first call returns here, so nothing moves and the flowers stay transparent
                // until the second call.
                msecAnimeUpdateTime = totalPuzzleTime;
                return;
            }

            if (!string.Equals(chainStr,""))
            {
                // Linear rise: at 350 ms elapsed, Y is the start Y minus 50 * 350 / 700 = 25. The
                // next line clamps it so it never goes below Y = 0.
                chainStrPos.Y = (float)(chainStrStartYPos - chainStrPosEnd * (totalPuzzleTime - msecAnimationBeginTime) / msecAnimationDur);
                if (chainStrPos.Y < 0) chainStrPos.Y = 0;
                if (totalPuzzleTime - msecAnimationBeginTime > msecChainStrFadeBeginTime)
                {
                    // Alpha falls linearly from 255 at 200 ms toward 0 at 700 ms; at 450 ms it is
                    // 255 − 255 * 250 / 500 = 127.5, cast to 127.
                    chainStrColor.A = (byte)(255 - 255 * (totalPuzzleTime - msecAnimationBeginTime - msecChainStrFadeBeginTime) / (msecAnimationDur - msecChainStrFadeBeginTime));
                    if (chainStrColor.A < 0) chainStrColor.A = 0; else if (chainStrColor.A > 255) chainStrColor.A = 255;
                }

            }


            byte flowerColorA = 255;
            if (totalPuzzleTime - msecAnimationBeginTime < msecFlowerFadeInEndTime)
            {
                // Fade in: at 50 ms, alpha is 255 * 50 / 100 = 127.5, cast to 127.
                flowerColorA = (byte)((255 * (totalPuzzleTime - msecAnimationBeginTime)) / msecFlowerFadeInEndTime);
            }
            else if (totalPuzzleTime - msecAnimationBeginTime > msecFlowerFadeOutBeginTime)
            {
                // Fade out from 400 to 700 ms: at 550 ms, alpha is 255 − 255 * 150 / 300 = 127.5,
                // cast to 127.
                flowerColorA = (byte)(255 - 255 * ((totalPuzzleTime - msecAnimationBeginTime - msecFlowerFadeOutBeginTime) / (msecAnimationDur - msecFlowerFadeOutBeginTime)));
            }
            flowerColor.A = flowerColorA;

            for (int i = 0; i < flowerRot.Count(); i++)
            {
                // Each flower turns one full 360° circle per 700 ms on top of its own start angle,
                // so at 350 ms a flower that started at 45° is at 225°.
                flowerRot[i] = flowerRotStart[i] + MathHelper.ToRadians((float)(360 * (totalPuzzleTime - (double)msecAnimationBeginTime) / msecAnimationDur));
            }

            // Within this class, this value is only read to tell the first call from later ones.
            msecAnimeUpdateTime = totalPuzzleTime;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            /* 描画 */
            if (!string.Equals(chainStr, ""))
            {
                //連鎖数をチェインフォントで出す
                //blockRectの左上に出す
                spriteBatch.DrawString(chainFont
                    , chainStr
                    , chainStrPos
                    , chainStrColor);

            }

            for (int i = 0; i < flowerRect.Count(); i++)
            {
                // The origin is the texture's centre, so each flower spins in place around the
                // point set in the constructor and is stretched to its rectangle's size.
                spriteBatch.Draw(flowerTexture, flowerRect[i], null, flowerColor, (float)flowerRot[i],new Vector2(flowerTexture.Width/2,flowerTexture.Height/2), SpriteEffects.None, 0);
            }
        }
    }
}
