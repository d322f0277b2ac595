/*
 * Save screen built on SaveAndLoad: it loads its own background and five rotating flowers, and
 * writes the current game progress into the chosen file slot. Its selection checks return true
 * with no conditions.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace VellaLin {
	public class Save : SaveAndLoad {
		//method-------------------------------------------------------------------------
		protected Save(Game game)
			: base(game) {
			gameProgressName = "Save";
		}

		public Save(Game game, string[] fileDesStr, TimeSpan[] fileDesTime)
			: base(game, fileDesStr, fileDesTime) {
			gameProgressName = "Save";
		}

		//Initialize
		public override void Initialize() {
			base.Initialize();
		}

		protected override void LoadContent() {
			//load
			backgroundTexture =
				Game.Content.Load<Texture2D>("save/background");
			flowerTexture =
				Game.Content.Load<Texture2D>("save/blossom");

			//図形情報
			flowers.Add(new Flower(new Vector2(70f, 370f), new Vector2(68f, 68f), 0.0, flowerTexture));
			// This and the following flowers start 1000 ms apart, so each trails the one before by
			// 1/13 of a turn.
			flowers.Add(new Flower(new Vector2(180f, 530f), new Vector2(68f, 68f), 1000.0, flowerTexture));
			flowers.Add(new Flower(new Vector2(300f, 470f), new Vector2(68f, 68f), 2000.0, flowerTexture));
			flowers.Add(new Flower(new Vector2(610f, 80f), new Vector2(68f, 68f), 3000.0, flowerTexture));
			flowers.Add(new Flower(new Vector2(730f, 190f), new Vector2(68f, 68f), 4000.0, flowerTexture));

			explanation = "セーブ先を選んでください";

			base.LoadContent();
		}

		protected override void UnloadContent() {
			base.UnloadContent();
		}

		protected override bool canSelect() {
			return true;
		}
		protected override bool confirmSelect() {
			return true;
		}
		protected override void setNewDes(GameTime gameTime) {
			// Reads the shared game state that is registered as a game service.
			IGameState gameState = (IGameState)Game.Services.GetService(typeof(IGameState));
			fileDesStr[selectedFileNumber] = gameState.CurrentMaxStage;
			// Days are folded into hours and sub-second parts are dropped: 1 day 2 h 3 min 4.5 s
			// is stored as 26:03:04.
			fileDesTime[selectedFileNumber] = new TimeSpan(gameState.TotalTime.Days * 24 + gameState.TotalTime.Hours
						, gameState.TotalTime.Minutes, gameState.TotalTime.Seconds);
		}
	}
}
