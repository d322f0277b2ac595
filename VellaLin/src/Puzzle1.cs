/*
 * Runs one puzzle variant on the Puzzle base class: it loads this variant's textures, videos and
 * music, picks block shapes, colors and blockSpeed from how many times the current stage has been
 * cleared, and decides clearing and game over. Progress is the share of occupied cells in rows
 * past blockDeadLine, shown through a counter that moves one cell per step, so the percentage and
 * its 50% and 70% popups climb gradually. Clearing needs 85%, and 20 deleted blocks end the game;
 * the same deletion count sets the width of the light bar. After play, updateScore computes the
 * time, deletion and pause scores once, caches them and counts the shown numbers up one after
 * another for drawScore. Each score field stays null and each shown counter stays at -1 until that
 * first computation and step, and drawScore and getScore test those markers.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace VellaLin
{
    public class Puzzle1 : Puzzle
    {
        //経験則による値。フォントが変わると値も変わるかもしれない
        protected static double msecArchievementUpdateDur = 100;
        /// <summary>
        /// The shown cell count and its whole-number percentage. updateArchivement moves them
        /// toward the real count by one cell per step, so the on-screen figure animates instead of
        /// jumping.
        /// </summary>
        protected int shownBlockFillPTotal;
        protected int shownBlockFillNumTotal;
        /// <summary>
        /// Screen position shared by the 50% and 70% progress popups.
        /// </summary>
        protected static Vector2 popupPosition = new Vector2(470, 180);
        /// <summary>
        /// totalPuzzleTime in milliseconds at the last counter step. It is null before the first
        /// step, which lets the very first call step at once.
        /// </summary>
        protected double? msecArchievementUpdateTime;

        //Lightテスクチャ
        protected Texture2D lightTexture;
        //Lightテスクチャ描画位置
        protected static Vector2 lightPos = new Vector2(616, 446);

        //経験則による値。早すぎず遅すぎないように為
        protected static double msecScoreUpdateDur = 10;
        //スコア文字描画位置
        protected static Vector2 timeScoreStrPos = new Vector2(200, 340);
        protected static Vector2 deleteScoreStrPos = new Vector2(200, 390);
        protected static Vector2 pauseScoreStrPos = new Vector2(200, 440);
        protected static Vector2 totalScoreStrPos = new Vector2(200, 520);
        //スコア文字描画位置
        protected static Vector2 timeScorePos = new Vector2(520, 340);
        protected static Vector2 deleteScorePos = new Vector2(520, 390);
        protected static Vector2 pauseScorePos = new Vector2(520, 440);
        protected static Vector2 totalScorePos = new Vector2(520, 520);

        /// <summary>
        /// Final score parts, null until updateScore first computes them. After that each one stays
        /// fixed, so later changes to the time or the counts no longer affect them.
        /// </summary>
        protected int? timeScore;
        protected int? deleteScore;
        protected int? pauseScore;
        protected int? totalScore;

        /// <summary>
        /// Values currently shown while the scores count up. -1 means counting has not reached this
        /// score yet; drawScore then shows nothing, and the first step from -1 lands on 0.
        /// </summary>
        protected int shownTimeScore;
        protected int shownDeleteScore;
        protected int shownPauseScore;
        protected int shownTotalScore;

        /// <summary>
        /// msecProgressTime at the last count-up step, null until the first updateScore call
        /// records it.
        /// </summary>
        protected double? msecScoreUpdateTime;

        //合格ライン
        protected static double goal = 0.85;

        //匂いの最大値
        protected static int maxDeleteNum = 20;

        //コンストラクタ
        public Puzzle1(Game game)
            : base(game)
        {
            // The shown counters start at zero and the time markers at null, so the first progress
            // update steps without waiting.
            shownBlockFillPTotal = 0;
            shownBlockFillNumTotal = 0;
            msecArchievementUpdateTime = null;

            timeScore = null;
            deleteScore = null;
            pauseScore = null;
            totalScore = null;

            // Starting at -1 rather than 0 means every score, even a final score of 0, takes at
            // least one step, and nothing is shown before counting reaches it.
            shownTimeScore = -1;
            shownDeleteScore = -1;
            shownPauseScore = -1;
            shownTotalScore = -1;
            msecScoreUpdateTime = null;
        }

        //初期化
        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void initBGM()
        {
            cuePuzzleBGM = soundBGM.GetCue("kouyawoayumumono");
        } 

        /// <summary>
        /// The light texture is the bar that drawInPuzzle and drawInPostPuzzle crop according to
        /// the deletion count.
        /// </summary>
        protected override void LoadContent()
        {
            //匂い消しゲームのLightテクスチャ
            lightTexture = Game.Content.Load<Texture2D>("puzzle/1/light");
            
            base.LoadContent();
        }

        //面数によって変えるブロックなどのセット
        protected override void setBlocks() 
        {
            // The current stage's clear count from the IGameState service picks the case. Each
            // clear moves to the next case, and from five clears on the default case applies.
            IGameState gameState = (IGameState)Game.Services.GetService(typeof(IGameState));
            int stageNumber = gameState.ClearNumberOfCurrentStage;
            Texture2D blockTexture = Game.Content.Load<Texture2D>("puzzle/1/block");

            // Every case uses the same eight shapes. blockSpeed goes 1000, 800, 700, 600, 500,
            // 350. The palette has six colors in cases 0 and 1, five in cases 2 and 3, and four
            // after that, and every slot gets the same block texture.
            switch (stageNumber)
            {
                case 0:     //0面目
                    blockSpeed = 1000;
                    blocks = new BlockSetting.block[8] {
                            BlockSetting.block.BLOCK_3_1, BlockSetting.block.BLOCK_3_2, BlockSetting.block.BLOCK_4_1, BlockSetting.block.BLOCK_4_2, 
                            BlockSetting.block.BLOCK_4_3, BlockSetting.block.BLOCK_4_4, BlockSetting.block.BLOCK_4_5, BlockSetting.block.BLOCK_4_6
                    };
                    // The texture and color arrays are sized together. isProperBlock sizes its
                    // counters from blockColors.Length and uses queued color values as indexes
                    // into them, so every color index in the queue must be below this length.
                    blockTextures = new Texture2D[6];
                    blockColors = new Color[6];
                    // テクスチャをセット
                    for (int i = 0; i < blockTextures.Length; ++i)
                    {
                        blockTextures[i] = blockTexture;
                    }
                    // 色をセット
                    blockColors[0] = Color.White;
                    blockColors[1] = new Color(255, 255, 0);
                    blockColors[2] = new Color(255, 255, 255);
                    blockColors[3] = new Color(255, 150, 0);
                    blockColors[4] = new Color(255, 100, 100);
                    blockColors[5] = new Color(150, 255, 0);
                    break;

                case 1:     //1面目
                    blockSpeed = 800;
                    blocks = new BlockSetting.block[8] { 
                            BlockSetting.block.BLOCK_3_1, BlockSetting.block.BLOCK_3_2, BlockSetting.block.BLOCK_4_1, BlockSetting.block.BLOCK_4_2, 
                            BlockSetting.block.BLOCK_4_3, BlockSetting.block.BLOCK_4_4, BlockSetting.block.BLOCK_4_5, BlockSetting.block.BLOCK_4_6
                    };
                    blockTextures = new Texture2D[6];
                    blockColors = new Color[6];
                    // テクスチャをセット
                    for (int i = 0; i < blockTextures.Length; ++i)
                    {
                        blockTextures[i] = blockTexture;
                    }
                    // 色をセット
                    blockColors[0] = Color.White;
                    blockColors[1] = new Color(255, 255, 0);
                    blockColors[2] = new Color(255, 255, 255);
                    blockColors[3] = new Color(255, 150, 0);
                    blockColors[4] = new Color(255, 100, 100);
                    blockColors[5] = new Color(150, 255, 0);
                    break;

                case 2:     //2面目
                    blockSpeed = 700;
                    blocks = new BlockSetting.block[8] { 
                            BlockSetting.block.BLOCK_3_1, BlockSetting.block.BLOCK_3_2, BlockSetting.block.BLOCK_4_1, BlockSetting.block.BLOCK_4_2, 
                            BlockSetting.block.BLOCK_4_3, BlockSetting.block.BLOCK_4_4, BlockSetting.block.BLOCK_4_5, BlockSetting.block.BLOCK_4_6
                    };
                    blockTextures = new Texture2D[5];
                    blockColors = new Color[5];
                    // テクスチャをセット
                    for (int i = 0; i < blockTextures.Length; ++i)
                    {
                        blockTextures[i] = blockTexture;
                    }
                    // 色をセット
                    blockColors[0] = Color.White;
                    blockColors[1] = new Color(255, 255, 0);
                    blockColors[2] = new Color(255, 255, 255);
                    blockColors[3] = new Color(255, 150, 0);
                    blockColors[4] = new Color(255, 100, 100);
                    break;

                case 3:     //3面目
                    blockSpeed = 600;
                    blocks = new BlockSetting.block[8] { 
                            BlockSetting.block.BLOCK_3_1, BlockSetting.block.BLOCK_3_2, BlockSetting.block.BLOCK_4_1, BlockSetting.block.BLOCK_4_2, 
                            BlockSetting.block.BLOCK_4_3, BlockSetting.block.BLOCK_4_4, BlockSetting.block.BLOCK_4_5, BlockSetting.block.BLOCK_4_6
                    };
                    blockTextures = new Texture2D[5];
                    blockColors = new Color[5];
                    // テクスチャをセット
                    for (int i = 0; i < blockTextures.Length; ++i)
                    {
                        blockTextures[i] = blockTexture;
                    }
                    // 色をセット
                    blockColors[0] = Color.White;
                    blockColors[1] = new Color(255, 255, 0);
                    blockColors[2] = new Color(255, 255, 255);
                    blockColors[3] = new Color(255, 150, 0);
                    blockColors[4] = new Color(255, 100, 100);
                    break;

                case 4:     //4面目
                    blockSpeed = 500;
                    blocks = new BlockSetting.block[8] { 
                            BlockSetting.block.BLOCK_3_1, BlockSetting.block.BLOCK_3_2, BlockSetting.block.BLOCK_4_1, BlockSetting.block.BLOCK_4_2, 
                            BlockSetting.block.BLOCK_4_3, BlockSetting.block.BLOCK_4_4, BlockSetting.block.BLOCK_4_5, BlockSetting.block.BLOCK_4_6
                    };
                    blockTextures = new Texture2D[4];
                    blockColors = new Color[4];
                    // テクスチャをセット
                    for (int i = 0; i < blockTextures.Length; ++i)
                    {
                        blockTextures[i] = blockTexture;
                    }
                    // 色をセット
                    blockColors[0] = Color.White;
                    blockColors[1] = new Color(255, 255, 0);
                    blockColors[2] = new Color(255, 255, 255);
                    blockColors[3] = new Color(255, 150, 0);
                    break;

                default:      //5面目以降
                    blockSpeed = 350;
                    blocks = new BlockSetting.block[8] { 
                            BlockSetting.block.BLOCK_3_1, BlockSetting.block.BLOCK_3_2, BlockSetting.block.BLOCK_4_1, BlockSetting.block.BLOCK_4_2, 
                            BlockSetting.block.BLOCK_4_3, BlockSetting.block.BLOCK_4_4, BlockSetting.block.BLOCK_4_5, BlockSetting.block.BLOCK_4_6
                    };
                    blockTextures = new Texture2D[4];
                    blockColors = new Color[4];
                    // テクスチャをセット
                    for (int i = 0; i < blockTextures.Length; ++i)
                    {
                        blockTextures[i] = blockTexture;
                    }
                    // 色をセット
                    blockColors[0] = Color.White;
                    blockColors[1] = new Color(255, 255, 0);
                    blockColors[2] = new Color(255, 255, 255);
                    blockColors[3] = new Color(255, 150, 0);
                    break;
            }
        }

        protected override void setBackgroundTexture()
        {
            //背景（部屋）テクスチャ
            backgroundTexture = Game.Content.Load<Texture2D>("puzzle/1/background");
        }

        protected override void setTitleTexture()
        {
            titleTexture = Game.Content.Load<Texture2D>("puzzle/1/title");
            titlePos = new Vector2(150, 180);
        }

        /// <summary>
        /// Two videos and two closing images are added in matching order.
        /// </summary>
        protected override void setExplanationVideo()
        {
            //アニメーション処理
            explanationVideos.Add(Game.Content.Load<Video>("puzzle/1/explanation_1"));
            explanationVideos.Add(Game.Content.Load<Video>("puzzle/1/explanation_2"));
            //最後の画像
            explanationLastTextures.Add(Game.Content.Load<Texture2D>("puzzle/1/explanation_last1"));
            explanationLastTextures.Add(Game.Content.Load<Texture2D>("puzzle/1/explanation_last2"));
        }

        protected override void setStringColor()
        {
            archievementColor = new Color(50, 50, 50, 255);
            //timerの文字色
            timeColor = new Color(50, 50, 50, 255);
        }  

        protected override void setDelete()
        {
            deleteColor = new Color(150, 100, 50, 255);

            deleteFlower = Game.Content.Load<Texture2D>("save/blossom");
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// Cleared once archievement reaches goal (0.85). Because updateArchivement derives
        /// archievement from a whole-number percentage, this means a shown 85% or more.
        /// </summary>
        protected override bool checkCleared()
        {
            if (archievement >= goal)
            {
                return true;
            }
            return false;
        } 

        /// <summary>
        /// Game over once 20 (maxDeleteNum) blocks have been deleted in total; any higher count
        /// also counts as game over.
        /// </summary>
        protected override bool _checkGameOver()
        {
            if (blockDeleteNumTotal >= maxDeleteNum)
            {
                return true;
            }
            return false;
        } 

        //ブロックの傾向が良くなってきたかどうか
        protected override bool isProperBlock()
        {
            //設定した値が経過したらtrue
            int elapFrame = 10;
            // Once properCount exceeds 10, the newest queued block is accepted with no further
            // checks.
            if (properCount > elapFrame)
            {
                return true;
            }

            //最後のネクストブロックの色ごとの数
            int[] cFill = new int[this.blockColors.Length];
            for (int i = 0; i < cFill.Length; ++i)
            {
                cFill[i] = 0;
            }
            // The last entry of nextBlocks is the newest queued piece. Its cell count comes from
            // its shape in blocks, and each of its cells' color indexes is tallied here, color 0
            // included.
            for (int i = 0; i < BlockSetting.blockNum(blocks[nextBlocks[nextBlocks.Length - 1]]); ++i)
            {
                int c = nextBlockColors[nextBlocks.Length - 1, i];
                cFill[c]++;
            }

            //同じ色が3つ以上あると失敗
            for (int i = 0; i < cFill.Length; ++i)
            {
                // A piece with three or more cells of one color index is rejected, e.g. a
                // four-cell piece colored 2, 2, 2, 1.
                if (cFill[i] >= 3)
                {
                    return false;
                }
            }

            //設定した値未満の高さの場合は、盤面のどこかにブロックがあったら成功
            int elapHeight = 12;
            //現在の盤面にブロックがないかどうか判定する
            bool existedBlock = false;
            // Scans every column in the rows from just past blockDeadLine up to row 11. If none of
            // those cells holds a block, the piece is accepted without the balance check below.
            for (int i = Puzzle.blockDeadLine + 1; i < elapHeight; ++i)
            {
                for (int j = 0; j < Puzzle.blockNum.X; ++j)
                {
                    if (blockPos[j, i] != 0)
                    {
                        existedBlock = true;
                        break;
                    }
                }
                if (existedBlock)
                {
                    break;
                }
            }
            if (!existedBlock)
            {
                return true;
            }

            //ネクストブロックがいい感じに変化しているならtrue
            int[] cNext = new int[this.blockColors.Length];
            for (int i = 0; i < cNext.Length; ++i)
            {
                cNext[i] = 0;
            }
            int allBlockNum = 0;
            // Tallies non-zero color indexes over every queued piece, across all MaxElemInBlock
            // slots of each. Slots holding 0 add nothing to the counts or to allBlockNum.
            for (int i = 0; i < nextBlocks.Length; ++i)
            {
                for (int j = 0; j < BlockSetting.MaxElemInBlock; ++j)
                {
                    int c = nextBlockColors[i, j];
                    if (c > 0)  //0が空白(白ブロック)なので排除
                    {
                        cNext[c]++;
                        allBlockNum++;
                    }
                }
            }
            
            double allow = 0.5;
            
            for (int i = 0; i < BlockSetting.blockNum(blocks[nextBlocks[nextBlocks.Length - 1]]); ++i)
            {
                int c = nextBlockColors[nextBlocks.Length - 1, i];
                // Rejects the piece when any of its colors makes up half or more of all colored
                // cells in the queue, e.g. 6 of 12 gives exactly 0.5. If the queue holds no
                // colored cells, 0 / 0.0 is NaN, the comparison fails, and the piece is accepted.
                if (cNext[c] / (double)allBlockNum >= allow)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// This variant adds no per-frame puzzle logic here.
        /// </summary>
        protected override void updateInPuzzle() 
        {
        }

        protected override void updateArchivement()
        {
            // Counts occupied cells (value above 0) in every column, from the row after
            // blockDeadLine to the last row.
            int blockFillNumTotal = 0;
            for (int i = 0; i < Puzzle.blockNum.X; ++i)
            {
                for (int j = Puzzle.blockDeadLine + 1; j < Puzzle.blockNum.Y; ++j)
                {
                    if (blockPos[i, j] > 0)
                    {
                        blockFillNumTotal++;
                    }
                }
            }

            // The shown count moves one cell toward the real count only after more than 100 ms of
            // totalPuzzleTime has passed, so a jump of 10 cells takes over a second to show.
            if (msecArchievementUpdateTime == null || ((totalPuzzleTime.TotalMilliseconds - msecArchievementUpdateTime) > msecArchievementUpdateDur))
            {
                msecArchievementUpdateTime = totalPuzzleTime.TotalMilliseconds;
                if (shownBlockFillNumTotal < blockFillNumTotal)
                {
                    shownBlockFillNumTotal++;
                    // The percentage is truncated over all countable cells, X times (Y -
                    // blockDeadLine - 1). For example, with 200 such cells, 171 occupied gives
                    // 85.5, shown as 85. It is recomputed only when the shown count changes.
                    shownBlockFillPTotal = (int)(shownBlockFillNumTotal / (double)(Puzzle.blockNum.X * (Puzzle.blockNum.Y - Puzzle.blockDeadLine - 1)) * 100);
                }
                else if (shownBlockFillNumTotal > blockFillNumTotal)
                {
                    shownBlockFillNumTotal--;
                    shownBlockFillPTotal = (int)(shownBlockFillNumTotal / (double)(Puzzle.blockNum.X * (Puzzle.blockNum.Y - Puzzle.blockDeadLine - 1)) * 100);
                }
            }

            double prevArchivement = archievement;
            // archievement follows the shown percentage, not the live count, so clearing waits for
            // the animated counter. The result is then clamped to 0..1.
            archievement = shownBlockFillPTotal / 100.0;
            if (archievement < 0)
            {
                archievement = 0;
            }
            else if (archievement > 1)
            {
                archievement = 1;
            }

            // A popup is added each time archievement crosses 0.5 or 0.7 upward. The value can
            // also fall, so crossing again later adds another popup.
            if (prevArchivement < 0.5 && archievement >= 0.5)
            {
                Popup p = new Popup(popupTexture, archievementFont, popupPosition, totalPuzzleTime.TotalMilliseconds, "50％到達!!");
                popupList.Add(p);
            }
            if (prevArchivement < 0.7 && archievement >= 0.7)
            {
                Popup p = new Popup(popupTexture, archievementFont, popupPosition, totalPuzzleTime.TotalMilliseconds, "70％到達!!");
                popupList.Add(p);
            }
        }

        protected override bool updateScore()
        {
            // The base scoring step runs first; its return value is not used here.
            base.updateScore();

            // Each part is computed on the first call and then kept, so the numbers being counted
            // up do not change as time passes on the score screen.
            if (timeScore == null)
            {
                timeScore = getTimeScore();
            }
            if (deleteScore == null)
            {
                deleteScore = getDeleteScore();
            }
            if (pauseScore == null)
            {
                pauseScore = getPauseScore();
            }
            if (totalScore == null)
            {
                // totalScore needs the three parts, so it is filled last. .Value does not meet
                // null here because the lines above have just set each part.
                totalScore = getTotalScore(timeScore.Value, deleteScore.Value, pauseScore.Value);
            }

            // The first call only records the start time. Counting begins on a later call, once
            // more than 10 ms of msecProgressTime has passed.
            if (msecScoreUpdateTime == null)
            {
                msecScoreUpdateTime = msecProgressTime;
            }
            else if ((msecProgressTime - msecScoreUpdateTime > msecScoreUpdateDur))
            {
                msecScoreUpdateTime = msecProgressTime;
                // Only one counter advances per step, in the order time, deletion, pause, total;
                // each starts only after the previous one reaches its target. The move sound plays
                // when the value before the step is a multiple of 5. In C#, -1 % 5 is -1, so the
                // step from -1 is silent. A time score of 90 needs 91 steps.
                if (shownTimeScore < timeScore)
                {
                    if (shownTimeScore % 5 == 0)
                    {
                        soundSE.PlayCue("move");
                    }
                    shownTimeScore ++;
                }
                else if (shownDeleteScore < deleteScore)
                {
                    if (shownDeleteScore % 5 == 0)
                    {
                        soundSE.PlayCue("move");
                    }
                    shownDeleteScore ++;
                }
                else if (shownPauseScore < pauseScore)
                {
                    if (shownPauseScore % 5 == 0)
                    {
                        soundSE.PlayCue("move");
                    }
                    shownPauseScore ++;
                }
                else if (shownTotalScore < totalScore)
                {
                    if (shownTotalScore % 5 == 0)
                    {
                        soundSE.PlayCue("move");
                    }
                    shownTotalScore ++;
                }
            }

            // Returns true only when every shown value equals its final value.
            if (shownTimeScore == timeScore && shownDeleteScore == deleteScore && shownPauseScore == pauseScore && shownTotalScore == totalScore)
            {
                return true;
            }
            return false;
        }

        protected override int getScore()
        {
            // Before updateScore has run, the total is computed fresh from current values and not
            // stored. Afterwards the cached total is returned unchanged.
            if (totalScore == null)
            {
                return getTotalScore(getTimeScore(), getDeleteScore(), getPauseScore());
            }
            return totalScore.Value;
        }

        protected override void drawInPuzzle() 
        {
            // The light bar width is the texture width scaled by deletions out of 20. Multiplying
            // before dividing keeps integer division from dropping to zero: a 200-px texture with
            // 5 deletions shows 200 * 5 / 20 = 50 px. Past 20 deletions it is clamped to full
            // width, and the source rectangle crops the texture from its left edge.
            int blockDeleteNumTotalWidth = lightTexture.Width * blockDeleteNumTotal / maxDeleteNum;
            if (blockDeleteNumTotalWidth > lightTexture.Width)
            {
                blockDeleteNumTotalWidth = lightTexture.Width;
            }

            spriteBatch.Draw(lightTexture, lightPos, new Rectangle(0, 0, blockDeleteNumTotalWidth, lightTexture.Height), Color.White);
        }

        protected override void drawInPostPuzzle()
        {
            // Draws the same cropped light bar as drawInPuzzle, on the post-puzzle screen.
            int blockDeleteNumTotalWidth = lightTexture.Width * blockDeleteNumTotal / maxDeleteNum;
            if (blockDeleteNumTotalWidth > lightTexture.Width)
            {
                blockDeleteNumTotalWidth = lightTexture.Width;
            }
            spriteBatch.Draw(lightTexture, lightPos, new Rectangle(0, 0, blockDeleteNumTotalWidth, lightTexture.Height), Color.White);
        }
        //--------------------문자열 생성---------------시작
        //ブロックが埋まったパーセンテージの文字列の取得
        protected override string getArchievementStr()
        {
            // Shows the shown occupied count over the countable cells, plus the shown percent,
            // right-aligned in widths 3, 3 and 5. It therefore moves with the animated counter,
            // not the live board.
            String str = String.Format(
                " {0, 3}マス /\n" +
                "   {1, 3}マス\n" +
                "{2, 5}％",
                shownBlockFillNumTotal,
                Puzzle.blockNum.X * (Puzzle.blockNum.Y - Puzzle.blockDeadLine - 1),
                shownBlockFillPTotal);
            return str;
        }

        protected override void drawScore(bool isEndAnimation)
        {
            //ゲーム終了時の経過時間
            String str = String.Format(
                "経過時間： {0,2}分{1,2}.{2,1}秒",
                totalPuzzleTime.Minutes, totalPuzzleTime.Seconds, totalPuzzleTime.Milliseconds/100);
            spriteBatch.DrawString(archievementFont, str, Puzzle1.timeScoreStrPos, Color.Black);
            // Each value shows its counting number while counting runs and the final value once
            // isEndAnimation is set. Nothing is shown while the counter is still -1; the label
            // line is always drawn.
            if (shownTimeScore >= 0 && !isEndAnimation)
            {
                str = shownTimeScore.ToString() + "点";
            }
            else if (isEndAnimation) //アニメーションが終わったら必ず表示
            {
                str = timeScore.ToString() + "点";
            }
            else
            {
                str = "";
            }
            spriteBatch.DrawString(archievementFont, str, Puzzle1.timeScorePos, Color.Black);

            str = String.Format(
                "ブロック消去数： {0}個",
                blockDeleteNumTotal);
            spriteBatch.DrawString(archievementFont, str, Puzzle1.deleteScoreStrPos, Color.Black);
            if (shownDeleteScore >= 0 && !isEndAnimation)
            {
                str = shownDeleteScore.ToString() + "点";
            }
            else if (isEndAnimation) //アニメーションが終わったら必ず表示
            {
                str = deleteScore.ToString() + "点";
            }
            else
            {
                str = "";
            }
            spriteBatch.DrawString(archievementFont, str, Puzzle1.deleteScorePos, Color.Black);

            str = String.Format(
                "PAUSE回数： {0}回",
                pauseNum);
            spriteBatch.DrawString(archievementFont, str, Puzzle1.pauseScoreStrPos, Color.Black);
            if (shownPauseScore >= 0 && !isEndAnimation)
            {
                str = shownPauseScore.ToString() + "点";
            }
            else if (isEndAnimation)
            {
                str = pauseScore.ToString() + "点";
            }
            else
            {
                str = "";
            }
            spriteBatch.DrawString(archievementFont, str, Puzzle1.pauseScorePos, Color.Black);

            if (shownTotalScore >= 0 && !isEndAnimation)
            {
                // The total is drawn with the flag true once the counter has reached the final
                // total, and always at the end of the animation.
                if(shownTotalScore == totalScore)
                {
                    drawTotalScore(shownTotalScore, Puzzle1.totalScorePos, true);
                }
                else
                {
                    drawTotalScore(shownTotalScore, Puzzle1.totalScorePos, false);
                }
            }
            else if (isEndAnimation)
            {
                // totalScore.Value here relies on updateScore having already set totalScore.
                drawTotalScore(totalScore.Value, Puzzle1.totalScorePos, true);
            }
        }
        //--------------------문자열 생성---------------끝

        //消したブロック数で点数を決める
        protected int getDeleteScore()
        {
            // No deletions scores 100. From 1 to 10, each deletion costs 2 points, so 10 gives 80.
            // From 11 to 20 the score is 80 - 3.5n truncated: 11 gives 41 and 20 gives 10. Above
            // 20 the score is 0.
            if (blockDeleteNumTotal == 0)
            {
                return 100;
            }
            else if (blockDeleteNumTotal <= 10)
            {
                return 100 - blockDeleteNumTotal * 2;
            }
            else if (blockDeleteNumTotal <= maxDeleteNum)
            {
                int deleteScore = (int)(80 - blockDeleteNumTotal * 3.5);
                if (deleteScore < 0)
                {
                    deleteScore = 0;
                }
                return deleteScore;
            }
            return 0;   //上の値以上にはならない
        }

        //クリア時間で点数を決める
        protected override int getTimeScore()
        {
            // Up to 75 s scores 100. From there to 150 s it falls linearly to 80 (112.5 s gives
            // 90), and to 300 s it falls from 80 to 0 (225 s gives 40). The cast truncates the
            // deduction, so 80,000 ms deducts 1.33, truncated to 1, giving 99.
            double t = totalPuzzleTime.TotalMilliseconds;
            if (t <= 75000)
            {
                return 100;
            }
            else if (t <= 150000)
            {
                return 100 - (int)((t - 75000) / 75000 * 20);
            }
            else if (t <= 300000)
            {
                return 80 - (int)((t - 150000) / 150000 * 80);
            }
            return 0;
        }

        //全ての平均点
        protected int getTotalScore(int time, int delete, int pause)
        {
            // The integer average truncates: 100, 41 and 100 give 241 / 3 = 80.
            return ((time + delete + pause) / 3);
        }
    }
}
