/*
 * Four-entry vertical map menu. Update moves a wrapping cursor through the diary, save, exit and
 * config entries on up or down input. Draw renders the background, a description per entry and a
 * highlight on the current entry. CurrentCursorPos returns the current entry as a string, and
 * UnloadContent disposes the six textures passed in.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace VellaLin
{
	public class MapMenu {
		protected Texture2D backgroundTexture;
		protected Texture2D selectedElemTexture;
		protected Texture2D selectedDiaryTexture;
		protected Texture2D selectedSaveTexture;
		protected Texture2D selectedExitTexture;
		protected Texture2D selectedConfigTexture;
		protected SpriteFont font;

		/// <summary>
		/// Update steps the cursor by adding or subtracting 1, so these values must stay
		/// contiguous, with POS_DIARY first and POS_CONFIG last.
		/// </summary>
		protected enum cursorPosition {
			POS_DIARY,
			POS_SAVE,
			POS_EXIT,
			POS_CONFIG
		}
		protected cursorPosition currentCursorPos;

		public string CurrentCursorPos {
			get {
				switch (currentCursorPos) {
				case cursorPosition.POS_DIARY:
					return "DIARY";


				case cursorPosition.POS_SAVE:
					return "SAVE";

				case cursorPosition.POS_EXIT:
					return "EXIT";

				case cursorPosition.POS_CONFIG:
					return "CONFIG";

				default:
					// Only reached if the cursor holds a value outside the four entries, which
					// Update's moves never produce.
					return "DEFAULT";
				}

			}
		}

		protected MapMenu() {
		}

		public MapMenu(Texture2D _background, Texture2D _selectedElem, Texture2D _selectedDiary, Texture2D _selectedSave, Texture2D _selectedExit, Texture2D _selectedConfig, SpriteFont _font) {

			this.backgroundTexture = _background;
			this.selectedElemTexture = _selectedElem;
			this.selectedDiaryTexture = _selectedDiary;
			this.selectedSaveTexture = _selectedSave;
			this.selectedExitTexture = _selectedExit;
			this.selectedConfigTexture = _selectedConfig;
			this.font = _font;
			this.currentCursorPos = cursorPosition.POS_DIARY;
		}

		/// <summary>
		/// Returns true only when the cursor moved and the "sel" cue played. Up is checked first,
		/// so if both inputs are set, only up applies.
		/// </summary>
		public bool Update(InputState iState, SoundBank soundSE) {
			if (iState.doUp == true) {
				if (currentCursorPos == cursorPosition.POS_DIARY) {
					currentCursorPos = cursorPosition.POS_CONFIG;
				}
				else {
					// For example, POS_SAVE (1) becomes POS_DIARY (0).
					currentCursorPos -= 1;
				}
				soundSE.PlayCue("sel");
				return true;
			}

			if (iState.doDown == true) {
				if (currentCursorPos == cursorPosition.POS_CONFIG) {
					currentCursorPos = cursorPosition.POS_DIARY;
				}
				else {
					currentCursorPos += 1;
				}
				soundSE.PlayCue("sel");
				return true;
			}

			return false;
		}

		public void Draw(SpriteBatch spriteBatch) {
			Vector2 vCommentPos;

			spriteBatch.Draw(this.backgroundTexture, new Vector2(180f, 50f), Color.White);

			string[] comments = {
									"スタンプを閲覧します.",
									"ゲームの進行を保存します.",
									"ゲームを終了します.",
									"ゲームの設定を変更します."
								};

			// Descriptions go at y 192, 302, 412 and 522, in the same order as the enum.
			vCommentPos = new Vector2(0, 192);
			for (int i = 0; i < comments.Length; i++) {
				// Right-aligns each line at x 515; a string 200 px wide starts at x 315.
				vCommentPos.X = 515 - font.MeasureString(comments[i]).X;
				spriteBatch.DrawString(font, comments[i], vCommentPos, new Color(20, 20, 20));
				vCommentPos.Y += 110;
			}

			// The highlight sits at y 50, 160, 270 or 380, also 110 apart. The shared frame is
			// drawn first and the entry-specific texture over it.
			switch (currentCursorPos) {
			case cursorPosition.POS_DIARY:
				vCommentPos = new Vector2(180f, 50f);
				spriteBatch.Draw(this.selectedElemTexture, vCommentPos, Color.White);
				spriteBatch.Draw(this.selectedDiaryTexture, vCommentPos, Color.White);
				break;


			case cursorPosition.POS_SAVE:
				vCommentPos = new Vector2(180f, 160f);
				spriteBatch.Draw(this.selectedElemTexture, vCommentPos, Color.White);
				spriteBatch.Draw(this.selectedSaveTexture, vCommentPos, Color.White);
				break;

			case cursorPosition.POS_EXIT:
				vCommentPos = new Vector2(180f, 270f);
				spriteBatch.Draw(this.selectedElemTexture, vCommentPos, Color.White);
				spriteBatch.Draw(this.selectedExitTexture, vCommentPos, Color.White);
				break;

			case cursorPosition.POS_CONFIG:
				vCommentPos = new Vector2(180f, 380f);
				spriteBatch.Draw(this.selectedElemTexture, vCommentPos, Color.White);
				spriteBatch.Draw(this.selectedConfigTexture, vCommentPos, Color.White);
				break;

			default:
				break;
			}

		}

		public void UnloadContent() {
			// Draw must not run after this call, because every texture it draws is disposed here.
			backgroundTexture.Dispose();
			selectedElemTexture.Dispose();
			selectedDiaryTexture.Dispose();
			selectedSaveTexture.Dispose();
			selectedExitTexture.Dispose();
			selectedConfigTexture.Dispose();
		}

	}
}
