/*
 * Runs the stage-one conversation scene by overriding the hooks of its Conversation base class:
 * background music, the stage-one textures, the character figures, the scenario text file and the
 * final End message. Each choice depends on three inputs: isPreConv (the pre-puzzle conversation),
 * isPuzzleClear (the puzzle result) and gameState.ClearNumberOfCurrentStage. The scenario file and
 * the End message are chosen with the same tests, so a change to one should be matched in the
 * other.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;


namespace VellaLin
{
	public class Conversation1 : Conversation
	{

		/*-------------------- コンストラクタ --------------------*/

		protected Conversation1(Game game) : base(game) { }
		/// <summary>
		/// isPuzzleClear may be null, but the post-puzzle branches read isPuzzleClear.Value, so it
		/// must hold a value whenever _isPreConv is false.
		/// </summary>
		public Conversation1(Game game, bool _isPreConv, bool? _isPuzzleClear) : base(game, _isPreConv, _isPuzzleClear) { }


		/*-------------------- メソッド --------------------*/

		protected override void initBGM()
		{
			if (isPreConv)
			{	//準備会話の時は1面のみ
				// With no recorded clears, the pre-puzzle conversation plays no music and returns
				// before any cue is fetched, leaving cueBGM as it was.
				if (gameState.ClearNumberOfCurrentStage == 0)
				{
					playBGM = false;
					return;
				}
				else
				{
					cueBGM = soundBGM.GetCue("tetsunoheitai");
					playBGM = true;
				}
			}
			else
			{
				cueBGM = soundBGM.GetCue("tetsunoheitai");
				playBGM = true;
			}
		}

		protected override void setBackgroundTexture()
		{	//バック画像と吹き出し台詞用の背景の読込
			backgroundTexture = Game.Content.Load<Texture2D>("conversation/1/background");
			balloonTexture = Game.Content.Load<Texture2D>("conversation/1/balloon");
		}
		
		protected override void setBeginningTexture()
		{	//会話開始用の画像の読込
			beginningTexture = Game.Content.Load<Texture2D>("conversation/1/beginning");
		}

		protected override void setPlaceNameTexture()
		{	//舞台名表示用の板の読込
			placeNameTexture = Game.Content.Load<Texture2D>("conversation/1/placename");
			placeNameLineTopTexture = Game.Content.Load<Texture2D>("conversation/1/placename_linetop");
			placeNameLineBottomTexture = Game.Content.Load<Texture2D>("conversation/1/placename_linebottom");
			placeNameFlowerTextue = Game.Content.Load<Texture2D>("conversation/1/flower");
		}

		protected override void setFigures()
		{	//キャラクター図を登場順に追加

			// All four branches add the same four figures in the same order, so the current result
			// does not depend on either condition.
			if (gameState.ClearNumberOfCurrentStage == 0)
			{	//1面クリア前
				if(isPreConv)
				{	//準備会話の時
					figures.Add(new ComoFigure(Game));
					figures.Add(new HamoFigure(Game));
					figures.Add(new MolFigure(Game));
					figures.Add(new HashiraFigure(Game));
				}
				else
				{	//終了会話の時
					figures.Add(new ComoFigure(Game));
					figures.Add(new HamoFigure(Game));
					figures.Add(new MolFigure(Game));
					figures.Add(new HashiraFigure(Game));
				}
			}
			else
			{	//1面クリア後
				if (isPreConv)
				{	//準備会話の時
					figures.Add(new ComoFigure(Game));
					figures.Add(new HamoFigure(Game));
					figures.Add(new MolFigure(Game));
					figures.Add(new HashiraFigure(Game));
				}
				else
				{	//終了会話の時
					figures.Add(new ComoFigure(Game));
					figures.Add(new HamoFigure(Game));
					figures.Add(new MolFigure(Game));
					figures.Add(new HashiraFigure(Game));
				}
			}
		}

		protected override void setConversationScenario()
		{
			if (isPreConv)
			{
				if (gameState.ClearNumberOfCurrentStage == 0)
				{
					scenario = new Scenario(Game, "conversation/txt/1pre");
				}
				else
				{
					scenario = new Scenario(Game, "conversation/txt/1pre_second");
				}
			}
			else
			{
				if (isPuzzleClear.Value == true)
				{	//パズルクリア時の会話

					// Only a count of exactly 1 selects 1post_clear; any other count, such as 0 or
					// 3, selects 1post_clear_second.
					if (gameState.ClearNumberOfCurrentStage == 1)
					{	//前回クリア時に1面をクリアした場合
						scenario = new Scenario(Game, "conversation/txt/1post_clear");
					}
					else
					{	//前回クリア時に1面をクリアしていない場合
						scenario = new Scenario(Game, "conversation/txt/1post_clear_second");
					}
				}
				else
				{	//パズル未クリア時の会話

					// A count of 0 selects 1post_notclear; any other count selects the _second
					// variant.
					if (gameState.ClearNumberOfCurrentStage == 0)
					{	//1面未クリアのまま
						scenario = new Scenario(Game, "conversation/txt/1post_notclear");
					}
					else
					{	//1面をクリア済みの状態で
						scenario = new Scenario(Game, "conversation/txt/1post_notclear_second");
					}
				}
			}
		}

		protected override void endConversation()
		{	//条件別の会話終了処理

			if (isPreConv)
			{
				// Any value of selectedYes other than true ends with the No message.
				if (selectedYes == true)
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
				if (isPuzzleClear.Value == true)
				{
					// This repeats the count == 1 test from setConversationScenario, so the Diary
					// ending goes with the 1post_clear file.
					if (gameState.ClearNumberOfCurrentStage == 1)
					{
						End("Conversation Ended Diary");
					}
					else
					{	//2面以降は終了会話が特殊のため、Returnとしている。
						End("Conversation Ended Return");
					}
				}
				else
				{
					// After a failed puzzle, Yes ends with Retry and any other answer ends with
					// Return.
					if (selectedYes == true)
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
