/*
 * Runs one falling-block color-matching puzzle stage as a timed sequence: fade-in, title card,
 * explanation videos, a pre-puzzle banner, the play phase, a result sequence and a fade-out.
 * Update picks the current phase from which timestamp fields are still null, and Draw reads the
 * same fields to decide what to render, so the two must agree on when each field is set. During
 * play, input and a timer move the current piece. isEndFall and setFallenBlock then lock it into
 * the blockPos grid. deleteBlocks and updateDeleteAnimarion flag, animate, clear and drop
 * same-colored groups, and cells that drop feed back into deleteBlocks as the next chain. Abstract
 * hooks let a subclass supply shapes, art, music, goals, game-over rules and scoring, and the
 * getXxxScore helpers turn time, chains, simultaneous clears and pauses into 0–100 values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    /// <summary>
    /// パズルシーケンスの処理をおこなうクラスです．
    /// GameProgressクラスを継承しています．
    /// </summary>
    public abstract class Puzzle : GameProgress
    {
        #region Constant

        /// <summary>
        /// Length of the opening fade in milliseconds of progress time. Update waits for it before
        /// starting the title and its music, and Draw fades fadeTexture from opaque to clear over
        /// the same span.
        /// </summary>
        private double msecFadeinDur = 1000.0;

        /// <summary>
        /// Milliseconds from msecFadeoutBeginTime until Update calls End. Draw raises fadeTexture's
        /// alpha from 0 toward 255 across this span, so at 500 ms it is about half opaque.
        /// </summary>
        private double msecFadeoutDur = 1000.0;

        // 消せるブロック数の下限値
        protected static int deleteBlockSize = 4;

        // ブロック表示領域
        protected static Rectangle blockFieldRect = new Rectangle(45, 53, 300, 510);

        // スコア表示領域
        protected static Rectangle informationFieldRect = new Rectangle(300, 50, 100, 500);

        // 次ブロックの位置(12番目のブロックが来たら自動でブロックの状態を戻すので、それは考えない)
        protected static Vector2[] nextBlockPos = new Vector2[] 
            {new Vector2(450, 130), new Vector2(512, 234), new Vector2(598, 270), new Vector2(698, 238), new Vector2(733, 153), new Vector2(728, 55)};

        // 戦績表示エリア
        protected static Rectangle archievementRect = new Rectangle(370,320,80,320);

        // 時間表示エリア
        protected static Vector2 totalTimePos = new Vector2(405, 525);

        // 説明ビデオ表示エリア
        protected static Rectangle explanationRect = new Rectangle(100, 75, 600, 450);

        // 説明ビデオ待ち受けボタンの中央値
        protected static Vector2 explanationEnterPos = new Vector2(655, 480);

        // 1個のブロックのサイズ
        protected static Vector2 blockSize = new Vector2(30, 30);

        // 1個のミニブロックのサイズ
        protected static Vector2 miniBlockSize = new Vector2(15, 15);

        // ブロックの個数(実際の個数より高さを2高くしておく)
        protected static Vector2 blockNum = new Vector2(10, 17);

        // ブロックの高さの最大値(上から数えて？番目まで)
        protected static int blockDeadLine = 2;

        /// <summary>
        /// Special grid value. It is positive, so movement, rotation and landing checks treat it as
        /// filled. Draw and the result-screen draw skip it, checkGameOver ignores it, and the drop
        /// pass in updateDeleteAnimarion stops when it reaches it.
        /// </summary>
        protected static int exBlock = 99999;
        /// <summary>
        /// Second special grid value, handled like exBlock except in isEndFall, which does not
        /// count it as ground under the current piece. The move and auto-fall checks still refuse
        /// to enter it because it is positive.
        /// </summary>
        protected static int exFallingBlock = 99998;

        // 現在ブロックのデフォルトの出現位置
        protected static Vector2 blockBeginPos = new Vector2(3, 0);

        // 現在ブロックが出現時の向き(0=0°,1=90°,2=180°,3=270°)
        protected static int blockBeginRot = 0;

        // ゲームスタートからタイトル表示開始までの時間ミリ秒
        protected static double msecTitleDur = 3000;
        // ミリ秒で終了まで変色(ほとんど黒い色、(255,255,255)まで)
        protected static double msecTitleFadeDur = 500;

        // 認知症を説明するビデオの再生可能となるまでの待機時間
        protected static double msecWaitExplanationDur = 200;

        // 説明ビデオの前に進む用のボタンをフェードする時間
        protected static double msecExplanationEnterDur = 500;

        // 説明ビデオが終わってから、パズルが始まるまでの時間。
        protected static double msecPrePuzzleDur = 2700;

        //      パズルが終わってからのパズル終了演出にかかるミリ秒時間
        protected static double msecPostPuzzleDur = 4000;

        //      得点表示演出開始までにかかる時間。復活要素が出てくるまでの時間でもある
        protected static double msecBeginScoreDur = 3000;

        // キーを押し始めてから一定間隔でブロックを動かし始める時間
        private static int msecWeightDur = 200;

        // この時間より多くキーを押している状態が続くと、キーを押し続けている状態と判定される
        private static int msecPress = 300;

        // キーを押し続けている状態が進行しているときの，一定間隔でブロックを動かし始める時間
        private static int msecWeightDurInPress = 70;

        // ブロックを消すときアニメ一回の再生時間
        protected static double msecAnimeDur = 50;

        // ブロックを消すときのアニメを何回同じ画像で流すか
        protected static int deleteAnimeTimes = 5;

        // 得点部分を一行当たり表示するのにかかる時間
        protected static double msecScoreDur = 800;

        // ハイスコア表示画像の中央値
        protected static Vector2 highScorePos = new Vector2(585, 440);

        // ハイスコア画像がビュンビュンするときの1単位時間
        protected static double highScoreUpdateDur = 400;

        // ハイスコア画像がビュンビュン表示されている時間
        protected static double highScoreDur = 1000;

        // ブロックが停止してからもう一度キーを押すとその場で固まる。そのために，何かブロックを動かして着地するまでにかかる時間をきめる
        protected static double msecBlockMoveDur = 300;

        // 開始時のゲーム音楽が流れてから、最初のジングルが流れるまでの時間
        protected static double msecStartZingleWaitDur = 400;

        // 終了時ゲーム音楽が終わってから、最初のジングルが流れるまでの時間
        protected static double msecEndZingleWaitDur = 600;

        #endregion

        #region Field

        /// <summary>
        /// Milliseconds of puzzle time between automatic one-row drops of the current piece; Update
        /// reads it, but this class never assigns it.
        /// </summary>
        protected double blockSpeed;
        /// <summary>
        /// Piece shapes. currentBlock and every nextBlocks entry index this array, and
        /// BlockSetting.blockApperence turns a shape and rotation into the cell offsets used
        /// throughout.
        /// </summary>
        protected BlockSetting.block[] blocks;
        /// <summary>
        /// Textures indexed by color value. Grid cells and piece colors use 1 to blockColors.Length
        /// - 1, because 0 marks an empty cell.
        /// </summary>
        protected Texture2D[] blockTextures;
        /// <summary>
        /// Tints indexed like blockTextures. Its Length also sets the color range drawn for new
        /// pieces and is the step by which updateDeleteAnimarion advances a deleting cell.
        /// </summary>
        protected Color[] blockColors;
        /// <summary>
        /// Screen position of the title card; this class never sets it, so it stays at (0, 0)
        /// unless a subclass does.
        /// </summary>
        protected Vector2 titlePos;
        /// <summary>
        /// Settled field, indexed [column, row] over blockNum (10×17). 0 is empty and a positive
        /// value is a color index or a special value. A negative value is a cell in its delete
        /// animation, stored as -(color + k × blockColors.Length) after k animation steps.
        /// </summary>
        protected int[,] blockPos;
        /// <summary>
        /// A 1 marks a cell the drop pass must not move down. This class only ever writes 0 into
        /// it, when a cell finishes deleting.
        /// </summary>
        protected int[,] notFallBlockPos;
        /// <summary>
        /// Index into blocks of the falling piece, or -1 when none is active. Update spawns the
        /// next queued piece on the first play frame that finds -1.
        /// </summary>
        protected int currentBlock;
        /// <summary>
        /// Grid cell that the piece's shape offsets are added to. X is the column and Y the row,
        /// with row 0 at the top.
        /// </summary>
        protected Vector2 currentBlockPos;
        /// <summary>
        /// Rotation 0–3. blockRotation steps it clockwise and wraps 3 back to 0.
        /// </summary>
        protected int currentBlockRot;
        /// <summary>
        /// Color per cell of the falling piece, in the same order as the offsets from
        /// blockApperence; setFallenBlock copies them into blockPos by that index.
        /// </summary>
        protected int[] currentBlockColor;
        /// <summary>
        /// Puzzle-clock time of the last row drop or spawn. The automatic fall fires once more than
        /// blockSpeed has passed since it, and a manual down step resets it.
        /// </summary>
        protected double? currentBlockFallBeginTime;
        /// <summary>
        /// Queue of the next six piece shapes, one per nextBlockPos slot. Slot 0 becomes the
        /// current piece and the last slot holds the newest.
        /// </summary>
        protected int[] nextBlocks;
        /// <summary>
        /// Cell colors for each queued piece, one row per queue slot, shifted together with
        /// nextBlocks.
        /// </summary>
        protected int[,] nextBlockColors;
        /// <summary>
        /// Chain depth per grid cell. It is 0 for a freshly placed cell and n + 1 once a
        /// deleteBlocks call made with chain n flags the cell. The drop pass carries it along when
        /// cells move down.
        /// </summary>
        protected int[,] chainNums;
        protected double archievement;
        protected SpriteFont archievementFont;
        protected Color archievementColor;
        protected Color timeColor;
        protected Texture2D backgroundTexture;
        protected Texture2D titleTexture;
        protected Color titleColor;
        protected Texture2D explanationEnterTexture;
        protected List<Video> explanationVideos;
        protected List<Texture2D> explanationLastTextures;
        protected Texture2D whiteBackTexture;
        protected Texture2D prePuzzleTexture;
        protected Texture2D postPuzzleTexture_clear;
        protected Texture2D postPuzzleTexture_notclear1;
        protected Texture2D postPuzzleTexture_notclear2;
        protected List<Popup> popupList;
        protected Texture2D popupTexture;
        protected List<Delete> deleteList;
        protected SpriteFont deleteFont;
        protected Color deleteColor;
        protected Texture2D deleteFlower;
        protected Texture2D stopTexture;
        protected Texture2D fadeTexture;
        protected SpriteBatch spriteBatch;
        protected VideoPlayer videoPlayer;
        /// <summary>
        /// Progress time when the final fade-out began. Once it is set, Update's last phase counts
        /// down to End.
        /// </summary>
        private double? msecFadeoutBeginTime;
        /// <summary>
        /// Progress time the title phase started; null means the opening fade-in is still running.
        /// </summary>
        protected double? msecTitleBeginTime;
        /// <summary>
        /// Progress time the title ended. After msecWaitExplanationDur more, the explanation videos
        /// begin.
        /// </summary>
        protected double? msecExplanationBeginTime;
        /// <summary>
        /// True from the first explanation video until the pre-puzzle banner. Draw starts and shows
        /// videos only while it holds.
        /// </summary>
        protected bool isExplanationShow;
        /// <summary>
        /// Index into explanationVideos and explanationLastTextures of the video being shown.
        /// </summary>
        protected int currentExplanation;
        /// <summary>
        /// Progress time the current video was started. Update sets it back to null when advancing,
        /// so that the next Draw call starts the next video.
        /// </summary>
        protected double? msecExplanationVideoBeginTime;
        /// <summary>
        /// True when the player stopped the current video with Enter. Draw then shows
        /// explanationLastTextures instead of the player's current frame.
        /// </summary>
        protected bool isExplanationVideoStopped;
        /// <summary>
        /// Which of two heights the Enter prompt is drawn at. Update flips it every
        /// msecExplanationEnterDur, so the prompt bobs by 5 pixels.
        /// </summary>
        protected bool explanationEnterUp;
        protected double? msecExplanationEnterBeginTime;
        /// <summary>
        /// Progress time Enter was pressed on the last video. It starts the banner and the start
        /// jingle, and play begins msecPrePuzzleDur later.
        /// </summary>
        protected double? msecPrePuzzleBeginTime;
        /// <summary>
        /// True once play has started. It stays true through the result sequence, so Draw keeps
        /// showing the achievement text and the clock there.
        /// </summary>
        protected bool isPuzzleDo;
        /// <summary>
        /// Pause toggle. While it is set, Update skips all play logic and Draw overlays
        /// stopTexture.
        /// </summary>
        protected bool isStopped;
        /// <summary>
        /// Progress time play ended, by a clear or a game over; it opens the result sequence.
        /// </summary>
        protected double? msecPostPuzzleBeginTime;
        /// <summary>
        /// Set when the result animation has finished or was skipped with Enter. The next Enter
        /// then starts the fade-out, and Draw shows the final score layout.
        /// </summary>
        protected bool isEndPostPuzzle;
        /// <summary>
        /// Whether the stage ended through checkCleared rather than a game over. It chooses the
        /// result art, the end jingle and whether the score is stored.
        /// </summary>
        protected bool isCleared;
        /// <summary>
        /// Edge guard for the pause input. The toggle happens only on a frame where doPause is set
        /// after a frame where it was not.
        /// </summary>
        private bool canStop;
        /// <summary>
        /// Key-repeat state for down. It is set once the key has been held longer than msecPress,
        /// which shortens the repeat interval to msecWeightDurInPress.
        /// </summary>
        protected bool isKeepDownPress;
        /// <summary>
        /// Progress time the current down press started; null while the key is released.
        /// </summary>
        protected double? msecDownPressedBeginTime;
        /// <summary>
        /// Progress time of the last down step. It is null while released, which lets the first
        /// frame of a press move at once.
        /// </summary>
        protected double? msecPreDownTime;
        /// <summary>
        /// Right and left use the same three-field key-repeat scheme as down.
        /// </summary>
        protected bool isKeepRightPress;
        protected double? msecRightPressedBeginTime;
        protected double? msecPreRightTime;
        protected bool isKeepLeftPress;
        protected double? msecLeftPressedBeginTime;
        protected double? msecPreLeftTime;
        /// <summary>
        /// Progress time of the last rotation. Further rotations are ignored until msecWeightDur
        /// has passed.
        /// </summary>
        protected double? msecRotBeginTime;
        /// <summary>
        /// Puzzle-clock time of the last delete-animation step; steps come every msecAnimeDur.
        /// </summary>
        protected double? msecAnimeBeginTime;
        /// <summary>
        /// Progress time the score count-up started; the base updateScore only stamps it.
        /// </summary>
        protected double? msecScoreBeginTime;
        private SpriteFont scoreFont1;
        private SpriteFont scoreFont2;
        private SpriteFont scoreFont3;
        private SpriteFont scoreFont4;
        protected Texture2D highScoreTexture;
        /// <summary>
        /// Set during the result sequence when the stage qualifies for a new high score; Draw then
        /// shows highScoreTexture.
        /// </summary>
        protected bool isDrawHighScore;
        /// <summary>
        /// Toggled every highScoreUpdateDur. It chooses between two drawing heights 10 pixels
        /// apart.
        /// </summary>
        protected bool isHighScoreUp;
        /// <summary>
        /// Progress time of the last toggle of isHighScoreUp.
        /// </summary>
        protected double? highScoreUpdateTime;
        /// <summary>
        /// Progress time the high-score image first appeared. Its fade-in and the wait before the
        /// result sequence may finish both count from here.
        /// </summary>
        protected double? highScoreBeginTime;
        /// <summary>
        /// Puzzle-clock time the current piece first rested on something. isEndFall locks the piece
        /// once it has rested longer than msecBlockMoveDur. While this is set, automatic and manual
        /// down steps are suspended.
        /// </summary>
        protected double? msecBlockArriveTime;
        protected Random rand;
        /// <summary>
        /// Number of color draws made for the newest queued piece; isProperBlock accepts any draw
        /// after the fifth.
        /// </summary>
        protected int properCount;
        /// <summary>
        /// Running count of cells that finished deleting during the stage.
        /// </summary>
        protected int blockDeleteNumTotal;
        /// <summary>
        /// Cells that finished deleting on the latest animation step. This list and the color and
        /// chain lists below share indexes and are replaced, not appended, on every step.
        /// </summary>
        protected List<Vector2> blockDeletePos;
        protected List<int> blockDeleteColor;
        protected List<int> blockDeleteChainNum;
        /// <summary>
        /// Progress time of the previous play-phase frame, used to add elapsed time to
        /// totalPuzzleTime.
        /// </summary>
        protected double msecPuzzleSetTime;
        /// <summary>
        /// Stage clock that excludes pauses. Piece timing, effects and the time score read it
        /// rather than progress time.
        /// </summary>
        protected TimeSpan totalPuzzleTime;
        /// <summary>
        /// Largest number of cells flagged by one deleteBlocks call; it feeds getSimulScore.
        /// </summary>
        protected int maxSimulDeleteNum;
        /// <summary>
        /// Deepest chain that flagged at least one cell; it feeds getChainScore.
        /// </summary>
        protected int maxChainNum;
        /// <summary>
        /// Number of times the player entered pause; it feeds getPauseScore.
        /// </summary>
        protected int pauseNum;
        protected AudioEngine audio;
        protected WaveBank waveSE;
        protected WaveBank waveZingle;
        protected WaveBank waveBGM;
        protected SoundBank soundSE;
        protected SoundBank soundZingle;
        protected SoundBank soundBGM;
        protected Cue cueExplanationBGM;
        /// <summary>
        /// Play-phase music, started when the banner ends and stopped on a clear or a game over.
        /// This class never assigns it, so initBGM has to.
        /// </summary>
        protected Cue cuePuzzleBGM;
        /// <summary>
        /// One-shot guards, so each jingle plays only once per stage.
        /// </summary>
        protected bool isPlayedStartZingle;
        protected bool isPlayedEndZingle;

        /// <summary>
        /// 1個のブロックのサイズ
        /// </summary>
        public static Vector2 BlockSize
        {
            get
            {
                // Vector2 is a struct, so callers get a copy and cannot change the shared size
                // through it.
                return blockSize;
            }
        }

        #endregion

        #region Construct

        /// <summary>
        /// パズルの状態を初期化する
        /// </summary>
        public Puzzle(Game game)
            : base(game)
        {
            this.gameProgressName = "Puzzle";

            // Both grids are sized from blockNum as [column, row], 10×17, and start empty (0).
            this.blockPos = new int[(int)blockNum.X, (int)blockNum.Y];
            this.notFallBlockPos = new int[(int)blockNum.X, (int)blockNum.Y];
            for (int i = 0; i < blockNum.X; ++i)
            {
                for (int j = 0; j < blockNum.Y; ++j)
                {
                    this.blockPos[i, j] = 0;
                    this.notFallBlockPos[i, j] = 0;
                }
            }

            // -1 means no active piece; LoadContent replaces it with a random shape before the
            // first Update.
            this.currentBlock = -1;
            this.currentBlockPos = new Vector2(blockBeginPos.X, blockBeginPos.Y);
            this.currentBlockRot = blockBeginRot;
            // Sized for the largest piece, so any shape's per-cell colors fit.
            this.currentBlockColor = new int[BlockSetting.MaxElemInBlock];
            this.currentBlockFallBeginTime = null;
            // Six queue slots, matching the six preview positions in nextBlockPos.
            this.nextBlocks = new int[6];
            this.nextBlockColors = new int[6, BlockSetting.MaxElemInBlock];
            this.chainNums = new int[(int)blockNum.X, (int)blockNum.Y];
            for (int i = 0; i < blockNum.X; ++i)
            {
                for (int j = 0; j < blockNum.Y; ++j)
                {
                    this.chainNums[i, j] = 0;
                }
            }

            this.properCount = 0;

            this.archievement = 0.0;

            this.popupList = new List<Popup>();
            this.deleteList = new List<Delete>();

            // Update reads which timestamps are null to decide the phase, so this all-null start
            // places the sequence in its opening fade-in.
            this.msecTitleBeginTime = null;

            this.explanationVideos = new List<Video>();
            this.explanationLastTextures = new List<Texture2D>();

            this.msecFadeoutBeginTime = null;

            this.msecExplanationBeginTime = null;
            this.isExplanationShow = false;
            this.currentExplanation = 0;
            this.msecExplanationVideoBeginTime = null;
            this.isExplanationVideoStopped = false;
            this.explanationEnterUp = true;
            this.msecExplanationEnterBeginTime = null;

            this.msecPrePuzzleBeginTime = null;
            this.isPuzzleDo = false;
            this.isStopped = false;

            this.msecPostPuzzleBeginTime = null;
            this.isEndPostPuzzle = false;

            this.msecScoreBeginTime = null;

            // Pause starts armed, so the first press toggles it.
            this.canStop = true;

            this.isKeepDownPress = false;
            this.msecDownPressedBeginTime = null;
            this.msecPreDownTime = null;

            this.isKeepRightPress = false;
            this.msecRightPressedBeginTime = null;
            this.msecPreRightTime = null;

            this.isKeepLeftPress = false;
            this.msecLeftPressedBeginTime = null;
            this.msecPreLeftTime = null;

            this.msecRotBeginTime = null;
            this.msecAnimeBeginTime = null;

            this.msecBlockArriveTime = null;

            this.isCleared = false;

            this.isDrawHighScore = false;
            this.isHighScoreUp = true;
            this.highScoreUpdateTime = null;
            this.highScoreBeginTime = null;

            // Random source for piece shapes and colors.
            this.rand = new Random();

            this.blockDeleteNumTotal = 0;
            this.blockDeletePos = new List<Vector2>();
            this.blockDeleteColor = new List<int>();
            this.blockDeleteChainNum = new List<int>();

            this.pauseNum = 0;

            this.msecPuzzleSetTime = 0.0;
            // Stage time starts at zero, and the play phase adds to it frame by frame.
            this.totalPuzzleTime = new TimeSpan(0, 0, 0, 0, 0);

            this.maxSimulDeleteNum = 0;
            this.maxChainNum = 0;
        }

        #endregion

        #region Initialize

        /// <summary>
        /// 読込みおよび状態を設定する
        /// </summary>
        public override void Initialize()
        {
            // Loads the audio engine settings and three wave and sound bank pairs. The cue names
            // used later ("move", "sel", "aitemGet", the jingles and the music) have to exist in
            // these banks.
            audio = new AudioEngine("Content/witchingIHATOVaudio.xgs");
            waveSE = new WaveBank(audio, "Content/SE.xwb");
            waveZingle = new WaveBank(audio, "Content/ZINGLE.xwb");
            waveBGM = new WaveBank(audio, "Content/BGM.xwb");
            soundSE = new SoundBank(audio, "Content/SE.xsb");
            soundZingle = new SoundBank(audio, "Content/ZINGLE.xsb");
            soundBGM = new SoundBank(audio, "Content/BGM.xsb");
            // Ticks the engine once before its categories are read.
            audio.Update();

            // IHATOVゲームgamestateの音量状態に関連して，SE音量を調整する
            AudioCategory seCategory = audio.GetCategory("Default");
            seCategory.SetVolume(gameState.SEVolume);

            // Sound effects and jingles follow the Default category volume and music follows
            // Music, both taken from the shared game state.
            AudioCategory bgmCategory = audio.GetCategory("Music");
            bgmCategory.SetVolume(gameState.MusicVolume);

            // Explanation music. It plays when the title starts and stops when the last
            // explanation is confirmed.
            cueExplanationBGM = soundBGM.GetCue("machiheikou");

            // Subclass hook. It must provide cuePuzzleBGM, which Update plays when the play phase
            // begins.
            this.initBGM();

            this.isPlayedStartZingle = false;
            this.isPlayedEndZingle = false;

            base.Initialize();
        }

        /// <summary>
        /// ゲームプレイの音楽を初期化する
        /// </summary>
        protected abstract void initBGM();

        /// <summary>
        /// ゲームプレイの画像を初期化する
        /// </summary>
        protected override void LoadContent()
        {
            // Created from the game's graphics device; Draw uses this one batch for every layer.
            spriteBatch = new SpriteBatch(base.Game.GraphicsDevice);
            // One player is reused for every explanation video. With looping off, it reaches
            // Stopped at the end of a video, and Draw uses that state to show the Enter prompt.
            videoPlayer = new VideoPlayer();
            // ビデオをループしない
            videoPlayer.IsLooped = false;

            // The hooks must fill blocks, blockTextures, blockColors, the explanation lists, the
            // text colors and the delete-effect assets. The random draws below index blocks and
            // blockColors.
            this.setBlocks();
            this.setBackgroundTexture();
            this.setTitleTexture();
            this.setExplanationVideo();
            this.setStringColor();
            this.setDelete();

            explanationEnterTexture = Game.Content.Load<Texture2D>("puzzle/explanation_enter");
            popupTexture = Game.Content.Load<Texture2D>("puzzle/popup");
            deleteFont = Game.Content.Load<SpriteFont>("puzzle/deleteFont");
            whiteBackTexture = Game.Content.Load<Texture2D>("puzzle/whiteback");
            prePuzzleTexture = Game.Content.Load<Texture2D>("puzzle/prePuzzle");
            postPuzzleTexture_clear = Game.Content.Load<Texture2D>("puzzle/postPuzzle_clear");
            postPuzzleTexture_notclear1 = Game.Content.Load<Texture2D>("puzzle/postPuzzle_notclear1");
            postPuzzleTexture_notclear2 = Game.Content.Load<Texture2D>("puzzle/postPuzzle_notclear2");
            stopTexture = Game.Content.Load<Texture2D>("puzzle/stop");
            fadeTexture = Game.Content.Load<Texture2D>("fadeout");
            // The title starts fully transparent; Update raises its alpha during the title phase.
            titleColor = new Color((byte)255, (byte)255, (byte)255, (byte)0);
            archievementFont = Game.Content.Load<SpriteFont>("puzzle/archievementFont");
            scoreFont1 = Game.Content.Load<SpriteFont>("puzzle/ScoreFont1");
            scoreFont2 = Game.Content.Load<SpriteFont>("puzzle/ScoreFont2");
            scoreFont3 = Game.Content.Load<SpriteFont>("puzzle/ScoreFont3");
            scoreFont4 = Game.Content.Load<SpriteFont>("puzzle/ScoreFont4");
            highScoreTexture = Game.Content.Load<Texture2D>("puzzle/highScore");

            // ブロック、ブロック（直近6個）の色を決める
            for (int i = 0; i < nextBlocks.Length; ++i)
            {
                this.nextBlocks[i] = rand.Next(this.blocks.Length);
                // Per-color use counter for one piece. Color values run from 1 to
                // blockColors.Length - 1, and a color is redrawn while it already has three cells,
                // so no piece starts with deleteBlockSize (4) cells of one color.
                int[] blockColor = new int[this.blockColors.Length];
                for (int j = 0; j < blockColor.Length; ++j)
                {
                    blockColor[j] = 0;
                }
                for (int j = 0; j < BlockSetting.blockNum(this.blocks[nextBlocks[i]]); ++j)
                {
                    // Example: with blockColors.Length 5, colors 1–4 are drawn. If the first three
                    // cells of a 4-cell piece came out as 2, the fourth must be 1, 3 or 4.
                    int newBlockColor = rand.Next(1, this.blockColors.Length);
                    // The redraw loop can finish only when (blockColors.Length - 1) × 3 is at
                    // least the piece's cell count.
                    while (blockColor[newBlockColor] >= 3)
                    {
                        newBlockColor = rand.Next(1, this.blockColors.Length);
                    }
                    this.nextBlockColors[i, j] = newBlockColor;
                    blockColor[newBlockColor] += 1;
                }
            }

            // The first active piece is drawn the same way but does not come from the queue, and
            // none of these opening pieces goes through the isProperBlock check.
            this.currentBlock = rand.Next(this.blocks.Length);
            int[] ar_blockColor = new int[this.blockColors.Length];
            for (int j = 0; j < ar_blockColor.Length; ++j)
            {
                ar_blockColor[j] = 0;
            }
            for (int j = 0; j < BlockSetting.blockNum(this.blocks[currentBlock]); ++j)
            {
                int newBlockColor = rand.Next(1, this.blockColors.Length);
                while (ar_blockColor[newBlockColor] >= 3)
                {
                    newBlockColor = rand.Next(1, this.blockColors.Length);
                }
                this.currentBlockColor[j] = newBlockColor;
                ar_blockColor[newBlockColor] += 1;
            }

            // 現在出しているブロックの表示位置を設定する
            this.currentBlockPos = new Vector2(blockBeginPos.X, blockBeginPos.Y);
            this.currentBlockRot = blockBeginRot;

            base.LoadContent();
        }

        /// <summary>
        /// ゲームプレイからつかうブロックの画像、フォントの色、最初のスコアなどを設定する
        /// </summary>
        protected abstract void setBlocks();

        /// <summary>
        /// Must set backgroundTexture, which Draw paints first on every frame.
        /// </summary>
        protected abstract void setBackgroundTexture();

        /// <summary>
        /// Must set titleTexture, drawn at titlePos during the title phase.
        /// </summary>
        protected abstract void setTitleTexture();

        /// <summary>
        /// Must fill explanationVideos and explanationLastTextures with matching counts. Draw
        /// indexes both by currentExplanation, and Update leaves the explanation after the last
        /// video.
        /// </summary>
        protected abstract void setExplanationVideo();

        /// <summary>
        /// Must set archievementColor and timeColor, used for the text drawn during and after play.
        /// </summary>
        protected abstract void setStringColor();

        /// <summary>
        /// Must set deleteColor and deleteFlower, which deleteBlocks hands to each new Delete
        /// effect.
        /// </summary>
        protected abstract void setDelete();

        #endregion

        #region Update

        /// <summary>
        /// 画像状態を更新する
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            this.calcProgressTime(gameTime);
            // Enter and pause go through the canEnter and canStop guards, so one press acts once
            // even if the flag stays set across frames.
            InputState iState = new InputState(GamePad.GetState(PlayerIndex.One), Keyboard.GetState(PlayerIndex.One));

            // Phases are chosen by which timestamps are still null: fade-in, title, explanation,
            // banner, play, result, fade-out. Once progress passes msecFadeinDur, the title starts
            // and the explanation music begins.
            if (msecProgressTime > msecFadeinDur && !(msecTitleBeginTime != null))
            {
                cueExplanationBGM.Play();
                this.msecTitleBeginTime = msecProgressTime;
            }
            else if (msecTitleBeginTime != null && msecExplanationBeginTime == null)
            {
                // Update Color
                byte titleAlpha;
                // The title lasts msecTitleDur (3000 ms). Stamping msecExplanationBeginTime when
                // it is over moves on to the explanation phase.
                if (msecProgressTime - msecTitleBeginTime > msecTitleDur)
                {
                    this.msecExplanationBeginTime = msecProgressTime;
                }
                else
                {
                    // Update
                    titleAlpha = 0;
                    if (msecProgressTime - msecTitleBeginTime < msecTitleFadeDur)
                    {
                        // Fades in over the first msecTitleFadeDur. At 250 ms into the title the
                        // alpha is 255 × 250 / 500 = 127.
                        titleAlpha = (byte)(255 * (msecProgressTime - msecTitleBeginTime) / msecTitleFadeDur);
                    }
                    else if (msecProgressTime - msecTitleBeginTime < msecTitleDur - msecTitleFadeDur)
                    {
                        titleAlpha = 255;
                    }
                    else
                    {
                        // Mirror fade out over the last 500 ms. At 2750 ms the alpha is 255 × 250
                        // / 500 = 127.
                        titleAlpha = (byte)(255 * (msecTitleDur - (msecProgressTime - msecTitleBeginTime)) / msecTitleFadeDur);
                    }
                    titleColor.A = titleAlpha;
                }
            }
            else
            {
                // The first video starts msecWaitExplanationDur after the title ends. Draw makes
                // the actual Play call once isExplanationShow is set.
                if (this.msecExplanationBeginTime != null &&
                    msecProgressTime - this.msecExplanationBeginTime > msecWaitExplanationDur &&
                    !this.isExplanationShow)
                {
                    isExplanationShow = true;
                    currentExplanation = 0;
                }
                else if (isExplanationShow && msecPrePuzzleBeginTime == null)
                {
                    // Bobbing timer for the Enter prompt, which flips explanationEnterUp every
                    // msecExplanationEnterDur.
                    if (this.msecExplanationEnterBeginTime == null)
                    {
                        this.msecExplanationEnterBeginTime = msecProgressTime;
                    }
                    else if (msecExplanationEnterBeginTime != null && msecProgressTime - msecExplanationEnterBeginTime > msecExplanationEnterDur)
                    {
                        this.msecExplanationEnterBeginTime = msecProgressTime;
                        this.explanationEnterUp = !this.explanationEnterUp;
                    }

                    if (iState.doEnter)
                    {
                        // Acts only on the first frame of a press; canEnter is rearmed on a frame
                        // without Enter.
                        if (this.canEnter)
                        {
                            // Enter while a video plays stops it and shows its last-frame texture.
                            // Enter on a stopped video advances.
                            if (videoPlayer.State == MediaState.Playing)
                            {
                                videoPlayer.Stop();
                                isExplanationVideoStopped = true;
                            }
                            else
                            {
                                // After the last video, Enter starts the pre-puzzle banner and
                                // stops the explanation music. Otherwise it moves to the next
                                // video, and clearing msecExplanationVideoBeginTime makes Draw
                                // start that video.
                                if (explanationVideos.Count() == currentExplanation + 1)
                                {
                                    this.msecPrePuzzleBeginTime = this.msecProgressTime;
                                    this.cueExplanationBGM.Stop(AudioStopOptions.AsAuthored);
                                }
                                else
                                {
                                    currentExplanation++;
                                    isExplanationVideoStopped = false;
                                    msecExplanationVideoBeginTime = null;
                                }

                                // The confirm sound plays only when advancing, not when stopping a
                                // video.
                                this.soundSE.PlayCue("move");
                            }
                            this.canEnter = false;
                        }
                    }
                    else
                    {
                        this.canEnter = true;
                    }
                }
                else if (msecPrePuzzleBeginTime != null && !isPuzzleDo)
                {
                    // The start jingle plays once, msecStartZingleWaitDur into the banner.
                    if (!this.isPlayedStartZingle && msecProgressTime - this.msecPrePuzzleBeginTime > msecStartZingleWaitDur)
                    {
                        this.soundZingle.PlayCue("zingle_serious3");
                        this.isPlayedStartZingle = true;
                    }
                    // Play begins after msecPrePuzzleDur (2700 ms). msecPuzzleSetTime is stamped
                    // now, so the first play frame adds almost no time.
                    if (msecProgressTime - this.msecPrePuzzleBeginTime > msecPrePuzzleDur)
                    {
                        this.isPuzzleDo = true;
                        this.msecPuzzleSetTime = msecProgressTime;

                        this.cuePuzzleBGM.Play();
                    }
                }
                else if (isPuzzleDo && this.msecPostPuzzleBeginTime == null)
                {
                    // Pause toggles once per press, and each entry into pause is counted for
                    // getPauseScore.
                    if (iState.doPause)
                    {
                        if (canStop)
                        {
                            isStopped = !isStopped;
                            if (isStopped)
                            {
                                pauseNum++;
                            }
                            canStop = false;
                        }
                    }
                    else
                    {
                        canStop = true;
                    }

                    // Everything below stops while paused, including the stage clock, the effects
                    // and the piece.
                    if (!this.isStopped)
                    {
                        // Adds the real time since the last play frame to the millisecond
                        // component. TimeSpan's constructor carries the overflow, so 1 s 990 ms
                        // plus 20 ms becomes 2 s 10 ms.
                        this.totalPuzzleTime = new TimeSpan(
                            this.totalPuzzleTime.Days,
                            this.totalPuzzleTime.Hours,
                            this.totalPuzzleTime.Minutes,
                            this.totalPuzzleTime.Seconds,
                            this.totalPuzzleTime.Milliseconds + (int)(msecProgressTime - this.msecPuzzleSetTime));

                        // Finished popups and delete effects are removed, and live ones are
                        // advanced on the pause-free puzzle clock.
                        int tempIndex = 0;
                        if (this.popupList.Count() != 0)
                        {
                            while (tempIndex < this.popupList.Count)
                            {
                                Popup E = this.popupList[tempIndex];
                                if (E.IsEnd)
                                {
                                    this.popupList.RemoveAt(tempIndex);
                                }
                                else
                                {
                                    E.Update(this.totalPuzzleTime.TotalMilliseconds);
                                }
                                tempIndex++;
                            }
                        }
                        tempIndex = 0;
                        if (this.deleteList.Count() != 0)
                        {
                            while (tempIndex < this.deleteList.Count)
                            {
                                Delete E = this.deleteList[tempIndex];
                                if (E.IsEnd)
                                {
                                    this.deleteList.RemoveAt(tempIndex);
                                }
                                else
                                {
                                    E.Update(this.totalPuzzleTime.TotalMilliseconds);
                                }
                                tempIndex++;
                            }
                        }

                        // With an active piece, input is handled first, then the timed drop, then
                        // the landing check. Without one, a new piece is spawned this frame and
                        // starts moving on the next.
                        if (currentBlock != -1)
                        {
                            // 入力による動き
                            blockDown(iState);
                            blockRight(iState);
                            blockLeft(iState);
                            blockRotation(iState);

                            // 自動で落ちる処理
                            if (currentBlockFallBeginTime == null)
                            {
                                // The first frame of a piece only starts its fall timer.
                                currentBlockFallBeginTime = this.totalPuzzleTime.TotalMilliseconds;
                            }
                            else
                            {
                                // The timed drop is skipped while the piece is resting, so
                                // isEndFall's grace timer alone decides when it locks.
                                if (this.totalPuzzleTime.TotalMilliseconds - currentBlockFallBeginTime > this.blockSpeed && !msecBlockArriveTime.HasValue)
                                {
                                    bool canFall = true;
                                    List<Vector2> movedNowBlock = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
                                    movedNowBlock.ForEach(E =>
                                    {
                                        // A drop is refused when any cell would leave the bottom
                                        // row or enter a positive cell; deleting (negative) cells
                                        // do not block it.
                                        if ((int)(E.Y + this.currentBlockPos.Y + 1) >= blockNum.Y || blockPos[(int)(E.X + this.currentBlockPos.X), (int)(E.Y + this.currentBlockPos.Y + 1)] > 0)
                                        {
                                            canFall = false;
                                        }
                                    });

                                    if (canFall)
                                    {
                                        this.currentBlockPos.Y += 1;
                                        currentBlockFallBeginTime = this.totalPuzzleTime.TotalMilliseconds;
                                    }
                                }
                            }

                            // isEndFall returns true only after the piece has rested for
                            // msecBlockMoveDur. The piece's cells then join blockPos and any
                            // 4-cell groups start deleting. The returned count is not used here.
                            if (isEndFall())
                            {
                                int combo = this.setFallenBlock();
                                currentBlock = -1;
                            }
                        }
                        else
                        {
                            // 落ちるブロックを作る
                            currentBlock = this.nextBlocks[0];
                            // Spawns queue slot 0 at blockBeginPos (column 3, row 0) in rotation 0
                            // with its queued colors, and restarts its fall timer.
                            this.currentBlockPos = new Vector2(blockBeginPos.X, blockBeginPos.Y);
                            this.currentBlockRot = blockBeginRot;
                            for (int j = 0; j < BlockSetting.MaxElemInBlock; ++j)
                            {
                                this.currentBlockColor[j] = this.nextBlockColors[0, j];
                            }

                            // 遅延時間
                            this.currentBlockFallBeginTime = this.totalPuzzleTime.TotalMilliseconds;

                            // 次のブロックを作る．
                            for (int i = 0; i < nextBlocks.Length - 1; ++i)
                            {
                                // Shifts the queue and its colors one slot toward the front.
                                this.nextBlocks[i] = this.nextBlocks[i + 1];
                                for (int j = 0; j < BlockSetting.MaxElemInBlock; ++j)
                                {
                                    this.nextBlockColors[i, j] = this.nextBlockColors[i + 1, j];
                                }
                            }

                            // The new last slot gets a random shape once; only its colors are
                            // redrawn by the loop below.
                            this.nextBlocks[nextBlocks.Length - 1] = rand.Next(this.blocks.Length);
                            this.properCount = 0;

                            // Draws colors with the same three-per-color rule until isProperBlock
                            // accepts them. Because properCount is checked there, the sixth draw
                            // is always accepted.
                            do
                            {
                                int[] blockColor = new int[this.blockColors.Length];
                                for (int j = 0; j < blockColor.Length; ++j)
                                {
                                    blockColor[j] = 0;
                                }
                                for (int j = 0; j < BlockSetting.blockNum(this.blocks[nextBlocks[nextBlocks.Length - 1]]); ++j)
                                {
                                    int newBlockColor = rand.Next(1, this.blockColors.Length);
                                    while (blockColor[newBlockColor] >= 3)
                                    {
                                        newBlockColor = rand.Next(1, this.blockColors.Length);
                                    }
                                    this.nextBlockColors[nextBlocks.Length - 1, j] = newBlockColor;
                                    blockColor[newBlockColor] += 1;
                                }
                                this.properCount++;
                            } while (!isProperBlock());
                        }

                        // アニメーション
                        if (this.msecAnimeBeginTime == null)
                        {
                            // The delete animation steps every msecAnimeDur (50 ms) of puzzle
                            // time. Each step also clears finished cells and drops what was above
                            // them.
                            msecAnimeBeginTime = this.totalPuzzleTime.TotalMilliseconds;
                        }
                        if (this.totalPuzzleTime.TotalMilliseconds - this.msecAnimeBeginTime > msecAnimeDur)
                        {
                            this.updateDeleteAnimarion();
                            msecAnimeBeginTime = this.totalPuzzleTime.TotalMilliseconds;
                        }

                        // Subclass per-frame work and the achievement update run after the field
                        // has changed this frame.
                        updateInPuzzle();

                        updateArchivement();

                        // Clear is tested before game over. A game over found in the same frame
                        // overrides it and leaves isCleared false.
                        if (checkCleared())
                        {
                            this.isCleared = true;
                            this.msecPostPuzzleBeginTime = this.msecProgressTime;
                            this.cuePuzzleBGM.Stop(AudioStopOptions.AsAuthored);
                        }
                        if (this.checkGameOver())
                        {
                            this.isCleared = false;
                            this.msecPostPuzzleBeginTime = this.msecProgressTime;
                            this.cuePuzzleBGM.Stop(AudioStopOptions.AsAuthored);
                        }
                    }
                    // Refreshed on every play frame, paused or not, so time spent paused is never
                    // added to totalPuzzleTime.
                    this.msecPuzzleSetTime = msecProgressTime;
                }
                else if (this.msecPostPuzzleBeginTime != null && this.msecFadeoutBeginTime == null)
                {
                    // if zingle has not played yet
                    if (!isPlayedEndZingle && this.msecProgressTime - this.msecPostPuzzleBeginTime > msecEndZingleWaitDur)
                    {
                        if (this.isCleared)
                        {
                            // The end jingle waits msecEndZingleWaitDur and depends on the
                            // outcome.
                            soundZingle.PlayCue("zingle_orgol");
                        }
                        else
                        {
                            soundZingle.PlayCue("zingle_dark2");
                        }
                        this.isPlayedEndZingle = true;
                    }

                    // After a game over, the result art runs for msecPostPuzzleDur (4000 ms), and
                    // then the fade-out starts without input.
                    if (!isCleared)
                    {
                        if (this.msecProgressTime - this.msecPostPuzzleBeginTime > msecPostPuzzleDur)
                        {
                            this.msecFadeoutBeginTime = msecProgressTime;
                        }
                    }
                    else
                    {
                        bool isUpdate = false;
                        // On a clear, score work starts msecBeginScoreDur (3000 ms) in. isUpdate
                        // becomes true once updateScore reports finished or the animation was
                        // skipped.
                        if (this.msecProgressTime - this.msecPostPuzzleBeginTime > msecBeginScoreDur)
                        {
                            if (!isEndPostPuzzle)
                            {
                                isUpdate = updateScore();
                            }
                            else
                            {
                                isUpdate = true;
                            }

                            if (isUpdate)
                            {
                                // A high score needs the clear count at or above FinalPuzzleStage
                                // - 1 and a stored stage score below this run's getScore.
                                // highScoreBeginTime is stamped only once.
                                if (gameState.ClearNumberOfCurrentStage >= gameState.FinalPuzzleStage - 1 && gameState.ScoreOfCurrentStage < this.getScore())
                                {
                                    this.isDrawHighScore = true;
                                    if (!highScoreBeginTime.HasValue)
                                    {
                                        this.highScoreBeginTime = msecProgressTime;
                                    }
                                }

                                if (isDrawHighScore)
                                {
                                    // Flips the high-score bob every highScoreUpdateDur (400 ms);
                                    // on the first visible frame it flips at once.
                                    if (highScoreUpdateTime.HasValue)
                                    {
                                        if (msecProgressTime - highScoreUpdateTime > highScoreUpdateDur)
                                        {
                                            highScoreUpdateTime = msecProgressTime;
                                            this.isHighScoreUp = !isHighScoreUp;
                                        }
                                    }
                                    else
                                    {
                                        highScoreUpdateTime = msecProgressTime;
                                        this.isHighScoreUp = !isHighScoreUp;
                                    }
                                }
                            }
                        }

                        // After msecPostPuzzleDur the result is marked finished. When a high score
                        // is shown, this waits until the image has been visible for highScoreDur.
                        if (this.msecProgressTime - this.msecPostPuzzleBeginTime > msecPostPuzzleDur)
                        {
                            if (isUpdate)
                            {
                                if (isDrawHighScore)
                                {
                                    if (msecProgressTime - highScoreBeginTime > highScoreDur)
                                    {
                                        this.isEndPostPuzzle = true;
                                    }
                                }
                                else
                                {
                                    this.isEndPostPuzzle = true;
                                }
                            }
                        }
                        // Enter takes effect only after msecBeginScoreDur. The first press skips
                        // to the finished layout, and a later one starts the fade-out.
                        if (iState.doEnter)
                        {
                            if (this.canEnter)
                            {
                                if (this.msecProgressTime - this.msecPostPuzzleBeginTime > msecBeginScoreDur)
                                {
                                    if (this.isEndPostPuzzle)
                                    {
                                        this.msecFadeoutBeginTime = this.msecProgressTime;
                                    }
                                    else
                                    {
                                        this.isEndPostPuzzle = true;
                                    }
                                }
                                this.canEnter = false;
                            }
                        }
                        else
                        {
                            this.canEnter = true;
                        }
                    }
                    // Subclass hook, called on every result-phase frame for both outcomes.
                    this.updateInPostPuzzle();
                }
                else if (msecFadeoutBeginTime != null)
                {
                    // When the fade-out is complete, a clear stores getScore in the IGameState
                    // service before End, and a failure just ends. The End message differs by
                    // outcome.
                    if (msecProgressTime - msecFadeoutBeginTime > msecFadeoutDur)
                    {
                        if (isCleared)
                        {
                            IGameState iGameState = (IGameState)Game.Services.GetService(typeof(IGameState));
                            iGameState.setScore(this.getScore());
                            End("Puzzle Ended Clear");
                        }
                        else
                        {
                            End("Puzzle Ended Not Clear");
                        }
                    }
                }
            }

            // The audio engine is ticked every frame, in every phase.
            this.audio.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// ブロックを自由に動かしていいフェーズ
        /// このシーンで表示される文字や棒の長さをどうするか書く
        /// </summary>
        protected abstract void updateInPuzzle();

        /// <summary>
        /// 達成度を更新する
        /// </summary>
        protected abstract void updateArchivement();

        /// <summary>
        /// クリアしたかどうか判定する関数
        /// </summary>
        protected abstract bool checkCleared();

        /// <summary>
        /// ゲームオーバーしたか
        /// </summary>
        protected abstract bool _checkGameOver();

        /// <summary>
        /// 得点を返す
        /// </summary>
        protected abstract int getScore();

        /// <summary>
        /// 適切なブロックかどうか
        /// 
        /// 実験を開始して，4手程度以内に何かブロックを乗せられる状況であれば多分OK
        /// </summary>
        protected virtual bool isProperBlock()
        {
            // Accepts whatever was drawn once properCount passes 5, so spawning cannot loop
            // forever.
            int forceFinish = 5;
            if (this.properCount > forceFinish)
            {
                return true;
            }

            // isBlank ends true when any cell in rows blockDeadLine + 1 through 11 (rows 3–11) is
            // nonzero. If none is, the field is low and any colors are accepted.
            int maxHeightNum = 12;
            bool isBlank = false;
            for (int y = blockDeadLine + 1; y < maxHeightNum; y++)
            {
                for (int x = 0; x < blockNum.X; x++)
                {
                    if (this.blockPos[x, y] != 0)
                    {
                        isBlank = true;
                        break;
                    }
                }
                if (isBlank)
                {
                    break;
                }
            }
            if (isBlank == false)
            {
                return true;
            }

            // 次のブロックと連接するブロックの4つの配置のパターンで消せるかどうか調べる
            for (int bottomIndex = 0; bottomIndex < nextBlocks.Length - 1; ++bottomIndex)
            {
                // Pairs the new last piece, as the upper piece, with each earlier queued piece
                // (slots 0–4) as the lower one, over all 16 rotation pairs. One pair that can
                // clear four cells is enough. The field contents play no part in this.
                for (int rotBottom = 0; rotBottom < 4; ++rotBottom)
                {
                    for (int rotTop = 0; rotTop < 4; ++rotTop)
                    {
                        // ブロックの列挙法(ブロックの左右位置の自由度)
                        // 下のブロックを置く位置をすべて試す．上のブロックを置く位置をすべて試す．
                        // ① 上のブロックの一番右にあるブロックを0基準として左右に動かす
                        // ② 下のブロックの一番左にあるブロックを0基準として左右に動かす
                        // ③ 上記①，②の一致するパターンでブロックの最下部に移動する．
                        // ④ ２つのブロックが置かれた時に連鎖するかどうか判定
                        if (canDeleteCat(blocks[nextBlocks[bottomIndex]], rotBottom, blocks[nextBlocks[nextBlocks.Length - 1]], rotTop, bottomIndex))
                        {
                            return true;
                        }
                    }
                }
            }

            // No pairing clears, so Update redraws the colors.
            return false;
        }

        /// <summary>
        /// ブロックペアが消えるかどうか図算出ベースで判定する
        /// </summary>
        protected bool canDeleteCat(BlockSetting.block blockBottom, int rotBottom, BlockSetting.block blockTop, int rotTop, int bottomIndex)
        {
            // Works only with the two shapes and their queued colors, placed in their own
            // coordinate space independent of blockPos.
            List<Vector2> bottomList = BlockSetting.blockApperence(blockBottom, rotBottom);
            List<Vector2> topList = BlockSetting.blockApperence(blockTop, rotTop);

            int rightTop = BlockSetting.mostRightPos(blockTop, rotTop);
            int leftTop = BlockSetting.mostLeftPos(blockTop, rotTop);
            int bottomTop = BlockSetting.mostBottomPos(blockTop, rotTop);
            int topTop = BlockSetting.mostTopPos(blockTop, rotTop);

            int rightBottom = BlockSetting.mostRightPos(blockBottom, rotBottom);
            int leftBottom = BlockSetting.mostLeftPos(blockBottom, rotBottom);
            int bottomBottom = BlockSetting.mostBottomPos(blockBottom, rotBottom);
            int topBottom = BlockSetting.mostTopPos(blockBottom, rotBottom);

            // trans1 moves the upper piece so its rightmost column lines up with the lower piece's
            // leftmost column. trans2 plus one more row puts the upper piece's lowest row just
            // above the lower piece's highest row.
            int trans1 = leftBottom - rightTop;
            int trans2 = bottomTop - topBottom;

            for (int i = 0; i < topList.Count(); ++i)
            {
                // Example: the lower piece spans columns 0–1 and rows 0–1, and the upper spans
                // columns 0–2 and rows 0–1. Then trans1 = 0 − 2 = −2 and trans2 = 1 − 0 = 1, so
                // the upper piece moves to columns −2..0 and rows −2..−1.
                topList[i] = new Vector2(topList[i].X + trans1, topList[i].Y - trans2 - 1);
            }
            // The extent variables are shifted the same way, so leftTop is now the upper piece's
            // left column.
            leftTop += trans1;
            rightTop += trans1;
            topTop -= (trans2 + 1);
            bottomTop -= (trans2 + 1);

            // ①横軸移動
            for (int moveX = 0; moveX <= rightBottom - leftTop; ++moveX)
            {
                List<Vector2> moveTopList = new List<Vector2>();

                // Each moveX slides the upper piece right one more column, and running up to
                // rightBottom − leftTop covers every overlap. In the example, 1 − (−2) = 3 gives
                // upper columns −2..0, −1..1, 0..2 and 1..3.
                for (int i = 0; i < topList.Count(); ++i)
                {
                    moveTopList.Add(new Vector2(topList[i].X + moveX, topList[i].Y));
                }

                // ②落下位置を計算
                List<Vector2> tempFallPosList = new List<Vector2>();

                List<int> tempIndexList = new List<int>();
                    List<int> tempBottomIndexList = new List<int>();
                // Smallest vertical gap between an upper cell and a lower cell in the same column.
                // 100 is only a start value larger than any gap.
                int tempPosDiff = 100;
                
                for (int i = 0; i < moveTopList.Count(); ++i)
                {
                    Vector2 tempAdded = new Vector2(moveTopList[i].X, moveTopList[i].Y + 1);

                    for (int j = 0; j < bottomList.Count(); ++j)
                    {
                        if (bottomList[j].X == moveTopList[i].X)
                        {
                            // The gap is lower.Y − (upper.Y + 1). A new minimum resets the contact
                            // lists, and an equal gap adds another contact pair. Upper cells in
                            // columns the lower piece lacks never count.
                            if (tempPosDiff > (bottomList[j].Y - (moveTopList[i].Y + 1)))
                            {
                                tempPosDiff = (int)(bottomList[j].Y - (moveTopList[i].Y + 1));
                                tempIndexList.Clear();
                                tempBottomIndexList.Clear();
                                tempIndexList.Add(i);
                                tempBottomIndexList.Add(j);
                            }
                            else if (tempPosDiff == (bottomList[j].Y - (moveTopList[i].Y + 1)))
                            {
                                tempIndexList.Add(i);
                                tempBottomIndexList.Add(j);
                            }
                        }
                    }
                }

                // Drops the whole upper piece by the minimum gap, so it rests on the lower piece
                // as a landing would place it.
                for (int i = 0; i < moveTopList.Count(); ++i)
                {
                    tempFallPosList.Add(new Vector2(moveTopList[i].X, moveTopList[i].Y + tempPosDiff));
                }

                // ③ブロックを配置する．下のブロックの仕様で
                // 上のブロック該当配置されるところを見つける．
                // 同じ色なら幅優先探索で消えるかどうかを見る
                // 消える(TRUE)，消えない(FALSE)
                for (int k = 0; k < tempIndexList.Count(); ++k)
                {
                    int upperColor = this.nextBlockColors[this.nextBlocks.Length - 1, tempIndexList[k]];

                    // A depth-first fill starts from each upper cell that touches the lower piece.
                    // It uses that cell's color and spreads across same-colored cells of both
                    // pieces.
                    List<Vector2> visited = new List<Vector2>();
                    Stack<Vector2> openSet = new Stack<Vector2>();

                    visited.Add(tempFallPosList[tempIndexList[k]]);
                    openSet.Push(tempFallPosList[tempIndexList[k]]);

                    while (openSet.Count() != 0)
                    {
                        Vector2 current = openSet.Pop();

                        // The four orthogonal neighbours of the current cell. A cell joins the
                        // fill if it equals one of them, has the start color and is not yet
                        // visited.
                        Vector2 top = new Vector2(current.X, current.Y - 1);
                        Vector2 bottom = new Vector2(current.X, current.Y + 1);
                        Vector2 left = new Vector2(current.X + 1, current.Y);
                        Vector2 right = new Vector2(current.X - 1, current.Y);

                        // 可換ブロックについて
                        for (int i = 0; i < tempFallPosList.Count(); i++)
                        {
                            if (!visited.Contains(tempFallPosList[i]))
                            {
                                // 上下左右にブロック
                                if (tempFallPosList[i].Equals(top) ||
                                    tempFallPosList[i].Equals(bottom) ||
                                    tempFallPosList[i].Equals(left) ||
                                    tempFallPosList[i].Equals(right))
                                {
                                    // 同じ色
                                    if (upperColor == this.nextBlockColors[this.nextBlocks.Length - 1, i])
                                    {
                                        openSet.Push(new Vector2(tempFallPosList[i].X, tempFallPosList[i].Y));
                                        visited.Add(new Vector2(tempFallPosList[i].X, tempFallPosList[i].Y));
                                    }
                                }
                            }
                        }

                        // Lower-piece colors come from queue slot bottomIndex, matched by offset
                        // index in the order blockApperence returns them.
                        for (int i = 0; i < bottomList.Count(); i++)
                        {
                            if (!visited.Contains(bottomList[i]))
                            {
                                // 上下左右にブロック
                                if (bottomList[i].Equals(top) ||
                                    bottomList[i].Equals(bottom) ||
                                    bottomList[i].Equals(left) ||
                                    bottomList[i].Equals(right))
                                {
                                    // 同じ色
                                    if (upperColor == this.nextBlockColors[bottomIndex, i])
                                    {
                                        openSet.Push(new Vector2(bottomList[i].X, bottomList[i].Y));
                                        visited.Add(new Vector2(bottomList[i].X, bottomList[i].Y));
                                    }
                                }
                            }
                        }
                    }

                    // Four connected same-colored cells across the two pieces would delete, so the
                    // pairing counts as workable.
                    if (visited.Count >= 4)
                    {
                        return true;
                    }
                }
            }
            // No slide position produced a four-cell group.
            return false;
        }

        /// <summary>
        /// ブロックの着地判定を行う
        /// </summary>
        protected bool isEndFall()
        {
            // 着地判定
            bool fall = false;
            List<Vector2> nowBlock = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);

            // The piece is resting when any cell has the floor below it, or a positive cell other
            // than exFallingBlock below it (&& binds tighter than ||).
            nowBlock.ForEach(E =>
            {
                if ((int)currentBlockPos.Y + (int)E.Y + 1 >= blockNum.Y || this.blockPos[(int)currentBlockPos.X + (int)E.X, (int)currentBlockPos.Y + (int)E.Y + 1] > 0 
                    && this.blockPos[(int)currentBlockPos.X + (int)E.X, (int)currentBlockPos.Y + (int)E.Y + 1] != exFallingBlock)
                {
                    fall = true;
                }
            });

            // The first resting frame starts the grace timer. A frame where moves have taken the
            // piece off its support clears the timer, so sliding off an edge restarts the wait.
            if (fall && !msecBlockArriveTime.HasValue)
            {
                this.msecBlockArriveTime = this.totalPuzzleTime.TotalMilliseconds;
            }
            else if (!fall)
            {
                this.msecBlockArriveTime = null;
            }

            if (msecBlockArriveTime.HasValue)
            {
                // After msecBlockMoveDur (300 ms) of uninterrupted rest the piece locks. The timer
                // is reset so the next piece starts clean.
                if (this.totalPuzzleTime.TotalMilliseconds - msecBlockArriveTime > msecBlockMoveDur)
                {
                    this.msecBlockArriveTime = null;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ブロック3つ置くときの連鎖数を設定する
        /// </summary>
        protected int setFallenBlock()
        {
            int combo = 0;

            // 置いたブロックが消えるかどうかを調べる．
            List<Vector2> appList = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
            int j = 0;
            // Iterates a copy made by ToList, so appList itself can be overwritten with absolute
            // cells during the loop. j pairs each offset with its color in currentBlockColor.
            appList.ToList().ForEach(E =>
            {
                E += this.currentBlockPos;
                appList[j] = E;
                // Writes the color into the grid and resets the cell's chain depth to 0 for a new
                // placement.
                this.blockPos[(int)E.X, (int)E.Y] = this.currentBlockColor[j];
                this.chainNums[(int)E.X, (int)E.Y] = 0;
                j++;
            });

            // ブロックを消して連鎖を生み出していく
            combo = deleteBlocks(appList, 0);

            // Returns the number of cells the landing flagged for deletion, at chain depth 1.
            return combo;
        }

        /// <summary>
        /// ブロックを消す関数（再帰）
        /// </summary>
        protected int deleteBlocks(List<Vector2> blockList, int currentChainNum)
        {
            // Collects every cell of any same-value group of at least deleteBlockSize that
            // contains one of blockList's cells.
            List<Vector2> sameColorBlocksAll = new List<Vector2>();

            blockList.ForEach(E =>
            {
                List<Vector2> visited = new List<Vector2>();
                Stack<Vector2> openSet = new Stack<Vector2>();
                // The fill matches on the raw grid value, so only cells holding the same color
                // join.
                int color = blockPos[(int)E.X, (int)E.Y];

                // A start cell already in an accepted group is skipped. Groups below the size
                // limit are not remembered, so a start cell in a small group may be filled again.
                if (!sameColorBlocksAll.Contains(E))
                {
                    openSet.Push(E);
                    visited.Add(E);

                    while (openSet.Count() != 0)
                    {
                        Vector2 current = openSet.Pop();

                        // 上下左右に移動できるかどうか
                        Vector2[] neigbhors = new Vector2[4] { 
                        new Vector2(current.X, current.Y - 1), 
                        new Vector2(current.X, current.Y + 1),
                        new Vector2(current.X - 1, current.Y),
                        new Vector2(current.X + 1, current.Y) };

                        for (int i = 0; i < neigbhors.Length; ++i)
                        {
                            // フィールドの配列内だけ
                            if (0 <= neigbhors[i].X && neigbhors[i].X < blockNum.X
                            && 0 <= neigbhors[i].Y && neigbhors[i].Y < blockNum.Y)
                            {
                                // 同色
                                if (color == blockPos[(int)neigbhors[i].X, (int)neigbhors[i].Y] &&
                                !visited.Contains(neigbhors[i]))
                                {
                                    visited.Add(neigbhors[i]);
                                    openSet.Push(neigbhors[i]);
                                }
                            }
                        }
                    }

                    // Example: an L of four color-2 cells, reached from any one of them, gives
                    // visited.Count 4 ≥ 4, so all four are queued for deletion.
                    if (visited.Count >= deleteBlockSize)
                    {
                        sameColorBlocksAll.AddRange(visited);
                    }
                }
            });
            // 削除フラグを立てる．
            sameColorBlocksAll.ForEach(E =>
            {
                this.blockPos[(int)E.X, (int)E.Y] = -this.blockPos[(int)E.X, (int)E.Y];
                // Negating the value marks the cell as deleting while keeping its color
                // recoverable. The chain depth is currentChainNum + 1, so a landing (0) gives 1
                // and a drop after it gives 2.
                this.chainNums[(int)E.X, (int)E.Y] = currentChainNum + 1;
            });

            // Counts all groups flagged by this one call, so two 4-cell groups from one landing
            // record 8.
            if (this.maxSimulDeleteNum < sameColorBlocksAll.Count())
            {
                this.maxSimulDeleteNum = sameColorBlocksAll.Count();
            }
            // maxChainNum rises only when this call flagged something.
            if (sameColorBlocksAll.Count() != 0 && this.maxChainNum < currentChainNum + 1)
            {
                this.maxChainNum = currentChainNum + 1;
            }

            //ポポップ登場
            if (sameColorBlocksAll.Count > 0)
            {
                List<Vector2> tempBlockPos = new List<Vector2>();
                sameColorBlocksAll.ForEach(E =>
                {
                    // Effect positions are in screen pixels: column × 30 + 45 and row × 30 + 53,
                    // so cell (3, 2) maps to (135, 113).
                    tempBlockPos.Add(new Vector2(E.X * blockSize.X + blockFieldRect.Left, E.Y * blockSize.Y + blockFieldRect.Top));
                });

                // The effect is given the chain depth of this deletion.
                Delete tempBlock = new Delete(currentChainNum + 1, tempBlockPos, deleteFont, deleteColor, deleteFlower);
                this.deleteList.Add(tempBlock);
            }
            if (sameColorBlocksAll.Count > 0)
            {
                soundSE.PlayCue("aitemGet");
            }

            // Returns the number of flagged cells; an empty blockList gives 0 and changes nothing.
            return sameColorBlocksAll.Count();
        }


        /// <summary>
        /// ブロックの表示を変化させる
        /// </summary>
        protected void updateDeleteAnimarion()
        {
            // One animation step. It advances every deleting cell, clears the finished ones, lets
            // what sat above them drop, and checks the dropped cells for new groups as the next
            // chain.
            List<Vector2> blocksToDelete = new List<Vector2>();
            List<int> blockColorToDelete = new List<int>();
            List<int> blockChainNumToDelete = new List<int>();

            int deleteNum = 0;

            for (int i = 0; i < blockNum.X; i++)
            {
                for (int j = 0; j < blockNum.Y; j++)
                {
                    if (blockPos[i, j] < 0)
                    {
                        // Each step subtracts blockColors.Length, which keeps the color in the
                        // remainder. With Length 5 and color 3 the value runs −3, −8, −13, −18,
                        // −23, −28.
                        blockPos[i, j] -= this.blockColors.Length;
                        // A cell finishes once its value is below −Length × deleteAnimeTimes. Here
                        // −28 < −25 on the fifth step, so a cell lasts five steps, about 250 ms.
                        if (blockPos[i, j] < -this.blockColors.Length * deleteAnimeTimes)
                        {
                            blocksToDelete.Add(new Vector2(i, j));
                            // Recovers the color: ((28 − 1) % 5) + 1 = 3.
                            blockColorToDelete.Add(((-blockPos[i, j] - 1) % this.blockColors.Length) + 1);
                            blockChainNumToDelete.Add(this.chainNums[i, j]);

                            deleteNum++;
                            // The cell is emptied after its chain depth has been saved.
                            blockPos[i, j] = 0;
                            chainNums[i, j] = 0;
                            this.notFallBlockPos[i, j] = 0;
                        }
                    }
                }
            }
            this.blockDeleteNumTotal += deleteNum;
            // The latest step's cleared cells, colors and chain depths replace the previous step's
            // lists.
            this.blockDeletePos = blocksToDelete;
            this.blockDeleteColor = blockColorToDelete;
            this.blockDeleteChainNum = blockChainNumToDelete;

            int currentIndex = 0;

            List<Vector2> fallBlocks = new List<Vector2>();
            List<int> fallBlockChainNum = new List<int>();

            blocksToDelete.ForEach(E =>
            {
                // For each cleared cell, walks up its column and moves each cell down one row. It
                // stops at an empty cell, a notFallBlockPos mark or a special value, and cells
                // still deleting above are carried along.
                for (int j = (int)E.Y; j > 0; j--)
                {
                    if (this.notFallBlockPos[(int)E.X, j - 1] == 1 || blockPos[(int)E.X, j - 1] == 0 || blockPos[(int)E.X, j - 1] == exBlock || blockPos[(int)E.X, j - 1] == exFallingBlock)
                    {
                        break;
                    }
                    blockPos[(int)E.X, j] = blockPos[(int)E.X, j - 1];
                    blockPos[(int)E.X, j - 1] = 0;

                    chainNums[(int)E.X, j] = chainNums[(int)E.X, j - 1];
                    chainNums[(int)E.X, j - 1] = 0;

                    Vector2 newV = new Vector2(E.X, j);
                    Vector2 oldV = new Vector2(E.X, j - 1);

                    // Keeps later references valid as cells move. Example: a column has cleared
                    // rows 8 and 10 and cells at rows 7 and 9. Handling row 8 moves 7→8 and
                    // records (x, 8) as fallen. Handling row 10 moves 9→10 and then the cell at 8
                    // to 9, updating its record to (x, 9).
                    int temp = blocksToDelete.IndexOf(oldV, currentIndex + 1);
                    if (temp != -1)
                    {
                        blocksToDelete[temp] = newV;
                    }
                    temp = fallBlocks.IndexOf(oldV);
                    if (temp != -1)
                    {
                        fallBlocks[temp] = newV;
                    }
                    temp = fallBlocks.IndexOf(newV);

                    if (temp == -1)
                    {
                        // Only cells holding a color are recorded as fallen. Each one carries the
                        // chain depth of the cleared cell it first fell into.
                        if (blockPos[(int)newV.X, (int)newV.Y] > 0)
                        {
                            fallBlocks.Add(newV);
                            fallBlockChainNum.Add(blockChainNumToDelete[currentIndex]);
                        }
                    }
                }
                currentIndex++;
            });

            // Fallen cells are checked in batches by chain depth, first-seen depth first. Each
            // batch calls deleteBlocks with that depth, so new groups get depth + 1.
            if (fallBlocks.Count() != 0)
            {
                int chainNumTitle = 0;
                // A pass that finds no unprocessed entry leaves chainNumTitle at −1 and ends the
                // loop. That last pass calls deleteBlocks with an empty list, which does nothing.
                while (chainNumTitle != -1)
                {
                    chainNumTitle = -1;
                    List<Vector2> tempPosList = new List<Vector2>();

                    int index = 0;
                    fallBlockChainNum.ToList().ForEach(E =>
                    {
                        if (E != -1)
                        {
                            if (chainNumTitle == -1)
                            {
                                chainNumTitle = E;
                            }
                            if (chainNumTitle == E)
                            {
                                tempPosList.Add(fallBlocks[index]);
                                fallBlockChainNum[index] = -1;
                            }
                        }
                        index++;
                    });

                    deleteBlocks(tempPosList, chainNumTitle);
                }
            }
        }

        /// <summary>
        /// 下に移動させる．じゅうじかの処理
        /// </summary>
        protected void blockDown(InputState iState)
        {
            // While down is held, the piece moves one row at once, then every msecWeightDur (200
            // ms). Once the key has been held longer than msecPress (300 ms), it moves every
            // msecWeightDurInPress (70 ms).
            if (iState.doDown)
            {
                if (msecPreDownTime == null || (!isKeepDownPress && msecProgressTime - msecPreDownTime > msecWeightDur) || (isKeepDownPress && msecProgressTime - msecPreDownTime > msecWeightDurInPress))
                {
                    // Ignored while the piece is resting, so the grace timer in isEndFall alone
                    // decides when it locks.
                    if (currentBlock != -1 && !msecBlockArriveTime.HasValue)
                    {
                        List<Vector2> nowBlock = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
                        bool canMove = true;

                        nowBlock.ForEach(E =>
                        {
                            Vector2 newV = new Vector2(E.X + this.currentBlockPos.X, E.Y + this.currentBlockPos.Y + 1);
                            // The move is refused if any cell would pass the bottom row or enter a
                            // positive cell.
                            if (newV.Y + 1 > blockNum.Y || this.blockPos[(int)newV.X, (int)newV.Y] > 0)
                            {
                                canMove = false;
                            }
                        });

                        // A successful step restarts the automatic fall timer, so the piece does
                        // not drop again right away.
                        if (canMove)
                        {
                            this.currentBlockPos.Y += 1;
                            currentBlockFallBeginTime = this.totalPuzzleTime.TotalMilliseconds;
                        }
                        // The step time and sound are updated even when the move was blocked, so
                        // the repeat rhythm continues.
                        msecPreDownTime = msecProgressTime;
                        this.soundSE.PlayCue("sel");
                    }
                }
                if (msecDownPressedBeginTime == null)
                {
                    msecDownPressedBeginTime = msecProgressTime;
                }
                else if (msecProgressTime - msecDownPressedBeginTime > msecPress)
                {
                    isKeepDownPress = true;
                }
            }
            else
            {
                // Releasing clears all repeat state, so the next press moves immediately.
                msecPreDownTime = null;
                msecDownPressedBeginTime = null;
                isKeepDownPress = false;
            }
        }

        /// <summary>
        /// 右に移動させる．おなじくじゅうじかの処理
        /// </summary>
        protected void blockRight(InputState iState)
        {
            // Same timing as blockDown, but not suspended while resting, so the piece can be slid
            // during the landing grace. Update calls it only with an active piece.
            if (iState.doRight)
            {
                if (msecPreRightTime == null || (!isKeepRightPress && msecProgressTime - msecPreRightTime > msecWeightDur) || (isKeepRightPress && msecProgressTime - msecPreRightTime > msecWeightDurInPress))
                {
                    List<Vector2> nowBlock = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
                    bool canMove = true;

                    nowBlock.ForEach(E =>
                    {
                        Vector2 newV = new Vector2(E.X + this.currentBlockPos.X + 1, E.Y + this.currentBlockPos.Y);
                        // Refused if any cell would reach column 10 or a positive cell.
                        if (newV.X + 1 > blockNum.X || this.blockPos[(int)newV.X, (int)newV.Y] > 0)
                        {
                            canMove = false;
                        }
                    });

                    if (canMove)
                    {
                        this.currentBlockPos.X += 1;
                    }
                    msecPreRightTime = msecProgressTime;
                    this.soundSE.PlayCue("sel");
                }
                if (msecRightPressedBeginTime == null)
                {
                    msecRightPressedBeginTime = msecProgressTime;
                }
                else if (msecProgressTime - msecRightPressedBeginTime > msecPress)
                {
                    isKeepRightPress = true;
                }
            }
            else
            {
                msecPreRightTime = null;
                msecRightPressedBeginTime = null;
                isKeepRightPress = false;
            }
        }

        /// <summary>
        /// 左に移動させる．めんどくさいので同じにした
        /// </summary>
        protected void blockLeft(InputState iState)
        {
            // Mirror of blockRight, with the same repeat timing.
            if (iState.doLeft)
            {
                if (msecPreLeftTime == null || (!isKeepLeftPress && msecProgressTime - msecPreLeftTime > msecWeightDur) || (isKeepLeftPress && msecProgressTime - msecPreLeftTime > msecWeightDurInPress))
                {
                    List<Vector2> nowBlock = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
                    bool canMove = true;

                    nowBlock.ForEach(E =>
                    {
                        Vector2 newV = new Vector2(E.X + this.currentBlockPos.X - 1, E.Y + this.currentBlockPos.Y);
                        // Refused if any cell would go left of column 0 or into a positive cell.
                        if (newV.X < 0 || this.blockPos[(int)newV.X, (int)newV.Y] > 0)
                        {
                            canMove = false;
                        }
                    });

                    if (canMove)
                    {
                        this.currentBlockPos.X -= 1;
                    }
                    msecPreLeftTime = msecProgressTime;
                    this.soundSE.PlayCue("sel");
                }
                if (msecLeftPressedBeginTime == null)
                {
                    msecLeftPressedBeginTime = msecProgressTime;
                }
                else if (msecProgressTime - msecLeftPressedBeginTime > msecPress)
                {
                    isKeepLeftPress = true;
                }
            }
            else
            {
                msecPreLeftTime = null;
                msecLeftPressedBeginTime = null;
                isKeepLeftPress = false;
            }
        }

        /// <summary>
        /// 時計周りに回転させる
        /// </summary>

        protected void blockRotation(InputState iState)
        {
            // Rotations are limited to one per msecWeightDur, whether or not the key was released
            // in between.
            if (msecRotBeginTime != null && msecProgressTime - msecRotBeginTime < msecWeightDur)
            {
                return;
            }

            if (iState.doRotate)
            {
                msecRotBeginTime = msecProgressTime;
                // Rotates first and then searches for a shift that fits; if none fits, the
                // rotation is undone.
                this.currentBlockRot += 1;
                if (this.currentBlockRot > 3)
                {
                    this.currentBlockRot = 0;
                }

                List<Vector2> afterRot = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);

                //回したらする
                int upNum = 0;
                int rightNum = 0;
                bool rotOK = false;
                // Tries offsets in this order: up 0, 1, −1 (the row moves by −upNum), and for each
                // of those, right 0, 1, −1. The counters are set to 2 to leave a loop, so after a
                // hit they hold the offset used.
                while (-2 < upNum && upNum < 2)
                {
                    while (-2 < rightNum && rightNum < 2)
                    {
                        bool canPlace = true;

                        afterRot.ForEach(E =>
                        {
                            Vector2 newV = new Vector2(E.X + this.currentBlockPos.X, E.Y + this.currentBlockPos.Y);
                            // Unlike moves, this fit test needs cells that are exactly 0, so
                            // deleting cells also block a rotation.
                            if (0 > newV.X + rightNum || newV.X + rightNum >= blockNum.X || 0 > newV.Y - upNum || newV.Y - upNum >= blockNum.Y || this.blockPos[(int)newV.X + rightNum, (int)newV.Y - upNum] != 0)
                            {
                                canPlace = false;
                            }
                        });

                        if (canPlace)
                        {
                            rotOK = true;
                            break;
                        }

                        if (rightNum == 0)
                        {
                            rightNum = 1;
                        }
                        else if (rightNum == 1)
                        {
                            rightNum = -1;
                        }
                        else
                        {
                            rightNum = 2;
                        }
                    }

                    // Leaves before upNum advances, so it keeps the value that fit.
                    if (rotOK)
                    {
                        break;
                    }

                    if (upNum == 0)
                    {
                        upNum = 1;
                    }
                    else if (upNum == 1)
                    {
                        upNum = -1;
                    }
                    else
                    {
                        upNum = 2;
                    }
                    rightNum = 0;
                }


                // While the piece is resting, a rotation that needs to lift it is refused, so
                // rotating cannot raise a landed piece.
                if (msecBlockArriveTime != null && upNum != 0)
                {
                    rotOK = false;
                }

                if (!rotOK)
                {
                    this.currentBlockRot -= 1;
                    if (this.currentBlockRot < 0)
                    {
                        this.currentBlockRot = 3;
                    }
                }
                else
                {
                    // Applies the found shift; a positive upNum raises the piece.
                    this.currentBlockPos.X += rightNum;
                    this.currentBlockPos.Y -= upNum;                   
                }
                // The sound plays for refused rotations too.
                this.soundSE.PlayCue("sel");
            }
        }

        /// <summary>
        /// フィールド上に置ける場所がなくなったらゲームオーバー
        /// なんかわかんないけどブロックの落ちる位置(blockDeadLine)が、ゲームオーバーのやつになった
        /// </summary>
        protected bool checkGameOver()
        {
            // For each column, checks rows blockDeadLine down to 0 (rows 2, 1, 0) for a settled
            // colored cell.
            for (int x = 0; x < blockNum.X; ++x)
            {
                for (int j = blockDeadLine; j >= 0; j--)
                {
                    if (blockPos[x, j] > 0 && blockPos[x, j] != exBlock && blockPos[x, j] != exFallingBlock)
                    {
                        int addSet = 0;
                        // Cells still deleting below will vacate, so each one counts as a row the
                        // cell is expected to drop.
                        for (int k = j + 1; k < blockNum.Y; k++)
                        {
                            if (blockPos[x, k] < 0)
                            {
                                addSet++;
                            }
                        }
                        // Example: a cell in row 1 with two deleting cells below gives 1 + 2 = 3 >
                        // 2, so the game goes on. With none below, 1 ≤ 2 ends the game.
                        if (addSet + j <= blockDeadLine)
                        {
                            return true;
                        }
                    }
                }
            }
            // Otherwise the subclass rule decides.
            return _checkGameOver();
        }

        /// <summary>
        /// パズルが終わったあとの演出で動作するもの
        /// </summary>
        protected virtual void updateInPostPuzzle()
        {

        }

        /// <summary>
        /// パズルが終わったあとの得点計算
        /// </summary>
        protected virtual bool updateScore()
        {
            // The base version only records when scoring began and reports unfinished. Update
            // keeps calling it each frame until an override returns true or Enter skips the
            // animation.
            if (this.msecScoreBeginTime == null)
            {
                this.msecScoreBeginTime = this.msecProgressTime;
            }
            return false;
        }

        #endregion

        #region Draw

        /// <summary>
        /// 画像描画処理
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Layers are drawn back to front in one batch with non-premultiplied alpha, so the
            // alpha bytes set below act directly as opacity.
            Game.GraphicsDevice.Clear(Color.BlueViolet);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // draw backgeound
            spriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            // A white cover hides the background until the pre-puzzle banner begins; from then on
            // the banner branch draws its own cover.
            if (msecPrePuzzleBeginTime == null)
            {
                spriteBatch.Draw(whiteBackTexture, Vector2.Zero, Color.White);
            }

            // draw title
            if (msecTitleBeginTime != null && msecExplanationBeginTime == null)
            {
                spriteBatch.Draw(titleTexture, titlePos, titleColor);
            }

            // draw explanation or shorthandly explanation
            if (isExplanationShow && msecPrePuzzleBeginTime == null)
            {
                // The video is started from Draw on the first frame after Update cleared
                // msecExplanationVideoBeginTime.
                if (msecExplanationVideoBeginTime == null)
                {
                    msecExplanationVideoBeginTime = msecProgressTime;
                    videoPlayer.Play(explanationVideos[currentExplanation]);
                }

                if (!isExplanationVideoStopped)
                {
                    spriteBatch.Draw(videoPlayer.GetTexture(), explanationRect, Color.White);
                }
                else
                {
                    spriteBatch.Draw(explanationLastTextures[currentExplanation], explanationRect, Color.White);
                }

                // The Enter prompt appears only while the player is stopped, either because the
                // video ended or because Enter stopped it.
                if (videoPlayer.State == MediaState.Stopped)
                {
                    if (this.explanationEnterUp)
                    {
                        spriteBatch.Draw(this.explanationEnterTexture, explanationEnterPos, Color.White);
                    }
                    else
                    {
                        Vector2 upPos = new Vector2(0, 5);
                        spriteBatch.Draw(this.explanationEnterTexture, explanationEnterPos - upPos, Color.White);
                    }
                }
            }

            // draw fade in pre puzzle
            if (msecPrePuzzleBeginTime != null && !isPuzzleDo)
            {
                // Banner timeline as a 0–1 ratio of msecPrePuzzleDur, clamped.
                double animationProgressRatio = (msecProgressTime - msecPrePuzzleBeginTime.Value) / msecPrePuzzleDur;

                if (animationProgressRatio < 0)
                {
                    animationProgressRatio = 0;
                }
                else if (animationProgressRatio > 1)
                {
                    animationProgressRatio = 1;
                }

                // The cover stays opaque until 0.7 and then fades out by 1.0. At 0.85 its alpha is
                // 255 × 0.5 = 127.
                if (0 <= animationProgressRatio && animationProgressRatio < 0.7)
                {
                    spriteBatch.Draw(whiteBackTexture, Vector2.Zero, Color.White);
                }
                else
                {
                    spriteBatch.Draw(whiteBackTexture, Vector2.Zero, new Color((byte)255, (byte)255, (byte)255, (byte)(255 * (1 - (animationProgressRatio - 0.7) / 0.3))));
                }

                // The banner slides from y −200 to 150 over 0–0.3 (at 0.15, y = −25), holds until
                // 0.7 and fades out by 0.9. It is not drawn after that.
                if (0 <= animationProgressRatio && animationProgressRatio < 0.3)
                {
                    spriteBatch.Draw(prePuzzleTexture, new Vector2(90, (float)((350 * animationProgressRatio) / 0.3 - 200)), Color.White);
                }
                else if (0.3 <= animationProgressRatio && animationProgressRatio < 0.7)
                {
                    spriteBatch.Draw(prePuzzleTexture, new Vector2(90, 150), Color.White);
                }
                else if (0.7 <= animationProgressRatio && animationProgressRatio < 0.9)
                {
                    spriteBatch.Draw(prePuzzleTexture, new Vector2(90, 150), new Color((byte)255, (byte)255, (byte)255, (byte)(255 * (1 - (animationProgressRatio - 0.7) / 0.2))));
                }
            }

            //draw puzzle
            if (isPuzzleDo && msecPostPuzzleBeginTime == null)
            {
                // Subclass layer drawn under the field.
                drawInPuzzlePre();

                //draw next block
                for (int i = 0; i < nextBlocks.Length; ++i)
                {
                    // Each queued piece is shown in rotation 0 and centered on its preview point
                    // by subtracting its mean cell offset.
                    List<Vector2> noRotBlick = BlockSetting.blockApperence(blocks[nextBlocks[i]], blockBeginRot);
                    float aveX = 0;
                    float aveY = 0;
                    noRotBlick.ForEach(E =>
                    {
                        aveX += E.X;
                        aveY += E.Y;
                    });
                    aveX = aveX / noRotBlick.Count();
                    aveY = aveY / noRotBlick.Count();

                    int col = 0;
                    noRotBlick.ForEach(E =>
                    {
                        // Slot 0 is drawn at texture size with 30-pixel spacing; the other slots
                        // go into 15×15 rectangles with 15-pixel spacing.
                        if (i == 0)
                        {
                            spriteBatch.Draw(
                            blockTextures[nextBlockColors[i, col]],
                            new Vector2(nextBlockPos[i].X + (E.X - aveX) * blockSize.X, nextBlockPos[i].Y + (E.Y - aveY) * blockSize.Y),
                            blockColors[nextBlockColors[i, col]]);
                        }
                        else
                        {

                            spriteBatch.Draw(
                            blockTextures[nextBlockColors[i, col]],
                            new Rectangle((int)(nextBlockPos[i].X + (E.X - aveX) * miniBlockSize.X), (int)(nextBlockPos[i].Y + (E.Y - aveY) * miniBlockSize.Y), (int)miniBlockSize.X, (int)miniBlockSize.Y),
                            blockColors[nextBlockColors[i, col]]);
                        }

                        col++;
                    });
                }

                //draw current block
                if (currentBlock != -1)
                {
                    // The falling piece is drawn in field pixels, column × 30 + 45 and row × 30 +
                    // 53, so the spawn cell (3, 0) lands at (135, 53).
                    List<Vector2> currentBlockDis = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
                    int col = 0;
                    currentBlockDis.ForEach(E =>
                    {
                        spriteBatch.Draw(
                            blockTextures[currentBlockColor[col]],
                            new Vector2((E.X + currentBlockPos.X) * blockSize.X + blockFieldRect.Left, (E.Y + currentBlockPos.Y) * blockSize.Y + blockFieldRect.Top),
                            blockColors[currentBlockColor[col]]);
                        col++;
                    });
                }

                for (int x = 0; x < blockNum.X; ++x)
                {
                    for (int y = 0; y < blockNum.Y; ++y)
                    {
                        // Special values are never drawn.
                        if (blockPos[x, y] != exBlock && blockPos[x, y] != exFallingBlock)
                        {
                            //draw now block everything
                            if (blockPos[x, y] > 0)
                            {
                                spriteBatch.Draw(
                                    blockTextures[blockPos[x, y]],
                                    new Vector2(x * blockSize.X + blockFieldRect.Left, y * blockSize.Y + blockFieldRect.Top),
                                    blockColors[blockPos[x, y]]);
                            }

                            //draw delete block
                            else if (blockPos[x, y] < 0)
                            {
                                // Decodes a deleting value: the remainder gives the texture and
                                // color, and the quotient gives the step count. For Length 5 and
                                // value −8: texture 3, color ((7 % 5) + 1) = 3, ratio (7 / 5) / 5
                                // = 0.2, alpha 204.
                                int index1 = (-blockPos[x, y]) % this.blockColors.Length;
                                Color color2 = blockColors[((-blockPos[x, y] - 1) % this.blockColors.Length) + 1];
                                double ratio3 = (double)((-blockPos[x, y] - 1) / this.blockColors.Length) / deleteAnimeTimes;
                                color2.A = (byte)(255 * (1 - ratio3));
                                spriteBatch.Draw(
                                    blockTextures[index1],
                                    new Vector2(x * blockSize.X + blockFieldRect.Left, y * blockSize.Y + blockFieldRect.Top),
                                    color2);
                            }
                        }
                    }
                }

                //draw popup,delete
                if (this.popupList.Count() != 0)
                {
                    popupList.ForEach(E =>
                    {
                        E.Draw(spriteBatch);
                    });
                }
                if (this.deleteList.Count() != 0)
                {
                    deleteList.ForEach(E =>
                    {
                        E.Draw(spriteBatch);
                    });
                }

                drawInPuzzle();
            }

            // draw information , stop menu
            if (isPuzzleDo)
            {
                // The achievement text and the stage clock stay on screen from the start of play
                // through the result sequence.
                spriteBatch.DrawString(archievementFont, this.getArchievementStr(), new Vector2(archievementRect.Left, archievementRect.Top), this.archievementColor);

                // Shows minutes, seconds and tenths, so 83,450 ms reads 01：23：4.
                string drawString = string.Format("{0:00}：{1:00}：{2:0}", this.totalPuzzleTime.Minutes, this.totalPuzzleTime.Seconds, this.totalPuzzleTime.Milliseconds / 100);
                spriteBatch.DrawString(archievementFont, drawString, totalTimePos, this.timeColor);
            }

            // The pause overlay covers the whole screen.
            if (isPuzzleDo && isStopped)
            {
                spriteBatch.Draw(stopTexture, Vector2.Zero, Color.White);
            }

            // draw after effect of puzzle
            if (msecPostPuzzleBeginTime != null)
            {
                // Subclass layer drawn first in the result phase.
                this.drawInPostPuzzlePre();

                // Result timeline as a 0–1 ratio of msecPostPuzzleDur, clamped.
                double animationProgressRatio_Line = (msecProgressTime - msecPostPuzzleBeginTime.Value) / msecPostPuzzleDur;

                #region sequence01

                if (animationProgressRatio_Line < 0)
                {
                    animationProgressRatio_Line = 0;
                }
                else if (animationProgressRatio_Line > 1)
                {
                    animationProgressRatio_Line = 1;
                }

                // draw cleared field
                if (0 <= animationProgressRatio_Line && animationProgressRatio_Line < 0.5 && !isEndPostPuzzle)
                {
                    // The first half is rescaled to 0–1 for the field fade; skipping with Enter
                    // ends this part early.
                    double animationProgressRatio_block = animationProgressRatio_Line / 0.5;

                    // Next Blocks
                    for (int i = 0; i < nextBlocks.Length; ++i)
                    {
                        List<Vector2> noRotBlick = BlockSetting.blockApperence(blocks[nextBlocks[i]], blockBeginRot);
                        float aveX = 0;
                        float aveY = 0;
                        noRotBlick.ForEach(E =>
                        {
                            aveX += E.X;
                            aveY += E.Y;
                        });
                        aveX = aveX / noRotBlick.Count();
                        aveY = aveY / noRotBlick.Count();

                        int col = 0;
                        noRotBlick.ForEach(E =>
                        {
                            Color tempColor = this.blockColors[nextBlockColors[i, col]];
                            // Queued pieces fade out linearly over the first half.
                            tempColor.A = (byte)(255 - 255 * animationProgressRatio_block);

                            if (i == 0)
                            {
                                spriteBatch.Draw(
                                blockTextures[nextBlockColors[i, col]],
                                new Vector2(nextBlockPos[i].X + (E.X - aveX) * blockSize.X, nextBlockPos[i].Y + (E.Y - aveY) * blockSize.Y),
                                tempColor);
                            }
                            else
                            {

                                spriteBatch.Draw(
                                blockTextures[nextBlockColors[i, col]],
                                new Rectangle((int)(nextBlockPos[i].X + (E.X - aveX) * miniBlockSize.X), (int)(nextBlockPos[i].Y + (E.Y - aveY) * miniBlockSize.Y), (int)miniBlockSize.X, (int)miniBlockSize.Y),
                                tempColor);
                            }

                            col++;
                        });
                    }

                    //移行
                    double temp1_shiftPath = 0.3;
                    // Rows fade out in a staggered way from the top. Row y starts at 0.7 / 17 × y and
                    // reaches zero 0.3 later. Example: row 5 fades from about 0.21 to 0.51 of the
                    // first half, and the last row, 16, from about 0.66 to 0.96.
                    double temp2_shiftPathPerBlockBlockNum = (1 - temp1_shiftPath) / blockNum.Y;
                    for (int xTemp = 0; xTemp < blockNum.X; ++xTemp)
                    {
                        for (int yTemp = 0; yTemp < blockNum.Y; ++yTemp)
                        {
                            // Only colored cells fade here; deleting and special cells are not
                            // drawn.
                            if (this.blockPos[xTemp, yTemp] > 0 && this.blockPos[xTemp, yTemp] != exFallingBlock && this.blockPos[xTemp, yTemp] != exBlock)
                            {
                                byte temp5_alphaColor;
                                if ((double)animationProgressRatio_block > temp2_shiftPathPerBlockBlockNum * yTemp + temp1_shiftPath)
                                {
                                    temp5_alphaColor = 0;
                                }
                                else if ((double)animationProgressRatio_block > temp2_shiftPathPerBlockBlockNum * yTemp)
                                {
                                    temp5_alphaColor = (byte)(255 - (animationProgressRatio_block - temp2_shiftPathPerBlockBlockNum * yTemp) / temp1_shiftPath * 255);
                                    if (temp5_alphaColor < 0)
                                    {
                                        temp5_alphaColor = 0;
                                    }
                                    else if (temp5_alphaColor > 255)
                                    {
                                        temp5_alphaColor = 255;
                                    }
                                }
                                else
                                {
                                    temp5_alphaColor = 255;
                                }

                                Color drawColor = new Color(this.blockColors[blockPos[xTemp, yTemp]].R, this.blockColors[blockPos[xTemp, yTemp]].G, this.blockColors[blockPos[xTemp, yTemp]].B, temp5_alphaColor);
                                spriteBatch.Draw(
                                    blockTextures[blockPos[xTemp, yTemp]],
                                    new Vector2(xTemp * blockSize.X + blockFieldRect.Left, yTemp * blockSize.Y + blockFieldRect.Top),
                                    drawColor);
                            }
                        }
                    }
                }

                // Subclass result layer, drawn between the field fade and the white cover.
                this.drawInPostPuzzle();

                #endregion

                #region sequence02

                // fade out pre sequece 2
                if (0 <= animationProgressRatio_Line && animationProgressRatio_Line < 0.4 && !isEndPostPuzzle)
                {
                }
                else if (0.4 <= animationProgressRatio_Line && animationProgressRatio_Line < 0.7 && !isEndPostPuzzle)
                {
                    // draw fade out
                    byte temp3_alphaColor = (byte)(255 * (animationProgressRatio_Line - 0.4) / 0.3);
                    if (temp3_alphaColor < 0)
                    {
                        temp3_alphaColor = 0;
                    }
                    else if (temp3_alphaColor > 255)
                    {
                        temp3_alphaColor = 255;
                    }
                    // Between 0.4 and 0.7 the white cover fades in (alpha 127 at 0.55). After
                    // that, or once the result is finished, it is opaque.
                    spriteBatch.Draw(whiteBackTexture, Vector2.Zero, new Color((byte)255, (byte)255, (byte)255, temp3_alphaColor));
                }
                else
                {
                    spriteBatch.Draw(whiteBackTexture, Vector2.Zero, Color.White);
                }

                // draw cleared or not
                if (isCleared)
                {
                    // For a clear, the banner slides from y −200 to 100 over 0.7–0.9 (y = −50 at
                    // 0.8), and the score is drawn animated. Once the result is finished,
                    // drawScore(true) shows the final layout.
                    if (!isEndPostPuzzle)
                    {
                        if (0 <= animationProgressRatio_Line && animationProgressRatio_Line < 0.7)// 0% - 70% : fade out
                        {
                        }
                        else if (0.7 <= animationProgressRatio_Line && animationProgressRatio_Line < 0.9)// 70% - 90% : fade in
                        {
                            spriteBatch.Draw(
                                              postPuzzleTexture_clear,
                                              new Vector2(60f, (float)((300 * ((animationProgressRatio_Line - 0.7) / 0.2)) - 200)),
                                              Color.White);

                            this.drawScore(false);
                        }
                        else// 90% - 100% : stay
                        {
                            spriteBatch.Draw(
                                              postPuzzleTexture_clear,
                                              new Vector2(60, 100),
                                              Color.White);

                            this.drawScore(false);
                        }
                    }
                    else
                    {
                        spriteBatch.Draw(
                                              postPuzzleTexture_clear,
                                              new Vector2(60, 100),
                                              Color.White);

                        this.drawScore(true);
                    }
                }
                else
                {
                    // For a failure, the first image moves down over 0.7–0.8 following y = 150 ×
                    // (r − 0.7) / 0.1 − 200. It is then drawn at y 50 while the second image fades
                    // in over 0.8–0.9.
                    if (0 <= animationProgressRatio_Line && animationProgressRatio_Line < 0.7)// 0% - 70% : fade out
                    {
                        //nop
                    }
                    else if (0.7 <= animationProgressRatio_Line && animationProgressRatio_Line < 0.8)// 70% - 80% : fade in 1
                    {
                        spriteBatch.Draw(
                            postPuzzleTexture_notclear1,
                            new Vector2(0f, (float)((150 * (animationProgressRatio_Line - 0.7) / 0.1) - 200)),
                            Color.White);
                    }
                    else if (0.8 <= animationProgressRatio_Line && animationProgressRatio_Line < 0.9)// 80% - 90% : fade in 2
                    {
                        spriteBatch.Draw(
                            postPuzzleTexture_notclear1,
                            new Vector2(0f, 50f),
                            Color.White);

                        spriteBatch.Draw(
                            postPuzzleTexture_notclear2,
                            new Vector2(0f, 50f),
                            new Color((byte)255, (byte)255, (byte)255, (byte)(255 * ((animationProgressRatio_Line - 0.8) / 0.1))));
                    }
                    else// 90% - 100% : stay
                    {
                        spriteBatch.Draw(
                           postPuzzleTexture_notclear1,
                           new Vector2(0f, 50f),
                           Color.White);

                        spriteBatch.Draw(
                            postPuzzleTexture_notclear2,
                            new Vector2(0f, 50f),
                            Color.White);
                    }
                }

                // ハイスコアを描画する (スコア計算後）
                if (this.isDrawHighScore)
                {
                    // The high-score image fades in over highScoreDur (alpha 127 at 500 ms) and
                    // bobs 10 pixels with isHighScoreUp.
                    Color temp = new Color((byte)255, (byte)255, (byte)255, (byte)255);

                    // ビュンビュンする
                    if (msecProgressTime - highScoreBeginTime < highScoreDur)// xx.x秒経過した時点で固定
                    {
                        temp.A = (byte)((double)((msecProgressTime - highScoreBeginTime) * 255) / highScoreDur);
                    }
                    if (this.isHighScoreUp)
                    {
                        spriteBatch.Draw(highScoreTexture, highScorePos - new Vector2(0, 0), temp);
                    }
                    else
                    {
                        spriteBatch.Draw(highScoreTexture, highScorePos - new Vector2(0, 10), temp);
                    }
                }
                #endregion
            }

            if (this.msecProgressTime < msecFadeinDur)
            {
                // Opening fade: fadeTexture goes from opaque to clear over msecFadeinDur, so at
                // 250 ms its alpha is 191.
                double precent = this.msecProgressTime / msecFadeinDur;
                Color currentFadeColor = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * (1.0 - precent)));

                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), currentFadeColor);
            }

            if (this.msecFadeoutBeginTime != null)
            {
                // Closing fade: fadeTexture rises from clear toward opaque over msecFadeoutDur and
                // stays drawn until End.
                double precent = (this.msecProgressTime - (double)this.msecFadeoutBeginTime) / msecFadeoutDur;
                Color currentFadeColor = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * precent));

                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), currentFadeColor);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// 得点が見えていないパズル中に表示する図要素
        /// </summary>
        protected virtual void drawInPuzzlePre()
        {

        }

        /// <summary>
        /// パズル完了後の図要素
        /// </summary>
        protected virtual void drawInPostPuzzlePre()
        {

        }

        /// <summary>
        /// パズル中の図要素
        /// </summary>
        protected abstract void drawInPuzzle();

        /// <summary>
        /// 得点などのアニメーションに関する図要素
        /// </summary>
        protected virtual void drawInPostPuzzle()
        {

        }

        /// <summary>
        /// 達成に関して表示する文字を出力する
        /// </summary>
        protected abstract string getArchievementStr();

        /// <summary>
        /// 得点関連を表示する
        /// </summary>
        protected abstract void drawScore(bool isEndAnimation);

        /// <summary>
        /// Draws a 0–100 total whose font, scale and color grow with the score, followed by the
        /// unit character. The bands are below 50, 50–69, 70–89, 90–99 and 100. Within a band the
        /// color blends linearly toward the next band's color and the scale rises toward the next
        /// font's height, so the size changes smoothly across band boundaries.
        /// </summary>
        protected void drawTotalScore(int shownTotalScore, Vector2 totalScorePos, bool isEnd)
        {
            // Heights of the digit "0" in each font, used as size ratios between neighbouring
            // bands.
            float initHeightArch = archievementFont.MeasureString("0").Y;
            float initHeightScore4 = scoreFont4.MeasureString("0").Y;
            float initHeightScore3 = scoreFont3.MeasureString("0").Y;
            float initHeightScore2 = scoreFont2.MeasureString("0").Y;
            float initHeightScore1 = scoreFont1.MeasureString("0").Y;

            Color colorBad = new Color((byte)20, (byte)20, (byte)150, (byte)255);
            Color colorNomal = new Color((byte)50, (byte)160, (byte)50, (byte)255);
            Color colorGood = new Color((byte)180, (byte)180, (byte)60, (byte)255);
            Color colorVeryGood = new Color((byte)200, (byte)160, (byte)60, (byte)255);
            Color colorExcellent = new Color((byte)250, (byte)60, (byte)60, (byte)255);

            SpriteFont nowScoreFont = archievementFont;
            float nowScoreFontRatio = 1.0f;

            Color nowScoreColor = new Color((byte)30, (byte)30, (byte)230, (byte)255);
            if (shownTotalScore == 100)
            {
                nowScoreFont = scoreFont1;
                nowScoreColor = new Color(colorExcellent.R, colorExcellent.G, colorExcellent.B, colorExcellent.A);
                nowScoreFontRatio = 1.0f;
            }

            else if (shownTotalScore >= 90)
            {
                nowScoreFont = scoreFont2;
                // Example at 95: the weight is 5/10, so red is (5 × 200 + 5 × 250) / 10 = 225.
                nowScoreColor = new Color(
                    (byte)(((10 - (shownTotalScore - 90)) * colorVeryGood.R + (shownTotalScore - 90) * colorExcellent.R) / 10),
                    (byte)(((10 - (shownTotalScore - 90)) * colorVeryGood.G + (shownTotalScore - 90) * colorExcellent.G) / 10),
                    (byte)(((10 - (shownTotalScore - 90)) * colorVeryGood.B + (shownTotalScore - 90) * colorExcellent.B) / 10),
                    (byte)(((10 - (shownTotalScore - 90)) * colorVeryGood.A + (shownTotalScore - 90) * colorExcellent.A) / 10));
                nowScoreFontRatio = (float)(1.0 + (initHeightScore1 / initHeightScore2 - 1.0f) * ((shownTotalScore - 90) / 10.0));
            }

            else if (shownTotalScore >= 70)
            {
                nowScoreFont = scoreFont3;
                // Example at 80: halfway between colorGood and colorVeryGood, giving (190, 170,
                // 60), and the scale is 1 + (h2 / h3 − 1) × 0.5.
                nowScoreColor = new Color(
                    (byte)(((20 - (shownTotalScore - 70)) * colorGood.R + (shownTotalScore - 70) * colorVeryGood.R) / 20),
                    (byte)(((20 - (shownTotalScore - 70)) * colorGood.G + (shownTotalScore - 70) * colorVeryGood.G) / 20),
                    (byte)(((20 - (shownTotalScore - 70)) * colorGood.B + (shownTotalScore - 70) * colorVeryGood.B) / 20),
                    (byte)(((20 - (shownTotalScore - 70)) * colorGood.A + (shownTotalScore - 70) * colorVeryGood.A) / 20));
                nowScoreFontRatio = (float)(1.0 + (initHeightScore2 / initHeightScore3 - 1.0f) * ((shownTotalScore - 70) / 20.0));
            }

            else if (shownTotalScore >= 50)
            {
                nowScoreFont = scoreFont4;
                nowScoreColor = new Color(
                    (byte)(((20 - (shownTotalScore - 50)) * colorNomal.R + (shownTotalScore - 50) * colorGood.R) / 20),
                    (byte)(((20 - (shownTotalScore - 50)) * colorNomal.G + (shownTotalScore - 50) * colorGood.G) / 20),
                    (byte)(((20 - (shownTotalScore - 50)) * colorNomal.B + (shownTotalScore - 50) * colorGood.B) / 20),
                    (byte)(((20 - (shownTotalScore - 50)) * colorNomal.A + (shownTotalScore - 50) * colorGood.A) / 20));
                nowScoreFontRatio = (float)(1.0 + (initHeightScore3 / initHeightScore4 - 1.0f) * ((shownTotalScore - 50) / 20.0));
            }
            else
            {
                nowScoreFont = archievementFont;
                nowScoreColor = new Color(
                    (byte)(((50 - shownTotalScore) * colorBad.R + shownTotalScore * colorNomal.R) / 50),
                    (byte)(((50 - shownTotalScore) * colorBad.G + shownTotalScore * colorNomal.G) / 50),
                    (byte)(((50 - shownTotalScore) * colorBad.B + shownTotalScore * colorNomal.B) / 50),
                    (byte)(((50 - shownTotalScore) * colorBad.A + shownTotalScore * colorNomal.A) / 50));
                // At 0 the color is colorBad and the scale is 1. Toward 50, the scale approaches
                // scoreFont4's height divided by archievementFont's.
                nowScoreFontRatio = (float)(1.0 + (initHeightScore4 / initHeightArch - 1.0f) * (shownTotalScore / 50.0));
            }

            // Right-aligned in three characters, so 80 becomes " 80".
            string str_totalScore = string.Format("{0, 3}", shownTotalScore);

            // Shifts the text down by its height difference from scoreFont1, so smaller fonts sit
            // lower in the same box.
            Vector2 difContentHeightScore = scoreFont1.MeasureString(str_totalScore) - nowScoreFont.MeasureString(str_totalScore);

            Vector2 currentFontSize = nowScoreFont.MeasureString(str_totalScore);
            Vector2 scorePoint = new Vector2(totalScorePos.X, totalScorePos.Y + difContentHeightScore.Y - 30f);

            // Drawing at scale r from the top-left corner would grow only right and down.
            // Offsetting by (1 − r) × size / 2 keeps the text centered on its unscaled box.
            Vector2 scorePointScaled = new Vector2(
                scorePoint.X + (1 - nowScoreFontRatio) * currentFontSize.X / 2,
                scorePoint.Y + (1 - nowScoreFontRatio) * currentFontSize.Y / 2);

            spriteBatch.DrawString(nowScoreFont, str_totalScore,
                scorePointScaled,
                nowScoreColor, 0.0f, Vector2.Zero, nowScoreFontRatio, SpriteEffects.None, 0f);

            Vector2 difContentHeightUnit = scoreFont1.MeasureString(str_totalScore) - archievementFont.MeasureString(str_totalScore);

            // The unit is placed right after the unscaled text width, in archievementFont, and
            // aligned the same way against scoreFont1.
            Vector2 unitPoint = new Vector2(scorePointScaled.X + currentFontSize.X, totalScorePos.Y + difContentHeightUnit.Y - 30);

            spriteBatch.DrawString(
                    archievementFont,
                    "点",
                    unitPoint,
                    nowScoreColor);
        }

        #endregion

        #region 得点関数

        /// <summary>
        /// パズルの時間から得点を返す
        /// </summary>
        protected virtual int getTimeScore()
        {
            // Piecewise by total stage time; up to 60 s gives 100.
            double milisecTotalTime = totalPuzzleTime.TotalMilliseconds;

            if (milisecTotalTime <= 60 * 1000)
            {
                return 100;
            }
            else if (milisecTotalTime <= 180 * 1000)
            {
                // From 60 s to 180 s: 100 − floor(minutes × 7). So 120 s gives 86 and 180 s gives
                // 79.
                return 100 - (int)((milisecTotalTime / (60 * 1000)) * 7);
            }
            else if (milisecTotalTime <= 300 * 1000)
            {
                // From 180 s to 300 s: 79 − floor(t / 180 s × 15). So 240 s gives 79 − 20 = 59 and
                // 300 s gives 54.
                return 79 - (int)((milisecTotalTime / (180 * 1000)) * 15);
            }
            else if (milisecTotalTime <= 600 * 1000)
            {
                // From 300 s to 600 s: 54 − floor(t / 300 s × 27). So 450 s gives 54 − 40 = 14 and
                // 600 s gives 0. Longer runs score 0.
                return 54 - (int)((milisecTotalTime / (300 * 1000)) * 27);
            }

            return 0;
        }

        /// <summary>
        /// パズルの連鎖数から得点を返す
        /// </summary>
        protected virtual int getChainScore()
        {
            // Score by deepest chain: up to 1 gives 0, then 30, 50, 70 and 90, and 6 or more gives
            // 100.
            switch (this.maxChainNum)
            {
                case 0:
                case 1:
                    return 0;
                case 2:
                    return 30;
                case 3:
                    return 50;
                case 4:
                    return 70;
                case 5:
                    return 90;
                default:
                    return 100;
            }
        }

        /// <summary>
        /// パズルの同時消し数から得点を返す
        /// </summary>
        protected virtual int getSimulScore()
        {
            // Score by the most cells flagged in one deleteBlocks call: up to 5 gives 10, rising
            // to 100 at 12 or more.
            switch (this.maxSimulDeleteNum)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    return 10;
                case 6:
                    return 30;
                case 7:
                    return 50;
                case 8:
                    return 60;
                case 9:
                    return 70;
                case 10:
                    return 80;
                case 11:
                    return 90;
                default:
                    return 100;
            }
        }

        /// <summary>
        /// パズルのポーズ回数から得点を返す
        /// </summary>
        protected virtual int getPauseScore()
        {
            // Each pause costs 10 points from 100, and ten or more pauses give 0.
            switch (this.pauseNum)
            {
                case 0:
                    return 100;
                case 1:
                    return 90;
                case 2:
                    return 80;
                case 3:
                    return 70;
                case 4:
                    return 60;
                case 5:
                    return 50;
                case 6:
                    return 40;
                case 7:
                    return 30;
                case 8:
                    return 20;
                case 9:
                    return 10;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Integer mean of the four parts, truncated. For example, 86, 50, 30 and 100 give 266 / 4
        /// = 66.
        /// </summary>
        protected virtual int getTotalScore(int timeScore, int chainScire, int simulScore, int pauseScore)
        {
            return (timeScore + chainScire + simulScore + pauseScore) / 4;
        }

        #endregion
    }
}
