/*
 * Runs a timed conversation scene as a chain of phases, each marked by a nullable start time: an
 * optional intro image, an animated place name, a white fade with the balloon, the scripted
 * scenario, an optional yes/no prompt, and a closing fade that ends the scene. Update checks these
 * times in order and advances the phase whose own time is set while the next one's is still null.
 * Draw picks what to render from the same times. Subclasses supply the music, textures, figures
 * and the Scenario through abstract hooks called from Initialize and LoadContent. During the
 * scenario, instructToFigure and updateBGM fire each timed entry of the current action once,
 * measured from when that action began.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Audio;

namespace VellaLin
{
    /// <summary>
    /// Reads msecProgressTime, gameState, canEnter, canUp, canDown and End, none of which are
    /// declared here, so they come from the GameProgress side of the hierarchy.
    /// </summary>
    public abstract class Conversation : GameProgress
    {
        /// 画像特徴
        // 背景画像
        protected Texture2D backgroundTexture;
        // 風船画像
        protected Texture2D balloonTexture;
        // 会話開始演出
        protected bool isBeginning;
        /// <summary>
        /// Drawn full-screen over the background until the place-name phase begins.
        /// </summary>
        protected Texture2D beginningTexture;
        /// <summary>
        /// Stays null until the first Update in which the intro is active, so the 3000 ms intro is
        /// timed from that frame and not from scene creation.
        /// </summary>
        protected double? msecBeginningBeginTime;
        protected Color beginningColor;
        /// <summary>
        /// The intro is fully opaque for 3000 - 900 = 2100 ms and then fades out over its last 900
        /// ms.
        /// </summary>
        protected static double msecBeginningDur = 3000;
        protected static double msecBeginningFadeOutDur = 900;
        // 場所名表示
        protected Texture2D placeNameTexture;
        /// <summary>
        /// The top and bottom lines slide horizontally toward their last positions while the place
        /// name fades in.
        /// </summary>
        protected Texture2D placeNameLineTopTexture;
        protected Texture2D placeNameLineBottomTexture;
        protected Texture2D placeNameFlowerTextue;
        /// <summary>
        /// Besides timing the place name, a non-null value also tells Draw to stop drawing the
        /// intro image.
        /// </summary>
        protected double? msecPlaceNameBeginTime;
        protected Color placeNameColor;
        protected Vector2 placeNameLineTopPos;
        protected Vector2 placeNameLineBottomPos;
        /// <summary>
        /// One colour per entry of placeNameFlowerRectList, matched by position; only the alpha
        /// changes from frame to frame.
        /// </summary>
        protected List<Color> placeNameFlowerColor;
        /// <summary>
        /// Total place-name time. It is split into a 400 ms fade-in, a middle stretch at full
        /// alpha, and a 1000 ms fade-out that starts at 3000 ms.
        /// </summary>
        protected static double msecPlaceNameDur = 4000;
        protected static double msecPlaceNameFadeInDur = 400;
        protected static double msecPlaceNameFadeOutDur = 1000;
        /// <summary>
        /// Only used to derive the slide time of the lines: 4000 - 2500 = 1500 ms.
        /// </summary>
        protected static double msecPlaceNameDispDur = 2500;
        /// <summary>
        /// Draw centres the place-name texture in this band with integer division. Example: a 400 x
        /// 60 texture gets X = (800 - 400) / 2 = 200 and Y = 200 + (100 - 60) / 2 = 220.
        /// </summary>
        protected static Rectangle placeNameRect = new Rectangle(0, 200, 800, 100);
        /// <summary>
        /// Start and end points for the line slide. They are filled in by LoadContent only when the
        /// place name is shown.
        /// </summary>
        protected Vector2 placeNameLineTopInitPos;
        protected Vector2 placeNameLineBottomInitPos;
        protected Vector2 placeNameLineTopLastPos;
        protected Vector2 placeNameLineBottomLastPos;
        /// <summary>
        /// Sixteen fixed screen rectangles, in the order the flowers light up. The flower texture
        /// is stretched into each one.
        /// </summary>
        protected static Rectangle[] placeNameFlowerRects = new Rectangle[]
        {
            new Rectangle(150, 220, 40, 40),
            new Rectangle(200, 180, 50, 50),
            new Rectangle(210, 210, 30, 30),
            new Rectangle(300, 160, 50, 50),
            new Rectangle(350, 180, 20, 20),
            new Rectangle(400, 200, 40, 40),
            new Rectangle(550, 190, 60, 60),
            new Rectangle(600, 210, 30, 30),
            new Rectangle(590, 240, 70, 70),
            new Rectangle(550, 300, 50, 50),
            new Rectangle(450, 320, 70, 70),
            new Rectangle(330, 300, 30, 30),
            new Rectangle(300, 330, 20, 20),
            new Rectangle(185, 290, 10, 10),
            new Rectangle(190, 300, 40, 40),
            new Rectangle(170, 260, 40, 40),
        };
        /// <summary>
        /// Static and shared by every conversation. Draw indexes it with the same counter it uses
        /// for placeNameFlowerColor.
        /// </summary>
        protected static List<Rectangle> placeNameFlowerRectList = new List<Rectangle>(placeNameFlowerRects);
        /// <summary>
        /// Each flower spends half of this time (750 ms) fading in and half fading out.
        /// </summary>
        protected static double placeNameFlowerAnimationDur = 1500;

        // 会話透明白演出
        protected bool isPreConv;
        /// <summary>
        /// Read with .Value whenever isPreConv is false, so a post-puzzle conversation must be
        /// built with a non-null value here.
        /// </summary>
        protected bool? isPuzzleClear;
        protected Texture2D fadeTexture;
        /// <summary>
        /// Once set, the scenario and prompt stop taking input, and the scene ends when
        /// msecFadeoutDur has passed.
        /// </summary>
        protected double? msecFadeoutBeginTime;
        // 透明白演出
        protected Texture2D convWhiteTexture;
        /// <summary>
        /// Set when the place name finishes, or on the first frame of a post-puzzle conversation.
        /// It starts the white overlay and the balloon fade-in.
        /// </summary>
        protected double? msecConvWhiteBeginTime;
        protected Color convWhiteColor;
        protected static double msecConvWhiteDur = 1800;
        /// <summary>
        /// This alpha is reached at the end of the 1800 ms fade. The overlay then keeps the colour
        /// from the last fade frame, which is slightly below this value.
        /// </summary>
        protected static byte convWhiteAEnd = 100;
        // 風船アニメーション
        protected Color balloonColor;
        /// <summary>
        /// The balloon fades in during the last 800 ms of the white fade, starting at 1800 - 800 =
        /// 1000 ms.
        /// </summary>
        protected static double msecBalloonDur = 800;
        protected static Vector2 balloonPos = new Vector2(0, 410);
        // シナリオ
        protected Scenario scenario;
        /// <summary>
        /// Set only by the public constructor. LoadContent checks it after setPlaceNameTexture, so
        /// that hook can turn it off.
        /// </summary>
        protected bool isShowPlaceName;
        /// <summary>
        /// Marks the start of the scenario phase. From then on the white overlay stays and the
        /// balloon is drawn at full opacity.
        /// </summary>
        protected double? msecScenarioBeginTime;
        /// <summary>
        /// A cached copy of scenario.CurrentAction. It is refreshed right after each goNext, and
        /// the text, figure and BGM logic all read this copy.
        /// </summary>
        protected ScenarioAction currentAction;
        /// <summary>
        /// How many characters of currentAction.Text are revealed. Draw shows that prefix until the
        /// action ends, then the whole text.
        /// </summary>
        protected int textIndexToShow;
        protected double? msecTextUpdateTime;
        protected static double msecTextUpdateDur = 80;
        protected SpriteFont convFont;
        protected Color textColor;
        protected static Rectangle textRect = new Rectangle(
            50, 440, 700, 200);
        /// <summary>
        /// The Enter icon bobs by 5 pixels; isEnterUp picks between the two heights.
        /// </summary>
        protected Texture2D enterTexture;
        protected bool isEnterUp;
        protected double? enterUpdateTime;
        protected static double enterUpdateDur = 500;
        protected static Vector2 enterPos = new Vector2(720, 530);
        /// <summary>
        /// Created empty just before setFigures, which is expected to fill it.
        /// </summary>
        protected List<CharactorFigure> figures;
        /// <summary>
        /// Begin time is when the current action started. Time is when instructToFigure last ran,
        /// which it uses to skip entries that already fired.
        /// </summary>
        protected double? msecInstructFigureBeginTime;
        protected double? msecInstructFigureTime;
        /// <summary>
        /// The same pair for BGM cues, used by updateBGM.
        /// </summary>
        protected double? msecUpdateBGMBeginTime;
        protected double? msecUpdateBGMTime;
        protected LightAnimation light;
        /// <summary>
        /// Time of the last accepted Space press, compared against msecSpaceWaitDur.
        /// </summary>
        protected double? msecSpaceTime;
        protected static double msecSpaceWaitDur = 50;

        // 選択
        protected bool isSelect;
        protected Texture2D selectBackgroundTexture;
        protected Texture2D selectTexture;
        protected double? msecSelectBeginTime;
        /// <summary>
        /// The cursor position in the prompt. It starts on Yes in the public constructor, and
        /// endConversation turns it into the result string.
        /// </summary>
        protected bool selectedYes;
        /// <summary>
        /// Prompt texts drawn by Draw: selectStrPre before the puzzle, selectStrPost after a puzzle
        /// that was not cleared.
        /// </summary>
        protected static string selectStrPre = "あそそびしますか？";
        protected static string selectStrPost = "リトライしますか？";
        protected static string selectStrYes = "はい";
        protected static string selectStrNo = "いいえ";
        /// <summary>
        /// The top-left of the prompt background. Text and cursor positions are fixed offsets from
        /// this point.
        /// </summary>
        protected static Vector2 selectPos = new Vector2(200, 200);
        protected Color selectTextColor = new Color(255,255,255,255);

        // 共通事項
        protected SpriteBatch spriteBatch;
        /// <summary>
        /// The XACT engine and its wave and sound banks are created in Initialize. audio.Update is
        /// called each frame at the end of Update.
        /// </summary>
        protected AudioEngine audio;
        protected WaveBank waveSE;
        protected WaveBank waveBGM;
        protected WaveBank waveZingle;
        protected SoundBank soundSE;
        protected SoundBank soundBGM;
        protected SoundBank soundZingle;
        /// <summary>
        /// Unlike most timing values these are instance fields, and Update and Draw use both.
        /// </summary>
        protected double msecFadeinDur = 1000;
        protected double msecFadeoutDur = 1000;
        /// <summary>
        /// Update calls cueBGM.Play whenever playBGM is true. Initialize sets playBGM before
        /// calling initBGM, so initBGM must either assign cueBGM or clear playBGM.
        /// </summary>
        protected Cue cueBGM;
        protected bool playBGM;

        /// <summary>
        /// Hooks for subclasses. initBGM runs from Initialize. The rest run from LoadContent in
        /// this order: background, intro texture (only when the intro is shown), place name,
        /// figures, scenario.
        /// </summary>
        protected abstract void initBGM();
        protected abstract void setBackgroundTexture();
        protected abstract void setBeginningTexture();
        protected abstract void setPlaceNameTexture();
        protected abstract void setFigures();
        protected abstract void setConversationScenario();

        /// <summary>
        /// Sets only the name. Every other field keeps its default, so isPreConv, isShowPlaceName,
        /// selectedYes and isEnterUp all start false, unlike with the public constructor.
        /// </summary>
        protected Conversation(Game game)
            : base(game)
        {
            gameProgressName = "Conversation";
        }

        /// <summary>
        /// Every phase time starts null, so Update begins from the first phase.
        /// </summary>
        public Conversation(Game game, bool _isPreConv, bool? _isPuzzleClear)
            : base(game)
        {
            gameProgressName = "Conversation";
            isPreConv = _isPreConv;
            isPuzzleClear = _isPuzzleClear;
            isBeginning = false;
            msecBeginningBeginTime = null;
            msecPlaceNameBeginTime = null;
            msecFadeoutBeginTime = null;
            msecConvWhiteBeginTime = null;
            msecScenarioBeginTime = null;
            msecSelectBeginTime = null;
            isEnterUp = true;
            enterUpdateTime = null;
            msecInstructFigureBeginTime = null;
            msecInstructFigureTime = null;
            msecUpdateBGMBeginTime = null;
            msecUpdateBGMTime = null;
            msecSpaceTime = null;
            selectedYes = true;
            isShowPlaceName = true;
        }

        /// <summary>
        /// Sets up audio before base.Initialize, so that volumes and the BGM cue exist before the
        /// first Update.
        /// </summary>
        public override void Initialize()
        {
            // Both wave and sound banks are tied to this one engine, so it has to be created
            // first.
            audio = new AudioEngine("Content/witchingIHATOVaudio.xgs");
            waveSE = new WaveBank(audio, "Content/SE.xwb");
            waveZingle = new WaveBank(audio, "Content/ZINGLE.xwb");
            waveBGM = new WaveBank(audio, "Content/BGM.xwb");
            soundSE = new SoundBank(audio, "Content/SE.xsb");
            soundZingle = new SoundBank(audio, "Content/ZINGLE.xsb");
            soundBGM = new SoundBank(audio, "Content/BGM.xsb");
            audio.Update();
            // Sound effects follow the "Default" category and music follows "Music", each set to
            // the volume stored in gameState.
            AudioCategory Seset = audio.GetCategory("Default");
            Seset.SetVolume(gameState.SEVolume);
            AudioCategory Bgmset = audio.GetCategory("Music");
            Bgmset.SetVolume(gameState.MusicVolume);
            playBGM = true;

            // Runs after playBGM is set to true, so a subclass can turn the music off here.
            initBGM();

            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Uses the game's graphics device. Draw wraps everything it draws in one Begin/End
            // pair on this batch.
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);

            // The intro image shows only before the puzzle and only while the stage has never been
            // cleared.
            isBeginning =
                isPreConv
                && gameState.ClearNumberOfCurrentStage == 0;

            // The background is drawn first in every frame, under all other phases.
            setBackgroundTexture();

            if (isBeginning)
            {
                setBeginningTexture();
                beginningColor = Color.White;
            }

            // Called whether or not the place name will be shown.
            setPlaceNameTexture();

            if (isShowPlaceName)
            {
                // The place-name text starts fully transparent; Update raises its alpha.
                placeNameColor = new Color(255, 255, 255, 0);
                // The top line moves right from x = -200 to 0, and the bottom line moves from x =
                // 500 to the right edge, both at y = 160.
                placeNameLineTopInitPos = new Vector2(-200, 160);
                placeNameLineBottomInitPos = new Vector2(500, 160);
                placeNameLineTopLastPos = new Vector2(0, 160);
                // The bottom line ends flush against the right edge of the 800-pixel-wide screen.
                placeNameLineBottomLastPos = new Vector2(800 - placeNameLineBottomTexture.Width, 160);
                // Working copies that Update moves, while the initial positions stay as the start
                // of the interpolation.
                placeNameLineTopPos = new Vector2(placeNameLineTopInitPos.X, placeNameLineTopInitPos.Y);
                placeNameLineBottomPos = new Vector2(placeNameLineBottomInitPos.X, placeNameLineBottomInitPos.Y);
                placeNameFlowerColor = new List<Color>();
                // There is one colour per flower rectangle. Draw indexes the rect list by the same
                // position, so the two lists must stay the same length.
                for (int i = 0; i < placeNameFlowerRectList.Count; i++)
                    placeNameFlowerColor.Add(new Color(255, 255, 255, 0));
            }

            // The list exists before setFigures runs, so the hook only adds figures to it.
            figures = new List<CharactorFigure>();
            setFigures();

            setConversationScenario();

            // Draw renders the light above the figures.
            light = new LightAnimation(Game.Content.Load<Texture2D>("conversation/light/light"));

            // A virtual hook whose default turns the prompt on. A subclass can override it to skip
            // the prompt.
            setSelect();

            fadeTexture = Game.Content.Load<Texture2D>("fadeout");
            convWhiteTexture = Game.Content.Load<Texture2D>("whiteout");
            // The overlay and balloon start invisible, and the white fade in Update raises their
            // alpha.
            convWhiteColor = new Color(255, 255, 255, 0);
            balloonColor = new Color(255, 255, 255, 0);
            // The scenario must be set by setConversationScenario before this line is reached.
            currentAction = scenario.CurrentAction;
            // No characters are revealed yet, and the text timer is free to advance on the first
            // scenario frame.
            textIndexToShow = 0;
            msecTextUpdateTime = null;
            convFont = Game.Content.Load<SpriteFont>("conversation/convFont");
            // Near-black text drawn at full opacity.
            textColor = new Color(10, 10, 10, 255);
            enterTexture = Game.Content.Load<Texture2D>("puzzle/explanation_enter");
            selectBackgroundTexture = Game.Content.Load<Texture2D>("conversation/selectBackground");
            selectTexture = Game.Content.Load<Texture2D>("conversation/select");

            base.LoadContent();
        }

        protected virtual void setSelect()
        {
            isSelect = true;
        }

        public override void Update(GameTime gameTime)
        {
            // Runs before any check below that reads msecProgressTime.
            calcProgressTime(gameTime);

            // A conversation held after the puzzle skips the intro and the place name and starts
            // the white fade at once, on the first frame.
            if (!isPreConv && msecConvWhiteBeginTime == null)
            {
                if (playBGM)
                    cueBGM.Play();
                // A post-puzzle conversation never sets msecPlaceNameBeginTime, so Draw goes
                // straight from the background to the white fade.
                msecConvWhiteBeginTime = msecProgressTime;
            }
            // The intro phase. It keeps timing until the place-name time is set, which also hides
            // the intro image in Draw.
            if (isBeginning && isPreConv)
            {
                if (msecBeginningBeginTime == null)
                    msecBeginningBeginTime = msecProgressTime;
                // Before 2100 ms the alpha stays at the white set in LoadContent.
                if ((msecProgressTime - msecBeginningBeginTime) < msecBeginningDur)
                {
                    if ((msecProgressTime - msecBeginningBeginTime) > (msecBeginningDur - msecBeginningFadeOutDur))
                    {
                        // The difference is a double, so (byte) truncates toward zero. Example:
                        // 2500 ms into a 3000 ms intro gives 255 * 500 / 900 = 141.6, stored as
                        // 141. A byte can never be below 0 or above 255, so the clamp below never
                        // changes the value.
                        byte beginningAlpha = (byte)(255 * (msecBeginningDur - (double)((msecProgressTime - msecBeginningBeginTime))) / msecBeginningFadeOutDur);
                        if (beginningAlpha < 0)
                            beginningAlpha = 0;
                        else if (beginningAlpha > 255)
                            beginningAlpha = 255;
                        // Only the alpha changes, so the intro image is drawn untinted while it
                        // fades.
                        beginningColor.A = beginningAlpha;
                    }
                }
                else
                {
                    // When the place name is hidden, this jumps straight to the white fade.
                    // Setting both times makes the place-name block below inactive.
                    if (msecPlaceNameBeginTime == null)
                    {
                        if (isShowPlaceName)
                            msecPlaceNameBeginTime = msecProgressTime;
                        else
                        {
                            if (playBGM)
                                cueBGM.Play();
                            msecPlaceNameBeginTime = msecProgressTime;
                            msecConvWhiteBeginTime = msecProgressTime;
                        }
                    }
                }
            }
            else
            {
                // Without the intro image, the place name waits for the 1000 ms fade-in to finish.
                if (msecPlaceNameBeginTime == null && isPreConv &&
                    msecProgressTime > msecFadeinDur)
                    msecPlaceNameBeginTime = msecProgressTime;
            }
            // The place-name phase runs from its start time until the white fade takes over. It
            // applies only before the puzzle.
            if (msecPlaceNameBeginTime != null 
                && msecConvWhiteBeginTime == null
                && isPreConv)
            {
                // A local copy of the total duration, used to derive the slide end and the
                // fade-out start.
                double fMsecPNDur = msecPlaceNameDur;
                // A hidden place name has nothing to animate and goes straight to the white fade.
                if (isShowPlaceName && (msecProgressTime - msecPlaceNameBeginTime) < msecPlaceNameDur)
                {
                    // Between 400 ms and 3000 ms neither condition below is true, so the text
                    // stays fully opaque.
                    byte alpha = 255;
                    if ((msecProgressTime - msecPlaceNameBeginTime) < msecPlaceNameFadeInDur)
                    {
                        // The alpha ramps from 0 to 255 over 400 ms and falls back to 0 over the
                        // final 1000 ms of the 4000 ms display.
                        alpha = (byte)(255 * (msecProgressTime - msecPlaceNameBeginTime) / msecPlaceNameFadeInDur);
                    }
                    // Example: 3500 ms in gives 255 * (4000 - 3500) / 1000 = 127.5, which is
                    // stored as 127.
                    if ((msecProgressTime - msecPlaceNameBeginTime) > (msecPlaceNameDur - msecPlaceNameFadeOutDur))
                    {
                        alpha = (byte)(255 * ((msecPlaceNameDur)
                            - (msecProgressTime - msecPlaceNameBeginTime)) / msecPlaceNameFadeOutDur);
                    }
                    if (alpha < 0)
                        alpha = 0;
                    else if (alpha > 255)
                        alpha = 255;
                    placeNameColor.A = alpha;

                    // The lines slide for 4000 - 2500 = 1500 ms and then stay at their last
                    // positions.
                    double startFlowerTime = fMsecPNDur - msecPlaceNameDispDur;
                    if ((msecProgressTime - msecPlaceNameBeginTime) < startFlowerTime)
                    {
                        placeNameLineTopPos.X = (float)(placeNameLineTopInitPos.X
                            + (placeNameLineTopLastPos.X - placeNameLineTopInitPos.X)
                            * (msecProgressTime - msecPlaceNameBeginTime) / startFlowerTime);
                        placeNameLineBottomPos.X = (float)(placeNameLineBottomInitPos.X
                            + (placeNameLineBottomLastPos.X - placeNameLineBottomInitPos.X)
                            * (msecProgressTime - msecPlaceNameBeginTime) / startFlowerTime);
                    }

                    // Flowers animate only before 3000 ms. After that their colours are left as
                    // they were on the last frame before that point.
                    double startFadeOutTime = fMsecPNDur - msecPlaceNameFadeOutDur;
                    // The flower start times are spread evenly so the last flower finishes before
                    // the fade-out. Example: (4000 - 1000 - 1500) / 16 flowers gives 93.75 ms
                    // between starts.
                    double flowerBeginInrerval = (startFadeOutTime - placeNameFlowerAnimationDur)
                        / placeNameFlowerColor.Count();
                    // Each flower i starts at interval * i, so flower 0 starts at once and flower
                    // 15 starts at 1406.25 ms.
                    if ((msecProgressTime - msecPlaceNameBeginTime) < startFadeOutTime)
                    {
                        // ForEach gives no index, so the lambda counts by hand. ToList makes it
                        // loop over a copy, which lets the body write back into
                        // placeNameFlowerColor by index.
                        int flowerIndex = 0;
                        placeNameFlowerColor.ToList().ForEach(E =>
                            {
                                byte fAlpha;
                                // Example for flower 4: it starts at 375 ms, peaks at 1125 ms and
                                // is clear again at 1875 ms.
                                if ((msecProgressTime - msecPlaceNameBeginTime)
                                    > flowerBeginInrerval * flowerIndex)
                                {
                                    if ((msecProgressTime - msecPlaceNameBeginTime)
                                        < flowerBeginInrerval * flowerIndex
                                        + placeNameFlowerAnimationDur/2)
                                    {
                                        // Each flower fades in over 750 ms and then fades out over
                                        // 750 ms. All the flowers are reset only while the elapsed
                                        // time is below 3000 ms.
                                        fAlpha = (byte)(255
                                            * ((msecProgressTime - msecPlaceNameBeginTime)
                                            - flowerBeginInrerval * flowerIndex)
                                            / (placeNameFlowerAnimationDur/2));
                                    }
                                    else if ((msecProgressTime - msecPlaceNameBeginTime)
                                        == flowerBeginInrerval * flowerIndex
                                        + placeNameFlowerAnimationDur / 2)
                                    {
                                        // Covers the one exact instant of the peak, which the two
                                        // strict comparisons around it leave out.
                                        fAlpha = 255;
                                    }
                                    else if ((msecProgressTime - msecPlaceNameBeginTime)
                                        < flowerBeginInrerval * flowerIndex
                                        + placeNameFlowerAnimationDur)
                                    {
                                        // Example for flower 4 at 1500 ms: 255 - 255 * (1500 - 375
                                        // - 750) / 750 = 127.5, which is stored as 127.
                                        fAlpha = (byte)(255
                                            - 255
                                            * (((msecProgressTime - msecPlaceNameBeginTime)
                                            - flowerBeginInrerval * flowerIndex
                                            - placeNameFlowerAnimationDur/2))
                                            / (placeNameFlowerAnimationDur/2));
                                    }
                                    else
                                        fAlpha = 0;
                                }
                                else
                                    fAlpha = 0;
                                if (fAlpha < 0)
                                    fAlpha = 0;
                                else if (fAlpha > 255)
                                    fAlpha = 255;
                                // The colour is replaced as a whole, so the RGB stays white and
                                // only the alpha differs between flowers.
                                placeNameFlowerColor[flowerIndex]
                                    = new Color((byte)255, (byte)255, (byte)255, fAlpha);
                                flowerIndex++;
                            });
                    }
                }
                else
                {
                    // The music starts at the same moment the white fade begins, when the place
                    // name ends.
                    if (playBGM)
                        cueBGM.Play();
                    // Setting this time ends the place-name phase on the next frame, and Draw
                    // switches to the white overlay.
                    msecConvWhiteBeginTime = msecProgressTime;
                }
            }
            // The white-fade phase runs until the scenario begins.
            if (msecConvWhiteBeginTime != null && msecScenarioBeginTime == null)
            {
                // Example: 900 ms in gives an overlay alpha of 100 * 900 / 1800 = 50, and the
                // balloon is still hidden.
                if ((msecProgressTime - msecConvWhiteBeginTime) < msecConvWhiteDur)
                {
                    // The white overlay reaches only alpha 100 over 1800 ms and stays at that
                    // level behind the talk. The balloon fades in during the final 800 ms.
                    convWhiteColor = new Color(
                        (byte)255,
                        (byte)255,
                        (byte)255,
                        (byte)(
                        convWhiteAEnd * (msecProgressTime - msecConvWhiteBeginTime) / msecConvWhiteDur));

                    // Example: 1400 ms in gives a balloon alpha of 255 * (1400 - 1000) / 800 =
                    // 127.5, which is stored as 127.
                    if ((msecProgressTime - msecConvWhiteBeginTime) > msecConvWhiteDur - msecBalloonDur)
                    {
                        balloonColor = new Color(
                            (byte)255,
                            (byte)255,
                            (byte)255,
                            (byte)(
                            255
                            * ((msecProgressTime - msecConvWhiteBeginTime)
                            - (msecConvWhiteDur - msecBalloonDur))
                            / msecBalloonDur));
                    }
                }
                else
                {
                    // The figure and BGM clocks share the scenario start time, since Time and
                    // BGMTime are measured from it.
                    msecScenarioBeginTime = msecProgressTime;
                    // The first action's figure and BGM entries are timed from the same moment the
                    // scenario starts.
                    msecInstructFigureBeginTime = msecProgressTime;
                    msecUpdateBGMBeginTime = msecProgressTime;
                }
            }
            // Input is read fresh each frame and used by both the scenario phase and the prompt
            // phase below.
            InputState inputState = new InputState(
                GamePad.GetState(PlayerIndex.One),
                Keyboard.GetState(PlayerIndex.One));
            // The scenario phase. It is active from the end of the white fade until the prompt or
            // fade-out phase starts.
            if (msecScenarioBeginTime != null && msecSelectBeginTime == null)
            {
                // シナリオ操作
                if (scenario.IsEndAll)
                {
                    // Clearing canUp and canDown here makes a direction key that is already held
                    // not move the cursor the moment the prompt appears.
                    if (inputState.doUp)
                    {
                        canUp = false;
                    }
                    if (inputState.doDown)
                    {
                        canDown = false;
                    }
                    // Setting this ends the scenario phase on the next frame, even when no prompt
                    // will be shown.
                    msecSelectBeginTime = msecProgressTime;
                    // With no prompt, or after a cleared puzzle, the fade-out starts right away
                    // and selectedYes stays true.
                    if (!isSelect || (!isPreConv && isPuzzleClear.Value))
                        msecFadeoutBeginTime = msecProgressTime;
                }
                // An action may end on its own only when every figure instruction has fired, the
                // light has finished, every visible figure has finished, all text is shown and all
                // BGM cues are set. Enter or Space forces the end instead.
                bool isEndFigure = scenario.isEndFigureAction() && light.IsEnd;
                // Figures that are not visible do not hold up the end of an action.
                figures.ForEach(E => 
                    {
                        if (E.IsVisible && !E.IsEnd)
                            isEndFigure = false;
                    });
                // Text typing counts as finished once the index reaches the text length. An empty
                // Text is finished at once.
                bool isEndText = currentAction.Text.Length <= textIndexToShow;
                // Checks whether every BGM cue of the current action has been set.
                bool isEndBGM = scenario.isEndSetBGM();
                if (isEndFigure)
                {
                    if (isEndText)
                    {
                        if (isEndBGM)
                        {
                            scenario.endAction();
                        }
                    }
                }

                // Enter acts on press edges through canEnter. It either completes the action in
                // progress or moves to the next one and plays the "move" sound.
                if (inputState.doEnter)
                {
                    if (canEnter)
                    {
                        // Moving on resets the figure and BGM clocks and the text index. The old
                        // last-fire times now come before the new begin time, so their difference
                        // is negative and no entry with Time 0 or more counts as already fired.
                        if (scenario.IsEndAction)
                        {
                            scenario.goNext();
                            currentAction = scenario.CurrentAction;
                            msecInstructFigureBeginTime = msecProgressTime;
                            msecUpdateBGMBeginTime = msecProgressTime;
                            textIndexToShow = 0;
                            soundSE.PlayCue("move");
                        }
                        else
                        {
                            // Completing an action fires every pending figure instruction and BGM
                            // cue in order, then lets the figures and the light jump to their end
                            // states.
                            scenario.endAction();
                            instructToFigure(true);
                            updateBGM(true);
                            figures.ForEach(E => E.endBehavior());
                            light.end();
                        }
                        // Enter must be released before it acts again, so one press advances only
                        // one step.
                        canEnter = false;
                    }
                }
                else
                    canEnter = true;
                

                // Space does the same two things as Enter, but without the sound and without
                // changing canEnter.
                if (inputState.doPause)
                {
                    // Space is debounced on a 50 ms window instead of on release, so holding it
                    // fast-forwards.
                    if (!(msecSpaceTime != null
                        && (msecProgressTime - msecSpaceTime) <= msecSpaceWaitDur))
                    {
                        msecSpaceTime = msecProgressTime;
                        if (scenario.IsEndAction)
                        {
                            scenario.goNext();
                            currentAction = scenario.CurrentAction;
                            msecInstructFigureBeginTime = msecProgressTime;
                            msecUpdateBGMBeginTime = msecProgressTime;
                            textIndexToShow = 0;
                        }
                        else
                        {
                            scenario.endAction();
                            instructToFigure(true);
                            updateBGM(true);
                            figures.ForEach(E => E.endBehavior());
                            light.end();
                        }
                    }
                }

                // While the action is running, text is revealed and due figure instructions and
                // BGM cues are fired, each at its own time.
                if (!scenario.IsEndAction)
                {
                    // One character is revealed every 80 ms at most, because the timer is only
                    // reset when the window has passed.
                    if (!(msecTextUpdateTime != null
                        && (msecProgressTime - msecTextUpdateTime) <= msecTextUpdateDur))
                    {
                        // Once the index reaches the text length it stops growing, but the timer
                        // keeps resetting.
                        if (textIndexToShow < currentAction.Text.Length)
                        {
                            textIndexToShow++;
                        }
                        msecTextUpdateTime = msecProgressTime;
                    }
                    // Fires only the entries whose time has come since the last call, not all of
                    // them.
                    instructToFigure(false);
                    updateBGM(false);
                }

                // Figures and the light move on their own timelines during the whole scenario
                // phase, including after the action has ended.
                figures.ForEach(E => E.Update(msecProgressTime));
                light.Update(msecProgressTime);

                // The bob timer runs during the whole scenario phase, even while the icon is not
                // drawn.
                if (!(enterUpdateTime != null
                    && (msecProgressTime - enterUpdateTime) <= enterUpdateDur))
                {
                    // The enter icon toggles between two heights every 500 ms.
                    isEnterUp = !isEnterUp;
                    enterUpdateTime = msecProgressTime;
                }
            }
            else if (msecSelectBeginTime != null && msecFadeoutBeginTime == null)
            {
                // In the prompt phase only the figures keep animating. The light and the text stop
                // updating.
                figures.ForEach(E => E.Update(msecProgressTime));

                // Up picks Yes and Down picks No. The "move" sound plays only when the choice
                // actually changes, and each key acts again only after it is released.
                if (inputState.doUp)
                {
                    if (canUp)
                    {
                        if (!selectedYes)
                            soundSE.PlayCue("move");
                        selectedYes = true;
                    }
                }
                else
                {
                    canUp = true;
                }
                if (inputState.doDown)
                {
                    if (canDown)
                    {
                        if (selectedYes)
                            soundSE.PlayCue("move");
                        selectedYes = false;
                    }
                }
                else
                {
                    canDown = true;
                }
                // An Enter that was still held from the last scenario step leaves canEnter false,
                // so that press does not confirm the prompt until it is released.
                if (inputState.doEnter)
                {
                    if (canEnter)
                    {
                        msecFadeoutBeginTime = msecProgressTime;
                        soundSE.PlayCue("sel");
                    }
                }
                else
                {
                    canEnter = true;
                }
            }
            else if (msecFadeoutBeginTime != null)
            {
                // After the 1000 ms fade-out, the music stops and the conversation ends on this
                // frame.
                if (msecProgressTime - msecFadeoutBeginTime > msecFadeoutDur)
                {
                    if (playBGM)
                    {
                        // Stops the music as the sound project authored it before leaving the
                        // scene.
                        cueBGM.Stop(AudioStopOptions.AsAuthored);
                    }
                    endConversation();
                }
            }

            // The XACT engine is updated after any cue changes made this frame.
            audio.Update();

            base.Update(gameTime);
        }

        /// <summary>
        /// Virtual, so a subclass can report a different result. The base version picks one of four
        /// result strings from isPreConv and selectedYes.
        /// </summary>
        protected virtual void endConversation()
        {
            // The result string depends on whether the conversation came before the puzzle
            // (Yes/No) or after it (Retry/Return).
            if (isPreConv)
            {
                if (selectedYes)
                    End("Conversation Ended Yes");
                else
                    End("Conversation Ended No");
            }
            else
            {
                if (selectedYes)
                    End("Conversation Ended Retry");
                else
                    End("Conversation Ended Return");
            }
        }

        /// <summary>
        /// With all false, it fires the entries whose Time has been reached since the previous
        /// call. With all true, it fires every entry not yet fired, in time order. Both paths
        /// record the call time as the new last-fire time.
        /// </summary>
        protected void instructToFigure(bool all)
        {
            if (!all)
            {
                // Name sets the loop count and Time is indexed in parallel, so each action needs
                // at least as many Time entries as names.
                if (currentAction.Name.Count() != 0)
                {
                    for (int i = 0; i < currentAction.Name.Count(); i++)
                    {
                        // This skips an instruction whose time had already passed at the previous
                        // call, so each one fires only once per action.
                        if (msecInstructFigureTime != null
                            && !((msecInstructFigureTime - msecInstructFigureBeginTime) < currentAction.Time[i]))
                            continue;
                        // An entry whose Time is exactly the elapsed time fires on this call,
                        // because the comparison is >=.
                        if ((msecProgressTime - msecInstructFigureBeginTime) >= currentAction.Time[i])
                        {
                            _instructToFigure(i);
                        }
                    }
                }
            }
            else
            {
                if (currentAction.Name.Count() != 0)
                {
                    // iList collects the pending indexes in firing order. continuedIndex counts
                    // how many entries had already fired.
                    List<int> iList = new List<int>();
                    int continuedIndex = 0;
                    // A value of -1 means nothing has fired yet, so every Time entry of 0 or more
                    // still counts as pending.
                    double msecTime = (msecInstructFigureBeginTime == null || msecInstructFigureTime == null) ? -1
                        : (double)(msecInstructFigureTime - msecInstructFigureBeginTime);

                    // Counts the entries at or below the last-fire time, which the incremental
                    // path has already fired.
                    for (int i = 0; i < currentAction.Time.Count(); i++)
                    {
                        if (msecTime >= currentAction.Time[i])
                            continuedIndex++;
                    }

                    // Timed figure instructions are replayed in ascending time order, with equal
                    // times grouped into one turn, so a skip applies them in the order they would
                    // have played. The loop stops once the instructions already fired plus the
                    // ones queued cover every entry in Time. Example: with Time = {0, 500, 500,
                    // 1200} and 600 ms already elapsed, three have fired, so only index 3 is
                    // queued.
                    while (iList.Count() + continuedIndex != currentAction.Time.Count())
                    {
                        double beginOfThisTurn = double.MaxValue;
                        List<int> thisTurnIndexes = new List<int>();
                        // Each turn looks only for times later than the last turn's time, which
                        // gives strictly ascending groups.
                        double ignoreTime = msecTime;
                        if (iList.Count() != 0)
                            ignoreTime = currentAction.Time[iList[iList.Count() - 1]];
                        // Finds the smallest time above ignoreTime and gathers every index that
                        // has exactly that time.
                        for (int i = 0; i < currentAction.Name.Count(); i++)
                        {
                            if (ignoreTime < currentAction.Time[i]
                                && currentAction.Time[i] <= beginOfThisTurn)
                            {
                                if (currentAction.Time[i] == beginOfThisTurn)
                                    thisTurnIndexes.Add(i);
                                else
                                {
                                    beginOfThisTurn = currentAction.Time[i];
                                    thisTurnIndexes.Clear();
                                    thisTurnIndexes.Add(i);
                                }
                            }
                        }

                        // The whole group is appended, so entries that share a time fire in their
                        // original index order.
                        iList.InsertRange(iList.Count(), thisTurnIndexes);
                    }

                    // Fires the queued instructions in the order built above, all stamped with the
                    // same current time.
                    for (int i = 0; i < iList.Count(); i++)
                    {
                        _instructToFigure(iList[i]);
                    }
                }
            }

            // Recorded on every call, so the next call can skip what has already fired.
            msecInstructFigureTime = msecProgressTime;
        }

        /// <summary>
        /// A name that matches no figure leaves figureNumber at 0, so the instruction goes to the
        /// first figure in the list. The figure names "big", "round" and "tall" map to the "donguri
        /// ..." CharactorName values.
        /// </summary>
        protected void _instructToFigure(int i)
        {
            // The name "light" goes to the light animation and not to a figure. Behaviors other
            // than lighten and delighten leave the light as it is, but the entry is still marked
            // done.
            if (currentAction.Name[i].Equals("light"))
            {
                if (currentAction.Behavior[i].Equals("lighten"))
                {
                    light.lighten(currentAction.Position[i], msecProgressTime);
                    soundZingle.PlayCue("appear2");
                }
                else if (currentAction.Behavior[i].Equals("delighten"))
                {
                    light.delighten(currentAction.Position[i], msecProgressTime);
                }
            }
            else
            {
                // Stays 0 when the name has no case below or when no figure in the list has that
                // name.
                int figureNumber = 0;

                switch (currentAction.Name[i])
                {
                    // Each case scans figures in list order and keeps the first match. The inner
                    // break leaves only the for loop, and the outer break leaves the case.
                    case "hamo":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("hamo"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "mol":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("mol"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "como":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("como"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "tomo":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("tomo"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "momo":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("momo"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "hashira":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("hashira"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "big":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("donguri big"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "round":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("donguri round"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "tall":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("donguri tall"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "con":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("con"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "kazan":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("kazan"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;

                    case "neko":
                        for (int j = 0; j < figures.Count(); j++)
                        {
                            if (figures[j].CharactorName.Equals("neko"))
                            {
                                figureNumber = j;
                                break;
                            }
                        }
                        break;
                }
                // The behavior prefix picks the channel: f_ sets the face, m_ sets the mouth and
                // b_ sets the movement. Each call passes the entry's Position and the current
                // time.
                switch (currentAction.Behavior[i])
                {
                    // Face changes.
                    case "f_neutral":
                        figures[figureNumber].setFace(CharactorFigure.face.FACE_NEUTRAL,
                            currentAction.Position[i], msecProgressTime); break;
                    case "f_smile":
                        figures[figureNumber].setFace(CharactorFigure.face.FACE_SMILE,
                            currentAction.Position[i], msecProgressTime); break;
                    case "f_close":
                        figures[figureNumber].setFace(CharactorFigure.face.FACE_CLOSE,
                            currentAction.Position[i], msecProgressTime); break;
                    case "f_doubtful":
                        figures[figureNumber].setFace(CharactorFigure.face.FACE_DOUBTFUL,
                            currentAction.Position[i], msecProgressTime); break;
                    case "f_surprize":
                        figures[figureNumber].setFace(CharactorFigure.face.FACE_SURPRIZE,
                            currentAction.Position[i], msecProgressTime); break;
                    case "f_lookaway":
                        figures[figureNumber].setFace(CharactorFigure.face.FACE_LOOKAWAY,
                            currentAction.Position[i], msecProgressTime); break;

                    // Mouth shapes.
                    case "m_close":
                        figures[figureNumber].setMouth(CharactorFigure.mouth.MOUTH_CLOSE,
                            currentAction.Position[i], msecProgressTime); break;
                    case "m_talk":
                        figures[figureNumber].setMouth(CharactorFigure.mouth.MOUTH_TALK,
                            currentAction.Position[i], msecProgressTime); break;
                    case "m_talk_clamp":
                        figures[figureNumber].setMouth(CharactorFigure.mouth.MOUTH_TALK_CLAMP,
                            currentAction.Position[i], msecProgressTime); break;
                    case "m_talk_wonder":
                        figures[figureNumber].setMouth(CharactorFigure.mouth.MOUTH_TALK_WONDER,
                            currentAction.Position[i], msecProgressTime); break;
                    case "m_clamp":
                        figures[figureNumber].setMouth(CharactorFigure.mouth.MOUTH_CLAMP,
                            currentAction.Position[i], msecProgressTime); break;
                    case "m_laugh":
                        figures[figureNumber].setMouth(CharactorFigure.mouth.MOUTH_LAUGH,
                            currentAction.Position[i], msecProgressTime); break;
                    case "m_wonder":
                        figures[figureNumber].setMouth(CharactorFigure.mouth.MOUTH_WONDER,
                            currentAction.Position[i], msecProgressTime); break;
                    case "m_surprize":
                        figures[figureNumber].setMouth(CharactorFigure.mouth.MOUTH_SURPRIZE,
                            currentAction.Position[i], msecProgressTime); break;

                    // Body movements.
                    case "b_nomove":
                        figures[figureNumber].setBehavior(CharactorFigure.behavior.BEH_NOTMOVE,
                            currentAction.Position[i], msecProgressTime); break;
                    case "b_cock":
                        figures[figureNumber].setBehavior(CharactorFigure.behavior.BEH_COCK,
                            currentAction.Position[i], msecProgressTime); break;
                    case "b_feedback":
                        figures[figureNumber].setBehavior(CharactorFigure.behavior.BEH_FEEDBACK,
                            currentAction.Position[i], msecProgressTime); break;
                    case "b_wonder":
                        figures[figureNumber].setBehavior(CharactorFigure.behavior.BEH_WONDER,
                            currentAction.Position[i], msecProgressTime); break;
                    case "b_rewonder":
                        figures[figureNumber].setBehavior(CharactorFigure.behavior.BEH_REWONDER,
                            currentAction.Position[i], msecProgressTime); break;
                    case "b_laugh":
                        figures[figureNumber].setBehavior(CharactorFigure.behavior.BEH_LAUGH,
                            currentAction.Position[i], msecProgressTime); break;
                    default:
                        break;
                }
                // Flip is applied for every figure instruction, including behaviors that match no
                // case.
                figures[figureNumber].IsFlip = currentAction.Flip[i];
            }

            // This marks instruction i as done whether or not it was a light or a figure
            // instruction.
            scenario.endFigureAction(i);
        }
        /// <summary>
        /// The same scheme as instructToFigure for the action's BGM entries. Each due or, with all
        /// set, pending entry either stops the music ("quit") or switches to the named cue, and is
        /// then marked set in the scenario.
        /// </summary>
        protected void updateBGM(bool all)
        {
            if (currentAction.BGMName.Count() != 0)
            {
                // BGMName and BGMTime are indexed in parallel.
                for (int i = 0; i < currentAction.BGMName.Count(); i++) 
                {
                    // With all set, cues whose time has not yet come are played right away. Cues
                    // already handled are skipped by the check below.
                    bool playNow = all
                        && (msecProgressTime - msecUpdateBGMBeginTime) < currentAction.BGMTime[i];
                    if (!playNow)
                    {
                        // The skip applies only when playNow is false. If all is set and the cue's
                        // time has not come yet, it plays right away.
                        if (msecUpdateBGMTime != null
                            && !((msecUpdateBGMTime - msecUpdateBGMBeginTime) < currentAction.BGMTime[i]))
                                continue;
                        if (!((msecProgressTime - msecUpdateBGMBeginTime) >= currentAction.BGMTime[i]))
                            continue;
                    }
                    // "quit" stops the current cue but leaves playBGM true, so the stop at
                    // fade-out still calls Stop on the same cue.
                    if (currentAction.BGMName[i].Equals("quit"))
                    {
                        if (playBGM)
                        {
                            cueBGM.Stop(AudioStopOptions.AsAuthored);
                        }
                    }
                    else
                    {
                        // The previous cue object is replaced without being stopped here, so only
                        // a "quit" entry stops music.
                        cueBGM = soundBGM.GetCue(currentAction.BGMName[i]);
                        // A named cue turns music back on, even if initBGM had turned it off.
                        playBGM = true;
                        cueBGM.Play();
                    }
                    // Marks this cue as set, which is what scenario.isEndSetBGM checks when
                    // deciding whether the action can end.
                    scenario.endSetBGM(i);
                }
            }
            // Recorded on every call, so the next incremental call skips cues at or before this
            // time.
            msecUpdateBGMTime = msecProgressTime;
        }

        /// <summary>
        /// Draws the background, then the current phase chosen from the same start times Update
        /// uses, then the prompt, then the two screen fades on top.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Non-premultiplied blending lets the alpha values computed in Update work as plain
            // transparency on the textures, which are tinted white.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            // The intro image is drawn until the place name begins. After the place name starts,
            // the intro is not drawn again.
            if (isBeginning && msecPlaceNameBeginTime == null)
                spriteBatch.Draw(beginningTexture, Vector2.Zero, beginningColor);
            else if (msecPlaceNameBeginTime != null && msecConvWhiteBeginTime == null)
            {
                // Centred in placeNameRect using the texture size each frame.
                Vector2 placeNamePos
                    = new Vector2(
                        placeNameRect.X + (placeNameRect.Width - placeNameTexture.Width) / 2,
                        placeNameRect.Y + (placeNameRect.Height - placeNameTexture.Height) / 2);
                spriteBatch.Draw(placeNameTexture, placeNamePos, placeNameColor);
                spriteBatch.Draw(placeNameLineTopTexture, placeNameLineTopPos, placeNameColor);
                spriteBatch.Draw(placeNameLineBottomTexture, placeNameLineBottomPos, placeNameColor);
                // Pairs each flower colour with the rectangle at the same index.
                int flowerIndex = 0;
                placeNameFlowerColor.ForEach(E =>
                    {
                        spriteBatch.Draw(placeNameFlowerTextue,
                            placeNameFlowerRectList[flowerIndex],
                            E);
                        flowerIndex++;
                    });
            }
            else if (msecConvWhiteBeginTime != null && msecScenarioBeginTime == null)
            {
                // During the white fade, the overlay and balloon use the alphas that are still
                // rising.
                spriteBatch.Draw(convWhiteTexture, Vector2.Zero, convWhiteColor);
                spriteBatch.Draw(balloonTexture, balloonPos, balloonColor);
            }
            else if (msecScenarioBeginTime != null)
            {
                // In the scenario, the overlay keeps its last fade alpha and the figures are drawn
                // above it.
                spriteBatch.Draw(convWhiteTexture, Vector2.Zero, convWhiteColor);
                figures.ForEach(E =>
                    {
                        if (E.IsVisible)
                            E.Draw(spriteBatch);
                    });

                // The light is drawn after the figures, so it appears on top of them.
                light.Draw(spriteBatch);
                
                // The balloon and text stay visible during the prompt only when no prompt is shown
                // for this outcome.
                if ((isSelect && msecSelectBeginTime == null)
                    || ((!isPreConv) && !isPreConv && isPuzzleClear.Value)
                    || !isSelect)
                {
                    // The balloon is drawn at full opacity from the start of the scenario.
                    spriteBatch.Draw(balloonTexture, balloonPos, Color.White);

                    string strToShow;

                    // Once the action has ended, the whole text is shown along with the bobbing
                    // Enter icon.
                    if (scenario.IsEndAction)
                    {
                        strToShow
                            = currentAction.Text;
                        if (isEnterUp)
                            spriteBatch.Draw(enterTexture, enterPos, Color.White);
                        else
                        {
                            // The "down" frame draws the icon 5 pixels higher than enterPos.
                            Vector2 vec2 = new Vector2(0, 5);
                            spriteBatch.Draw(enterTexture, enterPos - vec2, Color.White);
                        }
                    }
                    else
                        strToShow
                            = currentAction.Text.Substring(0, textIndexToShow);


                    // Wrapping is redone every frame from the visible prefix. Breaks fall at
                    // character boundaries, so a word can be split across lines.
                    strToShow = matchShowTextToRect(strToShow);

                    // Wrapped text starts at the top-left corner of textRect.
                    spriteBatch.DrawString(convFont, strToShow, new Vector2(textRect.X, textRect.Y), textColor);
                }
            }
            // The prompt box is drawn from the moment the scenario ends until the scene closes.
            if (msecSelectBeginTime != null && isSelect)
            {
                // The box appears before the puzzle, and after it only when the puzzle was not
                // cleared.
                if (isPreConv
                    || ((!isPreConv) && !isPreConv && !isPuzzleClear.Value))
                {
                    spriteBatch.Draw(selectBackgroundTexture,
                        selectPos, Color.White);
                    if (isPreConv)
                        spriteBatch.DrawString(convFont,
                        selectStrPre, new Vector2(selectPos.X + 30, selectPos.Y + 50),
                        selectTextColor);
                    else
                        spriteBatch.DrawString(convFont,
                            selectStrPost, new Vector2(selectPos.X + 30, selectPos.Y + 50),
                            selectTextColor);
                    // The cursor sits 40 pixels in from the box and 10 pixels above the line it
                    // points at.
                    spriteBatch.DrawString(convFont,
                        selectStrYes, new Vector2(selectPos.X + 100, selectPos.Y + 130),
                        selectTextColor);
                    spriteBatch.DrawString(convFont,
                        selectStrNo, new Vector2(selectPos.X + 100, selectPos.Y + 180),
                        selectTextColor);
                    if (selectedYes)
                        spriteBatch.Draw(selectTexture,
                            new Vector2(selectPos.X + 40, selectPos.Y + 120),
                            Color.White);
                    else
                        spriteBatch.Draw(selectTexture,
                            new Vector2(selectPos.X + 40, selectPos.Y + 170),
                            Color.White);
                }
            }
            // This fades in from fadeTexture over the first 1000 ms of progress time.
            if ((msecProgressTime) < msecFadeinDur)
            {
                // Example: at 250 ms the overlay alpha is 255 * (1 - 0.25) = 191.25, stored as
                // 191, and it reaches 0 at 1000 ms.
                double alpha = (msecProgressTime) / msecFadeinDur;
                Color fadeColor = new Color((byte)255, (byte)255, (byte)255,
                    (byte)(255 * (1 - alpha)));
                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), fadeColor);
            }
            if (msecFadeoutBeginTime != null)
            {
                // The alpha rises from 0 as the fade-out runs. Example: 500 ms into the 1000 ms
                // fade gives 127.
                double alpha = (msecProgressTime - (double)msecFadeoutBeginTime) / msecFadeoutDur;
                Color fadeColor = new Color((byte)255, (byte)255, (byte)255,
                    (byte)(255 * (alpha)));
                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), fadeColor);
            }

            // Every draw above goes through this one batch before the base draw runs.
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// This greedily fills each line up to the width of textRect (700 px) and starts a new line
        /// at the first character that would overflow it. Empty input returns an empty string.
        /// </summary>
        protected string matchShowTextToRect(string text)
        {
            string toRet = "";
            string candidate = "";
            // Each character is measured against the current line, so longer texts cost more
            // measuring per frame.
            for (int i = 0; i < text.Length; i++)
            {
                // The candidate is measured with the next character included, so a line never
                // exceeds the width unless a single character is itself wider.
                if (convFont.MeasureString(candidate + text[i]).X <= textRect.Width)
                {
                    candidate = candidate + text[i];
                }
                else
                {
                    // The line that just filled up is closed with a newline, and the character
                    // that overflowed starts the next line.
                    toRet += candidate;
                    toRet += "\n";
                    candidate = text[i].ToString();
                }
            }
            // The last, unfinished line is added without a trailing newline.
            toRet += candidate;
            return toRet;
        }
    }
}
