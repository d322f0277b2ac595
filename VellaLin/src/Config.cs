/*
 * Runs the settings screen, where the player toggles fullscreen and sets music and sound-effect
 * volume. Update reads pad and keyboard input each frame once the fade-in has finished. It moves a
 * four-entry cursor, applies changes straight to gameState and the audio categories, and starts a
 * fade-out on Exit or Cancel. Once the fade-out has run its full time, the background music stops
 * and End reports whether to return to the start screen or the map. Draw renders the background,
 * rotating flowers, cursor, fullscreen marker and volume bars, then lays the fade overlays on top.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace VellaLin
{
    /// <summary>
    /// This is a game component that performs config (設定、コンフィグ).
    /// </summary>
    public class Config : GameProgress
    {
        /// <summary>
        /// Cursor sprite positions indexed by the integer value of the cursor enum, so the four
        /// entries must stay in the same order as its four values.
        /// </summary>
        protected static Vector2[] cursorPoss = new Vector2[]{
            new Vector2(128.0f, 135.0f), new Vector2(169.0f, 278.0f), new Vector2(169.0f, 335.0f), new Vector2( 128.0f, 435 ) };

        /// <summary>
        /// Marker positions for the fullscreen choice: entry 0 is drawn when fullscreen is on and
        /// entry 1 when windowed.
        /// </summary>
        protected static Vector2[] roundPos = new Vector2[]{
            new Vector2( 415.0f, 133.0f ), new Vector2( 509.0f, 133.0f ) };

        /// <summary>
        /// Only Left, Top and Width are read; Width divided by maxVolumeCount gives the step
        /// between bar segments, 220 / 20 = 11 pixels.
        /// </summary>
        protected static Rectangle musicBarRect =
            new Rectangle( 368, 290, 220, 25 );
        protected static Rectangle SEBarRect =
            new Rectangle( 368, 345, 220, 25);

        /// <summary>
        /// Lockout in milliseconds after any cursor or value change; input is ignored until this
        /// much progress time has passed.
        /// </summary>
        private static int msecMenuWeightDur = 200;

        protected static int maxVolumeCount = 20;      // 音量の最大値を20とする

        /// <summary>
        /// All three durations are in milliseconds of msecProgressTime, the time since this screen
        /// began.
        /// </summary>
        private double msecFadeinDur = 1.0 * 1000.0;
        private double msecFadeoutDur = 1.0 * 1000.0;
        private double msecSelDispDur = 1.0 * 1000.0;

        protected Texture2D backgroundTexture;
        protected Texture2D flowerTexture;
        protected List<Flower> flowers;
        protected Texture2D cursorTexture;
        protected Texture2D roundTexture;
        protected Texture2D barTexture;
        Texture2D fadeTexture;              // フェイド効果に使うテクスチャ

        private double? msecFadeoutBeginTime;    // Config::Drawのフェイド効果を行っている時は値を設定
        private double? msecSelDispBeginTime = default( double? );
        /// <summary>
        /// Null until the first menu move; afterwards holds the progress time of the latest move
        /// and drives the 200 ms lockout.
        /// </summary>
        protected double? msecMenuWeightBegin;

        private SpriteBatch spriteBatch;

        protected bool fromStart;       // true : go back to start, false : go back to map

        GraphicsDeviceManager graphicsDeviceManager;
        /// <summary>
        /// Declaration order is relied on: Update steps the cursor by integer arithmetic and Draw
        /// uses the value as an index into cursorPoss.
        /// </summary>
        protected enum cursor {
            CURSOR_FULLSCREEN, CURSOR_MUSIC, CURSOR_SE, CURSOR_EXIT };

        protected cursor cursorPos;

        /// <summary>
        /// Volume in steps from 0 to maxVolumeCount; gameState stores the same value as a fraction
        /// from 0 to 1.
        /// </summary>
        protected int musicVolumeCount;
        protected int seVolumeCount;

        // 音楽
        protected AudioEngine audio;
        protected WaveBank waveSE;
        protected WaveBank waveZingle;
        protected WaveBank waveBGM;
        protected SoundBank soundSE;
        protected SoundBank soundZingle;
        protected SoundBank soundBGM;
        protected Cue cueBGM;

        /// <summary>
        /// Sets only the screen name; every other field keeps its default.
        /// </summary>
        protected Config( Game game ) : base( game ) {
            gameProgressName = "Config";
        }

        /// <summary>
        /// Starts the cursor on the fullscreen row with no fade-out pending; fromStart picks which
        /// End message is sent on exit.
        /// </summary>
        public Config(Game game, bool _fromStart, GraphicsDeviceManager _manager ) : base(game) {
            gameProgressName = "Config";
            fromStart = _fromStart;
            cursorPos = cursor.CURSOR_FULLSCREEN;
            graphicsDeviceManager = _manager;
            flowers = new List<Flower>();

            msecFadeoutBeginTime = default( double? );
            msecSelDispBeginTime = default( double? );
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize() {
            // Builds the audio engine and its wave and sound banks, then restores the saved
            // volumes before the background music starts.
            audio = new AudioEngine("Content/witchingIHATOVaudio.xgs");
            waveSE = new WaveBank(audio, "Content/SE.xwb");
            waveZingle = new WaveBank(audio, "Content/ZINGLE.xwb");
            waveBGM = new WaveBank(audio, "Content/BGM.xwb");
            soundSE = new SoundBank(audio, "Content/SE.xsb");
            soundZingle = new SoundBank(audio, "Content/ZINGLE.xsb");
            soundBGM = new SoundBank(audio, "Content/BGM.xsb");
            // The engine is updated once before its categories are read, and Update repeats this
            // every frame.
            audio.Update();
            // Sound effects use the "Default" category and music the "Music" category; the volume
            // handlers below write to the same two.
            AudioCategory tempCategory = audio.GetCategory("Default");
            tempCategory.SetVolume(gameState.SEVolume);
            tempCategory = audio.GetCategory("Music");
            tempCategory.SetVolume(gameState.MusicVolume);
            // The cue is kept in a field so that Update can stop it when the screen ends.
            cueBGM = soundBGM.GetCue("kakushitu");
            cueBGM.Play();
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent() {
            // Loads the textures and places eight flowers, four at x 57 and four at x 738, with y
            // values 50, 210, 370 and 530.
            spriteBatch = new SpriteBatch( Game.GraphicsDevice );
            backgroundTexture = Game.Content.Load< Texture2D >( "config/background" );
            flowerTexture = Game.Content.Load< Texture2D >( "config/blossom" );

            flowers.Add(new Flower(new Vector2(57.0f, 50.0f), new Vector2(35.0f, 35.0f),
                0, flowerTexture));
            flowers.Add(new Flower(new Vector2(57.0f, 210.0f), new Vector2(35.0f, 35.0f),
                0, flowerTexture));

            flowers.Add( new Flower( new Vector2( 57.0f, 370.0f ), new Vector2( 35.0f, 35.0f ),
                0, flowerTexture ) );

            flowers.Add( new Flower( new Vector2( 57.0f, 530.0f ), new Vector2( 35.0f, 35.0f ),
                0, flowerTexture ) );

            flowers.Add( new Flower( new Vector2( 738.0f, 50.0f ), new Vector2( 35.0f, 35.0f ),
                0, flowerTexture ) );

            flowers.Add( new Flower( new Vector2( 738.0f, 210.0f ), new Vector2( 35.0f, 35.0f ),
                0, flowerTexture ) );

            flowers.Add( new Flower( new Vector2( 738.0f, 370.0f ), new Vector2( 35.0f, 35.0f ),
                0, flowerTexture ) );

            flowers.Add( new Flower( new Vector2( 738.0f, 530.0f ), new Vector2( 35.0f, 35.0f ),
                0, flowerTexture ) );

            cursorTexture = Game.Content.Load< Texture2D >( "config/cursor" );

            roundTexture = Game.Content.Load< Texture2D >( "config/round" );
            barTexture = Game.Content.Load< Texture2D >( "config/bar" );
            // The cast truncates: a saved volume of 0.75 gives 15 steps, and 0.72 gives 14.4,
            // which becomes 14.
            musicVolumeCount = (int)( gameState.MusicVolume * maxVolumeCount );
            seVolumeCount = (int)( gameState.SEVolume * maxVolumeCount );
            fadeTexture = Game.Content.Load<Texture2D>("fadeout");
            base.LoadContent();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent() {
            base.UnloadContent();
        }

        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update( GameTime gameTime ) {
            // Refreshes msecProgressTime, which every timing check below compares against.
            calcProgressTime( gameTime );

            InputState inputState = new InputState( GamePad.GetState( PlayerIndex.One ), Keyboard.GetState( PlayerIndex.One ) );

            // Flowers animate on every frame, including during the fades.
            flowers.ForEach( delegate( Flower E ) { E.Update( gameTime, msecProgressTime ); } );
            
            // Input is ignored during the first second, while the fade-in overlay is still
            // visible.
            if( msecProgressTime >= msecFadeinDur ) {
                // While a selection display time is set or the fade-out runs, menu input is
                // ignored; the block after the menu starts the fade-out once msecSelDispDur has
                // passed.
                if( !( msecSelDispBeginTime != default( double? ) ) && msecFadeoutBeginTime == default( double? ) ) {
                    // With a null msecMenuWeightBegin the lifted comparison is false, so input is
                    // accepted; after a move at 1500 ms, the next one is accepted at 1700 ms.
                    if ( !( msecMenuWeightBegin != default(double?)
                        && msecProgressTime - msecMenuWeightBegin < msecMenuWeightDur ) ) 
                    {
                        // 重複しての移動を抑制する
                        bool doMenuMove = false;

                        if ( inputState.doDown )    // 下に移動
                        {
                            soundSE.PlayCue("move");
                            doMenuMove = true;
                            // Wraps around: Down on Exit goes to Fullscreen, and Up on Fullscreen
                            // goes to Exit.
                            if ( cursorPos < cursor.CURSOR_EXIT ) {
                                cursorPos = (cursor)( (int)cursorPos + 1 ); // 列挙型演算はキャスト問題なし
                            }
                            else {
                                cursorPos = cursor.CURSOR_FULLSCREEN;   // 一番下だったら一番上に移動
                            }
                        }


                        // Handled separately from Down, so pressing both in one frame moves down
                        // and back and plays the sound twice.
                        if ( inputState.doUp )      // 上に移動
                        {
                            soundSE.PlayCue("move");
                            doMenuMove = true;
                            if ( cursorPos > cursor.CURSOR_FULLSCREEN ) {
                                cursorPos = (cursor)( (int)cursorPos - 1 );
                            }
                            else {
                                cursorPos = cursor.CURSOR_EXIT;
                            }
                        }

                        // Right switches fullscreen off, while Left switches it on; the flag is
                        // checked first so ToggleFullScreen is called only when the state actually
                        // changes.
                        if ( inputState.doRight )   // 右に移動
                        {
                            doMenuMove = true;
                            switch ( cursorPos ) {
                                case cursor.CURSOR_FULLSCREEN:
                                    if ( gameState.IsFullScreen ) {
                                        soundSE.PlayCue("move");
                                        gameState.IsFullScreen = false;
                                        graphicsDeviceManager.ToggleFullScreen();
                                    }
                                    break;
                                case cursor.CURSOR_MUSIC:
                                    // Clamps at maxVolumeCount without a sound, but the category
                                    // volume is still written again.
                                    if ( musicVolumeCount < maxVolumeCount ) {
                                        soundSE.PlayCue("move");
                                        ++musicVolumeCount;
                                    }
                                    else {
                                        musicVolumeCount = maxVolumeCount;
                                    }
                                    // Converts steps to a fraction, for example 15 / 20.0 = 0.75,
                                    // saved in gameState and applied to the "Music" category at
                                    // once.
                                    gameState.MusicVolume = musicVolumeCount / (float)maxVolumeCount;
                                    AudioCategory tempCategory = audio.GetCategory("Music");
                                    tempCategory.SetVolume(gameState.MusicVolume);
                                    break;
                                case cursor.CURSOR_SE:
                                    if ( seVolumeCount < maxVolumeCount ) {
                                        soundSE.PlayCue("move");
                                        ++seVolumeCount;
                                    }
                                    else {
                                        seVolumeCount = maxVolumeCount;
                                    }
                                    // Same conversion for sound effects, applied to the "Default"
                                    // category that the menu cues play through.
                                    gameState.SEVolume = seVolumeCount / (float)maxVolumeCount;
                                    AudioCategory tempCategory1 = audio.GetCategory("Default");
                                    tempCategory1.SetVolume(gameState.SEVolume);
                                    break;
                            }
                        }

                        if ( inputState.doLeft )   // 左に移動
                        {
                            doMenuMove = true;
                            switch ( cursorPos ) {
                                case cursor.CURSOR_FULLSCREEN:
                                    if ( !( gameState.IsFullScreen ) ) {
                                        soundSE.PlayCue("move");
                                        gameState.IsFullScreen = true;
                                        graphicsDeviceManager.ToggleFullScreen();
                                    }
                                    break;
                                case cursor.CURSOR_MUSIC:
                                    // Clamps at zero; a count of 0 sets a volume of 0.0.
                                    if ( 0 < musicVolumeCount ) {
                                        soundSE.PlayCue("move");
                                        --musicVolumeCount;
                                    }
                                    else {
                                        musicVolumeCount = 0;
                                    }
                                    gameState.MusicVolume = musicVolumeCount / (float)maxVolumeCount;
                                    AudioCategory tempCategory = audio.GetCategory("Music");
                                    tempCategory.SetVolume(gameState.MusicVolume);
                                    break;
                                case cursor.CURSOR_SE:
                                    if ( 0 < seVolumeCount ) {
                                        soundSE.PlayCue("move");
                                        --seVolumeCount;
                                    }
                                    else {
                                        seVolumeCount = 0;
                                    }
                                    gameState.SEVolume = seVolumeCount / (float)maxVolumeCount;
                                    AudioCategory tempCategory1 = audio.GetCategory("Default");
                                    tempCategory1.SetVolume(gameState.SEVolume);
                                    break;
                            }
                        }

                        // Only the Exit row reacts to Enter; the other rows change with Left and
                        // Right instead.
                        if ( inputState.doEnter && canEnter )   // 選択
                        {
                            if ( cursorPos == cursor.CURSOR_EXIT ) {
                                soundSE.PlayCue("sel");
                                msecFadeoutBeginTime = msecProgressTime;
                            }
                        }

                        // Cancel leaves from any row, starting the same fade-out as Exit.
                        if ( inputState.doCancel )      // コンフィグ画面から出る
                        {
                            soundSE.PlayCue("sel");
                            msecFadeoutBeginTime = msecProgressTime;
                        }

                        // canEnter turns true on any frame here where Enter is not held, which
                        // lets a later Enter press select.
                        if ( !inputState.doEnter ) {
                            canEnter = true;
                        }

                        // The lockout starts from the frame of the move, not from when the key is
                        // released.
                        if ( doMenuMove ) {
                            msecMenuWeightBegin = msecProgressTime;
                        }
                    }

                }
            }

            if ( msecSelDispBeginTime != default( double? ) && msecFadeoutBeginTime == default( double? ) ) {
                if( msecProgressTime - msecSelDispBeginTime >= msecSelDispDur ) {
                    msecFadeoutBeginTime = msecProgressTime;
                }
            }

            // The screen ends only once the full fade-out time has passed, so the player sees the
            // fade to the overlay colour first.
            if ( msecFadeoutBeginTime != default( double? ) ) {
                if( msecProgressTime - msecFadeoutBeginTime >= msecFadeoutDur ) {
                    // AsAuthored lets the cue stop as its sound bank defines, not cut off
                    // abruptly.
                    cueBGM.Stop(AudioStopOptions.AsAuthored);
                    // The message tells the listener of End where to go next: the start screen or
                    // the map.
                    if ( fromStart ) {
                        End( gameProgressName + " Ended Start" );
                    }
                    else {
                        End( gameProgressName + " Ended Map" );
                    }
                }
            }
            // Called every frame so the engine processes the cue and volume changes made above.
            audio.Update();
            base.Update( gameTime );
        }

        /// <summary>
        /// Called when the game component should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw( GameTime gameTime ) {
            // NonPremultiplied blending is needed for the overlays, whose alpha is set through the
            // colour passed in.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            base.Game.GraphicsDevice.Clear( Color.White );
            spriteBatch.Draw( backgroundTexture, new Vector2( 0.0f, 0.0f ), Color.White );

            flowers.ForEach( delegate( Flower E ) {
                spriteBatch.Draw( E.texture, E.Position, null,
                    Color.White, E.RadFlowerAngle, E.OPosition, 1.0f, SpriteEffects.None, 0.0f );
            } );

            // The cursor value doubles as the index, so Exit (3) draws at the fourth position.
            spriteBatch.Draw( cursorTexture, cursorPoss[ (int)cursorPos ], Color.White );
            {
                if ( gameState.IsFullScreen ) {
                    spriteBatch.Draw( roundTexture, roundPos[0], Color.White );
                }
                else {
                    spriteBatch.Draw( roundTexture, roundPos[1], Color.White );
                }
                // One segment is drawn per step, each 11 pixels to the right of the last: at 15
                // steps they start at x 368 and the last starts at 522.
                Vector2 began = new Vector2(musicBarRect.Left, musicBarRect.Top);
                for( int i = 0; i < musicVolumeCount; ++i ) {
                    spriteBatch.Draw(barTexture, began, Color.White);
                    began.X += musicBarRect.Width / (float)maxVolumeCount;
                }

                began = new Vector2( SEBarRect.Left, SEBarRect.Top );
                for( int i = 0; i < seVolumeCount; ++i ) {
                    spriteBatch.Draw(barTexture, began, Color.White);
                    began.X += SEBarRect.Width / (float)maxVolumeCount;
                }
            }

            // フェイド効果
            if ( msecProgressTime < msecFadeinDur ) {
                double progress = msecProgressTime / msecFadeinDur;
                Color color = new Color( (byte)255, (byte)255, (byte)255, (byte)(255 * ( 1.0f - progress ) ) );
                spriteBatch.Draw( fadeTexture, new Vector2( 0.0f, 0.0f ), color );
            }
            // Fades out by raising alpha from 0 upward; at 250 ms after the fade-out begins,
            // progress is 0.25 and alpha is 63.
            if ( msecFadeoutBeginTime != default( double? ) ) {
                double progress = ( msecProgressTime - (double)msecFadeoutBeginTime) / msecFadeoutDur;
                Color color = new Color( (byte)255, (byte)255, (byte)255, (byte)(255 * ( progress ) ) );
                spriteBatch.Draw( fadeTexture, new Vector2( 0.0f, 0.0f ), color );
            }

            // Overlays are drawn last in the batch, so they cover everything else on screen.
            spriteBatch.End();
            base.Draw( gameTime );
        }
    }
}
