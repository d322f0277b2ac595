/*
 * Runs an acorn-catching variant of the falling-block puzzle. For each stage it picks the piece
 * set, fall speed and colours. Every frame updateInPuzzle drops one acorn at a time into the block
 * grid, lets landed acorns walk left and right over the stack, and catches any acorn whose
 * reachable open area shrinks to three cells or fewer. Landed-acorn state lives in six parallel
 * lists indexed together, and blockPos, the grid that also holds the pieces, marks acorn cells
 * with exFallingBlock or exBlock. Catches raise catchNumTotal, which updateArchivement turns into
 * a stepped display count and then into archievement; clearing takes ten. After play, updateScore
 * computes the time, spawn-count and pause scores once and counts them up one point per tick for
 * drawScore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace VellaLin
{
    /// <summary>
    /// Overrides the Puzzle hooks for loading, stage setup, per-frame play, achievement and
    /// scoring. Static fields hold tuning and layout values shared by every instance; the rest hold
    /// one game's acorn and score state.
    /// </summary>
    public class Puzzle2 : Puzzle
    {
        // ゲーム領域(仮)
        
        protected static double msecArchievementUpdateDur = 100.0;  // 更新間隔
        /// <summary>
        /// Only updateArchivement raises this value, one step per interval toward catchNumTotal.
        /// archievement, the clear check and the on-screen string all read this lagging value, not
        /// catchNumTotal.
        /// </summary>
        protected int shownCatchNumTotal = 0;                       // 表示用DTの現在子捕まえた数
        /// <summary>
        /// Raised once for each acorn removed by the catch test in updateInPuzzle.
        /// </summary>
        protected int catchNumTotal = 0;                            // DTの現在捕まえた数
        /// <summary>
        /// Null until the first achievement update, so that first call steps at once.
        /// </summary>
        protected double? msecArchievementUpdateTime = null;        // 最後に達成度を更新した時間

        /// <summary>
        /// Size limit for the catch test: an acorn is caught when the flood fill from its cell
        /// reaches at most this many open cells. With 3, an acorn sealed in a pocket of three cells
        /// is caught, while one with a fourth reachable cell is not.
        /// </summary>
        protected static int catchBlockSize = 3;

        /// <summary>
        /// Passed to both the 50% and 90% popups, so they appear at the same spot.
        /// </summary>
        protected static Vector2 popupPosition = new Vector2(470, 180); // ポップアップメッセージの位置(左下座標)

        /// <summary>
        /// Minimum gap between steps of a landed acorn, and also the length of its slide animation
        /// in drawInPuzzle.
        /// </summary>
        protected static double donguriMoveDur = 400;               // 一つ動くのに必要な時間
        /// <summary>
        /// Interval from one spawn to the next while at least one acorn rests on the field; with
        /// none on the field, a new acorn spawns as soon as nothing is falling.
        /// </summary>
        protected static double donguriFallDur = 10000;             // 落ちてくるのに必要な時間
        /// <summary>
        /// Gap between one-row drops of the falling acorn, and the length of its drop animation.
        /// </summary>
        protected static double donguriFallMoveDur = 200;           // 落下中に一つ移動するのに必要な時間

        /// <summary>
        /// Incremented on every spawn; getCatchScore and the result screen use it minus one.
        /// </summary>
        protected int fallDonguriNum = 0;                           // 落下してきたドングリの数

        protected Texture2D donguriTexture1;                        // ドングリのテクスチャ(ブロック上にないとき)
        protected Texture2D donguriTexture2;                        // ドングリのテクスチャ(ブロック上にあるとき)

        /// <summary>
        /// Index i of donguriPosX, donguriPosY, donguriRot, donguriRotTime, donguriMoveTime and
        /// donguriDir describes the same landed acorn, so every add and every remove must touch all
        /// six lists together.
        /// </summary>
        protected List<int> donguriPosX;                            // ドングリのX座標(ブロック単位)
        protected List<int> donguriPosY;                            // ドングリのY座標(ブロック単位)

        /// <summary>
        /// A value of -1 in both coordinates means no acorn is falling; updateInPuzzle and
        /// drawInPuzzle test the X value for that.
        /// </summary>
        protected int fallingDonguriPosX;                           // 落ちてきてるドングリのX座標(ブロック単位)0~落ちてきてないとき:-1
        protected int fallingDonguriPosY;                           // 落ちてきてるドングリのY座標(ブロック単位)0~落ちてきてないとき:-1

        // ドングリの向いている方向
        protected enum donguriDirection
        {
            DD_LEFT,
            DD_RIGHT,
            /// <summary>
            /// Set while an acorn drops a row. The walk treats it like DD_RIGHT, and the spin
            /// leaves the angle unchanged while it holds.
            /// </summary>
            DD_DOWN,
        }

        /// <summary>
        /// A newly landed acorn starts at minus donguriMoveDur. Its first step check then passes as
        /// soon as play time is positive, and drawInPuzzle draws it at rest.
        /// </summary>
        protected List<double> donguriMoveTime;                 // ドングリが最後に移動した時間 ms
        protected List<donguriDirection> donguriDir;            // ドングリの向いてる方向
        /// <summary>
        /// Set on each spawn; the spawn interval is measured from it.
        /// </summary>
        protected double? donguriFallTime = null;               // ドングリが最後に降ってきた時間 ms
        /// <summary>
        /// Null while nothing is falling; the landing branch clears it.
        /// </summary>
        protected double? donguriFallMoveTime = null;           // 落ちてくるドングリが最後に移動した時間 ms

        /// <summary>
        /// Radians added or subtracted per spin step, since SpriteBatch.Draw takes rotation in
        /// radians. At one step per 50 ms this comes to about 6 radians per second.
        /// </summary>
        protected static float donguriRotDif = 0.3f;                // ドングリの回転差
        protected static double donguriRotDur = 50;                 // ドングリの回転間隔

        /// <summary>
        /// Current angle of each landed acorn, carried over from its fall. It grows while the acorn
        /// faces right and shrinks while it faces left.
        /// </summary>
        protected List<float> donguriRot;                           // ドングリの回転
        /// <summary>
        /// Time of each landed acorn's last spin step, compared against donguriRotDur.
        /// </summary>
        protected List<double> donguriRotTime;                      // ドングリの1回転の単位時間

        protected float fallingDonguriRot = 0;                      // 落下するドングリの回転
        protected double? fallingDonguriRotTime = null;             // 落下するドングリの1回転の単位時間

        /// <summary>
        /// Used only to pick the spawn column.
        /// </summary>
        Random donguriRand = new Random();

        /// <summary>
        /// Each catch adds one entry holding the acorn's pixel position, angle and time.
        /// updateInPuzzle updates every entry and drawInPuzzle draws every entry with the acorn
        /// texture, each frame.
        /// </summary>
        List<Catch> catchAnimation = new List<Catch>();             // 捕まえた時のアニメーション

        // スコア演出

        protected static double msecScoreUpdateDur = 10.0;                      // 更新間隔

        /// <summary>
        /// Null means not yet computed. updateScore fills each value once on its first call, so the
        /// values are fixed from then on.
        /// </summary>
        protected int? timeScore = null;              // 時間のスコア
        protected int? catchScore = null;           // 男子の人数のスコア
        protected int? pauseScore = null;              // PAUSEのスコア
        protected int? totalScore = null;                  // 総合スコア

        /// <summary>
        /// Labels sit at x 200 and values at x 520 on the same rows, so each label lines up with
        /// its score.
        /// </summary>
        protected static Vector2 timeScoreStrPos = new Vector2(200, 340); // 「経過時間」の位置(左下座標)
        protected static Vector2 catchScoreStrPos = new Vector2(200, 390);// 「捕まえた男子の人数」の位置(左下座標)
        protected static Vector2 pauseScoreStrPos = new Vector2(200, 440);// 「PAUSE回数」の位置(左下座標)
        protected static Vector2 totalScoreStrPos = new Vector2(200, 520);// 「結果」の位置(左下座標)

        protected static Vector2 timeScorePos = new Vector2(520, 340);    // 時間のスコアの場所(左下座標)
        protected static Vector2 catchScorePos = new Vector2(520, 390); // どんぐり数のスコアの場所(左下座標)
        protected static Vector2 pauseScorePos = new Vector2(520, 440);    // PAUSEのスコアの場所(左下座標)
        protected static Vector2 totalScorePos = new Vector2(520, 520); // 総合スコアの場所(左下座標)

        /// <summary>
        /// These start at -1 so drawScore leaves each score blank until its counter reaches 0;
        /// counting up to a score of 100 therefore takes 101 ticks.
        /// </summary>
        protected int shownTimeScore = -1;    // 演出表示用の時間のスコア
        protected int shownCatchScore = -1; // 演出表示用の捕まえた男子の人数スコア
        protected int shownPauseScore = -1;   // 演出表示用のPAUSEのスコア
        protected int shownTotalScore = -1;   // 演出表示用の総合スコア

        /// <summary>
        /// Compared against msecProgressTime rather than totalPuzzleTime.
        /// </summary>
        protected double? msecScoreUpdateTime = null;   // 最後にスコアを更新した時間

        /// <summary>
        /// goal is a double, so shownCatchNumTotal / goal is a floating division: 7 catches give
        /// 0.7. getCatchScore also compares the spawn count with it.
        /// </summary>
        protected static double goal = 10;                  // ゴール

        public Puzzle2(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// BGMをロード
        /// </summary>
        protected override void initBGM()
        {
            // Selects the puzzle music cue by name from the soundBGM bank.
            cuePuzzleBGM = soundBGM.GetCue("chiisanakousinnkyoku");
        }

        /// <summary>
        /// ゲーム内で使う画像をロード
        /// </summary>
        protected override void LoadContent()
        {
            // donguriTexture1 is the sprite drawInPuzzle uses for falling, walking and caught
            // acorns.
            donguriTexture1 = Game.Content.Load<Texture2D>("puzzle/2/donguri1");
            donguriTexture2 = Game.Content.Load<Texture2D>("puzzle/2/donguri2");

            // The acorn lists and the falling state are recreated before base.LoadContent, so a
            // load starts with an empty field and no falling acorn.
            donguriPosX = new List<int>();
            donguriPosY = new List<int>();
            fallingDonguriPosX = -1;
            fallingDonguriPosY = -1;
            donguriRot = new List<float>();
            fallingDonguriRot = 0;
            donguriMoveTime = new List<double>();
            donguriDir = new List<donguriDirection>();
            donguriRotTime = new List<double>();
            fallingDonguriRotTime = null;

            catchAnimation = new List<Catch>();

            base.LoadContent();
        }

        /// <summary>
        /// 各種ブロックのテクスチャ、色、落ちてくるブロックの種類の設定
        /// </summary>
        protected override void setBlocks()
        {
            // リソースサービスを呼び出して、IGameStateインターフェースを取得
            IGameState gameState = (IGameState)Game.Services.GetService(typeof(IGameState));

            // The value read here picks one of the switch cases below.
            int stage = gameState.ClearNumberOfCurrentStage;

            // ブロックテクスチャをロード
            Texture2D blockTexture = Game.Content.Load<Texture2D>("puzzle/2/block");

            switch (stage)
            {
                // Each case sets the same things: blockSpeed, the piece list blocks, and
                // blockTextures and blockColors arrays of equal length. Later cases shorten
                // blockSpeed (1000, 800, 700, 600, 500, then 350 ms) and widen the sets: 8 pieces
                // and 4 colours here, 5 colours from case 1, 10 pieces and 6 colours from case 3,
                // and 12 pieces in the default.
                case 0:
                    {
                        blockSpeed = 1000; // ms 落ちてくる速度

                        // The array length sets how many piece kinds exist. updateInPuzzle indexes
                        // this array with currentBlock to get the shape of the piece in play.
                        blocks = new BlockSetting.block[8];

                        blockTextures = new Texture2D[4];
                        blockColors = new Color[4];

                        blocks[0] = BlockSetting.block.BLOCK_3_1;
                        blocks[1] = BlockSetting.block.BLOCK_3_2;
                        blocks[2] = BlockSetting.block.BLOCK_4_1;
                        blocks[3] = BlockSetting.block.BLOCK_4_2;
                        blocks[4] = BlockSetting.block.BLOCK_4_3;
                        blocks[5] = BlockSetting.block.BLOCK_4_4;
                        blocks[6] = BlockSetting.block.BLOCK_4_5;
                        blocks[7] = BlockSetting.block.BLOCK_4_6;

                        // ブロックテクスチャ
                        for (int i = 0; i < blockTextures.Length; i++)
                        {
                            // Every colour slot shares the one block texture, so the slots differ
                            // only in blockColors.
                            blockTextures[i] = blockTexture;
                        }

                        // ブロック色
                        blockColors[0] = Color.White;
                        blockColors[1] = new Color(200, 150, 0);
                        blockColors[2] = new Color(200, 100, 70);
                        blockColors[3] = new Color(170, 150, 120);
                        break;
                    }

                case 1:
                    {
                        blockSpeed = 800; // ms 落ちてくる速度

                        blocks = new BlockSetting.block[8];

                        blockTextures = new Texture2D[5];
                        blockColors = new Color[5];

                        blocks[0] = BlockSetting.block.BLOCK_3_1;
                        blocks[1] = BlockSetting.block.BLOCK_3_2;
                        blocks[2] = BlockSetting.block.BLOCK_4_1;
                        blocks[3] = BlockSetting.block.BLOCK_4_2;
                        blocks[4] = BlockSetting.block.BLOCK_4_3;
                        blocks[5] = BlockSetting.block.BLOCK_4_4;
                        blocks[6] = BlockSetting.block.BLOCK_4_5;
                        blocks[7] = BlockSetting.block.BLOCK_4_6;
                        // ブロックテクスチャ
                        for (int i = 0; i < blockTextures.Length; i++)
                        {
                            blockTextures[i] = blockTexture;
                        }
                        // ブロック色
                        blockColors[0] = Color.White;
                        blockColors[1] = new Color(200, 150, 0);
                        blockColors[2] = new Color(200, 100, 70);
                        blockColors[3] = new Color(170, 150, 120);
                        blockColors[4] = new Color(250, 220, 120);
                        break;
                    }

                case 2:
                    {
                        blockSpeed = 700; // ms 落ちてくる速度

                        blocks = new BlockSetting.block[8];

                        blockTextures = new Texture2D[5];
                        blockColors = new Color[5];

                        blocks[0] = BlockSetting.block.BLOCK_3_1;
                        blocks[1] = BlockSetting.block.BLOCK_3_2;
                        blocks[2] = BlockSetting.block.BLOCK_4_1;
                        blocks[3] = BlockSetting.block.BLOCK_4_2;
                        blocks[4] = BlockSetting.block.BLOCK_4_3;
                        blocks[5] = BlockSetting.block.BLOCK_4_4;
                        blocks[6] = BlockSetting.block.BLOCK_4_5;
                        blocks[7] = BlockSetting.block.BLOCK_4_6;
                        // ブロックテクスチャ
                        for (int i = 0; i < blockTextures.Length; i++)
                        {
                            blockTextures[i] = blockTexture;
                        }
                        // ブロック色
                        blockColors[0] = Color.White;
                        blockColors[1] = new Color(200, 150, 0);
                        blockColors[2] = new Color(200, 100, 70);
                        blockColors[3] = new Color(170, 150, 120);
                        blockColors[4] = new Color(250, 220, 120);
                        break;
                    }

                case 3:
                    {
                        blockSpeed = 600; // ms 落ちてくる速度

                        blocks = new BlockSetting.block[10];

                        blockTextures = new Texture2D[6];
                        blockColors = new Color[6];

                        blocks[0] = BlockSetting.block.BLOCK_3_1;
                        blocks[1] = BlockSetting.block.BLOCK_3_2;
                        blocks[2] = BlockSetting.block.BLOCK_4_1;
                        blocks[3] = BlockSetting.block.BLOCK_4_2;
                        blocks[4] = BlockSetting.block.BLOCK_4_3;
                        blocks[5] = BlockSetting.block.BLOCK_4_4;
                        blocks[6] = BlockSetting.block.BLOCK_4_5;
                        blocks[7] = BlockSetting.block.BLOCK_4_6;
                        blocks[8] = BlockSetting.block.BLOCK_5_7;
                        blocks[9] = BlockSetting.block.BLOCK_5_10;
                        // ブロックテクスチャ
                        for (int i = 0; i < blockTextures.Length; i++)
                        {
                            blockTextures[i] = blockTexture;
                        }
                        // ブロック色
                        blockColors[0] = Color.White;
                        blockColors[1] = new Color(200, 150, 0);
                        blockColors[2] = new Color(200, 100, 70);
                        blockColors[3] = new Color(170, 150, 120);
                        blockColors[4] = new Color(250, 220, 120);
                        blockColors[5] = new Color(190, 210, 150);
                        break;
                    }

                case 4:
                    {
                        blockSpeed = 500; // ms 落ちてくる速度

                        blocks = new BlockSetting.block[10];

                        blockTextures = new Texture2D[6];
                        blockColors = new Color[6];

                        blocks[0] = BlockSetting.block.BLOCK_3_1;
                        blocks[1] = BlockSetting.block.BLOCK_3_2;
                        blocks[2] = BlockSetting.block.BLOCK_4_1;
                        blocks[3] = BlockSetting.block.BLOCK_4_2;
                        blocks[4] = BlockSetting.block.BLOCK_4_3;
                        blocks[5] = BlockSetting.block.BLOCK_4_4;
                        blocks[6] = BlockSetting.block.BLOCK_4_5;
                        blocks[7] = BlockSetting.block.BLOCK_4_6;
                        blocks[8] = BlockSetting.block.BLOCK_5_7;
                        blocks[9] = BlockSetting.block.BLOCK_5_10;
                        // ブロックテクスチャ
                        for (int i = 0; i < blockTextures.Length; i++)
                        {
                            blockTextures[i] = blockTexture;
                        }
                        // ブロック色
                        blockColors[0] = Color.White;
                        blockColors[1] = new Color(200, 150, 0);
                        blockColors[2] = new Color(200, 100, 70);
                        blockColors[3] = new Color(170, 150, 120);
                        blockColors[4] = new Color(250, 220, 120);
                        blockColors[5] = new Color(190, 210, 150);
                        break;
                    }

                // Reached for any value not matched above, so every stage value past 4 shares
                // these settings.
                default:
                    {
                        blockSpeed = 350; // ms 落ちてくる速度

                        blocks = new BlockSetting.block[12];

                        blockTextures = new Texture2D[6];
                        blockColors = new Color[6];

                        blocks[0] = BlockSetting.block.BLOCK_3_1;
                        blocks[1] = BlockSetting.block.BLOCK_3_2;
                        blocks[2] = BlockSetting.block.BLOCK_4_1;
                        blocks[3] = BlockSetting.block.BLOCK_4_2;
                        blocks[4] = BlockSetting.block.BLOCK_4_3;
                        blocks[5] = BlockSetting.block.BLOCK_4_4;
                        blocks[6] = BlockSetting.block.BLOCK_4_5;
                        blocks[7] = BlockSetting.block.BLOCK_4_6;
                        blocks[8] = BlockSetting.block.BLOCK_5_7;
                        blocks[9] = BlockSetting.block.BLOCK_5_10;
                        blocks[10] = BlockSetting.block.BLOCK_5_1;
                        blocks[11] = BlockSetting.block.BLOCK_5_3;

                        // ブロックテクスチャ
                        for (int i = 0; i < blockTextures.Length; i++)
                        {
                            blockTextures[i] = blockTexture;
                        }

                        // ブロック色
                        blockColors[0] = Color.White;
                        blockColors[1] = new Color(200, 150, 0);
                        blockColors[2] = new Color(200, 100, 70);
                        blockColors[3] = new Color(170, 150, 120);
                        blockColors[4] = new Color(250, 220, 120);
                        blockColors[5] = new Color(190, 210, 150);
                        break;
                    }
            }
        }

        /// <summary>
        /// 背景画像のテクスチャ、場所の設定
        /// </summary>
        protected override void setBackgroundTexture()
        {
            backgroundTexture = Game.Content.Load<Texture2D>("puzzle/2/background");
        }

        /// <summary>
        /// タイトル画像のテクスチャ、場所の設定
        /// </summary>
        protected override void setTitleTexture()
        {
            titleTexture = Game.Content.Load<Texture2D>("puzzle/2/title");
            titlePos = new Vector2(140, 180);
        }

        /// <summary>
        /// 説明動画のファイル名の代入
        /// </summary>
        protected override void setExplanationVideo()
        {
            // The two videos and the two last-frame textures are added in the same order.
            explanationVideos.Add(Game.Content.Load<Microsoft.Xna.Framework.Media.Video>("puzzle/2/explanation_1"));
            explanationVideos.Add(Game.Content.Load<Microsoft.Xna.Framework.Media.Video>("puzzle/2/explanation_2"));

            explanationLastTextures.Add(Game.Content.Load<Texture2D>("puzzle/2/explanation_last1"));
            explanationLastTextures.Add(Game.Content.Load<Texture2D>("puzzle/2/explanation_last2"));
        }

        /// <summary>
        /// 文字の色を設定
        /// </summary>
        protected override void setStringColor()
        {
            archievementColor = new Color(50, 50, 50, 255);         // 達成度

            timeColor = new Color(50, 50, 50, 255);                 // 時間
        }

        /// <summary>
        /// 削除用のブロム設定
        /// </summary>
        protected override void setDelete()
        {
            deleteColor = new Color(150, 100, 50, 255);                     // 削除用の花の色(白以外なら何でもいい)
            deleteFlower = Game.Content.Load<Texture2D>("save/blossom");    // 削除用の花画像
        }


        /// <summary>
        /// Allows the game component to update itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// クリア判定を行う
        /// </summary>
        /// <returns></returns>
        protected override bool checkCleared()
        {
            // The clear comes when the displayed catch count reaches goal, because archievement is
            // derived from shownCatchNumTotal. It trails the real catch by one 100 ms step for
            // each catch still pending.
            if (archievement >= 1.0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ゲームオーバー判定を行う
        /// </summary>
        /// <returns></returns>
        protected override bool _checkGameOver()
        {
            // Returns false in every case, so this override never reports a game over.
            return false;
        }

        /// <summary>
        /// ゲーム内１フレーム分の処理
        /// </summary>
        protected override void updateInPuzzle()
        {
            // ドングリが降ってくるまで
            if (fallingDonguriPosX == -1)
            {
                // ドングリが降ってくるまでのインターバル以下
                if (donguriFallTime != null &&
                    totalPuzzleTime.TotalMilliseconds - donguriFallTime.GetValueOrDefault() <= donguriFallDur &&
                    Enumerable.Count(donguriPosX) != 0)
                {
                    // 何もしない
                }
                else
                {
                    // 降ってくるY座標を固定
                    fallingDonguriPosY = 1;

                    // 降ってくるX座標がブロック上にない
                    // 現在のブロックの形
                    bool canFall;
                    // A spawn happens when nothing is falling and any of these holds: no spawn has
                    // happened yet, more than donguriFallDur has passed since the last spawn, or
                    // no landed acorns remain. Example: with two acorns on the field and the last
                    // spawn at 30000 ms, the next comes after 40000 ms. If both are caught at
                    // 35000 ms, one spawns on the following frame.
                    do
                    {
                        // Random.Next(n) returns 0 to n-1, so with blockNum.X at 10 the column is
                        // 0 to 8.
                        fallingDonguriPosX = donguriRand.Next((int)blockNum.X - 1);
                        canFall = true;
                        // The draw is repeated until the spawn cell lies outside the piece the
                        // player is steering. On the frame a piece lands there is none.
                        List<Vector2> blockShape = currentBlock == -1 ? new List<Vector2>() : BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
                        blockShape.ForEach(E =>
                        {
                            // Compares each cell of the current piece, offset by currentBlockPos,
                            // with the spawn cell in row 1.
                            if (E.X + currentBlockPos.X == fallingDonguriPosX &&
                                E.Y + currentBlockPos.Y == fallingDonguriPosY)
                            {
                                canFall = false;
                            }
                        }
                        );
                    } while (!canFall);

                    // 回転回数をリセット
                    fallingDonguriRot = 0;
                    // 降ってくるタイマーを初期化
                    donguriFallTime = totalPuzzleTime.TotalMilliseconds;
                    // The fall, spawn and spin timers all restart on the spawn frame, so the first
                    // drop comes donguriFallMoveDur later.
                    donguriFallMoveTime = totalPuzzleTime.TotalMilliseconds;
                    fallingDonguriRotTime = totalPuzzleTime.TotalMilliseconds;

                    // 落ちてくるドングリを配置
                    blockPos[fallingDonguriPosX, fallingDonguriPosY] = exFallingBlock;

                    fallDonguriNum++;
                }
            }
            // ドングリが降ってきている
            if (fallingDonguriPosX != -1)
            {
                // ドングリを一つ動かすまでの時間が経過した
                if (donguriFallMoveTime != null &&
                    totalPuzzleTime.TotalMilliseconds - donguriFallMoveTime.GetValueOrDefault() > donguriFallMoveDur)
                {
                    // ドングリが底に届いた || ドングリのしたがブロックのあるなら配置
                    if (fallingDonguriPosY + 1 >= blockNum.Y ||
                        blockPos[fallingDonguriPosX, fallingDonguriPosY + 1] > 0)
                    {
                        // ブロックに配置
                        donguriPosX.Add(fallingDonguriPosX);
                        // Landing happens when the next row is past the bottom or holds a value
                        // above 0. The acorn is appended to all six parallel lists at once and
                        // starts facing right, keeping its fall angle.
                        donguriPosY.Add(fallingDonguriPosY);
                        donguriRot.Add(fallingDonguriRot);
                        donguriMoveTime.Add(-donguriMoveDur);
                        donguriRotTime.Add(totalPuzzleTime.TotalMilliseconds);
                        donguriDir.Add(donguriDirection.DD_RIGHT);

                        // The acorn's cell switches from exFallingBlock to exBlock.
                        blockPos[fallingDonguriPosX, fallingDonguriPosY] = exBlock;

                        // Clearing the falling state here lets the spawn branch run on a later
                        // frame.
                        donguriFallMoveTime = null;
                        fallingDonguriPosX = -1;
                        fallingDonguriPosY = -1;
                    }
                    // ドングリのしたがブロックにないなら一つ下に移動
                    else
                    {
                        Action<Vector2> _conF = null;
                        bool canFall = true;
                        // The cell below is also tested against the cells of the piece in play.
                        // That test is skipped when currentBlock is -1, since blocks cannot be
                        // indexed with -1.
                        if (currentBlock != -1)
                        {
                            _conF = E =>
                            {
                                if (E.X + currentBlockPos.X == fallingDonguriPosX &&
                                    E.Y + currentBlockPos.Y == fallingDonguriPosY + 1)
                                {
                                    canFall = false;
                                }
                            };
                            List<Vector2> blockShape = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
                            blockShape.ForEach(_conF);
                        }
                        // When the piece blocks the way, donguriFallMoveTime is left unchanged.
                        // The elapsed check stays true and the drop is retried every frame until
                        // the piece moves.
                        if (canFall)
                        {
                            // The old cell is cleared before the new one is marked, so the grid
                            // holds a single cell for the falling acorn.
                            blockPos[fallingDonguriPosX, fallingDonguriPosY] = 0;
                            blockPos[fallingDonguriPosX, fallingDonguriPosY + 1] = exFallingBlock;

                            fallingDonguriPosY++;
                            // Restarting the timer here also restarts the 200 ms slide in
                            // drawInPuzzle.
                            donguriFallMoveTime = totalPuzzleTime.TotalMilliseconds;
                        }
                    }
                }

                // 一周する時間経過
                if (fallingDonguriRotTime != null &&
                    totalPuzzleTime.TotalMilliseconds - fallingDonguriRotTime.GetValueOrDefault() > donguriRotDur)
                {
                    // The falling acorn's angle only grows, by donguriRotDif at most once per
                    // donguriRotDur, so a faster frame rate does not speed up the spin.
                    fallingDonguriRot += donguriRotDif;

                    fallingDonguriRotTime = totalPuzzleTime.TotalMilliseconds;
                }
            }

            // 他の影響を受けて移動するドングリ
            for (int i = 0; i < Enumerable.Count(donguriPosX); i++)
            {
                // ドングリを動かすまでの時間経過
                if (totalPuzzleTime.TotalMilliseconds - donguriMoveTime[i] > donguriMoveDur)
                {
                    // 移動中に使う変数
                    Action<Vector2> _conF = null;
                    // Three flags record whether the piece in play occupies the cell below, to the
                    // right of, or to the left of acorn i; with no piece they stay true.
                    bool canFall = true;
                    bool canMoveRight = true;   // 向いている方向
                    bool canMoveLeft = true;    // 向いている方向

                    if (currentBlock != -1 )
                    {
                        // The lambda reads donguriPosX[i] and donguriPosY[i] and runs at once
                        // inside ForEach, before i changes.
                        _conF = E =>
                        {
                            if (E.X + currentBlockPos.X == donguriPosX[i] &&
                                E.Y + currentBlockPos.Y == donguriPosY[i] + 1)
                            {
                                canFall = false;
                            }

                            if (E.X + currentBlockPos.X == donguriPosX[i] + 1 &&
                                E.Y + currentBlockPos.Y == donguriPosY[i])
                            {
                                canMoveRight = false;
                            }

                            if (E.X + currentBlockPos.X == donguriPosX[i] - 1 &&
                                E.Y + currentBlockPos.Y == donguriPosY[i])
                            {
                                canMoveLeft = false;
                            }
                        };
                        List<Vector2> blockShape = BlockSetting.blockApperence(blocks[currentBlock], currentBlockRot);
                        blockShape.ForEach(_conF);
                    }

                    // 下にブロックがなければ落ちる
                    if(donguriPosY[i] + 1 < blockNum.Y &&
                       blockPos[donguriPosX[i], donguriPosY[i] + 1] == 0 &&
                       canFall)
                    {
                        // Falling takes priority over walking. It needs a row below within the
                        // grid, an empty cell there (value 0) and no piece there. The cell moved
                        // into is marked exFallingBlock until the acorn next walks or turns.
                        blockPos[donguriPosX[i], donguriPosY[i]] = 0;
                        blockPos[donguriPosX[i], donguriPosY[i] + 1] = exFallingBlock;

                        donguriPosY[i] ++;
                        // DD_DOWN makes drawInPuzzle slide the acorn vertically and holds its
                        // angle still; on its next step it tries the right side first.
                        donguriDir[i] = donguriDirection.DD_DOWN;
                        donguriMoveTime[i] = totalPuzzleTime.TotalMilliseconds;
                    }

                    // 下にブロックがあって、向いている方向が右なら、右を見る
                    else if (donguriDir[i] == donguriDirection.DD_RIGHT ||
                        donguriDir[i] == donguriDirection.DD_DOWN)
                    {
                        // 右にブロックがなければ右に移動する
                        if (donguriPosX[i] + 1 < blockNum.X &&
                            blockPos[donguriPosX[i] + 1, donguriPosY[i]] == 0 &&
                            canMoveRight)
                        {
                            // Moving right needs the column to exist, the cell to be 0 and the
                            // piece to be absent there. The cell the acorn moves into is marked
                            // exBlock.
                            blockPos[donguriPosX[i], donguriPosY[i]] = 0;
                            blockPos[donguriPosX[i] + 1, donguriPosY[i]] = exBlock;

                            donguriPosX[i] ++;
                            donguriMoveTime[i] = totalPuzzleTime.TotalMilliseconds;
                            donguriDir[i] = donguriDirection.DD_RIGHT;
                        }
                        // ブロックがあれば反転して、ブロックを配置
                        else
                        {
                            // Turning does not reset donguriMoveTime, so on the next frame the
                            // elapsed check still passes and the acorn tries the left side
                            // straight away.
                            donguriDir[i] = donguriDirection.DD_LEFT;
                            // Rewriting its own cell as exBlock also replaces the exFallingBlock
                            // mark left by a fall.
                            blockPos[donguriPosX[i], donguriPosY[i]] = exBlock;
                        }
                    }

                    // 下にブロックがあって、向いている方向が左なら、左を見る
                    else if (donguriDir[i] == donguriDirection.DD_LEFT)
                    {
                        // 左にブロックがなければ左に移動する
                        if (donguriPosX[i] - 1 >= 0 &&
                            blockPos[donguriPosX[i] - 1, donguriPosY[i]] == 0 &&
                            canMoveLeft)
                        {
                            blockPos[donguriPosX[i], donguriPosY[i]] = 0;
                            blockPos[donguriPosX[i] - 1, donguriPosY[i]] = exBlock;

                            donguriPosX[i] --;
                            donguriMoveTime[i] = totalPuzzleTime.TotalMilliseconds;
                            donguriDir[i] = donguriDirection.DD_LEFT;
                        }
                        // ブロックがあれば反転して、ブロックを配置
                        else
                        {
                            // Mirror of the right-side turn; the next frame tries the right side.
                            donguriDir[i] = donguriDirection.DD_RIGHT;
                            blockPos[donguriPosX[i], donguriPosY[i]] = exBlock;
                        }
                    }
                }

                // 回転中
                if (totalPuzzleTime.TotalMilliseconds - donguriRotTime[i] > donguriRotDur)
                {
                    // The angle grows while the acorn faces right, shrinks while it faces left and
                    // holds under DD_DOWN, whether or not the acorn moved on this frame.
                    if (donguriDir[i] == donguriDirection.DD_LEFT)
                    {
                        donguriRot[i] -= donguriRotDif;
                    }
                    else if (donguriDir[i] == donguriDirection.DD_RIGHT)
                    {
                        donguriRot[i] += donguriRotDif;
                    }

                    donguriRotTime[i] = totalPuzzleTime.TotalMilliseconds;
                }

            }

            // Catch test: for each landed acorn, a depth-first flood fill counts the open cells
            // reachable from its cell. It stops as soon as more than catchBlockSize have been
            // counted.
            for(int i = 0; i < Enumerable.Count(donguriPosX); i++)
            {
                Stack<Vector2> toCheckBlocks = new Stack<Vector2>();
                List<Vector2> checkedBlocks = new List<Vector2>();

                Vector2 up    = new Vector2(0, -1);
                Vector2 down  = new Vector2(0, +1);
                Vector2 right = new Vector2(+1, 0);
                Vector2 left  = new Vector2(-1, 0);

                toCheckBlocks.Push(new Vector2(donguriPosX[i], donguriPosY[i]));
                // With catchBlockSize at 3, the loop ends after the fourth pop at most, so an
                // acorn on a wide open field costs only a few probes.
                while (Enumerable.Count(toCheckBlocks) != 0 &&
                       Enumerable.Count(checkedBlocks) <= catchBlockSize)
                {
                    Vector2 checkingBlock = toCheckBlocks.Pop();

                    Vector2 checkingUp    = checkingBlock + up;
                    Vector2 checkingDown  = checkingBlock + down;
                    Vector2 checkingRight = checkingBlock + right;
                    Vector2 checkingLeft  = checkingBlock + left;

                    // Up and down keep X and left and right keep Y, so each probe bounds only the
                    // coordinate that changes.
                    if(checkingUp.Y >= 0)
                    {
                        // Open means a value of 0 or below, or an acorn mark (exBlock or
                        // exFallingBlock). Other acorns therefore do not wall an acorn in, while
                        // any other positive value does.
                        if((blockPos[(int)checkingUp.X, (int)checkingUp.Y] <= 0 ||
                            blockPos[(int)checkingUp.X, (int)checkingUp.Y] ==exBlock||
                            blockPos[(int)checkingUp.X, (int)checkingUp.Y] ==exFallingBlock)&&
                            checkedBlocks.IndexOf(checkingUp) == -1)
                        {
                            toCheckBlocks.Push(new Vector2(checkingUp.X, checkingUp.Y));
                        }
                    }

                    if(checkingDown.Y < blockNum.Y)
                    {
                        if ((blockPos[(int)checkingDown.X, (int)checkingDown.Y] <= 0 ||
                            blockPos[(int)checkingDown.X, (int)checkingDown.Y] == exBlock||
                            blockPos[(int)checkingDown.X, (int)checkingDown.Y] == exFallingBlock)&&
                            checkedBlocks.IndexOf(checkingDown) == -1)
                        {
                            toCheckBlocks.Push(new Vector2(checkingDown.X, checkingDown.Y));
                        }
                    }

                    if(checkingRight.X < blockNum.X)
                    {
                        if ((blockPos[(int)checkingRight.X, (int)checkingRight.Y] <= 0 ||
                            blockPos[(int)checkingRight.X, (int)checkingRight.Y] == exBlock ||
                            blockPos[(int)checkingRight.X, (int)checkingRight.Y] == exFallingBlock)&&
                            checkedBlocks.IndexOf(checkingRight) == -1)
                        {
                            toCheckBlocks.Push(new Vector2(checkingRight.X, checkingRight.Y));
                        }
                    }

                    if(checkingLeft.X >= 0)
                    {
                        if ((blockPos[(int)checkingLeft.X, (int)checkingLeft.Y] <= 0 ||
                            blockPos[(int)checkingLeft.X, (int)checkingLeft.Y] == exBlock ||
                            blockPos[(int)checkingLeft.X, (int)checkingLeft.Y] == exFallingBlock)&&
                            checkedBlocks.IndexOf(checkingLeft) == -1)
                        {
                            toCheckBlocks.Push(new Vector2(checkingLeft.X, checkingLeft.Y));
                        }
                    }
                    
                    // A cell counts once it is popped; a neighbour is skipped only if it has
                    // already been counted.
                    checkedBlocks.Add(new Vector2(checkingBlock.X, checkingBlock.Y));
                }

                // Example: an acorn whose open cells are its own and two beside it ends with 3
                // counted and is caught. With a fourth open cell the fill stops at 4 and the acorn
                // stays.
                if (Enumerable.Count(checkedBlocks) <= catchBlockSize)
                {
                    soundSE.PlayCue("decide");

                    // The animation gets the acorn's top-left pixel corner in the field and its
                    // current angle.
                    catchAnimation.Add(new Catch(
                        (int)(donguriPosX[i] * blockSize.X + blockFieldRect.Left),
                        (int)(donguriPosY[i] * blockSize.Y + blockFieldRect.Top),
                        donguriRot[i],
                        totalPuzzleTime.TotalMilliseconds
                        )
                    );

                    // Clearing the acorn's cell and removing index i from all six lists keeps the
                    // lists parallel.
                    blockPos[donguriPosX[i], donguriPosY[i]] = 0;

                    donguriPosX.RemoveAt(i);
                    donguriPosY.RemoveAt(i);
                    donguriRot.RemoveAt(i);
                    donguriRotTime.RemoveAt(i);
                    donguriMoveTime.RemoveAt(i);
                    donguriDir.RemoveAt(i);

                    // Stepping i back makes the loop test the acorn that shifted into slot i.
                    i--;
                    catchNumTotal++;
                }
            }

            // Runs after the catches above are added, so a new animation gets its first update on
            // the frame it appears.
            catchAnimation.ForEach(E =>
            {
                E.Update(totalPuzzleTime.TotalMilliseconds);
            }
            );
        }

        /// <summary>
        /// 達成度演出の更新
        /// </summary>
        protected override void updateArchivement()
        {
            // 回数制のアップデートカウント
            if (msecArchievementUpdateTime == null ||
                totalPuzzleTime.TotalMilliseconds - msecArchievementUpdateTime.GetValueOrDefault() > msecArchievementUpdateDur)
            {
                // The display count rises by at most one per 100 ms, toward catchNumTotal.
                // Example: with catchNumTotal 4 and 1 shown, it reaches 4 after three steps, about
                // 300 ms.
                msecArchievementUpdateTime = totalPuzzleTime.TotalMilliseconds;

                if (catchNumTotal > shownCatchNumTotal)
                {
                    shownCatchNumTotal++;
                }
            }

            // Kept so each popup fires only on the update that crosses its threshold.
            double previousArchievement = archievement;

            // Example: 5 shown gives 0.5, crossing 50% and adding the first popup; 9 shown gives
            // 0.9 and the second popup.
            archievement = shownCatchNumTotal / goal;

            // Clamping keeps archievement between 0 and 1. If the display count passes goal,
            // archievement stays at 1.
            if (archievement < 0)
            {
                archievement = 0;
            }
            // クリア
            else if (archievement > 1)
            {
                archievement = 1;
            }

            // ポップアップ
            if (previousArchievement < 0.5 && archievement >= 0.5)
            {
                Popup popup = new Popup(
                    popupTexture,                   // テクスチャ
                    archievementFont,               // 文字
                    popupPosition,                  // 位置
                    totalPuzzleTime.TotalMilliseconds,  // 時間
                    "50％到達!!"                    // 本文
                );
                popupList.Add(popup);
            }
            if (previousArchievement < 0.9 && archievement >= 0.9)
            {
                Popup popup = new Popup(
                    popupTexture,                   // テクスチャ
                    archievementFont,               // 文字
                    popupPosition,                  // 位置
                    totalPuzzleTime.TotalMilliseconds,  // 時間
                    "90％到達!!"                    // 本文
                );
                popupList.Add(popup);
            }
        }

        /// <summary>
        /// スコア演出更新。演出が終わればTrue
        /// </summary>
        /// <returns></returns>
        protected override bool updateScore()
        {
            // ゲーム時間の夜の演出の更新
            base.updateScore();

            // Each score is computed on the first call and cached; later calls reuse the values.
            if (timeScore == null)
            {
                timeScore = getTimeScore();
            }
            if (catchScore == null)
            {
                catchScore = getCatchScore();
            }
            if (pauseScore == null)
            {
                pauseScore = getPauseScore();
            }
            if (totalScore == null)
            {
                // The total is built from the three cached parts.
                totalScore = getTotalScore(timeScore.GetValueOrDefault(), catchScore.GetValueOrDefault(), pauseScore.GetValueOrDefault());
            }

            // スコア演出
            if (msecScoreUpdateTime == null)
            {
                // 一番初めの更新
                msecScoreUpdateTime = msecProgressTime;
            }
            else if (msecProgressTime - msecScoreUpdateTime.GetValueOrDefault() > msecScoreUpdateDur)
            {
                // 2回目以降の更新

                msecScoreUpdateTime = msecProgressTime;

                // Only one counter advances per tick, in the order time, spawn count, pause,
                // total, so each finishes before the next starts. With the 10 ms gap, a score of
                // 90 counts up in about 91 ticks.
                if (shownTimeScore < timeScore)
                {
                    // The cue plays when the value before the step is a multiple of 5. The
                    // starting -1 gives -1 % 5 == -1 in C#, so the first step is silent.
                    if (shownTimeScore % 5 == 0)
                    {
                        soundSE.PlayCue("move");
                    }
                    shownTimeScore++;   // 時間のスコアを表示する
                }
                else if (shownCatchScore < catchScore)
                {
                    if (shownCatchScore % 5 == 0)
                    {
                        soundSE.PlayCue("move");
                    }
                    shownCatchScore++; // 捕まえた男子の人数を更新する
                }
                else if (shownPauseScore < pauseScore)
                {
                    if (shownPauseScore % 5 == 0)
                    {
                        soundSE.PlayCue("move");
                    }
                    shownPauseScore++;   // PAUSEのスコアを表示する
                }
                else if (shownTotalScore < totalScore)
                {
                    if (shownTotalScore % 5 == 0)
                    {
                        soundSE.PlayCue("move");
                    }
                    shownTotalScore++;  // 総合スコアを更新する
                }
            }

            // 全演出が終わった
            if (shownTimeScore == timeScore && shownCatchScore == catchScore &&
                shownPauseScore == pauseScore && shownTotalScore == totalScore)
            {
                // Finished only when all four shown counters equal their targets.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// ゲーム結果を返す
        /// </summary>
        /// <returns></returns>
        protected override int getScore()
        {
            // Before the score animation has run, the total is computed fresh from the current
            // state instead of read from the cache.
            if (totalScore == null)
            {
                return getTotalScore(getTimeScore(), getCatchScore(), getPauseScore());
            }
            return totalScore.Value;
        }

        /// <summary>
        /// ゲーム内を描画する処理
        /// </summary>
        protected override void drawInPuzzle()
        {
            // 降ってきてるドングリ
            if (fallingDonguriPosX != -1)
            {
                // Within 200 ms of its last drop, the falling acorn is drawn between rows, at row
                // posY + elapsed/donguriFallMoveDur - 1. Example: at row 5 with 100 ms elapsed it
                // is drawn at row 4.5.
                if (donguriFallMoveTime != null &&
                    totalPuzzleTime.TotalMilliseconds - donguriFallMoveTime.GetValueOrDefault() < donguriFallMoveDur)
                {
                    // 移動中
                    spriteBatch.Draw(donguriTexture1,
                        new Vector2(
                            fallingDonguriPosX * blockSize.X + blockFieldRect.Left + 15,
                            (float)((fallingDonguriPosY + (totalPuzzleTime.TotalMilliseconds - donguriFallMoveTime.GetValueOrDefault()) / donguriFallMoveDur - 1) *
                                blockSize.Y + blockFieldRect.Top + 15)
                        ),
                        null,
                        Color.White,
                        fallingDonguriRot,
                        new Vector2(15, 15),
                        1,
                        SpriteEffects.None,
                        0
                    );
                }
                else
                {
                    // Draw places the texture point given as origin (15, 15) at the position and
                    // rotates around it. Adding 15 to the cell corner therefore puts the unrotated
                    // sprite's top-left on the cell corner while it spins about a point 15 pixels
                    // inside.
                    spriteBatch.Draw(donguriTexture1,
                        new Vector2(fallingDonguriPosX * blockSize.X + blockFieldRect.Left + 15,
                                    fallingDonguriPosY * blockSize.Y + blockFieldRect.Top  + 15),
                        null,
                        Color.White,
                        fallingDonguriRot,
                        new Vector2(15, 15),
                        1,
                        SpriteEffects.None,
                        0
                    );
                }
            }

            // 他の影響を受けて降ってきてるドングリ
            for (int i = 0; i < Enumerable.Count(donguriPosX); i++)
            {
                // Within donguriMoveDur of its last step, an acorn slides from its previous cell
                // toward its current one, following donguriDir.
                if (totalPuzzleTime.TotalMilliseconds - donguriMoveTime[i] < donguriMoveDur)
                {
                    // 落ちる(下)
                    if (donguriDir[i] == donguriDirection.DD_DOWN)
                    {
                        spriteBatch.Draw(donguriTexture1,
                            new Vector2(
                                donguriPosX[i] * blockSize.X + blockFieldRect.Left + 15,
                                (float)((donguriPosY[i] + (totalPuzzleTime.TotalMilliseconds - donguriMoveTime[i]) / donguriMoveDur - 1) *
                                    blockSize.Y + blockFieldRect.Top + 15)
                            ),
                            null,
                            Color.White,
                            donguriRot[i],
                            new Vector2(15, 15),
                            1,
                            SpriteEffects.None,
                            0
                        );
                    }
                    // 右に移動中
                    else if (donguriDir[i] == donguriDirection.DD_RIGHT)
                    {
                        // Right: x is posX + t - 1 cells, where t is the elapsed fraction, so at t
                        // = 0 the acorn starts one cell to the left.
                        spriteBatch.Draw(donguriTexture1,
                            new Vector2(
                                (float)((donguriPosX[i] + (totalPuzzleTime.TotalMilliseconds - donguriMoveTime[i]) / donguriMoveDur - 1) * 
                                    blockSize.X + blockFieldRect.Left + 15),
                                donguriPosY[i] * blockSize.Y + blockFieldRect.Top + 15
                            ),
                            null,
                            Color.White,
                            donguriRot[i],
                            new Vector2(15, 15),
                            1,
                            SpriteEffects.None,
                            0
                        );
                    }
                    // 左に移動中
                    else if (donguriDir[i] == donguriDirection.DD_LEFT)
                    {
                        // Left: x is posX + 1 - t cells. Example: an acorn that moved from column
                        // 4 to 3, at t = 0.25, is drawn at 3.75.
                        spriteBatch.Draw(donguriTexture1,
                            new Vector2(
                                (float)((donguriPosX[i] + 1 - (totalPuzzleTime.TotalMilliseconds - donguriMoveTime[i]) / donguriMoveDur) *
                                    blockSize.X + blockFieldRect.Left + 15),
                                donguriPosY[i] * blockSize.Y + blockFieldRect.Top + 15
                            ),
                            null,
                            Color.White,
                            donguriRot[i],
                            new Vector2(15, 15),
                            1,
                            SpriteEffects.None,
                            0
                        );
                    }
                }
                else
                {
                    // 止まってる
                    spriteBatch.Draw(donguriTexture1,
                        new Vector2(donguriPosX[i] * blockSize.X + blockFieldRect.Left + 15,
                                    donguriPosY[i] * blockSize.Y + blockFieldRect.Top  + 15),
                        null,
                        Color.White,
                        donguriRot[i],
                        new Vector2(15, 15),
                        1,
                        SpriteEffects.None,
                        0
                    );
                }
            }

            catchAnimation.ForEach(E =>
            {
                E.Draw(spriteBatch, donguriTexture1);
            }
            );
        }

        /// <summary>
        /// ゲームの後にある演出
        /// </summary>
        protected override void drawInPostPuzzle()
        { }

        /// <summary>
        /// 達成度を表す文字列を返す
        /// </summary>
        /// <returns></returns>
        protected override string getArchievementStr()
        {
            // {0, 2} and {1, 2} right-align the shown count and goal in two characters, and {2, 5}
            // right-aligns archievement times 100 in five on the second line.
            string str = string.Format(" {0, 2}匹 / {1, 2}匹\n{2, 5}％", shownCatchNumTotal, goal, archievement * 100);
            return str;
        }

        /// <summary>
        /// スコア演出を描画する
        /// </summary>
        /// <param name="isEndAnimation">極端な演出ならばtrue</param>
        protected override void drawScore(bool isEndAnimation)
        {
            // 経過時間
            string str = string.Format("経過時間： {0,2}分{1,2}.{2,1}秒", totalPuzzleTime.Minutes, totalPuzzleTime.Seconds, totalPuzzleTime.Milliseconds / 100);
            spriteBatch.DrawString(archievementFont, str, timeScoreStrPos, Color.Black);

            // A score stays blank until its counter reaches 0. When isEndAnimation is true, the
            // final value is shown at once.
            if (shownTimeScore >= 0 && !isEndAnimation)
            {
                str = shownTimeScore + "点";
            }
            else if (isEndAnimation)
            {
                str = timeScore + "点";
            }
            else
            {
                str = "";
            }
            spriteBatch.DrawString(archievementFont, str, timeScorePos, Color.Black);

            // どんぐり数
            str = string.Format("落下どんぐり数： {0}匹", fallDonguriNum - 1);
            // The spawn count shown is fallDonguriNum minus one, the same figure getCatchScore
            // scores.
            spriteBatch.DrawString(archievementFont, str, catchScoreStrPos, Color.Black);

            if (shownCatchScore >= 0 && !isEndAnimation)
            {
                str = shownCatchScore + "点";
            }
            else if (isEndAnimation)
            {
                str = catchScore + "点";
            }
            else
            {
                str = "";
            }
            spriteBatch.DrawString(archievementFont, str, catchScorePos, Color.Black);

            // PAUSE回数
            str = string.Format("PAUSE回数： {0}回", pauseNum);
            spriteBatch.DrawString(archievementFont, str, pauseScoreStrPos, Color.Black);

            if (shownPauseScore >= 0 && !isEndAnimation)
            {
                str = shownPauseScore + "点";
            }
            else if (isEndAnimation)
            {
                str = pauseScore + "点";
            }
            else
            {
                str = "";
            }
            spriteBatch.DrawString(archievementFont, str, pauseScorePos, Color.Black);

            // 総合スコア
            if (shownTotalScore >= 0 && !isEndAnimation)
            {
                // The last argument is true only once the total has finished counting up.
                if (shownTotalScore == totalScore)
                {
                    drawTotalScore(shownTotalScore, totalScorePos, true);
                }
                else
                {
                    drawTotalScore(shownTotalScore, totalScorePos, false);
                }
            }
            else if (isEndAnimation)
            {
                // Reading Value needs totalScore to have been computed by updateScore; on null it
                // throws InvalidOperationException.
                drawTotalScore(totalScore.Value, totalScorePos, true);
            }
        }

        /// <summary>
        /// 時間のスコアを返す
        /// </summary>
        /// <returns></returns>
        protected override int getTimeScore()
        {
            // Piecewise in play time: 100 up to 40 s, then a 20-point drop over the next 80 s,
            // then 80 falling to 0 over 130 s, and 0 after 250 s.
            double time = totalPuzzleTime.TotalMilliseconds;
            if (time <= 40000)
            {
                return 100;
            }
            else if (time <= 120000)
            {
                // Example: 80000 ms gives 100 - (int)(0.5 * 20) = 90. The cast truncates, so 41000
                // ms gives 100 - 0 = 100.
                return 100 - (int)(((time - 40000) / (80000)) * 20);
            }
            else if (time <= 250000)
            {
                // Example: 185000 ms gives 80 - (int)(0.5 * 80) = 40.
                return 80 - (int)(((time - 120000) / (130000)) * 80);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// DTのスコアを返す
        /// </summary>
        /// <returns></returns>
        protected int getCatchScore()
        {
            // Scores the spawn count minus one against goal: exactly goal gives 100; each of up to
            // 3 over loses 10; 4 over gives 55 and 5 over gives 40; anything more gives 0.
            if (fallDonguriNum - 1 == goal)
            {
                return 100;
            }
            else if (fallDonguriNum - 1 <= goal + 3)
            {
                // Example: a count of 12 gives 100 - 2 * 10 = 80.
                return (int)(100 - ((fallDonguriNum - 1 - goal) * 10));
            }
            else if (fallDonguriNum - 1 <= goal + 5)
            {
                // Example: a count of 15 gives 70 - 2 * 15 = 40.
                int score = (int)(70 - ((fallDonguriNum - 1 - goal - 3) * 15));
                if (score < 0) { score = 0; }
                return score;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 総合スコアを返す
        /// </summary>
        /// <returns></returns>
        protected int getTotalScore(int time, int catchS, int pauseS)
        {
            // Integer division truncates: 90, 80 and 99 give 269 / 3 = 89.
            return (time + catchS + pauseS) / 3;
        }
    }
}
