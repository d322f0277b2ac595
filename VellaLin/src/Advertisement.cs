/*
 * Shows a full-screen advertisement image and waits for the confirm input before ending the scene.
 * For the first second the image fades in, and after confirm it fades out over one second. Update
 * starts the fade-out once confirm is pressed, and only if input is currently accepted. It plays a
 * selection sound, stamps the start time, and calls End when the fade-out has run its full length.
 * Draw reads that same timestamp to size the fade overlay, so both methods must agree on the time
 * values shared through the base class.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace VellaLin
{
    public class Advertisement : GameProgress
    {
        //ステージ背景
        Texture2D backgroundTexture;

        //フェード
        Texture2D fadeTexture;

        //フェードタイム
        private double msecFadeinDur = 1000;
        /// <summary>
        /// Used both by Update to decide when to end the scene and by Draw to compute fade-out
        /// opacity, so changing it keeps the two in step.
        /// </summary>
        private double msecFadeoutDur = 1000;


        //フェードアウトを開始した時刻
        private double? msecFadeoutBeginTime;

        //描画用
        SpriteBatch spriteBatch;

        //音再生用
        AudioEngine audio;     // サウンドの管理に使うAudioEngineクラス
        /// <summary>
        /// The two banks are separate so sound effects and music can be loaded from different
        /// files; the Default and Music categories set in Initialize govern their volumes.
        /// </summary>
        WaveBank waveSE;       // SE用WaveBankクラス
        WaveBank waveBGM;      // BGM用WaveBankクラス
        SoundBank soundSE;     // SE用SoundBankクラス
        SoundBank soundBGM;    // BGM用SoundBankクラス

        //コンストラクタ
        public Advertisement(Game game)
            : base(game)
        {
            this.gameProgressName = "Advertisement";
            // Null means no fade-out is running; Update and Draw both branch on HasValue.
            this.msecFadeoutBeginTime = null;
        }//Advertisement()

        /// <summary>
        /// ステージに必要なAssetのビルド、GameProgressのInitializeメソッドのオーバーライド
        /// </summary>
        public override void Initialize()
        {
            //ステージに必要なAssetのビルド
            audio = new AudioEngine("Content/witchingIHATOVaudio.xgs");
            waveSE = new WaveBank(audio, "Content/SE.xwb");
            waveBGM = new WaveBank(audio, "Content/BGM.xwb");
            soundSE = new SoundBank(audio, "Content/SE.xsb");
            soundBGM = new SoundBank(audio, "Content/BGM.xsb");
            // One engine update after creating the banks, before categories are queried and any
            // cue is played.
            audio.Update();

            //Defaultカテゴリのボリュームレベル
            AudioCategory categoryDefault = audio.GetCategory("Default");
            // Sound effect and music volumes are copied from gameState only here, so a volume
            // change takes effect the next time Initialize runs.
            categoryDefault.SetVolume(gameState.SEVolume);

            //Musicカテゴリのボリュームレベル
            AudioCategory categoryMusic = audio.GetCategory("Music");
            categoryMusic.SetVolume(gameState.MusicVolume);

            base.Initialize();
        }//Initialize()

        /// <summary>
        /// 画像の取得
        /// </summary>
        protected override void LoadContent()
        {
            //spriteBatchの初期化
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);

            //背景の取得
            backgroundTexture = Game.Content.Load<Texture2D>("advertisement/background");

            //フェードの取得
            fadeTexture = Game.Content.Load<Texture2D>("fadeout");

            base.LoadContent();
        }//LoadContent()

        /// <summary>
        /// Contentオブジェクトの解放
        /// </summary>
        protected override void UnloadContent()
        {
            base.UnloadContent();
        }//UnloadContent()

        /// <summary>
        /// 宣伝活動の動き
        /// </summary>
        /// <param name="gameTime">経過時間</param>
        public override void Update(GameTime gameTime)
        {
            //経過時間の計算とキー入力取得
            calcProgressTime(gameTime);
            // Input is read from player one's gamepad and keyboard together each frame.
            InputState inputState =
                new InputState(GamePad.GetState(PlayerIndex.One)
                                , Keyboard.GetState(PlayerIndex.One));

            //フェードアウト開始フラグが立っていない場合
            if (!msecFadeoutBeginTime.HasValue)
            {
                //決定ボタンが押された場合
                if (inputState.doEnter)
                {
                    //入力受付中ならば
                    if (canEnter)
                    {
                        // Only reached while no fade-out is running and input is accepted, so
                        // holding confirm cannot queue the cue again.
                        soundSE.PlayCue("sel");//選択音のキューのSEを鳴らす
                        // Stamping the base class's elapsed time lets Update and Draw measure
                        // fade-out progress from this moment.
                        msecFadeoutBeginTime = msecProgressTime;//今の経過時間をフェードアウト開始時刻に設定
                    }//if
                }//if
                //決定ボタンが押されてない場合
                else
                {
                    //入力受付開始
                    canEnter = true;
                }//else
            }//if

            //決定ボタンが押されていない場合
            if (!inputState.doEnter)
            {
                //入力受付開始
                canEnter = true;
            }//if

            //フェードアウト開始フラグが立っている場合
            if (msecFadeoutBeginTime.HasValue)
            {
                //フェードアウトが終了した場合
                if ((msecProgressTime - msecFadeoutBeginTime) >= msecFadeoutDur)
                {
                    // For example, a fade started at 3200 ms ends the scene on the first update at
                    // or after 4200 ms.
                    End("Advertisement Ended");
                }//if
            }//if

            //オーディオ
            audio.Update();

            base.Update(gameTime);

        }//Update()

        /// <summary>
        /// 宣伝活動の表示
        /// </summary>
        /// <param name="gameTime">(インターフェイスを満たすために必要な引数)</param>
        public override void Draw(GameTime gameTime)
        {
            //画面の塗りつぶし
            Game.GraphicsDevice.Clear(Color.Blue);

            //描画の始め
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            //背景の表示
            spriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            //フェードインの表示
            if (msecProgressTime < msecFadeinDur)
            {
                // Fade-in runs on total scene time; at 250 ms progress is 0.25 and alpha is
                // (byte)(255 × 0.75) = 191, so the overlay thins from opaque to clear.
                double progress = msecProgressTime / msecFadeinDur;//フェードインの経過時間

                //フェードインの描画
                Color color = new Color((byte)255
                                        , (byte)255
                                        , (byte)255
                                        , (byte)(255 * (1 - progress)));
                // NonPremultiplied blending lets the white tint's alpha alone set how much of the
                // overlay covers the background.
                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), color);
            }

            //フェードアウトが開始されている場合
            if (msecFadeoutBeginTime.HasValue)
            {
                // Opacity grows with time since confirm; 500 ms in gives 0.5 and alpha (byte)127.5
                // = 127.
                double progress = (msecProgressTime - msecFadeoutBeginTime.Value) / msecFadeoutDur;//フェードアウトの経過時間

                //フェードアウトの描画
                Color color = new Color((byte)255
                                        , (byte)255
                                        , (byte)255
                                        , (byte)(255 * progress));
                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), color);
            }

            //描画の終了
            spriteBatch.End();

            base.Draw(gameTime);
        }//Draw()

        /// <summary>
        /// (シーン切り替え時のイニシャライザ)
        /// </summary>
        public override void Begin()
        {
            // Clearing the timestamp on re-entry stops the scene from ending on its first update.
            this.msecFadeoutBeginTime = null;
            base.Begin();            
        }
    }
}
