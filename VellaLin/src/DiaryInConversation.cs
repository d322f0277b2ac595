using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VellaLin
{
	/// <summary>
	/// Plays the diary as a scene inside a conversation: the earned stamp for the current stage
	/// fades into its slot, and a bobbing label appears next to it. Base drawing is reused, but
	/// this class runs its own fade and input timeline.
	/// </summary>
	public class DiaryInConversation : Diary
	{
		protected Texture2D newStamp;
		protected Vector2 newStampPos;
		protected Color newStampColor;
		protected static double msecStampDur = 2000;
		protected double? msecStampBeginTime;

		protected Texture2D newTexture;
		protected Vector2 newPos;
		protected Color newColor;
		protected static double msecNewWaitDur = 500;
		protected static double msecNewDur = 1000;
		protected static double msecNewUpdateDur = 300;

		private bool isNewUp;
		protected double? msecNewUpdateTime;

		public DiaryInConversation (Game game) : base(game)
		{	
			gameProgressName = "Diary"; // メモリ診断用プロセス名

			msecStampBeginTime = null;
			msecNewUpdateTime = null;
		}
			
		public override void Initialize ()
		{
			base.Initialize ();
		}

		protected override void LoadContent ()
		{
			// The base turns both flags on; clearing them after base.LoadContent hands the fades
			// and all Update logic to this class.
			base.LoadContent ();

			// IGLServicesキー
			gameState = (IGameState)Game.Services.GetService(typeof(IGameState));

			isFadeInDiaryClass = false;
			isUpdateInDiaryClass = false;

			newTexture = Game.Content.Load<Texture2D> ("conversation/diaryNew");
			newStampColor = new Color (255, 255, 255, 0);
			newColor = new Color (255, 255, 255, 0);

			// For a matching stage, the switch swaps the background, clears that stage's static
			// stamp list so the base does not draw it, and places the new stamp at slot 0 with the
			// label offset above and to the left.
			switch (gameState.CurrentStage) {
			case "月夜のでんしんばしら":
				backgroundTexture = Game.Content.Load<Texture2D> ("conversation/1/background");
				newStamp = Game.Content.Load<Texture2D> ("puzzle/1/stamp1_1");
				stamp1Texture.Clear ();
				newStampPos = new Vector2 (stamp1Pos [0].X, stamp1Pos [0].Y);
				newPos = stamp1Pos [0] + new Vector2 (-20, -60);
				break;

			case "森のどんぐりたち":
				backgroundTexture = Game.Content.Load<Texture2D> ("conversation/2/background");
				newStamp = Game.Content.Load<Texture2D> ("puzzle/2/stamp2_1");
				stamp2Texture.Clear ();
				newStampPos = new Vector2 (stamp2Pos [0].X, stamp2Pos [0].Y);
				newPos = stamp2Pos [0] + new Vector2 (-40, -50);
				break;
			}
		}

		public override void Update (GameTime gameTime)
		{
			calcProgressTime (gameTime);

			// Timeline: the stamp clock starts once the fade-in ends. The stamp fades in over
			// msecStampDur, and only after that is Enter accepted.
			if (!msecStampBeginTime.HasValue) {
				if (msecProgressTime > msecFadeinDur) {
					msecStampBeginTime = msecProgressTime;
				}
			} else if (!msecFadeoutBeginTime.HasValue) {

				if (msecProgressTime - msecStampBeginTime < msecStampDur) {
					byte alpha = (byte)((255 * (msecProgressTime - msecStampBeginTime) / msecStampDur));
					newStampColor.A = alpha;
				} else {
					var input = new InputState(GamePad.GetState(PlayerIndex.One), Keyboard.GetState(PlayerIndex.One));
					if (input.doEnter && canEnter) {
						msecFadeoutBeginTime = msecProgressTime;
					}
					if (!input.doEnter) canEnter = true;
				}

				// The label starts fading 500 after the stamp, is fully shown at 1500, and then
				// toggles isNewUp every 300, making it bob 10 px.
				if ((msecProgressTime - msecStampBeginTime) > msecNewWaitDur) {
					if ((msecProgressTime - msecStampBeginTime) < (msecNewDur + msecNewWaitDur)) {
						// For example, 1000 after the stamp begins, the label alpha is
						// 255*(1000-500)/1000, which gives 127.
						byte alpha = (byte)((255 * (msecProgressTime - msecStampBeginTime - msecNewWaitDur)) / msecNewDur);
						newColor.A = alpha;
					} else {
						if (!msecNewUpdateTime.HasValue || msecProgressTime - msecNewUpdateTime > msecNewUpdateDur) {
							isNewUp = !isNewUp;
							msecNewUpdateTime = msecProgressTime;
						}
					}
				}
			} else {
				if (msecProgressTime - msecFadeoutBeginTime > msecFadeoutDur) {
					End ("DiaryInConversation Ended");
				}
			}
			// Because the base skips its Update work here, the audio engine is updated in this
			// method.
			audio.Update ();
			base.Update (gameTime);
		}

		public override void Draw (GameTime gameTime)
		{   
			// base.Draw paints the whole diary in its own batch. This second batch then draws the
			// stamp, the label and the fades on top.
			base.Draw (gameTime);
			spriteBatch.Begin (SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			spriteBatch.Draw (newStamp, newStampPos, newStampColor);
			if (isNewUp) {
				spriteBatch.Draw (newTexture, newPos + new Vector2 (0f, 10f), newColor);
			} else {
				spriteBatch.Draw (newTexture, newPos, newColor);
			}

			if (msecProgressTime < msecFadeinDur) {
				double alpha = msecProgressTime / msecFadeinDur;
				Color color = new Color ((byte)255, (byte)255, (byte)255, (byte)(255 * (1 - alpha)));
				spriteBatch.Draw (fadeTexture, new Vector2 (0, 0), color);
			}

			if (msecFadeoutBeginTime != null) {
				double alpha = (msecProgressTime - (double)msecFadeoutBeginTime) / msecFadeoutDur;
				Color color = new Color ((byte)255, (byte)255, (byte)255, (byte)(255 * alpha));
				spriteBatch.Draw (fadeTexture, new Vector2 (0, 0), color);
			}
			
			spriteBatch.End ();
		}
	}
}
