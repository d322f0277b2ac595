/*
 * Supplies a short post-puzzle scene on stage 1 by overriding the Conversation hooks: no music,
 * the stage 1 background and balloon textures, and no opening image, place name or choice. Only
 * the post-conversation (isPreConv false) gets content. It shows Como, Hamo and Mol with the
 * 1post_clear3 scenario and ends with the Clear result. The pre-conversation variant adds no
 * figures, loads no scenario and returns from endConversation without calling End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    public class Conversation1_3 : Conversation
    {
        protected Conversation1_3(Game game) : base(game) { }

        public Conversation1_3(Game game, bool _isPreConv, bool? _isPuzzleClear)
            : base(game,_isPreConv, _isPuzzleClear)
        {
            //なんか初期化したい時にここに書く
        }
        protected override void initBGM()
        {
            // Music is switched off instead of a cue being chosen, so cueBGM is left unset here.
            playBGM = false;
        }
        //---------
        // Content
        //---------
        protected override void setBackgroundTexture()
        {
            backgroundTexture= Game.Content.Load<Texture2D>("conversation/1/background");
            balloonTexture = Game.Content.Load<Texture2D>("conversation/1/balloon");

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
            scenario = new Scenario(Game, "conversation/txt/1post_clear3");
        }

        protected override void setSelect()
        {
            isSelect = false;
        }

        protected override void endConversation()
        {
            if (isPreConv)
            {
                return;
            }
            End("Conversation Ended Clear");
    }
}
}
