/*
 * Drives the opening conversation from three inputs: isPreConv, isPuzzleClear and
 * gameState.ClearNumberOfCurrentStage. Together they choose the scenario, whether a yes/no choice
 * is offered and the end message. setConversationScenario, setSelect and endConversation each read
 * the same three values, so a change to the branching in one usually needs a matching change in
 * the others. Textures, the BGM cue and the figures do not depend on them. For a
 * post-conversation, isPuzzleClear must hold a value, because .Value is read on it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace VellaLin
{
    public class ConversationOpening : Conversation
    {
        protected ConversationOpening(Game game) : base(game) { }

        public ConversationOpening(Microsoft.Xna.Framework.Game game, bool _isPreConv, bool? _isPuzzleClear)
            : base(game, _isPreConv, _isPuzzleClear) { }

        protected override void initBGM()
        {
            // Only the cue is chosen here; playBGM is not set in this override.
            cueBGM = soundBGM.GetCue("michibikisou");
        }

        protected override void setBackgroundTexture()
        {
            backgroundTexture = Game.Content.Load<Texture2D>("conversation/opening/background");
            balloonTexture = Game.Content.Load<Texture2D>("conversation/opening/balloon");
        }

        protected override void setBeginningTexture()
        {
            beginningTexture = Game.Content.Load<Texture2D>("conversation/opening/beginning");
        }

        protected override void setPlaceNameTexture()
        {
            placeNameTexture = Game.Content.Load<Texture2D>("conversation/opening/placename");
            placeNameLineTopTexture = Game.Content.Load<Texture2D>("conversation/opening/placename_linetop");
            placeNameLineBottomTexture = Game.Content.Load<Texture2D>("conversation/opening/placename_linebottom");
            placeNameFlowerTextue = Game.Content.Load<Texture2D>("conversation/opening/flower");
        }

        /// <summary>
        /// Every branch adds the same figures, Hamo then Mol, so the result does not depend on the
        /// clear count or isPreConv.
        /// </summary>
        protected override void setFigures()
        {
            if (gameState.ClearNumberOfCurrentStage == 0)
            {
                if (isPreConv)
                {
                    figures.Add(new HamoFigure(Game));
                    figures.Add(new MolFigure(Game));
                }
                else
                {
                    figures.Add(new HamoFigure(Game));
                    figures.Add(new MolFigure(Game));
                }
            }
            else
            {
                if (isPreConv)
                {
                    figures.Add(new HamoFigure(Game));
                    figures.Add(new MolFigure(Game));
                }
                else
                {
                    figures.Add(new HamoFigure(Game));
                    figures.Add(new MolFigure(Game));
                }
            }
        }

        protected override void setConversationScenario()
        {
            if (isPreConv)
            {
                if (gameState.ClearNumberOfCurrentStage == 0)
                {
                    scenario = new Scenario(Game, "conversation/txt/opening");
                }
                else
                {
                    scenario = new Scenario(Game, "conversation/txt/opening_second");
                }
            }
            else
            {
                // Throws InvalidOperationException if isPuzzleClear is null, which is why
                // post-conversations must be built with a value.
                if (isPuzzleClear.Value)
                {
                    // Example: a cleared puzzle with a clear count of 2 loads
                    // opening_clear_second. Any count other than 1 or 2, including 0, falls
                    // through to opening_clear_second2.
                    if(gameState.ClearNumberOfCurrentStage == 1)
                        scenario = new Scenario(Game, "conversation/txt/opening_clear");
                    else if (gameState.ClearNumberOfCurrentStage == 2)
                        scenario = new Scenario(Game, "conversation/txt/opening_clear_second");
                    else
                        scenario = new Scenario(Game, "conversation/txt/opening_clear_second2");
                }
                else
                {
                    if (gameState.ClearNumberOfCurrentStage == 0)
                    {
                        scenario = new Scenario(Game, "conversation/txt/opening_notclear");
                    }
                    else
                    {
                        scenario = new Scenario(Game, "conversation/txt/opening_notclear_second");
                    }
                }
            }
        }

        protected override void setSelect()
        {
            // The choice is hidden only for the first pre-conversation (clear count 0). This
            // matches endConversation, which in that case ignores selectedYes and always answers
            // Yes.
            if (gameState.ClearNumberOfCurrentStage == 0)
            {
                if (isPreConv)
                {
                    isSelect = false;
                }
                else
                {
                    isSelect = true;
                }
            }
            else
            {
                    isSelect = true;
            }
        }

        protected override void endConversation()
        {
            if (isPreConv) {
                if (gameState.ClearNumberOfCurrentStage == 0)
                    End("Conversation Ended Yes"); //初回事前は常にゲーム開始
                else if (selectedYes)
                    End("Conversation Ended Yes");
                else
                    End("Conversation Ended No");} 
            else {
                // After a cleared puzzle, selectedYes is not read: a clear count of 1 sends Next,
                // and any other count sends Return.
                if (isPuzzleClear.Value)
                {
                    //ポエム視聴後の選択
                    if (gameState.ClearNumberOfCurrentStage == 1) End("Conversation Ended Next"); //初回選択では「次へ進む」が選択される
                    else End("Conversation Ended Return");
                }else {
                    //クリア失敗時の選択
                if (selectedYes) End("Conversation Ended Retry");
                else{
                    // Declining a retry before any clear resets the score to 0 and then moves on
                    // with Next; with a prior clear, the player is sent back with Return instead.
                    if (gameState.ClearNumberOfCurrentStage == 0) { gameState.setScore(0); End("Conversation Ended Next");}
                    else  End("Conversation Ended Return"); }}}
        }

    }
}
