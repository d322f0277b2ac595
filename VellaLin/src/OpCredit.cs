/*
 * Plays the opening credit video once, then fades to a cover texture and ends the stage. Draw
 * starts playback on its first call and records the start time, so Update does nothing until one
 * Draw has run. Update measures real time since that start and fixes a fade-out start when the
 * player stops or Enter cancels. It calls End one fade length later. Draw paints the video frame
 * or the end image under an overlay whose opacity grows.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace VellaLin {
	public class OpCredit : GameProgress {

		//field--------------------------------------------------------------------------
		//exterior
		private Texture2D texture;
		private Texture2D whiteTexture;
		private Texture2D endTexture;
		private Texture2D fadeoutTexture;
		private Video video;
		private VideoPlayer videoPlayer;
		private SpriteBatch spriteBatch;
		private double msecMovieDur;

		//interior
		private static double msecFadeoutDur = 1000.0;
		private static double msecLogoTime = 1000.0;
		/// <summary>
		/// Null until the fade is scheduled; once set it is never cleared, which keeps the stop
		/// check and the cancel from firing again.
		/// </summary>
		private double? msecFadeoutBeginTime;
		private double? msecMovieBeginTime;
		/// <summary>
		/// Milliseconds since playback began, shared by Update and Draw.
		/// </summary>
		private double? msecProgressRealTime;
		private bool movieCanceled;


		//method-------------------------------------------------------------------------
		//constructor
		public OpCredit(Game game)
			: base(game) {
			gameProgressName = "OpCredit";
			msecFadeoutBeginTime = null;
			movieCanceled = false;
		}

		//Initialize
		public override void Initialize() {
			base.Initialize();
		}

		//LoadContent
		protected override void LoadContent() {
			//set up
			spriteBatch = new SpriteBatch(Game.GraphicsDevice);

			//Load exterior
			fadeoutTexture =
				Game.Content.Load<Texture2D>("fadeout");
			endTexture =
				Game.Content.Load<Texture2D>("opCredit/credit_end");
			whiteTexture =
				Game.Content.Load<Texture2D>("white");
			video =
				Game.Content.Load<Video>("opCredit/opcredit-wmv");
			msecMovieDur = video.Duration.TotalMilliseconds;
			videoPlayer = new VideoPlayer();
			videoPlayer.IsLooped = false;

			base.LoadContent();
		}

		protected override void UnloadContent() {
			base.UnloadContent();
		}

		//Update
		public override void Update(GameTime gameTime) {
			calcProgressTime(gameTime);

			if (msecMovieBeginTime != null) {
				msecProgressRealTime = gameTime.TotalGameTime.TotalMilliseconds -
					msecMovieBeginTime;

				//フェードアウト開始時刻
				if (!msecFadeoutBeginTime.HasValue && videoPlayer.State == MediaState.Stopped) {
					// A player that has stopped on its own starts the fade right away.
					msecFadeoutBeginTime = msecProgressRealTime;
				}
				//フェードアウト
				if (msecFadeoutBeginTime.HasValue) {
					if (msecProgressRealTime - msecFadeoutBeginTime >= msecFadeoutDur) {
						//次のゲーム(インストラクション)
						End("Op Credit Ended");
					}
				}

				//ログで途中キャンセル
				InputState input = new InputState(GamePad.GetState(PlayerIndex.One),
					Keyboard.GetState(PlayerIndex.One));
				if (!movieCanceled && !msecFadeoutBeginTime.HasValue && input.doEnter) {
					// Cancelling keeps the end image up for msecLogoTime first: Enter at 4000 ms
					// starts the fade at 5000 and ends the stage at 6000.
					msecFadeoutBeginTime = msecProgressRealTime + msecLogoTime;
					movieCanceled = true;
					videoPlayer.Stop();
				}
			}
			base.Update(gameTime);
		}

		//Draw
		public override void Draw(GameTime gameTime) {
			if (msecMovieBeginTime == null) {
				//動画チェック
				msecMovieBeginTime = gameTime.TotalGameTime.TotalMilliseconds;
				msecProgressRealTime = gameTime.TotalGameTime.TotalMilliseconds -
					msecMovieBeginTime;
				videoPlayer.Play(video);
			}

			//背景
			Game.GraphicsDevice.Clear(Color.White);

			//ビデオ
			if (movieCanceled) {
				texture = endTexture;
			} else {
				texture = videoPlayer.GetTexture();
			}

			//前景フェードアウト
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
			spriteBatch.Draw(texture, new Vector2(0.0f, 0.0f),
				Color.White);
			if (msecFadeoutBeginTime.HasValue) {
				// Before the scheduled start, as in the second after a cancel, no overlay is
				// drawn.
				if (msecProgressRealTime > msecFadeoutBeginTime) {
					double ratioFadeout =
						((double)msecProgressRealTime - (double)msecFadeoutBeginTime) / msecFadeoutDur;
					if (ratioFadeout > 1.0) {
						ratioFadeout = 1.0;
					}
					// Alpha grows from 0 to 255 across the fade; halfway gives 127 after
					// truncation to a byte.
					Color aFade = new Color((byte)255, (byte)255, (byte)255, (byte)(255.0 * ratioFadeout));
					spriteBatch.Draw(fadeoutTexture, new Vector2(0.0f, 0.0f),
						aFade);
				}
			}
			spriteBatch.End();

			base.Draw(gameTime);
		}
	}
}
