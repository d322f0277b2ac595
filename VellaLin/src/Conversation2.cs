/*
 * Drives the stage 2 conversation both before a puzzle (isPreConv true) and after it. The script
 * and the End result are chosen from whether the puzzle was cleared and from
 * gameState.ClearNumberOfCurrentStage. The assets are fixed: the named music cue and the stage 2
 * background, balloon, beginning image and place-name textures. setConversationScenario and
 * endConversation follow the same branch tree, so the two have to be kept in step when a split is
 * changed. The post-puzzle branches read isPuzzleClear.Value, so a post conversation must be built
 * with a non-null isPuzzleClear, or those calls throw InvalidOperationException.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    public class Conversation2 : Conversation
    {
        protected Conversation2(Game game) : base(game) { }

        public Conversation2(Game game, bool _isPreConv, bool? _isPuzzleClear)
            : base(game,_isPreConv, _isPuzzleClear)
        {
            //なんか初期化したい時にここに書く
        }
        protected override void initBGM()
        {
            // The cue is fetched and playBGM is set to true, unlike Conversation1_3 and
            // ConversationOpening3, which turn music off.
            cueBGM = soundBGM.GetCue("yumeippainohako");
            playBGM = true;
        }
        //---------
        // Content
        //---------
        protected override void setBackgroundTexture()
        {
            backgroundTexture= Game.Content.Load<Texture2D>("conversation/2/background");
            balloonTexture = Game.Content.Load<Texture2D>("conversation/2/balloon");

        }
        protected override void setBeginningTexture()
        {
            beginningTexture = Game.Content.Load<Texture2D>("conversation/2/beginning");
        }
        protected override void setPlaceNameTexture()
        {
            // Unlike the other scenes here, which set isShowPlaceName to false, this one loads the
            // label, its top and bottom lines and the flower image from conversation/2.
            placeNameTexture = Game.Content.Load<Texture2D>("conversation/2/placename");
            placeNameLineTopTexture = Game.Content.Load<Texture2D>("conversation/2/placename_linetop");
            placeNameLineBottomTexture = Game.Content.Load<Texture2D>("conversation/2/placename_linebottom");
            placeNameFlowerTextue = Game.Content.Load<Texture2D>("conversation/2/flower");
        }
        protected override void setFigures()
        {
            // Each of the four branches below adds the same six figures in the same order, so the
            // stage-progress and clear checks make no difference to who appears. Only the scenario
            // and the End result vary.
            if (isPreConv) //ゲーム開始前こっち
            {
                if (gameState.ClearNumberOfCurrentStage == 0) //パズル１クリア前
                {
                    figures.Add(new ComoFigure(Game));
                    figures.Add(new HamoFigure(Game));
                    figures.Add(new MolFigure(Game));
                    figures.Add(new DonguriTallFigure(Game));
                    figures.Add(new DonguriRoundFigure(Game));
                    figures.Add(new DonguriBigFigure(Game));
                }
                else //１以上クリアした後
                {
                    figures.Add(new ComoFigure(Game));
                    figures.Add(new HamoFigure(Game));
                    figures.Add(new MolFigure(Game));
                    figures.Add(new DonguriTallFigure(Game));
                    figures.Add(new DonguriRoundFigure(Game));
                    figures.Add(new DonguriBigFigure(Game));
                }
            }
            else
            //終了後
            {
                // isPuzzleClear is read only on the post-conversation path, where it must hold a
                // value.
                if (isPuzzleClear.Value)//クリアしたら
                {
                    if (gameState.ClearNumberOfCurrentStage == 1)//パズル２クリア後,→ドングリたちのセリフがなくなってる
                    {
                        figures.Add(new ComoFigure(Game));
                        figures.Add(new HamoFigure(Game));
                        figures.Add(new MolFigure(Game));
                        figures.Add(new DonguriTallFigure(Game));
                        figures.Add(new DonguriRoundFigure(Game));
                        figures.Add(new DonguriBigFigure(Game));
                    }
                    else//３以上クリアした後
                    {
                        figures.Add(new ComoFigure(Game));
                        figures.Add(new HamoFigure(Game));
                        figures.Add(new MolFigure(Game));
                        figures.Add(new DonguriTallFigure(Game));
                        figures.Add(new DonguriRoundFigure(Game));
                        figures.Add(new DonguriBigFigure(Game));
                    }
                }
                else
                {
                    if (gameState.ClearNumberOfCurrentStage == 0) //パズル1クリア前→ドングリたちのセリフまで全部ある
                    {
                        figures.Add(new ComoFigure(Game));
                        figures.Add(new HamoFigure(Game));
                        figures.Add(new MolFigure(Game));
                        figures.Add(new DonguriTallFigure(Game));
                        figures.Add(new DonguriRoundFigure(Game));
                        figures.Add(new DonguriBigFigure(Game));
                    }
                    else//クリア標準が１以上
                    {
                        figures.Add(new ComoFigure(Game));
                        figures.Add(new HamoFigure(Game));
                        figures.Add(new MolFigure(Game));
                        figures.Add(new DonguriTallFigure(Game));
                        figures.Add(new DonguriRoundFigure(Game));
                        figures.Add(new DonguriBigFigure(Game));
                    }
                }
            }
            
        }
        protected override void setConversationScenario()
        {
            if (isPreConv)
            {
                // Before the puzzle, a count of 0 selects 2pre, and any other count, for example
                // 2, selects 2pre_second.
                if (gameState.ClearNumberOfCurrentStage == 0)//パズル１クリア直前→モルスのセリフがなくなってる
                {
                    scenario = new Scenario(Game, "conversation/txt/2pre");
                }
                else//パズル２（３）クリア直前
                {
                    scenario = new Scenario(Game, "conversation/txt/2pre_second");
                }
            }
            else//終了後セリフ
            {
                // After a clear, a count of exactly 1 selects 2post_clear, and any other count,
                // for example 3, selects 2post_clear_second. A count of 1 also leads to the Diary
                // ending in endConversation.
                if (isPuzzleClear.Value)//クリアしたら
                {
                    if (gameState.ClearNumberOfCurrentStage == 1)//パズル2クリアしたらドングリのセリフがなくなってる
                    {
                        scenario = new Scenario(Game, "conversation/txt/2post_clear");
                    }
                    else//パズル３クリアしたら
                    {
                        scenario = new Scenario(Game, "conversation/txt/2post_clear_second");
                    }                    
                }
                else
                {
                    // After a failed attempt, a count of 0 selects 2post_notclear, and any other
                    // count selects 2post_notclear_second.
                    if (gameState.ClearNumberOfCurrentStage == 0)//パズル1クリアしてないとき → ドングリのセリフがある
                    {
                        scenario = new Scenario(Game, "conversation/txt/2post_notclear");
                    }
                    else//パズル2,3クリアしてないとき
                    {
                        scenario = new Scenario(Game, "conversation/txt/2post_notclear_second");
                    }
                }
                
            }
        }
        protected override void endConversation()
        {
            if (isPreConv)
            {
                // Before the puzzle, the outcome depends only on selectedYes, reported as Yes or
                // No.
                if (selectedYes)
                {
                    End("Conversation Ended Yes");
                }
                else
                {
                    End("Conversation Ended No");
                }
            }
            else
            {
                if (isPuzzleClear.Value)
                {
                    // Mirrors the scenario split: a count of 1 ends with Diary, and any other
                    // count ends with Return.
                    if (gameState.ClearNumberOfCurrentStage == 1)
                    {
                        End("Conversation Ended Diary");
                    }
                    else
                    {
                        End("Conversation Ended Return");
                    }
                }
                else
                {
                    // After a failed attempt the count is not checked. selectedYes alone decides
                    // between Retry and Return, so both not-clear scripts share these two
                    // outcomes.
                    if (selectedYes)
                    {
                        End("Conversation Ended Retry");
                    }
                    else
                    {
                        End("Conversation Ended Return");
                    }
                }
            }
        }
    }
}
