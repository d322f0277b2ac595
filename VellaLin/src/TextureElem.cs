/*
 * Builds a tree of sprites whose screen position, rotation and visibility are recomputed each
 * frame from their parent's values and the elapsed time. Update computes this element's global
 * values through three replaceable delegates, then passes them down to every child. Draw then
 * renders the tree, optionally mirrored horizontally across an 800-pixel width. Draw relies on the
 * positions and angles stored by the latest Update, so Update must run first.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VellaLin
{
    public class TextureElem
    {
        /// <summary>
        /// May be null, in which case the element draws nothing itself but still positions and
        /// draws its children, acting as a group node.
        /// </summary>
        private Texture2D texture;
        private Vector2 basePosition;
        private Vector2 globalPosition;
        private Vector2 rotationOrigin;
        private float rotationRad;
        /// <summary>
        /// Default 0.5 is passed to SpriteBatch.Draw.
        /// </summary>
        private float layerDepth;
        private List<TextureElem> childElems;
        private bool visible;

        /// <summary>
        /// Takes the parent's global position and milliseconds elapsed, and returns this element's
        /// global position.
        /// </summary>
        private Func<Vector2, double, Vector2> calcPosition;
        private Func<float, double, float> calcRad;
        private Func<double, bool> calcVisible;

        public TextureElem(Texture2D Texture)
        {
            // テクスチャの保持
            texture = Texture;
            // 子要素のリスト
            childElems = new List<TextureElem>();

            //各動作のメソッドの初期化
            basePosition = Vector2.Zero;
            // The lambda reads the basePosition field at call time, so later BasePosition
            // assignments still take effect.
            calcPosition = (ppos, msecProgesssTime) => ppos + basePosition;
            calcRad = (prad, msecProgesssTime) => prad;
            calcVisible = (msecProgesssTime) => true;

            //描画レイヤー深度の初期化
            layerDepth = 0.5f;

            //回転の初期化
            rotationOrigin = Vector2.Zero;
            rotationRad = 0;

            //表示・非表示の初期化
            visible = true;
        }

        /// <summary>
        /// 基本位置座標
        /// </summary>
        public Vector2 BasePosition
        {
            get { return basePosition; }
            set { basePosition = value; }
        }

        /// <summary>
        /// 位置座標を決定する処理
        /// </summary>
        public Func<Vector2, double, Vector2> CalcPosition
        {
            // A replacement delegate ignores BasePosition unless it reads it itself.
            set { calcPosition = value; }
        }

        public Func<float, double, float> CalcRad
        {
            set { calcRad = value; }
        }

        public Func<double, bool> CalcVisible
        {
            set { calcVisible = value; }
        }

        /// <summary>
        /// 描画レイヤー深度を設定
        /// </summary>
        public float LayerDepth
        {
            set { layerDepth = value; }
        }

        /// <summary>
        /// In texture pixels; Draw adds it to the global position so that, unrotated, the texture's
        /// top-left sits at the global position.
        /// </summary>
        public Vector2 RotationOrigin
        {
            get { return rotationOrigin; }
            set { rotationOrigin = value; }
        }

        /// <summary>
        /// Update, Draw and initBeh recurse through children without checks, so the tree must not
        /// contain a cycle, and an element added twice is updated and drawn twice.
        /// </summary>
        public void AddChildElem(TextureElem Elem)
        {
            childElems.Add(Elem);
        }

        /// <summary>
        /// 位置と回転の動作をデフォルトへ戻す
        /// </summary>
        public void initBeh()
        {
            // Visibility is not reset here; a custom CalcVisible stays in force.
            calcPosition = (ppos, msecProgesssTime) => ppos + basePosition;
            calcRad = (prad, msecProgesssTime) => prad;

            // 子要素も同様に戻す
            childElems.ForEach(E => { E.initBeh(); });
        }

        /// <summary>
        /// 更新処理のメソッド
        /// </summary>
        /// <param name="parentPosition">親座標</param>
        /// <param name="parentRad">親Radian</param>
        /// <param name="msecProgressTime">経過時間(ミリ秒)</param>
        public void Update(Vector2 parentPosition, float parentRad, double msecProgressTime)
        {
            globalPosition = calcPosition(parentPosition, msecProgressTime);
            rotationRad = calcRad(parentRad, msecProgressTime);
            // Visibility is not inherited: a hidden parent still updates and draws its children.
            visible = calcVisible(msecProgressTime);

            // 子要素の更新
            childElems.ForEach(E => { E.Update(globalPosition, rotationRad, msecProgressTime); });
        }
        //描画処理のメソッド
        public void Draw(SpriteBatch drawer, bool isFlip)//isFlipは左右反転処理のフラグ
        {
            //基本描画処理
            if ((texture != null) && (visible))
            {
                // Mirroring example with texture width 100 and global X 50 gives pos.X 650 (800 −
                // 50 − 100). Origin X 20 mirrors to 80, and drawing at 730 about origin 80 covers
                // 650–750, the mirror image of 50–150. The rotation is negated so it turns the
                // opposite way.
                if (isFlip)
                {
                    //左右反転処理
                    Vector2 pos = new Vector2(800 - globalPosition.X - texture.Width, globalPosition.Y);
                    Vector2 orign = new Vector2(texture.Width - RotationOrigin.X, RotationOrigin.Y);
                    float rad = -rotationRad;
                    drawer.Draw(texture,
                                pos + orign,//左右反転した位置
                                null,
                                Color.White,
                                rad,//左右反転した回転角
                                orign, //左右反転した基準点
                                1.0f,//等倍
                                SpriteEffects.FlipHorizontally,
                                layerDepth
                              );
                }
                else
                {
                    // Position plus origin, drawn about that origin, keeps the top-left at
                    // globalPosition when the rotation is zero.
                    drawer.Draw(texture,
                                globalPosition + rotationOrigin,//位置
                                null,
                                Color.White,
                                rotationRad,//回転の角度
                                rotationOrigin,//回転の軸
                                1.0f,//等倍
                                SpriteEffects.None,
                                layerDepth
                              );
                }
            }

            //子要素の描画
            childElems.ForEach(E => { E.Draw(drawer, isFlip); });
        }
    }
}
