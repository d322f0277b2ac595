/*
 * Provides the second opening scene: the opening background and balloon, Hamo and Mol only, the
 * opening2 scenario, and no place name or choice. Figures and the scenario are skipped when
 * isPreConv is true, but endConversation calls End with the Next result in either case.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    public class ConversationOpening2 : Conversation
    {
        protected ConversationOpening2(Game game) : base(game) { }

        public ConversationOpening2(Game game, bool _isPreConv, bool? _isPuzzleClear)
            : base(game,_isPreConv, _isPuzzleClear)
        {
            //なんか初期化したい時にここに書く
        }
        protected override void initBGM()
        {
            // Only the cue is chosen here and playBGM is not assigned, whereas each other scene in
            // these files sets it explicitly.
            cueBGM = soundBGM.GetCue("michibikisou");
        }
        //---------
        // Content
        //---------
        protected override void setBackgroundTexture()
        {
            backgroundTexture= Game.Content.Load<Texture2D>("conversation/opening/background");
            balloonTexture = Game.Content.Load<Texture2D>("conversation/opening/balloon");

        }
        protected override void setBeginningTexture()
        {
            //なし
        }
        protected override void setPlaceNameTexture()
        {
            isShowPlaceName = false;
        }
        protected override void setFigures()
        {
            //登場人物を追加
            if (isPreConv)
            {
                return;
            }
            figures.Add(new HamoFigure(Game));
            figures.Add(new MolFigure(Game));
        }
        protected override void setConversationScenario()
        {
            if (isPreConv)
            {
                return;
            }
            scenario = new Scenario(Game, "conversation/txt/opening2");
        }

        protected override void setSelect()
        {
            isSelect = false;
        }

        protected override void endConversation()
        {
            // There is no isPreConv check, so the Next result is sent even though a
            // pre-conversation instance has no figures or scenario.
            End("Conversation Ended Next");
    }
}
}
