/*
 * Configures one fixed conversation scene by overriding the base Conversation hooks: it picks a
 * BGM cue, loads the background and balloon textures, hides the place name and disables the choice
 * prompt. Only the post-conversation has content. When isPreConv is true, no figures or scenario
 * are set and endConversation returns without calling End.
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
    /// <summary>
    /// 変身して来たモルが，自分は放射線に耐えられて，でも相棒はできないので放射線を消してくれといった後に，列車の到着を聞いてくるまで
    /// </summary>
    public class Conversation1_2 : Conversation
    {
        protected Conversation1_2(Game game) : base(game) { }

        public Conversation1_2(Microsoft.Xna.Framework.Game game, bool _isPreConv, bool? _isPuzzleClear)
            : base(game, _isPreConv, _isPuzzleClear) { }

        protected override void initBGM()
        {
            cueBGM = soundBGM.GetCue("tetsunoheitai");
            // Unlike ConversationOpening, this scene also sets playBGM after choosing the cue.
            playBGM = true;
        }

        protected override void setBackgroundTexture()
        {
            backgroundTexture = Game.Content.Load<Texture2D>("conversation/1/background");
            balloonTexture = Game.Content.Load<Texture2D>("conversation/1/balloon");
        }

        protected override void setBeginningTexture()
        {
            
        }
        protected override void setPlaceNameTexture()
        {
            this.isShowPlaceName = false; 
        }

        protected override void setFigures()
        {
            // 事前会話
            if (isPreConv)
            {
                return;
            } 
            figures.Add(new ComoFigure(Game));
            figures.Add(new HamoFigure(Game));
            figures.Add(new MolFigure(Game));
        }

        protected override void setConversationScenario()
        {
            if (isPreConv)
            {
                return;
            } 

            // The scenario asset is loaded through Scenario's content constructor, which reads the
            // sizes of its first action at once.
            scenario = new Scenario(Game, "conversation/txt/1post_clear2");
            
        }

        protected override void setSelect()
        {
            // With no choice offered, the post-conversation always ends with "Conversation Ended
            // Next".
            isSelect = false;
        }

        protected override void endConversation()
        {
            if (isPreConv) { return;}
            End("Conversation Ended Next");
        }


    }
}
