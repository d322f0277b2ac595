/*
 * Supplies a short post-puzzle scene on stage 2 that reuses the stage 2 music cue, background and
 * balloon, with no opening image, place name or choice. Only the post-conversation has content:
 * Como, Hamo and Mol with the 2post_clear2 scenario, ending with the End result. When isPreConv is
 * true, no figures are added, no scenario is loaded, and endConversation returns without calling
 * End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    public class Conversation2_2 : Conversation
    {
        protected Conversation2_2(Game game) : base(game) { }

        public Conversation2_2(Game game, bool _isPreConv, bool? _isPuzzleClear)
            : base(game, _isPreConv, _isPuzzleClear)
        {
            //なんか初期化したい時にここに書く
        }
        protected override void initBGM()
        {
            // Unlike Conversation1_3, which this class otherwise mirrors, music stays on, using
            // the same cue as Conversation2.
            cueBGM = soundBGM.GetCue("yumeippainohako");
            playBGM = true;
        }

        //---------
        // Content
        //---------
        protected override void setBackgroundTexture()
        {
            backgroundTexture = Game.Content.Load<Texture2D>("conversation/2/background");
            balloonTexture = Game.Content.Load<Texture2D>("conversation/2/balloon");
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
            scenario = new Scenario(Game, "conversation/txt/2post_clear2");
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
            End("Conversation Ended End");
        }
    }
}
