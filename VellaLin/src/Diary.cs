/*
 * Shows the diary screen, built from saved progress. LoadContent reads clear counts and scores
 * from gameState and fills per-stage texture lists. Draw paints whatever those lists hold. Update
 * runs on the inherited msecProgressTime clock: a fade-in, then waiting for Enter, then a
 * fade-out, and finally End. Initialize sets up the jingle audio before base.Initialize, which
 * runs LoadContent. The two isXInDiaryClass flags let a subclass take over the fades and the
 * Update logic while still reusing the drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VellaLin
{
	public class Diary : GameProgress
	{
		protected Texture2D backgroundTexture;
		protected Texture2D whiteTexture;
		protected Texture2D diaryTexture;

		protected List<Texture2D> stamp0Texture;
		protected List<Texture2D> stamp1Texture;
		protected List<Texture2D> stamp2Texture;
		/// <summary>
		/// Screen positions for stage 0 stamps; the stamp at index i in stamp0Texture is drawn at
		/// stamp0Pos[i]. The two arrays below work the same way for their stages.
		/// </summary>
		protected static Vector2[] stamp0Pos = {
			new Vector2(600, 105),
			new Vector2(580, 154),
			new Vector2(652, 163),
			new Vector2(613, 188),
			new Vector2(653, 202),
			new Vector2(648, 243),
		};
		protected static Vector2[] stamp1Pos = {
			new Vector2(145, 57),
			new Vector2(235, 68),
			new Vector2(260, 102),
			new Vector2(230, 142),
			new Vector2(135, 173),
			new Vector2(165, 210),
		};
		protected static Vector2[] stamp2Pos = {
			new Vector2(245, 190),
			new Vector2(332, 179),
			new Vector2(315, 134),
			new Vector2(190, 253),
			new Vector2(153, 275),
			new Vector2(223, 291),
		};

		protected List<Texture2D> husen0Texture;
		protected List<Texture2D> husen1Texture;
		protected List<Texture2D> husen2Texture;
		/// <summary>
		/// Each stage's note texture and score text share one anchor; the three anchors sit 33 px
		/// apart on one row.
		/// </summary>
		protected static Vector2 husen0Pos = new Vector2(482, 26);
		protected static Vector2 husen1Pos = new Vector2(515, 26);
		protected static Vector2 husen2Pos = new Vector2(548, 26);
		/// <summary>
		/// Scores right-aligned to three characters, or empty when that stage is not fully cleared.
		/// </summary>
		protected string point0;
		protected string point1;
		protected string point2;
		protected SpriteFont font;
		protected List<Texture2D> hana0Texture;
		protected List<Texture2D> hana1Texture;
		protected List<Texture2D> hana2Texture;

		/// <summary>
		/// When false, Draw skips its fade overlays and Update skips its timing, input and audio
		/// work, leaving them to a subclass.
		/// </summary>
		protected bool isFadeInDiaryClass;
		protected Texture2D fadeTexture;
		protected double msecFadeinDur = 1000;
		protected double msecFadeoutDur = 1000;
		/// <summary>
		/// Null until Enter is accepted, then holds msecProgressTime at the press; both the
		/// fade-out and the End call are timed from it.
		/// </summary>
		protected double? msecFadeoutBeginTime;
		protected bool isUpdateInDiaryClass;

		protected SpriteBatch spriteBatch;

		protected AudioEngine audio;
		protected WaveBank waveZingle;
		protected SoundBank soundZingle;
		protected Cue zingleCue;

		public Diary(Game game) : base(game)
		{
			gameProgressName = "Diary"; // メモリ診断用プロセス名
			isFadeInDiaryClass = true;
			isUpdateInDiaryClass = true;
			msecFadeoutBeginTime = null;
		}

		public override void Initialize()
		{
			// オーディオの初期化
			audio = new AudioEngine("Content/witchingIHATOVaudio.xgs");
			waveZingle = new WaveBank(audio, "Content/ZINGLE.xwb");
			soundZingle = new SoundBank(audio, "Content/ZINGLE.xsb");
			audio.Update();

			// サウンドのボリューム設定
			AudioCategory category = audio.GetCategory("Default");
			// Volumes come from gameState: SEVolume goes to the Default category and MusicVolume
			// to the Music category.
			category.SetVolume(gameState.SEVolume);
			category = audio.GetCategory("Music");
			category.SetVolume(gameState.MusicVolume);

			// 判定キューを再生
			zingleCue = soundZingle.GetCue("start2");
			zingleCue.Play();

			// Audio is ready before this call, so the LoadContent it triggers can rely on it.
			base.Initialize();
		}

		protected override void LoadContent()
		{

			spriteBatch = new SpriteBatch(Game.GraphicsDevice);

			// 画像の読み込み //////////////////////////////////////////////////////////////
			fadeTexture = Game.Content.Load<Texture2D>("fadeout");
			backgroundTexture = Game.Content.Load<Texture2D>("map/background");
			whiteTexture = Game.Content.Load<Texture2D>("whiteout");
			diaryTexture = Game.Content.Load<Texture2D>("conversation/diary");

			// スタンプ表示
			stamp0Texture = new List<Texture2D>();
			stamp1Texture = new List<Texture2D>();
			stamp2Texture = new List<Texture2D>();
			// Stage 0 shows stamps only once at least two of its stages are cleared. Every stage
			// loads min(ClearNumber, FinalPuzzleStage) stamps; for example, a clear count of 3
			// with 6 final stages loads stamp_1 to stamp_3.
			if (gameState.ClearNumber[0] >= 2)
			{
				for (int i = 0; i < gameState.ClearNumber[0] && i < gameState.FinalPuzzleStage; i++)
				{
					string loadString = "puzzle/standard1/stamp0_" + (i + 1);
					stamp0Texture.Add(Game.Content.Load<Texture2D>(loadString));
				}
			}
			for (int i = 0; i < gameState.ClearNumber[1] && i < gameState.FinalPuzzleStage; i++)
			{
				string loadString = "puzzle/1/stamp1_" + (i + 1);
				stamp1Texture.Add(Game.Content.Load<Texture2D>(loadString));
			}
			for (int i = 0; i < gameState.ClearNumber[2] && i < gameState.FinalPuzzleStage; i++)
			{
				string loadString = "puzzle/2/stamp2_" + (i + 1);
				stamp2Texture.Add(Game.Content.Load<Texture2D>(loadString));
			}

			// 花婉表示
			husen0Texture = new List<Texture2D>();
			husen1Texture = new List<Texture2D>();
			husen2Texture = new List<Texture2D>();
			hana0Texture = new List<Texture2D>();
			hana1Texture = new List<Texture2D>();
			hana2Texture = new List<Texture2D>();

			point0 = "";
			point1 = "";
			point2 = "";

			// A stage fully cleared gets its note texture and a formatted score. Because "{0, 3}"
			// pads to width 3, only a score of exactly 100 equals "100" (85 becomes " 85"), so
			// only a perfect score adds the flower texture.
			if (gameState.ClearNumber[0] >= gameState.FinalPuzzleStage)
			{
				husen0Texture.Add(Game.Content.Load<Texture2D>("puzzle/standard1/husen"));
				point0 = string.Format("{0, 3}", gameState.Score[0]);

				if (point0.Equals("100"))
				{
					hana0Texture.Add(Game.Content.Load<Texture2D>("puzzle/standard1/hana"));
				}
			}
			if (gameState.ClearNumber[1] >= gameState.FinalPuzzleStage)
			{
				husen1Texture.Add(Game.Content.Load<Texture2D>("puzzle/1/husen"));
				point1 = string.Format("{0, 3}", gameState.Score[1]);

				if (point1.Equals("100"))
				{
					hana1Texture.Add(Game.Content.Load<Texture2D>("puzzle/1/hana"));
				}
			}
			if (gameState.ClearNumber[2] >= gameState.FinalPuzzleStage)
			{
				husen2Texture.Add(Game.Content.Load<Texture2D>("puzzle/2/husen"));
				point2 = string.Format("{0, 3}", gameState.Score[2]);

				if (point2.Equals("100"))
				{
					hana2Texture.Add(Game.Content.Load<Texture2D>("puzzle/2/hana"));
				}
			}

			// 花婉の表示に使用するフォント
			font = Game.Content.Load<SpriteFont>("puzzle/diaryFont");

			base.LoadContent();
		}

		public override void Update(GameTime gameTime)
		{
			if (isUpdateInDiaryClass)
			{
				calcProgressTime(gameTime);

				// フェードイン後はキー入力を受け付ける
				if (msecProgressTime > msecFadeinDur && msecFadeoutBeginTime == null)
				{
					// コントローラーやキーボード、ゲームパッドすべててのキー入力に対応する
					InputState input = new InputState(GamePad.GetState(PlayerIndex.One), Keyboard.GetState(PlayerIndex.One));

					// ボタンが押された場合
					if (input.doEnter && canEnter)
					{
						// フェードアウト開始時間うぃ記録
						msecFadeoutBeginTime = msecProgressTime;
						// The jingle is stopped as authored when Enter is accepted, while the
						// screen fades out.
						zingleCue.Stop(AudioStopOptions.AsAuthored);
					}
					// 始まった時に押されていたキーは、離されてから受け付ける
					if (!input.doEnter) canEnter = true;
				}
				else
				{
					// フェードアウト（ゲーム終了処理）
					if (msecProgressTime - msecFadeoutBeginTime > msecFadeoutDur)
					{
						// 終了処理
						End("Diary Ended");
					}
				}
				// The audio engine is updated each frame only while this class drives Update.
				audio.Update();
			}

			base.Update(gameTime);
		}

		public override void Draw(GameTime gameTime)
		{
			// Draw order sets the layering: background, a translucent white wash, the diary page,
			// stamps, notes with scores, flowers, and last the fade overlay so it covers
			// everything.
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			// 背景描写
			spriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);
			// 白ブラシ
			spriteBatch.Draw(whiteTexture, Vector2.Zero, new Color(255, 255, 255, 100));
			// 日記描写
			spriteBatch.Draw(diaryTexture, Vector2.Zero, Color.White);

			// スタンプ描写
			for (int i = 0; i < stamp0Texture.Count(); i++)
			{
				spriteBatch.Draw(stamp0Texture[i], stamp0Pos[i], Color.White);
			}
			for (int i = 0; i < stamp1Texture.Count(); i++)
			{
				spriteBatch.Draw(stamp1Texture[i], stamp1Pos[i], Color.White);
			}
			for (int i = 0; i < stamp2Texture.Count(); i++)
			{
				spriteBatch.Draw(stamp2Texture[i], stamp2Pos[i], Color.White);
			}

			// 花婉描写
			if (husen0Texture.Count() != 0)
			{
				spriteBatch.Draw(husen0Texture[0], husen0Pos, Color.White);
				// The score text is drawn 50 px below its note.
				spriteBatch.DrawString(font, point0, new Vector2(husen0Pos.X, husen0Pos.Y + 50), Color.White);
			}
			if (husen1Texture.Count() != 0)
			{
				spriteBatch.Draw(husen1Texture[0], husen1Pos, Color.White);
				spriteBatch.DrawString(font, point1, new Vector2(husen1Pos.X, husen1Pos.Y + 50), Color.White);
			}
			if (husen2Texture.Count() != 0)
			{
				spriteBatch.Draw(husen2Texture[0], husen2Pos, Color.White);
				spriteBatch.DrawString(font, point2, new Vector2(husen2Pos.X, husen2Pos.Y + 50), Color.White);
			}

			if (hana0Texture.Count() != 0)
			{
				// Each flower is drawn at the same anchor as its note, on top of it.
				spriteBatch.Draw(hana0Texture[0], husen0Pos, Color.White);
			}
			if (hana1Texture.Count() != 0)
			{
				spriteBatch.Draw(hana1Texture[0], husen1Pos, Color.White);
			}
			if (hana2Texture.Count() != 0)
			{
				spriteBatch.Draw(hana2Texture[0], husen2Pos, Color.White);
			}

			// 日記のフェード
			if (isFadeInDiaryClass)
			{
				// フェードイン
				if (msecProgressTime < msecFadeinDur)
				{
					// Fade-in overlay opacity drops from 255 to 0; for example, 250 of 1000 gives
					// alpha 0.25 and opacity 191.
					double alpha = msecProgressTime / msecFadeinDur;
					Color color = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * (1 - alpha)));
					spriteBatch.Draw(fadeTexture, new Vector2(0, 0), color);
				}

				// フェードアウト
				if (msecFadeoutBeginTime != null)
				{
					// Fade-out overlay opacity rises from 0 at the press toward 255 after
					// msecFadeoutDur.
					double alpha = (msecProgressTime - (double)msecFadeoutBeginTime) / msecFadeoutDur;
					Color color = new Color((byte)255, (byte)255, (byte)255, (byte)(255 * alpha));
					spriteBatch.Draw(fadeTexture, new Vector2(0, 0), color);
				}
			}

			spriteBatch.End();

			base.Draw(gameTime);
		}
	}
}
