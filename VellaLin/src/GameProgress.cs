/*
 * Base component for one stage of game flow. The constructor looks up IGameState from the game
 * services. Initialize samples player one's gamepad and keyboard once and clears the canEnter,
 * canPause, canUp and canDown flags for any input already held at that moment. calcProgressTime
 * measures elapsed time from its first call. Begin clears the ended flag and End sets it together
 * with a message.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace VellaLin {
	/// <summary>
	/// ゲームの進行クラスの基底クラス
	/// </summary>
	public class GameProgress : DrawableGameComponent {
		protected string gameProgressName;

		protected bool isEnded = false;     //ゲームの進行が終了したかどうか
		protected string endedMsg;          //ゲームの進行終了時に付随した文字列

		/// <summary>
		/// Stays null until calcProgressTime first runs, and that call's TotalGameTime becomes time
		/// zero.
		/// </summary>
		protected TimeSpan? progressStartTime = null;
		protected double msecProgressTime = 0.0;

		protected bool canEnter = true;
		protected bool canPause = true;
		protected bool canUp = true;
		protected bool canDown = true;

		protected IGameState gameState;

		public string GameProgressName {
			get { return gameProgressName; }
		}

		public bool IsEnded {
			get { return isEnded; }
		}

		public string EndedMsg {
			get { return endedMsg; }
		}

		/// <summary>
		/// まだ実装されていないゲームの進行
		/// </summary>
		public GameProgress(Game game)
			: base(game) {
			this.gameProgressName = "Progress to be implemented";
			// A failed lookup leaves this null, and a registered service of another type throws on
			// the cast.
			this.gameState = (IGameState)(base.Game.Services.GetService(typeof(IGameState)));
		}

		/// <summary>
		/// コンポーネントの初期化
		/// </summary>
		public override void Initialize() {
			InputState iState = new InputState(GamePad.GetState(PlayerIndex.One), Keyboard.GetState(PlayerIndex.One));
			if (iState.doEnter == true) this.canEnter = false;
			if (iState.doPause == true) this.canPause = false;
			if (iState.doUp == true) this.canUp = false;
			if (iState.doDown == true) this.canDown = false;
			base.Initialize();
		}

		/// <summary>
		/// ゲームの進行してからの経過時間を計算
		/// </summary>
		public void calcProgressTime(GameTime gameTime) {
			if (progressStartTime == null) {
				progressStartTime = gameTime.TotalGameTime;
			}
			// If the first call comes at 5000 ms, the start is 5000 and the result is 0. A later
			// call at 5250 ms gives 250.
			this.msecProgressTime = gameTime.TotalGameTime.TotalMilliseconds - progressStartTime.Value.TotalMilliseconds;
		}

		/// <summary>
		/// ゲームの進行を開始する
		/// </summary>
		public virtual void Begin() {
			// This resets neither progressStartTime nor endedMsg, so elapsed time still counts
			// from the first calcProgressTime call.
			isEnded = false;
		}

		/// <summary>
		/// ゲームの進行を終了する
		/// </summary>
		public virtual void End(string msg) {
			isEnded = true;
			this.endedMsg = msg;
		}

	}
}
