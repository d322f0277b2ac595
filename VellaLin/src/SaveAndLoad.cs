/*
 * Runs a slot-selection menu shared by the save and load screens. Update waits out a fade-in, then
 * moves a wrapping cursor and asks the subclass, through canSelect and confirmSelect, whether
 * Enter picks the slot. A pick is held on screen for a while before a fade-out, Cancel goes
 * straight to the fade-out, and when the fade-out finishes End is called with a message naming the
 * outcome and slot. Draw renders the background, the subclass's blossoms, the slot frame, the
 * highlight, the slot texts and play times, and then the fade overlay on top. Subclasses provide
 * backgroundTexture, flowers and explanation for Draw.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    /// <summary>
    /// ゲームプログレス『Save』もしくは『Load』の元クラス
    /// </summary>
    public abstract class SaveAndLoad : GameProgress
    {
        /// <summary>
        /// Slot count, taken from the length of the description array; it bounds the cursor
        /// wrap-around and the drawing loop.
        /// </summary>
        private int fileNumber;
        protected String[] fileDesStr;
        protected TimeSpan[] fileDesTime;
        /// <summary>
        /// Cursor index, kept between 0 and fileNumber-1 by the wrap-around in Update.
        /// </summary>
        protected int selectedFileNumber;

        /// <summary>
        /// Decides which End message is sent after the fade-out: true only after a confirmed pick,
        /// and reset by Cancel.
        /// </summary>
        private bool isSelected;

        protected Texture2D backgroundTexture;
        protected Texture2D flowerTexture;
        protected List<Flower> flowers;
        protected Texture2D slotTexture;
        protected Texture2D selectedSlotTexture;
        protected Vector2[] slotPos;

        /// <summary>
        /// All three durations are compared with differences of msecProgressTime, in the same units
        /// as the menu weight below.
        /// </summary>
        private double msecFadeinDur = 1000;
        private double msecFadeoutDur = 1000;
        private double msecSelDispDur = 1000;

        private Texture2D fadeTexture;
        /// <summary>
        /// Null means the phase has not started; a value records the msecProgressTime at which it
        /// began, and either value being set stops further menu input.
        /// </summary>
        private double? msecFadeoutBeginTime;
        private double? msecSelDispBeginTime;

        /// <summary>
        /// Minimum gap after an input that set soundFlag before any key is read again; for example,
        /// a Down at 1500 blocks all keys until 1700.
        /// </summary>
        private static int msecMenuWeightDur = 200;
        protected double? msecMenuWeightBegin;

        private SpriteBatch spriteBatch;

        protected String explanation;
        protected SpriteFont font;
        private Color fontColor;

        protected AudioEngine audio;
        protected WaveBank wave;
        protected SoundBank sound;

        protected SaveAndLoad(Game game)
            : base(game)
        {
            gameProgressName = ("SaveAndLoad");
        }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">Gameクラス</param>
        /// <param name="_fileDesStr">データ概要文字列</param>
        /// <param name="_fileDesTime">データ概要プレイ時間</param>
        public SaveAndLoad(Game game, String[] _fileDesStr, TimeSpan[] _fileDesTime)
            : base(game)
        {
            gameProgressName = ("SaveAndLoad");

            fileDesStr = _fileDesStr;
            fileDesTime = _fileDesTime;
            // Draw indexes fileDesTime with the same indices, so fileDesTime needs an entry for
            // every slot that is not the empty marker.
            fileNumber = fileDesStr.Length;

            selectedFileNumber = 0;

            isSelected = false;

            flowers = new List<Flower>();
            // Sized by the slot count, but LoadContent writes indices 0 to 2, so at least three
            // descriptions are required.
            slotPos = new Vector2[fileNumber];
            msecFadeoutBeginTime = null;
            msecSelDispBeginTime = null;
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Initialize()
        {
            // Loads the XACT engine, wave bank and sound bank from fixed content paths; the cues
            // played in Update come from this sound bank.
            audio = new AudioEngine("Content/witchingIHATOVaudio.xgs");
            wave = new WaveBank(audio, "Content/SE.xwb");
            sound = new SoundBank(audio, "Content/SE.xsb");

            // Applies the volume settings from gameState to the Default and Music categories
            // before any cue plays.
            AudioCategory ac = audio.GetCategory("Default");
            ac.SetVolume(gameState.SEVolume);
            ac = audio.GetCategory("Music");
            ac.SetVolume(gameState.MusicVolume);

            base.Initialize();
        }
        /// <summary>
        /// コンテンツ読み込み
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(base.Game.GraphicsDevice);

            slotTexture = Game.Content.Load<Texture2D>("load/slot");
            selectedSlotTexture = Game.Content.Load<Texture2D>("load/slot_sel");
            // Rows are 170 pixels apart, which matches the 50 plus 120 step of the text loop in
            // Draw.
            slotPos[0] = new Vector2(0.0f, 0.0f);
            slotPos[1] = new Vector2(0.0f, 170.0f);
            slotPos[2] = new Vector2(0.0f, 340.0f);

            fadeTexture = Game.Content.Load<Texture2D>("fadeout");

            font = Game.Content.Load<SpriteFont>("saveAndLoadFont");
            fontColor = new Color(51, 65, 37);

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
        /// ゲーム更新処理
        /// </summary>
        /// <param name="gameTime">ゲーム時間</param>
        public override void Update(GameTime gameTime)
        {
            calcProgressTime(gameTime);

            InputState input = new InputState(GamePad.GetState(PlayerIndex.One), Keyboard.GetState(PlayerIndex.One));

            // Flowers advance on every frame, including during the fades, using the shared
            // progress time.
            flowers.ForEach((E) =>
            {
                E.Update(gameTime, msecProgressTime);
            });

            //　最初の画面表示が始まって、終わったら（キャンセルのフェードアウト中は受け付けない）
            if (msecProgressTime >= msecFadeinDur && msecSelDispBeginTime==null && msecFadeoutBeginTime==null)
            {
                // soundFlag marks that this frame consumed an input, which restarts the menu
                // weight window.
                bool soundFlag = false;
                // The first input is accepted at once because msecMenuWeightBegin starts as null.
                if (msecMenuWeightBegin == null
                    || msecProgressTime - (double)msecMenuWeightBegin >= msecMenuWeightDur)
                {
                    // 下矢印が押されていたら、下に移動
                    if (input.doDown)
                    {
                        sound.PlayCue("move");
                        soundFlag = true;
                        selectedFileNumber++;
                        // Wrap-around: with three slots, Down from index 2 returns to 0, and Up
                        // from 0 goes to 2.
                        if (selectedFileNumber >= fileNumber)
                        {
                            selectedFileNumber = 0;
                        }
                    }
                    // 上矢印が押されていたら、上に移動
                    if (input.doUp)
                    {
                        sound.PlayCue("move");
                        soundFlag = true;
                        selectedFileNumber--;
                        if (selectedFileNumber < 0)
                        {
                            selectedFileNumber = fileNumber - 1;
                        }
                    }
                    // 決定キー
                    if (input.doEnter)
                    {
                        // 押しっぱなしは駄目
                        if (canEnter)
                        {
                            // soundFlag is set even when the slot is refused, so a reject also
                            // starts the input delay.
                            soundFlag = true;

                            // canSelect filters the slot; if confirmSelect then declines, the menu
                            // stays active and only the cue has played.
                            if (canSelect())
                            {
                                sound.PlayCue("sel");
                                // 所定のファイル形式ならば、ロード
                                if (confirmSelect())
                                {
                                    isSelected = true;

                                    msecSelDispBeginTime = msecProgressTime;

                                    setNewDes(gameTime);
                                }
                            }
                            else
                            {
                                sound.PlayCue("cursor3b");
                            }
                            // Cleared after any Enter handling so a held key does not repeat; it
                            // is set again in a frame where Enter is not pressed.
                            canEnter = false;
                        }
                    }
                    else
                    {
                        canEnter = true;
                    }
                    // キャンセルキー
                    if (input.doCancel)
                    {
                        // Cancel is checked after Enter, so pressing both in one frame clears
                        // isSelected and starts the fade-out, which then ends as a cancel.
                        soundFlag = true;
                        isSelected = false;
                        msecFadeoutBeginTime = msecProgressTime;
                    }

                    if (!input.doEnter)
                    {
                        canEnter = true;
                    }

                    // 音が再生されたならば、発生時刻記録を行って、先の発生へ備える
                    if (soundFlag)
                    {
                        msecMenuWeightBegin = msecProgressTime;
                    }
                }
            }

            // A confirmed pick is shown for msecSelDispDur before the fade-out begins; a fade-out
            // already started by Cancel is not restarted.
            if (msecSelDispBeginTime != null && msecFadeoutBeginTime == null)
            {
                if (msecProgressTime - (double)msecSelDispBeginTime >= msecSelDispDur)
                {
                    msecFadeoutBeginTime = msecProgressTime;
                }
            }

            if (msecFadeoutBeginTime != null)
            {
                // Once the fade-out is complete, End receives the progress name plus either the
                // selected index or the cancel text; the check is repeated on every later Update.
                if (msecProgressTime - (double)msecFadeoutBeginTime >= msecFadeoutDur)
                {
                    if (isSelected)
                    {
                        End(gameProgressName + " Ended Selected " + selectedFileNumber);
                    }
                    else
                    {
                        End(gameProgressName + " Ended Canseld");
                    }
                }
            }

            // XNA expects AudioEngine.Update to be called every frame so that cue playback is
            // processed.
            audio.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// 描画
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // NonPremultiplied blending lets the alpha in the fade colors below set the overlay
            // transparency directly.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // 画面クリア
            base.Game.GraphicsDevice.Clear(Color.White);

            // 背景描画
            spriteBatch.Draw(backgroundTexture, new Vector2(0, 0), Color.White);

            flowers.ForEach((E) =>
            {
                // Each flower is rotated by RadFlowerAngle around OPosition at scale 1.
                spriteBatch.Draw(E.texture, E.Position, null, Color.White, E.RadFlowerAngle, E.OPosition, 1.0f, SpriteEffects.None, 0);
            });

            // The slot frame is one full-screen texture, and only the highlight moves, to the
            // slotPos entry of the cursor.
            spriteBatch.Draw(slotTexture, new Vector2(0, 0), Color.White);
            spriteBatch.Draw(selectedSlotTexture, slotPos[selectedFileNumber], Color.White);

            //説明文描画
            spriteBatch.DrawString(font, explanation, new Vector2(20, 25), fontColor);

            // Each slot takes 170 pixels: its name at the row start, the play time 50 below, then
            // 120 more to the next row, matching the slotPos spacing.
            Vector2 currentPos = new Vector2(150, 110);
            // 処理画面一覧描画
            Color color;
            for (int i = 0; i < fileNumber; i++)
            {
                if (i == selectedFileNumber)
                {
                    color = new Color(40, 70, 40);
                }
                else
                {
                    color = new Color(100, 150, 100);
                }
                spriteBatch.DrawString(font, fileDesStr[i], currentPos, color);
                currentPos.Y += 50;
                // Empty slots show only the marker text and no play time.
                if (!fileDesStr[i].Equals(GameState.Str_NODATA))
                {
                    String tempStr="";
                    //ゲーム内時間(時間数が100を超えていない間は00:00:00表示。
                    //100を超えると000:00:00表示)
                    if (fileDesTime[i].Days * 24 + fileDesTime[i].Hours < 100)
                    {
                        tempStr = String.Format("{0:00}:{1:00}:{2:00}",
                                   fileDesTime[i].Days * 24 + fileDesTime[i].Hours,
                                   fileDesTime[i].Minutes, fileDesTime[i].Seconds);
                        
                    }
                    else
                    {
                        
                        tempStr = String.Format("{0:000}:{1:00}:{2:00}",
                                                fileDesTime[i].Days * 24 + fileDesTime[i].Hours,
                                                fileDesTime[i].Minutes, fileDesTime[i].Seconds);
                    }
                    spriteBatch.DrawString(font, tempStr,
                                            currentPos, color);
                }
                currentPos.Y += 120;
            }

            // フェードイン
            if (msecProgressTime < msecFadeinDur)
            {
                // The overlay starts opaque and clears linearly: at 250, alpha is 0.25 and the
                // overlay alpha byte is 191.
                double alpha = msecProgressTime / msecFadeinDur;
                Color col = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * (1.0 - alpha)));
                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), col);
            }
            // フェードアウト
            if (msecFadeoutBeginTime != null)
            {
                // This mirrors the fade-in: 500 after the fade-out began, the overlay alpha byte
                // is 127, and it rises toward 255.
                double alpha = (msecProgressTime - (double)msecFadeoutBeginTime) / msecFadeoutDur;
                Color col = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * alpha));
                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), col);
            }

            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// canSelect decides whether the cursor slot may be chosen, confirmSelect gives a final yes
        /// before the selection display starts, and setNewDes runs right after a confirmed pick so
        /// the subclass can change the shown text.
        /// </summary>
        protected abstract bool canSelect();
        protected abstract bool confirmSelect();
        protected abstract void setNewDes(GameTime gameTime);
    }
}
