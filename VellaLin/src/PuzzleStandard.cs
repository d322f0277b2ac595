/*
 * Runs a standard puzzle mode by filling in the hooks of the Puzzle base class. Setup hooks load
 * this mode's music, textures and explanation videos, and choose block shapes, fall speed and
 * colour count from the first entry of the game state's clear counts. During play, progress is the
 * number of deleted blocks shown so far divided by a goal of 100. It climbs toward the real count
 * one block at a time, and the puzzle clears when it reaches 100% and never ends in game over. At
 * the end, four partial scores and their total are computed once and cached, then counted up on
 * screen one point at a time, one score after another, before the tally counts as finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace VellaLin
{
  public class PuzzleStandard : Puzzle
  {
    /// <summary>
    /// Null scores mean "not yet computed", and the lazy checks in updateScore and getScore rely on
    /// this. Shown values of -1 make drawScore print nothing until counting starts.
    /// </summary>
    public PuzzleStandard( Game game )
      : base( game )
    {
      this.shownBlockDeleteNumTotal = 0;
      // Null lets the first updateArchivement call advance the shown count at once instead of
      // waiting for a timestamp.
      this.msecArchievementUpdateTime = null;

      this.timeScore = null;
      this.chainScore = null;
      this.simulScore = null;
      this.pauseScore = null;
      this.totalScore = null;
      this.shownTimeScore = -1;
      this.shownChainScore = -1;
      this.shownSimulScore = -1;
      this.shownPauseScore = -1;
      this.shownTotalScore = -1;
      this.msecScoreUpdateTime = null;
    }




    public override void Initialize()
    {
      base.Initialize();

      return;
    }




    /// <summary>
    /// Only picks the cue here; playing it is left to the base class.
    /// </summary>
    protected override void initBGM()
    {
      this.cuePuzzleBGM = this.soundBGM.GetCue( "ArukasLoad" );

      return;
    }




    /// <summary>
    /// Reads ClearNumber[0] from the IGameState service. Higher values give a smaller blockSpeed
    /// and more colours: 0 gives 1000 with 4 colours, 1 and 2 give 800 and 700 with 5, 3 and 4 give
    /// 600 and 500 with 6. Any other value, including negatives, falls to the default.
    /// </summary>
    protected override void setBlocks()
    {
      IGameState gameState = (IGameState)this.Game.Services.GetService( typeof( IGameState ) );
      int puzzleLevel = gameState.ClearNumber[ 0 ];
      // All colour slots share this one texture, so only the tint in blockColors tells block kinds
      // apart.
      Texture2D blockTexture = this.Game.Content.Load<Texture2D>( "puzzle/standard1/block" );

      switch( puzzleLevel )
      {
        case 0:
          {
            this.blockSpeed = 1000;
            this.blocks = new BlockSetting.block[]{
            BlockSetting.block.BLOCK_3_1,
            BlockSetting.block.BLOCK_3_2,
            BlockSetting.block.BLOCK_4_1,
            BlockSetting.block.BLOCK_4_2,
            BlockSetting.block.BLOCK_4_3,
            BlockSetting.block.BLOCK_4_4,
            BlockSetting.block.BLOCK_4_5,
            BlockSetting.block.BLOCK_4_6};
            // In every case both arrays get the same length, so any index valid in one is valid in
            // the other.
            this.blockTextures = new Texture2D[ 4 ];
            this.blockColors = new Color[ 4 ];

            for( int index = 0; index < this.blockTextures.Length; index++ )
            {
              this.blockTextures[ index ] = blockTexture;
            }

            this.blockColors[ 0 ] = Color.White;
            this.blockColors[ 1 ] = new Color( 255, 100, 100 );
            this.blockColors[ 2 ] = new Color( 100, 255, 100 );
            this.blockColors[ 3 ] = new Color( 100, 100, 255 );

            break;
          }
        case 1:
          {
            this.blockSpeed = 800;
            this.blocks = new BlockSetting.block[]{
            BlockSetting.block.BLOCK_3_1,
            BlockSetting.block.BLOCK_3_2,
            BlockSetting.block.BLOCK_4_1,
            BlockSetting.block.BLOCK_4_2,
            BlockSetting.block.BLOCK_4_3,
            BlockSetting.block.BLOCK_4_4,
            BlockSetting.block.BLOCK_4_5,
            BlockSetting.block.BLOCK_4_6};
            this.blockTextures = new Texture2D[ 5 ];
            this.blockColors = new Color[ 5 ];

            for( int index = 0; index < this.blockTextures.Length; index++ )
            {
              this.blockTextures[ index ] = blockTexture;
            }

            this.blockColors[ 0 ] = Color.White;
            this.blockColors[ 1 ] = new Color( 255, 100, 100 );
            this.blockColors[ 2 ] = new Color( 100, 255, 100 );
            this.blockColors[ 3 ] = new Color( 100, 100, 255 );
            this.blockColors[ 4 ] = new Color( 255, 255, 100 );

            break;
          }
        case 2:
          {
            this.blockSpeed = 700;
            this.blocks = new BlockSetting.block[]{
            BlockSetting.block.BLOCK_3_1,
            BlockSetting.block.BLOCK_3_2,
            BlockSetting.block.BLOCK_4_1,
            BlockSetting.block.BLOCK_4_2,
            BlockSetting.block.BLOCK_4_3,
            BlockSetting.block.BLOCK_4_4,
            BlockSetting.block.BLOCK_4_5,
            BlockSetting.block.BLOCK_4_6};
            this.blockTextures = new Texture2D[ 5 ];
            this.blockColors = new Color[ 5 ];

            for( int index = 0; index < this.blockTextures.Length; index++ )
            {
              this.blockTextures[ index ] = blockTexture;
            }

            this.blockColors[ 0 ] = Color.White;
            this.blockColors[ 1 ] = new Color( 255, 100, 100 );
            this.blockColors[ 2 ] = new Color( 100, 255, 100 );
            this.blockColors[ 3 ] = new Color( 100, 100, 255 );
            this.blockColors[ 4 ] = new Color( 255, 255, 100 );

            break;
          }
        case 3:
          {
            this.blockSpeed = 600;
            this.blocks = new BlockSetting.block[]{
          BlockSetting.block.BLOCK_3_1,
          BlockSetting.block.BLOCK_3_2,
          BlockSetting.block.BLOCK_4_1,
          BlockSetting.block.BLOCK_4_2,
          BlockSetting.block.BLOCK_4_3,
          BlockSetting.block.BLOCK_4_4,
          BlockSetting.block.BLOCK_4_5,
          BlockSetting.block.BLOCK_4_6};
            this.blockTextures = new Texture2D[ 6 ];
            this.blockColors = new Color[ 6 ];

            for( int index = 0; index < this.blockTextures.Length; index++ )
            {
              this.blockTextures[ index ] = blockTexture;
            }

            this.blockColors[ 0 ] = Color.White;
            this.blockColors[ 1 ] = new Color( 255, 100, 100 );
            this.blockColors[ 2 ] = new Color( 100, 255, 100 );
            this.blockColors[ 3 ] = new Color( 100, 100, 255 );
            this.blockColors[ 4 ] = new Color( 255, 255, 100 );
            this.blockColors[ 5 ] = new Color( 255, 100, 255 );

            break;
          }
        case 4:
          {
            this.blockSpeed = 500;
            this.blocks = new BlockSetting.block[]{
          BlockSetting.block.BLOCK_3_1,
          BlockSetting.block.BLOCK_3_2,
          BlockSetting.block.BLOCK_4_1,
          BlockSetting.block.BLOCK_4_2,
          BlockSetting.block.BLOCK_4_3,
          BlockSetting.block.BLOCK_4_4,
          BlockSetting.block.BLOCK_4_5,
          BlockSetting.block.BLOCK_4_6};
            this.blockTextures = new Texture2D[ 6 ];
            this.blockColors = new Color[ 6 ];

            for( int index = 0; index < this.blockTextures.Length; index++ )
            {
              this.blockTextures[ index ] = blockTexture;
            }

            this.blockColors[ 0 ] = Color.White;
            this.blockColors[ 1 ] = new Color( 255, 100, 100 );
            this.blockColors[ 2 ] = new Color( 100, 255, 100 );
            this.blockColors[ 3 ] = new Color( 100, 100, 255 );
            this.blockColors[ 4 ] = new Color( 255, 255, 100 );
            this.blockColors[ 5 ] = new Color( 255, 100, 255 );

            break;
          }
        default:
          {
            // The default case is the only one that adds BLOCK_5_7 and BLOCK_5_10 to the eight
            // shapes used by every level.
            this.blockSpeed = 350;
            this.blocks = new BlockSetting.block[]{
          BlockSetting.block.BLOCK_3_1,
          BlockSetting.block.BLOCK_3_2,
          BlockSetting.block.BLOCK_4_1,
          BlockSetting.block.BLOCK_4_2,
          BlockSetting.block.BLOCK_4_3,
          BlockSetting.block.BLOCK_4_4,
          BlockSetting.block.BLOCK_4_5,
          BlockSetting.block.BLOCK_4_6,
          BlockSetting.block.BLOCK_5_7,
          BlockSetting.block.BLOCK_5_10};
            this.blockTextures = new Texture2D[ 6 ];
            this.blockColors = new Color[ 6 ];

            for( int index = 0; index < this.blockTextures.Length; index++ )
            {
              this.blockTextures[ index ] = blockTexture;
            }

            this.blockColors[ 0 ] = Color.White;
            this.blockColors[ 1 ] = new Color( 255, 100, 100 );
            this.blockColors[ 2 ] = new Color( 100, 255, 100 );
            this.blockColors[ 3 ] = new Color( 100, 100, 255 );
            this.blockColors[ 4 ] = new Color( 255, 255, 100 );
            this.blockColors[ 5 ] = new Color( 255, 100, 255 );

            break;
          }
      }

      return;
    }




    protected override void setBackgroundTexture()
    {
      this.backgroundTexture = this.Game.Content.Load<Texture2D>( "puzzle/standard1/background_standard" );

      return;
    }




    protected override void setTitleTexture()
    {
      this.titleTexture = this.Game.Content.Load<Texture2D>( "puzzle/standard1/title" );
      // Screen position in pixels where the title texture is placed.
      this.titlePos = new Vector2( 120, 200 );

      return;
    }




    /// <summary>
    /// Appends rather than replaces, so the two videos and the two textures keep this order in
    /// their lists after any entries already there.
    /// </summary>
    protected override void setExplanationVideo()
    {

      this.explanationVideos.Add( this.Game.Content.Load<Video>( "puzzle/standard1/explanation_standard1" ) );
      this.explanationVideos.Add( this.Game.Content.Load<Video>( "puzzle/standard1/explanation_standard2" ) );

      this.explanationLastTextures.Add( this.Game.Content.Load<Texture2D>( "puzzle/standard1/explanation_standard_last1" ) );
      this.explanationLastTextures.Add( this.Game.Content.Load<Texture2D>( "puzzle/standard1/explanation_standard_last2" ) );

      return;
    }




    protected override void setStringColor()
    {
      this.archievementColor = new Color( 250, 250, 250, 255 );
      this.timeColor = new Color( 250, 250, 250, 255 );

      return;
    }




    protected override void setDelete()
    {
      this.deleteColor = new Color( 150, 100, 50, 255 );
      // The deletion tint and flower texture are handed to the base class, which draws them.
      this.deleteFlower = this.Game.Content.Load<Texture2D>( "save/blossom" );

      return;
    }




    public override void Update( GameTime gameTime )
    {
      base.Update( gameTime );

      return;
    }




    /// <summary>
    /// archievement is set to exactly 1 by the clamp, or by 100/100 which is exact in double, so
    /// the equality test works. It is computed from the shown count, so clearing waits for the
    /// display to catch up with the real deletions.
    /// </summary>
    protected override bool checkCleared()
    {
      if( this.archievement == 1 )
      {
        return true;
      }
      else
      {
        return false;
      }
    }




    /// <summary>
    /// This mode has no losing condition.
    /// </summary>
    protected override bool _checkGameOver()
    {
      return false;
    }




    protected override void updateInPuzzle()
    {
      return;
    }




    /// <summary>
    /// Advances the displayed deletion count by at most one per call, and only once more than 100
    /// ms of puzzle time have passed since the last step. If the real count jumps from 0 to 8, the
    /// display needs at least eight such steps, about 0.8 s, to catch up.
    /// </summary>
    protected override void updateArchivement()
    {
      if( this.msecArchievementUpdateTime == null || this.totalPuzzleTime.TotalMilliseconds - this.msecArchievementUpdateTime > msecArchievementUpdateDur )
      {
        this.msecArchievementUpdateTime = this.totalPuzzleTime.TotalMilliseconds;

        // The shown count never passes the real count and never goes down here.
        if( this.shownBlockDeleteNumTotal < this.blockDeleteNumTotal )
        {
          this.shownBlockDeleteNumTotal++;
        }
      }


      // Keeping the previous ratio lets each popup fire only on the call where its threshold is
      // crossed. The shown count here only rises one step at a time, so each crossing is seen
      // once.
      double oldArchievement = this.archievement;

      // With goal 100, a shown count of 50 gives 0.5 and 90 gives 0.9, the two popup thresholds.
      this.archievement = (double)this.shownBlockDeleteNumTotal / PuzzleStandard.goal;
      if( this.archievement < 0 )
      {
        this.archievement = 0;
      }
      else if( this.archievement > 1 )
      {
        this.archievement = 1;
      }


      if( oldArchievement < 0.5 && this.archievement >= 0.5 )
      {
        Popup popup = new Popup( this.popupTexture, this.archievementFont, popupPosition, this.totalPuzzleTime.TotalMilliseconds, "50％到達!!" );
        this.popupList.Add( popup );
      }

      if( oldArchievement < 0.9 && this.archievement >= 0.9 )
      {
        Popup popup = new Popup( this.popupTexture, this.archievementFont, popupPosition, this.totalPuzzleTime.TotalMilliseconds, "90％到達!!" );
        this.popupList.Add( popup );
      }

      return;
    }




    /// <summary>
    /// Computes each partial score once and caches it. The total is computed last because it reads
    /// the four cached values with .Value. Then, every time more than 10 ms of msecProgressTime has
    /// passed, one shown value rises by one, in the order time, chain, simultaneous, pause, total.
    /// Each starts only after the ones before it have reached their targets. The return value tells
    /// the caller whether the tally display is finished.
    /// </summary>
    protected override bool updateScore()
    {
      base.updateScore();

      if( this.timeScore == null )
      {
        this.timeScore = this.getTimeScore();
      }

      if( this.chainScore == null )
      {
        this.chainScore = this.getChainScore();
      }

      if( this.simulScore == null )
      {
        this.simulScore = this.getSimulScore();
      }

      if( this.pauseScore == null )
      {
        this.pauseScore = this.getPauseScore();
      }

      if( this.totalScore == null )
      {
        this.totalScore = this.getTotalScore( this.timeScore.Value, this.chainScore.Value, this.simulScore.Value, this.pauseScore.Value );
      }


      // The first call only records a starting time, so counting begins on a later call.
      if( this.msecScoreUpdateTime == null )
      {
        this.msecScoreUpdateTime = this.msecProgressTime;
      }
      else if( this.msecProgressTime - this.msecScoreUpdateTime > msecScoreUpdateDur )
      {
        this.msecScoreUpdateTime = this.msecProgressTime;

        if( this.shownTimeScore < this.timeScore )
        {
          // Tested before the increment, so the sound plays as the value leaves 0, 5, 10 and so
          // on. At -1 the C# remainder is -1, so the very first step is silent.
          if( this.shownTimeScore % 5 == 0 )
          {
            this.soundSE.PlayCue( "move" );
          }

          this.shownTimeScore++;
        }
        else if( this.shownChainScore < this.chainScore )
        {
          if( this.shownChainScore % 5 == 0 )
          {
            this.soundSE.PlayCue( "move" );
          }

          this.shownChainScore++;
        }
        else if( this.shownSimulScore < this.simulScore )
        {
          if( this.shownSimulScore % 5 == 0 )
          {
            this.soundSE.PlayCue( "move" );
          }

          this.shownSimulScore++;
        }
        else if( this.shownPauseScore < this.pauseScore )
        {
          if( this.shownPauseScore % 5 == 0 )
          {
            this.soundSE.PlayCue( "move" );
          }

          this.shownPauseScore++;
        }
        else if( this.shownTotalScore < this.totalScore )
        {
          if( this.shownTotalScore % 5 == 0 )
          {
            this.soundSE.PlayCue( "move" );
          }

          this.shownTotalScore++;
        }


        // Checked only on a counting step; it is true once every shown value equals its target.
        if( this.shownTimeScore == this.timeScore && this.shownChainScore == this.chainScore && this.shownSimulScore == this.simulScore && this.shownPauseScore == this.pauseScore && this.shownTotalScore == this.totalScore )
        {
          return true;
        }
        else
        {
          return false;
        }
      }


      // Between counting steps only the total is compared; it is counted last, so matching it
      // means the tally is complete.
      if( this.shownTotalScore == this.totalScore )
      {
        return true;
      }
      else
      {
        return false;
      }
    }




    /// <summary>
    /// Before updateScore has cached the total, this recomputes it from fresh partial scores on
    /// every call without storing anything.
    /// </summary>
    protected override int getScore()
    {
      if( this.totalScore == null )
      {
        return this.getTotalScore( this.getTimeScore(), this.getChainScore(), this.getSimulScore(), this.getPauseScore() );
      }
      else
      {
        return this.totalScore.Value;
      }
    }




    protected override void drawInPuzzle()
    {
      return;
    }




    protected override string getArchievementStr()
    {
      // Right-aligns the shown count and the goal to width 3, and truncates the percentage to a
      // whole number: 0.578 shows as 57.
      string archievementStr = string.Format( "{0, 3}個 / {1, 3}個\n{2, 5}％", this.shownBlockDeleteNumTotal, PuzzleStandard.goal, (int)( this.archievement * 100 ) );
      return archievementStr;
    }




    /// <summary>
    /// Each row draws a label with the raw statistic and then a point value. During counting
    /// (isEndAnimation false) the point value is the shown count, or blank while it is still -1.
    /// When isEndAnimation is true the cached final score is drawn instead.
    /// </summary>
    protected override void drawScore( bool isEndAnimation )
    {
      // Shows minutes, seconds and tenths of a second: 125,340 ms gives 2 minutes 5.3 seconds.
      string scoreStr = string.Format( "経過時間： {0,2}分{1,2}.{2,1}秒", this.totalPuzzleTime.Minutes, this.totalPuzzleTime.Seconds, this.totalPuzzleTime.Milliseconds / 100 );
      this.spriteBatch.DrawString( this.archievementFont, scoreStr, PuzzleStandard.timeScoreStrPos, Color.Black );

      if( this.shownTimeScore >= 0 && isEndAnimation == false )
      {
        scoreStr = this.shownTimeScore + "点";
      }
      else if( isEndAnimation == true )
      {
        scoreStr = this.timeScore + "点";
      }
      else
      {
        scoreStr = "";
      }

      this.spriteBatch.DrawString( this.archievementFont, scoreStr, PuzzleStandard.timeScorePos, Color.Black );


      scoreStr = string.Format( "最大連鎖回数： {0}回", this.maxChainNum );
      this.spriteBatch.DrawString( this.archievementFont, scoreStr, PuzzleStandard.chainScoreStrPos, Color.Black );

      if( this.shownChainScore >= 0 && isEndAnimation == false )
      {
        scoreStr = this.shownChainScore + "点";
      }
      else if( isEndAnimation == true )
      {
        scoreStr = this.chainScore + "点";
      }
      else
      {
        scoreStr = "";
      }

      this.spriteBatch.DrawString( this.archievementFont, scoreStr, PuzzleStandard.chainScorePos, Color.Black );


      scoreStr = string.Format( "最大同時消し数： {0}個", this.maxSimulDeleteNum );
      this.spriteBatch.DrawString( this.archievementFont, scoreStr, PuzzleStandard.simulScoreStrPos, Color.Black );

      if( this.shownSimulScore >= 0 && isEndAnimation == false )
      {
        scoreStr = this.shownSimulScore + "点";
      }
      else if( isEndAnimation == true )
      {
        scoreStr = this.simulScore + "点";
      }
      else
      {
        scoreStr = "";
      }

      this.spriteBatch.DrawString( this.archievementFont, scoreStr, PuzzleStandard.simulScorePos, Color.Black );


      scoreStr = string.Format( "PAUSE回数： {0}回", this.pauseNum );
      this.spriteBatch.DrawString( this.archievementFont, scoreStr, PuzzleStandard.pauseScoreStrPos, Color.Black );

      if( this.shownPauseScore >= 0 && isEndAnimation == false )
      {
        scoreStr = this.shownPauseScore + "点";
      }
      else if( isEndAnimation == true )
      {
        scoreStr = this.pauseScore + "点";
      }
      else
      {
        scoreStr = "";
      }

      this.spriteBatch.DrawString( this.archievementFont, scoreStr, PuzzleStandard.pauseScorePos, Color.Black );


      // The last argument is true only once the shown total equals the final total.
      if( this.shownTotalScore >= 0 && isEndAnimation == false )
      {
        if( this.shownTotalScore == this.totalScore )
        {
          this.drawTotalScore( this.shownTotalScore, PuzzleStandard.totalScorePos, true );
        }
        else
        {
          this.drawTotalScore( this.shownTotalScore, PuzzleStandard.totalScorePos, false );
        }
      }
      else if( isEndAnimation == true )
      {
        // Reads totalScore.Value, so updateScore must have run before the end animation is drawn.
        this.drawTotalScore( this.totalScore.Value, PuzzleStandard.totalScorePos, true );
      }

      return;
    }




    /// <summary>
    /// Up to 100 s scores 100. It then falls linearly by 20 points until 180 s, then by 80 points
    /// until 360 s, after which it is 0. For example, 140,000 ms gives 100 - (int)(40000/80000*20)
    /// = 90, 180,000 gives 80, and 270,000 gives 80 - 40 = 40. The casts truncate, so partial
    /// points are dropped.
    /// </summary>
    protected override int getTimeScore()
    {
      // This local hides the field of the same name that updateScore uses for its pacing; here it
      // holds the elapsed puzzle time.
      double msecProgressTime = this.totalPuzzleTime.TotalMilliseconds;

      if( msecProgressTime <= 100000 )
      {
        return 100;
      }
      else if( msecProgressTime <= 180000 )
      {
        return 100 - (int)( ( msecProgressTime - 100000 ) / 80000 * 20 );
      }
      else if( msecProgressTime <= 360000 )
      {
        return 80 - (int)( ( msecProgressTime - 180000 ) / 180000 * 80 );
      }
      else
      {
        return 0;
      }
    }




    /// <summary>
    /// Minimum gap in milliseconds between single steps of the displayed deletion count.
    /// </summary>
    protected static double msecArchievementUpdateDur = 100;
    protected int shownBlockDeleteNumTotal;
    protected static Vector2 popupPosition = new Vector2( 460, 180 );
    /// <summary>
    /// Puzzle time of the last displayed-count step, or null before the first step.
    /// </summary>
    protected double? msecArchievementUpdateTime;


    /// <summary>
    /// Minimum gap in milliseconds between single-point steps of the score tally.
    /// </summary>
    protected static double msecScoreUpdateDur = 10;

    /// <summary>
    /// Cached final scores, null until updateScore computes them.
    /// </summary>
    protected int? timeScore;
    protected int? chainScore;
    protected int? simulScore;
    protected int? pauseScore;
    protected int? totalScore;
    /// <summary>
    /// Values currently shown in the tally; -1 means the row has not started counting.
    /// </summary>
    protected int shownTimeScore;
    protected int shownChainScore;
    protected int shownSimulScore;
    protected int shownPauseScore;
    protected int shownTotalScore;
    protected double? msecScoreUpdateTime;

    /// <summary>
    /// Labels sit at x 200 and point values at x 520. Rows are 40 pixels apart, with the total row
    /// 60 below the pause row.
    /// </summary>
    protected static Vector2 timeScoreStrPos = new Vector2( 200, 340 );
    protected static Vector2 chainScoreStrPos = new Vector2( 200, 380 );
    protected static Vector2 simulScoreStrPos = new Vector2( 200, 420 );
    protected static Vector2 pauseScoreStrPos = new Vector2( 200, 460 );
    protected static Vector2 totalScoreStrPos = new Vector2( 200, 520 );
    protected static Vector2 timeScorePos = new Vector2( 520, 340 );
    protected static Vector2 chainScorePos = new Vector2( 520, 380 );
    protected static Vector2 simulScorePos = new Vector2( 520, 420 );
    protected static Vector2 pauseScorePos = new Vector2( 520, 460 );
    protected static Vector2 totalScorePos = new Vector2( 520, 520 );


    /// <summary>
    /// Deleted-block target used both for the progress ratio and in the progress text.
    /// </summary>
    protected static int goal = 100;
  }
}
