/*
 * Runs the title screen as a GameProgress step: Initialize starts the XACT audio engine and the
 * "start" music cue, and LoadContent loads the background, the moving background pieces, the title
 * glyphs and the menu textures. Each Update advances the title and background animations from the
 * shared msecProgressTime, then either lets Enter skip the intro or, once the intro is over or
 * skipped, moves a wrapping three-item menu cursor. Choosing an item starts a one-second fade-out,
 * after which the music stops and End reports the chosen menu name. Draw reads the same timing
 * fields to fade the menu in and fade the screen in and out.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VellaLin {
    public class Start : GameProgress  {
        Texture2D backgroundTexture;
        Texture2D moonTexture;
        List<BackgroundThing> backgroundThings;

        /// <summary>
        /// Indexed by the menuID values cast to int, so the array order must match the enum order,
        /// with slot 0 for the not-selected state.
        /// </summary>
        private static string[] menuItems = { "NotSelected", "NewGame", "Continue", "Config" };
        enum menuID {
            STMENU_NOTSELECTED,
            STMENU_NEWGAME,
            STMENU_CONTINUE,
            STMENU_CONFIG
        };
        /// <summary>
        /// Only NEWGAME, CONTINUE and CONFIG are reachable through input; NOTSELECTED or any other
        /// value falls into the error branch of Update.
        /// </summary>
        menuID menuCursorPos = menuID.STMENU_NEWGAME;
        private static Vector2 menuAreaPos = new Vector2(280, 340);
        private static int menuBlankHeight = 65;
        /// <summary>
        /// Defaults to "NewGame" and is overwritten only when Enter confirms a menu item.
        /// </summary>
        string selectedMenu = menuItems[1];
        Texture2D menuTexture_newGame;
        Texture2D menuTexture_continue;
        Texture2D menuTexture_config;
        Texture2D menuTexture_newGame_sel;
        Texture2D menuTexture_continue_sel;
        Texture2D menuTexture_config_sel;
        Texture2D cursorTexture;

        bool animeCanceled = false;
        /// <summary>
        /// Length of the intro animation; menu input is ignored until this much progress time has
        /// passed, unless the intro is skipped.
        /// </summary>
        private static int msecAnimeDur = 7000;
        /// <summary>
        /// Progress time of the last cursor move or intro skip; menu input is ignored for
        /// msecMenuWeightDur after it, and null means no wait yet.
        /// </summary>
        double? msecMenuWeightBegin = null;
        private static int msecMenuFadeinDur = 2000;
        private static int msecMenuWeightDur = 200;
        /// <summary>
        /// Offset subtracted from an item's position so the cursor sits up and to the left of the
        /// highlighted item.
        /// </summary>
        private static Vector2 cursorSize = new Vector2(90, 40);

        Texture2D fadeTexture;
        double msecFadeinDur = 1000;
        /// <summary>
        /// Null until a menu item is confirmed; once set it stops menu input and drives the
        /// fade-out and the call to End.
        /// </summary>
        private double? msecFadeoutBeginTime = null;
        double msecFadeoutDur = 1000;

        List<TitleFont> titleFonts;

        SpriteBatch spriteBatch;

        AudioEngine audio;
        WaveBank waveSE;
        WaveBank waveBGM;
        SoundBank soundSE;
        SoundBank soundBGM;
        Cue cueBGM;

        /// <summary>
        /// The lists are created here because LoadContent adds to them.
        /// </summary>
        public Start(Microsoft.Xna.Framework.Game game) : base(game) {
            this.gameProgressName = "Start";
            titleFonts = new List<TitleFont>();
            backgroundThings = new List<BackgroundThing>();
        }

        /// <summary>
        /// Wave banks and sound banks must be built on this engine before cues are taken from them;
        /// the category volumes come from gameState.
        /// </summary>
        public override void Initialize () {
            audio = new AudioEngine("Content/witchingIHATOVaudio.xgs");
            waveSE = new WaveBank(audio, "Content/SE.xwb");
            waveBGM = new WaveBank(audio, "Content/BGM.xwb");
            soundSE = new SoundBank(audio, "Content/SE.xsb");
            soundBGM = new SoundBank(audio, "Content/BGM.xsb");
            audio.Update();

            AudioCategory seCategory = audio.GetCategory("Default");
            seCategory.SetVolume(gameState.SEVolume);
            AudioCategory bgmCategory = audio.GetCategory("Music");
            bgmCategory.SetVolume(gameState.MusicVolume);
            cueBGM = soundBGM.GetCue("start");
            cueBGM.Play();
            base.Initialize();
        }

        /// <summary>
        /// Load order fixes draw order: Draw walks both lists front to back, so later entries are
        /// painted over earlier ones.
        /// </summary>
        protected override void LoadContent () {
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);

            backgroundTexture = Game.Content.Load<Texture2D>("start/background");
            moonTexture = Game.Content.Load<Texture2D>("start/moon");
            backgroundThings.Add(new BackgroundThing(new Vector2(800, 370), 350, 0, Game.Content.Load<Texture2D>("start/mol")));
            backgroundThings.Add(new BackgroundThing(new Vector2(800, 0), 450, 0, Game.Content.Load<Texture2D>("start/tree1")));
            backgroundThings.Add(new BackgroundThing(new Vector2(-200, 0), 0, 0, Game.Content.Load<Texture2D>("start/tree2")));
            backgroundThings.Add(new BackgroundThing(new Vector2(800, 0), 700, 0, Game.Content.Load<Texture2D>("start/tree3")));
            menuTexture_newGame = Game.Content.Load<Texture2D>("start/menu/menu_newgame");
            menuTexture_continue = Game.Content.Load<Texture2D>("start/menu/menu_continue");
            menuTexture_config = Game.Content.Load<Texture2D>("start/menu/menu_config");
            menuTexture_newGame_sel = Game.Content.Load<Texture2D>("start/menu/menu_newgame_sel");
            menuTexture_continue_sel = Game.Content.Load<Texture2D>("start/menu/menu_continue_sel");
            menuTexture_config_sel = Game.Content.Load<Texture2D>("start/menu/menu_config_sel");
            cursorTexture = Game.Content.Load<Texture2D>("start/menu/menu_cursor");

            titleFonts.Add(new TitleFont(50, 175, 2100, Game.Content.Load<Texture2D>("start/titlefont/title_i")));
            titleFonts.Add(new TitleFont(150, 175, 2400, Game.Content.Load<Texture2D>("start/titlefont/title_-")));
            titleFonts.Add(new TitleFont(250, 175, 2700, Game.Content.Load<Texture2D>("start/titlefont/title_ha")));
            titleFonts.Add(new TitleFont(350, 175, 3000, Game.Content.Load<Texture2D>("start/titlefont/title_to")));
            titleFonts.Add(new TitleFont(450, 175, 3300, Game.Content.Load<Texture2D>("start/titlefont/title_-")));
            titleFonts.Add(new TitleFont(550, 175, 3600, Game.Content.Load<Texture2D>("start/titlefont/title_vu")));
            titleFonts.Add(new TitleFont(650, 175, 3900, Game.Content.Load<Texture2D>("start/titlefont/title_de")));
            titleFonts.Add(new TitleFont(40, 30, 1000, Game.Content.Load<Texture2D>("start/titlefont/title_ma")));
            titleFonts.Add(new TitleFont(165, 30, 1300, Game.Content.Load<Texture2D>("start/titlefont/title_yo")));
            titleFonts.Add(new TitleFont(290, 30, 1600, Game.Content.Load<Texture2D>("start/titlefont/title_naka")));
            titleFonts.Add(new TitleFont(415, 30, 1900, Game.Content.Load<Texture2D>("start/titlefont/title_no")));

            fadeTexture = Game.Content.Load<Texture2D>("fadeout");
            base.LoadContent();
        }

        /// <summary>
        /// Nothing extra to release here; unloading is left to the base class.
        /// </summary>
        protected override void UnloadContent () {
            base.UnloadContent();
        }

        public override void Update (GameTime gameTime) {
            // Runs first so every timing check below uses this frame's msecProgressTime.
            calcProgressTime(gameTime);
            InputState inputState = new InputState(GamePad.GetState(PlayerIndex.One), Keyboard.GetState(PlayerIndex.One));

            //背景アニメーション計算
            {
                titleFonts.ForEach((E) => {
                    E.Update(gameTime, msecProgressTime, animeCanceled);
                });
                backgroundThings.ForEach((E) => {
                    E.Update(gameTime, msecProgressTime, animeCanceled);
                });
            }

            // Menu input is read only after the intro has ended or been skipped, and only until a
            // fade-out begins; after that, input falls through to the skip branch below, which
            // changes only the skip state.
            if((msecProgressTime >= msecAnimeDur || animeCanceled) && msecFadeoutBeginTime == null) {
                // Throttles the cursor: after a move, all menu input including Enter is ignored
                // for 200 ms, so a held direction steps about five times a second.
                if((msecMenuWeightBegin == null) || ((msecProgressTime - msecMenuWeightBegin) >= msecMenuWeightDur)) {
                    bool doApplicate = false;
                    // Up and down wrap around the three items. Both ifs run when up and down are
                    // pressed in the same frame, so from NEWGAME the down move to CONTINUE is
                    // replaced by the up move to CONFIG.
                    switch(menuCursorPos) {
                    case menuID.STMENU_NEWGAME:
                        if(inputState.doDown) {
                            soundSE.PlayCue("move");
                            menuCursorPos = menuID.STMENU_CONTINUE;
                            doApplicate = true;
                        }
                        if(inputState.doUp) {
                            soundSE.PlayCue("move");
                            menuCursorPos = menuID.STMENU_CONFIG;
                            doApplicate = true;
                        }
                        break;
                    case menuID.STMENU_CONTINUE:
                        if(inputState.doDown) {
                            soundSE.PlayCue("move");
                            menuCursorPos = menuID.STMENU_CONFIG;
                            doApplicate = true;
                        }
                        if(inputState.doUp) {
                            soundSE.PlayCue("move");
                            menuCursorPos = menuID.STMENU_NEWGAME;
                            doApplicate = true;
                        }
                        break;
                    case menuID.STMENU_CONFIG:
                        if(inputState.doDown) {
                            soundSE.PlayCue("move");
                            menuCursorPos = menuID.STMENU_NEWGAME;
                            doApplicate = true;
                        }
                        if(inputState.doUp) {
                            soundSE.PlayCue("move");
                            menuCursorPos = menuID.STMENU_CONTINUE;
                            doApplicate = true;
                        }
                        break;
                    default:
                        // The message box is shown asynchronously with no callback, and the game
                        // exits right away.
                        Guide.BeginShowMessageBox(PlayerIndex.One,
                            "エラー",
                            "menuCursorPosの値が不正です.\nStart.Update()",
                            Common.MsgButton,
                            0,
                            MessageBoxIcon.Error,
                            null,
                            null);
                        Game.Exit();
                        break;
                    }
                    // canEnter is false when Enter was used to skip the intro, so it must be
                    // released and pressed again before it selects an item.
                    if(inputState.doEnter) {
                        if(canEnter) {
                            soundSE.PlayCue("sel");
                            // The enum value picks the name, for example STMENU_CONTINUE is 2 and
                            // gives "Continue".
                            selectedMenu = menuItems[(int)menuCursorPos];
                            msecFadeoutBeginTime = msecProgressTime;
                        }
                    } else {
                        canEnter = true;
                    }
                    // Only a real cursor move restarts the 200 ms wait; a frame with no movement
                    // leaves it alone.
                    if(doApplicate) {
                        msecMenuWeightBegin = msecProgressTime;
                    }
                }
            } else {
                // During the intro, a fresh Enter press skips the animation, starts the 200 ms
                // wait so the menu does not react at once, and clears canEnter to absorb the
                // still-held key.
                if(inputState.doEnter) {
                    if(canEnter) {
                        animeCanceled = true;
                        msecMenuWeightBegin = msecProgressTime;
                        canEnter = false;
                    }
                } else {
                    canEnter = true;
                }
            }

            if(msecFadeoutBeginTime != null) {
                // Waits for the full fade-out time before stopping the music and ending this
                // progress with the selected name appended.
                if((msecProgressTime - msecFadeoutBeginTime) >= msecFadeoutDur) {
                    cueBGM.Stop(AudioStopOptions.AsAuthored);
                    this.End("Start Ended " + selectedMenu);
                }
            }
            //AudioEngine.Updateを毎フレーム呼ばないと次の曲再生時に曲が再生されない。
            audio.Update();
            // The base update runs after this frame's End has been issued.
            base.Update(gameTime);
        }

        public override void Draw (GameTime gameTime) {
            // The background texture is drawn next at the origin, so this clear color only shows
            // where it does not cover.
            Game.GraphicsDevice.Clear(Color.Blue);

            // Deferred mode draws in call order, so the layers below stack from background to fade
            // overlay; NonPremultiplied lets the alpha in each tint color act directly as opacity.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
                spriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);
                spriteBatch.Draw(moonTexture, new Vector2(260, -10), Color.White);
                backgroundThings.ForEach((E) => {
                    spriteBatch.Draw(E.texture, E.AnimePosition, Color.White);
                });
                titleFonts.ForEach((E) => {
                    spriteBatch.Draw(E.texture, E.AnimePosition, Color.White);
                });
                // Mirrors the input condition in Update, so the menu becomes visible exactly when
                // it starts to accept input.
                if(msecProgressTime >= msecAnimeDur || animeCanceled) {
                    Vector2 menuPos = menuAreaPos;
                    double transPer;
                    // Fades the menu in over 2000 ms after the intro: at 8000 ms progress,
                    // transPer is (8000 - 7000) / 2000 = 0.5, giving alpha 127. A skipped intro
                    // shows the menu fully opaque at once.
                    if(!animeCanceled && (msecProgressTime - msecAnimeDur) <= msecMenuFadeinDur) {
                        transPer = ((msecProgressTime - msecAnimeDur) / msecMenuFadeinDur);
                    } else {
                        transPer = 1;
                    }
                    Color transColor = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * transPer));
                    if(menuCursorPos == menuID.STMENU_NEWGAME) {
                        
                        spriteBatch.Draw(menuTexture_newGame_sel, menuPos, transColor);
                    } else {
                        spriteBatch.Draw(menuTexture_newGame, menuPos, transColor);
                    }
                    // Items are stacked 65 px apart from (280, 340), so they sit at y = 340, 405
                    // and 470.
                    menuPos.Y += menuBlankHeight;
                    if(menuCursorPos == menuID.STMENU_CONTINUE) {
                        spriteBatch.Draw(menuTexture_continue_sel, menuPos, transColor);
                    } else {
                        spriteBatch.Draw(menuTexture_continue, menuPos, transColor);
                    }
                    menuPos.Y += menuBlankHeight;
                    if(menuCursorPos == menuID.STMENU_CONFIG) {
                        spriteBatch.Draw(menuTexture_config_sel, menuPos, transColor);
                    } else {
                        spriteBatch.Draw(menuTexture_config, menuPos, transColor);
                    }
                    menuPos.X = menuAreaPos.X;
                    // Uses the enum value as a row number: NEWGAME (1) gives y = 340 and CONTINUE
                    // (2) gives y = 405, and subtracting cursorSize puts the NEWGAME cursor at
                    // (190, 300).
                    menuPos.Y = menuAreaPos.Y + (menuBlankHeight * ((int)menuCursorPos - 1));
                    menuPos -= cursorSize;
                    spriteBatch.Draw(cursorTexture, menuPos, transColor);
                }

                // Fades the whole screen in during the first second by lowering the overlay's
                // alpha from 255 to 0; at 250 ms, alpha is 255 * (1 - 0.25), or 191.
                if(msecProgressTime < msecFadeinDur) {
                    double transPer = msecProgressTime / msecFadeinDur;
                    Color transColor = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * (1 - transPer)));
                    spriteBatch.Draw(fadeTexture, new Vector2(0, 0), transColor);
                }
                if(msecFadeoutBeginTime != null) {
                    // Raises the overlay's alpha from 0 toward 255 over msecFadeoutDur after a
                    // menu item is chosen; halfway through, it is about 127.
                    double transPer = (msecProgressTime - (double)msecFadeoutBeginTime) / msecFadeoutDur;
                    Color transColor = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * transPer));
                    spriteBatch.Draw(fadeTexture, new Vector2(0, 0), transColor);

                    cueBGM.GetVariable("start_volume");
                }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        public override void Begin () {
            base.Begin();
        }
    }
}
