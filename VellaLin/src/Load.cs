/*
 * Provides the load variant of the slot-selection screen: it supplies the background, five blossom
 * sprites and the prompt text, and the shared base class runs input, fading and drawing. Only
 * slots whose description differs from GameState.Str_NODATA can be chosen, a chosen slot is
 * accepted at once, and the prompt stays unchanged after the choice.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    /// <summary>
    /// 『ゲーム状態ロード』クラス
    /// </summary>
    public class Load : SaveAndLoad
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">Gameクラス</param>
        protected Load(Game game)
            : base(game)
        {
            // The name becomes the prefix of the message passed to End, for example "Load Ended
            // Selected 1".
            gameProgressName = ("Load");
        }

        public Load(Game game, String[] fileDesStr, TimeSpan[] fileDesTime)
            : base(game, fileDesStr, fileDesTime)
        {
            gameProgressName = ("Load");
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// コンテンツ読み込み
        /// </summary>
        protected override void LoadContent()
        {
            backgroundTexture = Game.Content.Load<Texture2D>("load/background");
            flowerTexture = Game.Content.Load<Texture2D>("load/blossom");
            // Each blossom gets its own position, the same 64,64 second vector and a third
            // argument that rises by 1000 per flower; all five share one texture.
            flowers.Add(new Flower(new Vector2(480.0f, 450.0f), new Vector2(64.0f, 64.0f),
                                                                0.0f, flowerTexture));
            flowers.Add(new Flower(new Vector2(680.0f, 480.0f), new Vector2(64.0f, 64.0f),
                                                                1000.0f, flowerTexture));
            flowers.Add(new Flower(new Vector2(740.0f, 360.0f), new Vector2(64.0f, 64.0f),
                                                                2000.0f, flowerTexture));
            flowers.Add(new Flower(new Vector2( 80.0f, 140.0f), new Vector2(64.0f, 64.0f),
                                                                3000.0f, flowerTexture));
            flowers.Add(new Flower(new Vector2(200.0f,  40.0f), new Vector2(64.0f, 64.0f),
                                                                4000.0f, flowerTexture));

            // Set before base.LoadContent, which loads the font that Draw uses to render this
            // text.
            explanation = "ロードするデータを選んでください";
            base.LoadContent();
        }
        /// <summary>
        /// コンテンツ解放処理
        /// </summary>
        protected override void UnloadContent()
        {

            base.UnloadContent();
        }

        /// <summary>
        /// ゲーム状態ロード残り処理
        /// </summary>
        protected override bool confirmSelect()
        {
            // Always true, so any slot that passes canSelect starts the selection display and the
            // later fade-out with no further check.
            return true;
        }
        protected override bool canSelect()
        {
            // A slot holding the empty-slot marker is refused, and the base Update then plays the
            // reject cue instead of selecting it.
            if (fileDesStr[selectedFileNumber].Equals(GameState.Str_NODATA))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        protected override void setNewDes(GameTime gameTime)
        {
            // ロード時は、説明文を変えない。
        }
    }
}
