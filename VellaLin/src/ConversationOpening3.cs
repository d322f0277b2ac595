/*
 * Provides the third opening scene with music off, the second opening background, the shared
 * opening balloon, and Como, Hamo and Mol with the opening3 scenario. No beginning image, place
 * name or choice is used. As in ConversationOpening2, figures and the scenario are skipped when
 * isPreConv is true, yet endConversation ends with the Clear result in either case.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    public class ConversationOpening3 : Conversation
    {
        protected ConversationOpening3(Game game) : base(game) {}

        public ConversationOpening3(Game game, bool _isPreConv, bool? _isPuzzleClear)
            : base(game,_isPreConv, _isPuzzleClear)
        {
            //なんか初期化したい時にここに書く
        }
        protected override void initBGM()
        {
            playBGM = false;
        }
        //---------
        // Content
        //---------
        protected override void setBackgroundTexture()
        {
            // background2 differs from the background used by ConversationOpening2, while the
            // balloon texture is the same file.
            backgroundTexture= Game.Content.Load<Texture2D>("conversation/opening/background2");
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
            scenario = new Scenario(Game, "conversation/txt/opening3");
        }

        protected override void setSelect()
        {
            isSelect = false;
        }

        protected override void endConversation()
        {
            // Sends the same result string as Conversation1_3, but without checking isPreConv.
            End("Conversation Ended Clear");
    }
}
}
