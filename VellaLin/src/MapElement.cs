/*
 * Pairs a stage identifier with a screen position and a texture for the stage name. These are set
 * by the public constructor and exposed through read-only properties. The protected constructor
 * leaves them at their default values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VellaLin
{
	public class MapElement {
		protected string stage;
		protected Vector2 position;
		protected Texture2D stageNameTexture;

		public string Stage {
			get {
				return stage;
			}
		}

		public Vector2 Position {
			get {
				return position;
			}
		}

		public Texture2D StageNameTexture {
			get {
				return stageNameTexture;
			}
		}

		protected MapElement() {
		}

		public MapElement(string _stage, Vector2 _position, Texture2D _stageNameTexture) {

			this.stage = _stage;
			this.position = _position;
			this.stageNameTexture = _stageNameTexture;

		}

	}

}
