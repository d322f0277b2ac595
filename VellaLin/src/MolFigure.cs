/*
 * Builds and animates one character portrait out of layered texture parts. LoadContent loads each
 * texture, wraps it in a TextureElem and links the elems into a tree rooted at hat_back, then sets
 * base positions and rotation pivots. The _setFace*, _setMouth* and _setBeh* overrides install
 * per-frame delegates on those elems: CalcVisible picks which face or mouth layer shows, and
 * CalcRad and CalcPosition drive sway, tilts and jiggle, each from the elapsed milliseconds.
 * Blinking, talking, body drift and nodding step through cyclic tables of millisecond intervals,
 * keeping their current index and cycle start in instance fields that several delegates share.
 * Timed behaviours measure from behStartTime and stop at endTime, and the *EndTime overrides
 * report how long each state lasts.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VellaLin {
		/// <summary>
		/// MOLさんを作ります。
		/// </summary>
		public class MolFigure : CharactorFigure {

				/// <summary>
				/// Open-eye gap in ms between blinks. The blink delegates step through the eight
				/// entries in order and wrap to index 0, so one round of eight blinks takes 19,500
				/// + 8 × 120 = 20,460 ms.
				/// </summary>
				protected static double[] blinkFreq = { 2000d, 3500d, 2500d, 2000d, 3000d, 3500d, 1000d, 2000d };
				/// <summary>
				/// Length of one blink in ms. The blink delegates cut it into fifths: the
				/// half-closed layer shows for 0–24 ms and 96–120 ms, and the closed layer for
				/// 24–96 ms.
				/// </summary>
				protected static double blinkLength = 120d;

				/// <summary>
				/// Closed-mouth pause in ms after each open-and-close sweep while talking. It is
				/// indexed by currentMouthOpenFreq and wraps after 11 entries; a 0 entry means the
				/// next sweep starts as soon as the previous one ends.
				/// </summary>
				protected static double[] mouthOpenFreq = { 100d, 200d, 100d, 0d, 100d, 200d, 10d, 150d, 0d, 100d, 50d };
				/// <summary>
				/// Runs in parallel with mouthOpenFreq: true picks the deep sweep through the fully
				/// open layer (120 × 2 + 150 = 390 ms), and false picks the shallow sweep (350 ms),
				/// which never shows talk3. One index reads both arrays, so they must keep the same
				/// length.
				/// </summary>
				protected static bool[] mouthOpenDepth = { false, false, true, false, false, false, false, true, true, false, false };
				/// <summary>
				/// Length of the shallow sweep, cut into sevenths: half-open 0–100 ms, mid-open
				/// 100–250 ms, half-open again 250–350 ms.
				/// </summary>
				protected static double mouthOpenLength2_f = 350d;
				/// <summary>
				/// Time a deep sweep spends passing through the two half-open layers, 60 ms each. A
				/// deep sweep uses this once while opening and once while closing.
				/// </summary>
				protected static double mouthOpenLength2_t = 120d;
				/// <summary>
				/// How long the fully open layer stays up in a deep sweep: from 120 to 270 ms after
				/// the sweep starts.
				/// </summary>
				protected static double mouthOpenLength3 = 150d;

				/// <summary>
				/// Length in ms of each horizontal drift segment used by calcBodyWig; the segment
				/// index wraps after six entries.
				/// </summary>
				protected static double[] bodyWigFreqWidth = { 2000d, 1500d, 2500d, 2000d, 3000d, 2500d };
				/// <summary>
				/// Pixels the root moves along X over the matching segment. The entries sum to 0,
				/// so after all six segments the drift is back where it began, and wrapping to
				/// index 0 causes no jump.
				/// </summary>
				protected static int[] bodyWigWidthWidth = { 1, -2, 1, -1, 2, -1 };
				/// <summary>
				/// Length in ms of each vertical drift segment. It has its own index, separate from
				/// the horizontal table, so the two directions drift out of step.
				/// </summary>
				protected static double[] bodyWigFreqHeight = { 1500d, 1000d, 1500d, 800d, 1500d, 900d };
				/// <summary>
				/// Pixels moved along Y per segment. Like the X table, these sum to 0 (2 − 2 + 1 −
				/// 2 + 2 − 1).
				/// </summary>
				protected static int[] bodyWigWidthHeight = { 2, -2, 1, -2, 2, -1 };

				/// <summary>
				/// Period in ms of the idle arm sway in _setBehNotMove.
				/// </summary>
				protected static double armDur = 1500d;
				/// <summary>
				/// Period in ms of the idle hat sway. _setBehCock and _setBehReWonder fall back to
				/// this same sway formula once their timed motion ends.
				/// </summary>
				protected static double headDur = 3000d;
				/// <summary>
				/// Period in ms shared by both idle hair sways. The front hair and the back hair
				/// use phase offsets of 2 rad and 1.5 rad, so they do not peak together.
				/// </summary>
				protected static double backHairDur = 2000d;
				/// <summary>
				/// Length in ms of the head tilt in _setBehCock; the tilt angle peaks halfway, at
				/// 750 ms.
				/// </summary>
				protected static double headCockDur = 1500d;
				/// <summary>
				/// Nod timing, read in pairs: even index is the nod length, odd index is the pause
				/// after it. The pairs are (1000,100), (1000,100), (1500,1000), (800,100) and
				/// (600,2000). The index moves by 2 and wraps after the last pair, so the array
				/// length must stay even.
				/// </summary>
				protected static double[] feedbackFreq = { 1000d, 100d, 1000d, 100d, 1500d, 1000d, 800d, 100d, 600d, 2000d };
				/// <summary>
				/// Peak nod angle in radians for each pair of feedbackFreq, read at
				/// currentFeedbackFreq / 2. It needs one entry per pair, five here.
				/// </summary>
				protected static double[] feedbackWidth = { 0.03d, 0.01d, 0.02d, 0.02d, 0.01d };
				/// <summary>
				/// Time in ms for the wonder tilt to ease in, in _setBehWonder, or to ease back
				/// out, in _setBehReWonder.
				/// </summary>
				protected static double wonderDur = 2000d;
				/// <summary>
				/// Tilt in radians that the hat holds in _setBehWonder. The left and right front
				/// hairs follow with 0.9 and 0.1 of it.
				/// </summary>
				protected static double wonderWidth = 0.2d;

				/// <summary>
				/// Period in ms of the body bounce in calcBodyWigInLaugh: up for 250 ms, then down
				/// for 250 ms.
				/// </summary>
				protected static double laughWigDur = 500d;
				/// <summary>
				/// Peak of the body bounce in pixels.
				/// </summary>
				protected static double laughWigHeight = 0.3d;
				/// <summary>
				/// Period in ms of the head sawtooth in calcHeadWigInLaugh.
				/// </summary>
				protected static double laughHeadWigDur = 600d;
				/// <summary>
				/// Half the span of the head sawtooth in pixels; the offset runs from −0.3 to +0.3
				/// in each period.
				/// </summary>
				protected static double laughHeadWigHeight = 0.3d;

				// 顔
				protected TextureElem face_neutral1;			// 真顔（まばたきOFF）
				protected TextureElem face_neutral2;			// 真顔（まばたきON途中）
				protected TextureElem face_neutral3;			// 真顔（まばたきON）
				protected TextureElem face_smile;					// 真顔にっこり
				protected TextureElem face_doubtful;				// 不審顔（まばたきOFF）
				protected TextureElem face_doubtful2;				// 不審顔（まばたきON途中）
				protected TextureElem face_doubtful3;				// 不審顔（まばたきON）
				protected TextureElem face_surprize;				// 驚き
				protected TextureElem face_lookaway;	// そっぽ向き
				protected TextureElem face_lookaway2;	// そっぽ向き（途中）
				protected TextureElem face_lookaway3;// そっぽ向き（まばたき）

				/// <summary>
				/// Also serves as the resting layer between sweeps in the MOUTH_TALK talk mode, and
				/// is the layer shown by _setMouthLaugh.
				/// </summary>
				protected TextureElem mouth_close;			// 口を閉じた

				protected TextureElem mouth_talk2_1;		// 「あ」
				protected TextureElem mouth_talk2_2;		// 「あ」（途中）
				protected TextureElem mouth_talk3;		// 「あ」（最大）

				
				/// <summary>
				/// Resting layer between sweeps in the MOUTH_TALK_CLAMP talk mode.
				/// </summary>
				protected TextureElem mouth_clamp;		// からかい

				/// <summary>
				/// Resting layer between sweeps in MOUTH_TALK_WONDER, and the only layer
				/// _setMouthSurprize shows.
				/// </summary>
				protected TextureElem mouth_wonder;		// 口空け（0）
				protected TextureElem mouth_wonder2_1;		// 口空け（1）
				protected TextureElem mouth_wonder2_2;		// 口空け（途中）
				/// <summary>
				/// Fully open layer of the wonder set; _setMouthWonder shows only this one.
				/// </summary>
				protected TextureElem mouth_wonder3;		// 口空け（最大）

				// あたま　髪・帽子　入り組んでいるので注意する
				protected TextureElem head;					// 頭・・・
				/// <summary>
				/// Each face method turns the nose on alongside its face layer, and initFace hides
				/// it.
				/// </summary>
				protected TextureElem nose;					// 鼻
				protected TextureElem hair_follow_right;	// 追従前髪
				protected TextureElem hair_follow_left;		// もっと追従前髪
				protected TextureElem hair_back;			// 後ろ髪
				protected TextureElem hat_follow;			// 帽子の羽
				/// <summary>
				/// Root of the elem tree (baseTextureElem). Every other elem is attached somewhere
				/// beneath it.
				/// </summary>
				protected TextureElem hat_back;				// 帽子・・・

				// 腕　身体
				protected TextureElem body;				// 身体
				protected TextureElem arm_left_neutral;			// 左腕
				/// <summary>
				/// Parent of body in the tree, so the body and the left arm hang from the right arm
				/// rather than directly from the hat.
				/// </summary>
				protected TextureElem arm_right_neutral;			// 右腕

				// Share
				protected Texture2D tx_face_neutral1;			// 真顔（まばたきOFF）
				protected Texture2D tx_face_neutral2;			// 真顔（まばたきON途中）
				protected Texture2D tx_face_neutral3;			// 真顔（まばたきON）
				protected Texture2D tx_face_smile;					// 真顔にっこり
				protected Texture2D tx_face_doubtful;				// 不審顔（まばたきOFF）
				protected Texture2D tx_face_doubtful2;				// 不審顔（まばたきON途中）
				protected Texture2D tx_face_doubtful3;				// 不審顔（まばたきON）
				protected Texture2D tx_face_surprize;				// 驚き
				protected Texture2D tx_face_lookaway;	// そっぽ向き
				protected Texture2D tx_face_lookaway2;	// そっぽ向き（途中）
				protected Texture2D tx_face_lookaway3;// そっぽ向き（まばたき）

				protected Texture2D tx_mouth_close;			// 口を閉じた

				protected Texture2D tx_mouth_talk2_1;		// 「あ」
				protected Texture2D tx_mouth_talk2_2;		// 「あ」（途中）
				protected Texture2D tx_mouth_talk3;		// 「あ」（最大）

				
				protected Texture2D tx_mouth_clamp;		// からかい

				protected Texture2D tx_mouth_wonder;		// 口空け（0）
				protected Texture2D tx_mouth_wonder2_1;		// 口空け（1）
				protected Texture2D tx_mouth_wonder2_2;		// 口空け（途中）
				protected Texture2D tx_mouth_wonder3;		// 口空け（最大）

				// あたま　髪・帽子　入り組んでいるので注意する
				protected Texture2D tx_head;					// 頭・・・
				protected Texture2D tx_nose;					// 鼻
				protected Texture2D tx_hair_follow_right;	// 追従前髪
				protected Texture2D tx_hair_follow_left;		// もっと追従前髪
				protected Texture2D tx_hair_back;			// 後ろ髪
				protected Texture2D tx_hat_follow;			// 帽子の羽
				protected Texture2D tx_hat_back;				// 帽子・・・

				// 腕　身体
				protected Texture2D tx_body;				// 身体
				protected Texture2D tx_arm_right_neutral;			// 右腕
				protected Texture2D tx_arm_left_neutral;			// 左腕

				// アニメーションの状態
				protected int currentBlinkFreq;
				/// <summary>
				/// Start time of the current blink cycle, with currentBlinkFreq as its gap index.
				/// It stays null until a blink delegate runs, which then seeds it with that frame's
				/// time. Every face method shares it, so switching faces continues the blink phase
				/// instead of restarting it.
				/// </summary>
				protected double? blinkTime;
				/// <summary>
				/// Index into mouthOpenFreq and mouthOpenDepth for the current talk sweep. Only the
				/// resting layer's delegate advances it; the constructor leaves it at 0.
				/// </summary>
				protected int currentMouthOpenFreq;
				/// <summary>
				/// Start of the current talk sweep. Whichever talk delegate runs first seeds it,
				/// and all four then measure from it.
				/// </summary>
				protected double? mouthOpenTime;
				/// <summary>
				/// Current horizontal drift segment; calcBodyWig advances it.
				/// </summary>
				protected int currentBodyWigFreqWidth;
				/// <summary>
				/// Start time of the current horizontal drift segment; null until calcBodyWig first
				/// runs.
				/// </summary>
				protected double? bodyWigTimeWidth;
				/// <summary>
				/// Current vertical drift segment, advanced separately from the horizontal one.
				/// </summary>
				protected int currentBodyWigFreqHeight;
				/// <summary>
				/// Start time of the current vertical drift segment.
				/// </summary>
				protected double? bodyWigTimeHeight;
				/// <summary>
				/// Start of the current nod pair. The hat delegate in _setBehFeedback seeds it; it
				/// starts null and nothing here clears it.
				/// </summary>
				protected double? feedbackTime;
				/// <summary>
				/// Even index of the current nod pair in feedbackFreq: 0, 2, 4, 6 or 8.
				/// </summary>
				protected int currentFeedbackFreq;

				/// <summary>
				/// Calls only the base constructor. It sets no character name and leaves every
				/// animation field at its default of 0 or null.
				/// </summary>
				protected MolFigure() : base() { }

				/// <summary>
				/// MOLさんのフィギュアを構築します。
				/// </summary>
				/// <param name="_game">フィギュアを保持しているゲーム</param>
				public MolFigure(Game _game) : base(_game) {
						// Sets the character name and clears the blink and drift state, so the
						// first frame seeds fresh cycle start times. The mouth and nod fields are
						// not set here and keep their defaults.
						charactorName = "mol";
						this.currentBlinkFreq = 0;
						this.blinkTime = null;
						this.currentBodyWigFreqWidth = 0;
						this.bodyWigTimeWidth = null;
						this.currentBodyWigFreqHeight = 0;
						this.bodyWigTimeHeight = null;
				}

				/// <summary>
				/// コンテンツを読み込む
				/// </summary>
				protected override void LoadContent() {
				
						// テクスチャをロード ーー 顔
						tx_face_neutral1 = game.Content.Load<Texture2D>("conversation/mol/mol_face_neutral1");
						// Loads each texture by asset name through the game's ContentManager. All
						// loads happen before any TextureElem is built below, because each elem
						// wraps an already loaded texture.
						tx_face_neutral2 = game.Content.Load<Texture2D>("conversation/mol/mol_face_neutral2");
						tx_face_neutral3 = game.Content.Load<Texture2D>("conversation/mol/mol_face_neutral3");
						tx_face_smile = game.Content.Load<Texture2D>("conversation/mol/mol_face_smile");
						tx_face_doubtful = game.Content.Load<Texture2D>("conversation/mol/mol_face_doubtful");
						tx_face_doubtful2 = game.Content.Load<Texture2D>("conversation/mol/mol_face_doubtful2");
						tx_face_doubtful3 = game.Content.Load<Texture2D>("conversation/mol/mol_face_doubtful3");
						tx_face_surprize = game.Content.Load<Texture2D>("conversation/mol/mol_face_surprize");
						tx_face_lookaway = game.Content.Load<Texture2D>("conversation/mol/mol_face_lookaway");
						tx_face_lookaway2 = game.Content.Load<Texture2D>("conversation/mol/mol_face_lookaway2");
						tx_face_lookaway3 = game.Content.Load<Texture2D>("conversation/mol/mol_face_lookaway3");
						// テクスチャをロード ーー 口
						tx_mouth_close = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_close");
						// The mouth assets form three interchangeable sets (plain talk, clamp,
						// wonder); _setMouthTalk chooses among them.
						tx_mouth_talk2_1 = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_talk2_1");
						tx_mouth_talk2_2 = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_talk2_2");
						tx_mouth_talk3 = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_talk3");
						tx_mouth_clamp = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_clamp");
						tx_mouth_wonder = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_wonder");
						tx_mouth_wonder2_1 = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_wonder2_1");
						tx_mouth_wonder2_2 = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_wonder2_2");
						tx_mouth_wonder3 = game.Content.Load<Texture2D>("conversation/mol/mol_mouth_wonder3");
						// テクスチャをロード ーー 身体
						tx_head = game.Content.Load<Texture2D>("conversation/mol/mol_head");
						tx_hat_back = game.Content.Load<Texture2D>("conversation/mol/mol_hat_back");
						tx_hat_follow = game.Content.Load<Texture2D>("conversation/mol/mol_hat_follow");
						tx_nose = game.Content.Load<Texture2D>("conversation/mol/mol_nose");
						tx_hair_follow_right = game.Content.Load<Texture2D>("conversation/mol/mol_hair_follow_right");
						tx_hair_follow_left = game.Content.Load<Texture2D>("conversation/mol/mol_hair_follow_left");
						tx_hair_back = game.Content.Load<Texture2D>("conversation/mol/mol_hair_back");
						tx_body = game.Content.Load<Texture2D>("conversation/mol/mol_body");
						tx_arm_left_neutral = game.Content.Load<Texture2D>("conversation/mol/mol_arm_left");
						tx_arm_right_neutral = game.Content.Load<Texture2D>("conversation/mol/mol_arm_right");

						// ロードしたテクスチャから、テクスチャ要素を作る

						// 顔

						face_neutral1 = new TextureElem(tx_face_neutral1);
						// One TextureElem per texture. Each elem carries its own visibility,
						// rotation and position delegates, which the set methods below replace.
						face_neutral2 = new TextureElem(tx_face_neutral2);
						face_neutral3 = new TextureElem(tx_face_neutral3);
						face_smile = new TextureElem(tx_face_smile);
						face_doubtful = new TextureElem(tx_face_doubtful);
						face_doubtful2 = new TextureElem(tx_face_doubtful2);
						face_doubtful3 = new TextureElem(tx_face_doubtful3);
						face_surprize = new TextureElem(tx_face_surprize);
						face_lookaway = new TextureElem(tx_face_lookaway);
						face_lookaway2 = new TextureElem(tx_face_lookaway2);
						face_lookaway3 = new TextureElem(tx_face_lookaway3);

						// 口
						mouth_close = new TextureElem(tx_mouth_close);
						mouth_talk2_1 = new TextureElem(tx_mouth_talk2_1);
						mouth_talk2_2 = new TextureElem(tx_mouth_talk2_2);
						mouth_talk3 = new TextureElem(tx_mouth_talk3);

						mouth_clamp = new TextureElem(tx_mouth_clamp);

						mouth_wonder = new TextureElem(tx_mouth_wonder);
						mouth_wonder2_1 = new TextureElem(tx_mouth_wonder2_1);
						mouth_wonder2_2 = new TextureElem(tx_mouth_wonder2_2);
						mouth_wonder3 = new TextureElem(tx_mouth_wonder3);
						
						// 身体
						head = new TextureElem(tx_head);
						nose = new TextureElem(tx_nose);
						hair_follow_right = new TextureElem(tx_hair_follow_right);
						hair_follow_left = new TextureElem(tx_hair_follow_left);
						hair_back = new TextureElem(tx_hair_back);
						hat_follow = new TextureElem(tx_hat_follow);
						hat_back = new TextureElem(tx_hat_back);

						// 腕　身体
						body = new TextureElem(tx_body);
						arm_left_neutral = new TextureElem(tx_arm_left_neutral);
						arm_right_neutral = new TextureElem(tx_arm_right_neutral);

						// 親子関係を構築する

						// 基点となるTextureElemを指定しておく。
						baseTextureElem = hat_back;

						// ぼうし
						hat_back.AddChildElem(hair_back);
						// Children of the hat: the back hair, the right front hair, the right arm
						// (which carries the body) and the head, which carries every face, mouth
						// and remaining hair layer.
						hat_back.AddChildElem(hair_follow_right);
						hat_back.AddChildElem(arm_right_neutral); ;
						hat_back.AddChildElem(head);

						// 真顔
						head.AddChildElem(nose);
						// Every face variant is attached up front. Which one appears is decided
						// each frame by its CalcVisible delegate, not by attaching or detaching
						// elems.
						head.AddChildElem(face_neutral1);
						head.AddChildElem(face_neutral2);
						head.AddChildElem(face_neutral3);
						head.AddChildElem(face_smile);
						head.AddChildElem(face_doubtful);
						head.AddChildElem(face_doubtful2);
						head.AddChildElem(face_doubtful3);
						head.AddChildElem(face_surprize);
						head.AddChildElem(face_lookaway);
						head.AddChildElem(face_lookaway2);
						head.AddChildElem(face_lookaway3);

						// 口
						head.AddChildElem(mouth_close);
						// As with the faces, all mouth sets stay attached, and the talk delegates
						// switch between them by time.
						head.AddChildElem(mouth_talk2_1);
						head.AddChildElem(mouth_talk2_2);
						head.AddChildElem(mouth_talk3);
						
						head.AddChildElem(mouth_clamp);

						head.AddChildElem(mouth_wonder);
						head.AddChildElem(mouth_wonder2_1);
						head.AddChildElem(mouth_wonder2_2);
						head.AddChildElem(mouth_wonder3);
						
						// The left front hair and the hat feather hang from the head, whereas the
						// right front hair and the back hair hang from the hat.
						head.AddChildElem(hair_follow_left);
						head.AddChildElem(hat_follow);

						// 胴体
						arm_right_neutral.AddChildElem(body);
						body.AddChildElem(arm_left_neutral);

						// 全体に影響することを決める
						setPosition();
						// Positions and pivots are written last because they go into the elems
						// created above. The cock and wonder behaviours later overwrite several of
						// these pivots.
						setRotationOrigin();
				}

				/// <summary>
				/// すべてのフレームの真顔を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setFaceNeutral() {
						// Hides all face layers first, then installs a three-layer blink:
						// face_neutral1 (eyes open), face_neutral2 (half closed) and face_neutral3
						// (closed). All three read blinkTime and currentBlinkFreq, so together
						// they describe a single timeline.
						initFace();
						face_neutral1.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理
								if (!blinkTime.HasValue) {
										// The first call seeds the cycle start with the current
										// time. The other two blink delegates do the same, so
										// whichever runs first fixes it.
										blinkTime = msecProgressTime;
								}
								// Each cycle opens with the 120 ms blink, during which the
								// open-eye layer is hidden.
								if (msecProgressTime - blinkTime < blinkLength) {
										return false;
								}

								// The eyes then stay open for the current gap; at index 0 that is
								// 2000 ms, so the first cycle spans 0–2120 ms.
								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return true;
								}

								// Once the gap is over, this delegate alone advances the blink
								// index (wrapping after 8) and restarts the cycle at the current
								// frame, which hides the open eyes again for the next blink.
								currentBlinkFreq++;
								if (currentBlinkFreq >= blinkFreq.Length) {
										currentBlinkFreq = 0;
								}
								blinkTime = msecProgressTime;
								return false;

						};
						face_neutral2.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理  face_neutral1と同期します
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								// Half-closed layer: shown for 0–24 ms, hidden for 24–96 ms while
								// the closed layer shows, shown again for 96–120 ms, and hidden
								// during the open gap.
								if (msecProgressTime - blinkTime < blinkLength / 5) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength * 4 / 5) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return false;
								}

								// Reached only on a frame where the gap has run out but
								// face_neutral1 has not yet restarted the cycle; it answers as if
								// the next blink had already begun.
								return true;

						};
						face_neutral3.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理  face_neutral1と同期します
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								// Closed layer: shown only from 24 to 96 ms of each cycle, the
								// middle three fifths of the blink.
								if (msecProgressTime - blinkTime < blinkLength / 5) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength * 4 / 5) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return false;
								}

								// Returns true on a rollover frame that runs before face_neutral1
								// resets blinkTime.
								return true;

						};

						// The nose stays visible for as long as this face is set.
						nose.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 終わるまで表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _faceNeutralEndTime(double msecProgressTime) {
						// Returns the time it was given, unchanged. Every face and mouth end-time
						// method here does the same, unlike the cock and wonder behaviours further
						// down, which add their own duration.
						return msecProgressTime;
				}


				/// <summary>
				/// すべてのフレームの笑顔を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setFaceSmile() {
						// Shows the smile layer and the nose constantly. The smile has no blink,
						// so blinkTime and the blink index are left as they are.
						initFace();
						face_smile.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
						nose.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 終わるまで表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _faceSmileEndTime(double msecProgressTime) {
						return msecProgressTime;
				}
				/// <summary>
				/// すべてのフレームの目を閉じた顔を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setFaceClose() {
						// Shows closed eyes by reusing face_neutral3, the closed frame of the
						// neutral blink, with no timing at all.
						initFace();
						face_neutral3.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
						nose.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 終わるまで表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _faceCloseEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// すべてのフレームの不審顔を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setFaceDoubtful() {
						// Same blink scheme as _setFaceNeutral, using the doubtful layers. Because
						// the blink fields are shared, switching in from the neutral face
						// continues the current blink cycle rather than starting a new one.
						initFace();
						face_doubtful.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								if (msecProgressTime - blinkTime < blinkLength) {
										return false;
								}

								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return true;
								}

								// Advances the shared blink index and restarts the cycle, exactly
								// as face_neutral1 does in the neutral face.
								currentBlinkFreq++;
								if (currentBlinkFreq >= blinkFreq.Length) {
										currentBlinkFreq = 0;
								}
								blinkTime = msecProgressTime;
								return false;

						};
						face_doubtful2.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理  face_doubtfulと同期します
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								// Half-closed doubtful layer for the first and last fifth of the
								// blink (0–24 ms and 96–120 ms).
								if (msecProgressTime - blinkTime < blinkLength / 5) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength * 4 / 5) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return false;
								}

								return true;

						};
						face_doubtful3.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理  face_doubtfulと同期します
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								// Closed doubtful layer for 24–96 ms of each blink.
								if (msecProgressTime - blinkTime < blinkLength / 5) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength * 4 / 5) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return false;
								}

								return true;

						};
						nose.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 終わるまで表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _faceDoubtfulEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// すべてのフレームの驚き顔を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setFaceSurprize() {
						// setFaceSurprize has already run initFace, so no layer of an earlier face stays visible.
						face_surprize.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理
								if (!blinkTime.HasValue) {
										// Same cycle seeding as the other blink delegates; this
										// face has no half-closed frame.
										blinkTime = msecProgressTime;
								}
								// The surprised layer is hidden for the whole 120 ms blink and
								// shown during the gap.
								if (msecProgressTime - blinkTime < blinkLength) {
										return false;
								}

								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return true;
								}

								// Advances the shared blink index and restarts the cycle, as in
								// the neutral face.
								currentBlinkFreq++;
								if (currentBlinkFreq >= blinkFreq.Length) {
										currentBlinkFreq = 0;
								}
								blinkTime = msecProgressTime;
								return false;

						};
						// During a surprised blink, the neutral closed-eye layer stands in for the
						// full 120 ms, since no closed-eye surprised texture is loaded.
						face_neutral3.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理  face_surprizeと同期します
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								// Shown for 0–120 ms of the cycle and hidden during the gap: the
								// exact inverse of face_surprize.
								if (msecProgressTime - blinkTime < blinkLength) {
										return true;
								}

								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return false;
								}

								// Returns true on a rollover frame that runs before face_surprize
								// restarts the cycle.
								return true;

						};

						nose.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 終わるまで表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _faceSurprizeEndTime(double msecProgressTime) {
						return msecProgressTime;
				}


				/// <summary>
				/// すべてのフレームのそっぽを向いている顔を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setFaceLookAway() {
						// Blink for the look-away face, with the three look-away layers in the
						// same roles as neutral1, neutral2 and neutral3, and the same shared
						// timing.
						face_lookaway.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								if (msecProgressTime - blinkTime < blinkLength) {
										return false;
								}

								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return true;
								}

								// Advances the shared index; for example, after index 7 (2000 ms)
								// it wraps back to 0.
								currentBlinkFreq++;
								if (currentBlinkFreq >= blinkFreq.Length) {
										currentBlinkFreq = 0;
								}
								blinkTime = msecProgressTime;
								return false;

						};
						face_lookaway2.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理  face_lookawayと同期します
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								// Half-closed look-away layer for 0–24 ms and 96–120 ms.
								if (msecProgressTime - blinkTime < blinkLength / 5) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength * 4 / 5) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return false;
								}

								return true;

						};
						face_lookaway3.CalcVisible = delegate(double msecProgressTime) {
								// まばたき処理  face_lookawayと同期します
								if (!blinkTime.HasValue) {
										blinkTime = msecProgressTime;
								}
								// Closed look-away layer for 24–96 ms.
								if (msecProgressTime - blinkTime < blinkLength / 5) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength * 4 / 5) {
										return true;
								}
								if (msecProgressTime - blinkTime < blinkLength) {
										return false;
								}
								if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq]) {
										return false;
								}

								return true;

						};

						// The nose is shown with the look-away face as with every other face.
						nose.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 終わるまで表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _faceLookAwayEndTime(double msecProgressTime) {
						return msecProgressTime;
				}


				/// <summary>
				/// すべてのフレームの口を閉じた状態を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setMouthClose() {
						// Shows the closed mouth constantly; no other mouth layer's delegate is
						// changed here.
						mouth_close.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 常に表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _mouthCloseEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// すべてのフレームの口を喋っている状態を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setMouthTalk(CharactorFigure.mouth type) {
						// Starts from the plain talk set, so a mouth value the switch does not
						// match keeps the MOUTH_TALK layers. The switch only changes which elems
						// receive the four delegates below.
						TextureElem talk1 = mouth_close;
						TextureElem talk2_1 = mouth_talk2_1;
						TextureElem talk2_2 = mouth_talk2_2;
						TextureElem talk3 = mouth_talk3;

						switch (type) {
								case CharactorFigure.mouth.MOUTH_TALK:
										talk1 = mouth_close;
										talk2_1 = mouth_talk2_1;
										talk2_2 = mouth_talk2_2;
										talk3 = mouth_talk3;
										break;
								case CharactorFigure.mouth.MOUTH_TALK_CLAMP:
										// Clamp talk keeps the normal open layers and swaps only
										// the resting layer.
										talk1 = mouth_clamp;
										talk2_1 = mouth_talk2_1;
										talk2_2 = mouth_talk2_2;
										talk3 = mouth_talk3;
										break;
								case CharactorFigure.mouth.MOUTH_TALK_WONDER:
										// Wonder talk swaps all four layers for the wonder set.
										talk1 = mouth_wonder;
										talk2_1 = mouth_wonder2_1;
										talk2_2 = mouth_wonder2_2;
										talk3 = mouth_wonder3;
										break;
								default:
										break;
						}

						// Resting layer: hidden while a sweep plays, shown for the pause, then it
						// advances the sweep. Example, index 0 (shallow, pause 100): hidden 0–350
						// ms, shown 350–450 ms, next sweep from 450 ms.
						talk1.CalcVisible = delegate(double msecProgressTime) {
								double open2_length = 0;
								// Sweep length depends on the current depth flag: 120 × 2 + 150 =
								// 390 ms when deep, 350 ms when shallow.
								if (mouthOpenDepth[currentMouthOpenFreq]) {
										open2_length = mouthOpenLength2_t * 2 + mouthOpenLength3;
								} else {
										open2_length = mouthOpenLength2_f;
								}

								// Any of the four talk delegates may seed the sweep start; the
								// rest then measure from the same value.
								if (!mouthOpenTime.HasValue) {
										mouthOpenTime = msecProgressTime;
								}

								if (msecProgressTime - mouthOpenTime < open2_length) {
										return false;
								}

								if (msecProgressTime - mouthOpenTime < open2_length + mouthOpenFreq[currentMouthOpenFreq]) {
										return true;
								}

								// Only this delegate advances currentMouthOpenFreq and
								// mouthOpenTime, wrapping after 11 entries. The other three just
								// read them, so talking progresses only while this delegate is
								// installed.
								currentMouthOpenFreq++;
								if (currentMouthOpenFreq >= mouthOpenFreq.Length) {
										currentMouthOpenFreq = 0;
								}
								mouthOpenTime = msecProgressTime;
								return false;
						};

						// First half-open layer, shown at both ends of each sweep.
						talk2_1.CalcVisible = delegate(double msecProgressTime) {
								if (!mouthOpenTime.HasValue) {
										mouthOpenTime = msecProgressTime;
								}
								// Deep sweep: shown 0–60 ms while opening and 330–390 ms while
								// closing, hidden in between and during the pause.
								if (mouthOpenDepth[currentMouthOpenFreq]) {
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t / 2) {
												return true;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3 + mouthOpenLength2_t / 2) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3) {
												return true;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq]) {
												return false;
										}
										// On a rollover frame before the resting layer restarts
										// the sweep, this returns true as if the next sweep had
										// begun.
										return true;
								} else {
										// Shallow sweep: 350 × 2 / 7 = 100 and 350 × 5 / 7 = 250,
										// so this layer shows for 0–100 ms and 250–350 ms.
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 2 / 7) {
												return true;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 5 / 7) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f) {
												return true;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f + mouthOpenFreq[currentMouthOpenFreq]) {
												return false;
										}
										return true;
								}
						};

						// Second half-open layer, between the first one and the fully open one.
						talk2_2.CalcVisible = delegate(double msecProgressTime) {
								if (!mouthOpenTime.HasValue) {
										mouthOpenTime = msecProgressTime;
								}
								// Deep sweep: shown for 60–120 ms and 270–330 ms, bracketing the
								// fully open stretch.
								if (mouthOpenDepth[currentMouthOpenFreq]) {
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t / 2) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t) {
												return true;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3 + mouthOpenLength2_t / 2) {
												return true;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq]) {
												return false;
										}
										return true;
								} else {
										// Shallow sweep: shown only for 100–250 ms, the middle of
										// the sweep.
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 2 / 7) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 5 / 7) {
												return true;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f + mouthOpenFreq[currentMouthOpenFreq]) {
												return false;
										}
										return true;
								}
						};

						// Fully open layer, used only by deep sweeps.
						talk3.CalcVisible = delegate(double msecProgressTime) {
								if (!mouthOpenTime.HasValue) {
										mouthOpenTime = msecProgressTime;
								}
								if (mouthOpenDepth[currentMouthOpenFreq]) {
										// Shown for 120–270 ms of a deep sweep. Index 2 is deep,
										// so that sweep runs talk2_1, talk2_2, talk3, talk2_2,
										// talk2_1 over 390 ms, then rests for 100 ms.
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3) {
												return true;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3) {
												return false;
										}
										if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq]) {
												return false;
										}
										return true;
								} else {
										// Never shown during a shallow sweep.
										return false;
								}
						};
				}

				/// <summary>
				/// 常に表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _mouthTalkEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// すべてのフレームのからかっている様子を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setMouthClamp() {
						// Shows the teasing mouth constantly.
						mouth_clamp.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 常に表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _mouthClampEndTime(double msecProgressTime) {
						return msecProgressTime;
				}


				/// <summary>
				/// すべてのフレームの笑っている状態を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setMouthLaugh() {
						// The laughing mouth reuses the closed-mouth layer, shown constantly.
						mouth_close.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 常に表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _mouthLaughEndTime(double msecProgressTime) {
						return msecProgressTime;
				}


				/// <summary>
				/// すべてのフレームの不審にしている状態を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setMouthWonder() {
						// Shows only the fully open wonder layer, constantly.
						mouth_wonder3.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 常に表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _mouthWonderEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// すべてのフレームの驚いた状態を定義する
				/// </summary>
				/// <returns></returns>
				protected override void _setMouthSurprize() {
						// Shows the closed wonder layer, mouth_wonder, constantly.
						mouth_wonder.CalcVisible = delegate(double msecProgressTime) {
								return true;
						};
				}

				/// <summary>
				/// 常に表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _mouthSurprizeEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// すべてのフレームの、反応がない状態を定義する。
				/// </summary>
				/// <returns></returns>
				protected override void _setBehNotMove() {
						// 胴体が、左右に微振動する
						baseTextureElem.CalcPosition = delegate(Vector2 ppos, double msecProgressTime) {
								// The root drifts via calcBodyWig. Since baseTextureElem is
								// hat_back, _setBehLaugh later replaces this drift by assigning
								// hat_back.CalcPosition.
								return calcBodyWig(ppos, msecProgressTime);
						};

						// 左腕が、左右に微振動する
						arm_left_neutral.CalcRad = delegate(float pRad, double msecProgressTime) {
								// The arms sway ±0.005 rad with a 1500 ms period and opposite
								// signs, so they swing as mirror images. When t % 1500 = 0, the
								// left arm is at −0.005 and the right at +0.005.
								double rad = 0f - 0.005f * Math.Cos(2 * Math.PI * (msecProgressTime % armDur) / armDur);
								return (float)rad;
						};

						// 右腕が、左右に微振動する
						arm_right_neutral.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0.005f * Math.Cos(2 * Math.PI * (msecProgressTime % armDur) / armDur);
								return (float)rad;
						};

						// 帽子が、左右に微振動する
						hat_back.CalcRad = delegate(float pRad, double msecProgressTime) {
								// The hat sways ±0.01 rad over 3000 ms; the angle depends only on
								// time.
								double rad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
								return (float)rad;
						};

						// 前髪が、左右に微振動する
						hair_follow_right.CalcRad = delegate(float pRad, double msecProgressTime) {
								// The front hair sways ±0.007 rad over 2000 ms, offset 0.5 rad in
								// phase from the back hair below.
								double rad = -0.007f * Math.Cos(2 * Math.PI * (msecProgressTime % backHairDur) / backHairDur + 2);
								return (float)rad;
						};

						// 後ろ髪が、左右に微振動する
						hair_back.CalcRad = delegate(float pRad, double msecProgressTime) {
								// The back hair sways ±0.008 rad on the same 2000 ms period.
								double rad = -0.008f * Math.Cos(2 * Math.PI * (msecProgressTime % backHairDur) / backHairDur + 1.5);
								return (float)rad;
						};

						// 胴・・・
						body.CalcRad = delegate(float pRad, double msecProgressTime) {
								// Body rotation is held at 0 rad.
								return 0f;
						};
				}

				/// <summary>
				/// 常に表示する。
				/// </summary>
				/// <returns></returns>
				protected override double _behNotMoveEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// すべてのフレームの、首をかしげている状態（途中でフレームを終了する）を定義する。
				/// </summary>
				/// <returns></returns>
				protected override void _setBehCock() {
						// Installs the idle sway first, so every part not overridden below keeps
						// swaying. The tilt then replaces the hat, the hair and the face pivots.
						_setBehNotMove();

						// 帽子が、見上げてから戻る
						hat_back.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								// During the first 1500 ms, and not past endTime, the hat angle is
								// −0.15 × cos(π/2 × (d − 750) / 750), with d the time since
								// behStartTime: 0 at d = 0, −0.15 rad at d = 750, back to 0 at d =
								// 1500. After that it uses the idle hat sway.
								if (msecProgressTime - behStartTime < headCockDur &&  msecProgressTime <= endTime){
										rad = -0.15f * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - headCockDur / 2d) / (headCockDur / 2d));
								} else {
										// 見上げてから戻った
										rad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
								}
								return (float)rad;
						};

						// 顔パーツの回転基点を変えてやる
						face_neutral1.RotationOrigin = new Vector2(103, 90);
						// Moves the pivot of the face layers for the tilt. These values stay in
						// place after the behaviour ends, until another method sets them again.
						face_neutral2.RotationOrigin = new Vector2(103, 90);
						face_neutral3.RotationOrigin = new Vector2(103, 90);
						face_smile.RotationOrigin = new Vector2(103, 90);
						face_doubtful.RotationOrigin = new Vector2(103, 90);
						face_doubtful2.RotationOrigin = new Vector2(103, 90);
						face_doubtful3.RotationOrigin = new Vector2(103, 90);
						face_surprize.RotationOrigin = new Vector2(103, 90);
						face_lookaway.RotationOrigin = new Vector2(103, 90);
						face_lookaway2.RotationOrigin = new Vector2(103, 90);
						face_lookaway3.RotationOrigin = new Vector2(103, 90);

						// Nose pivot for the tilt.
						nose.RotationOrigin = new Vector2(97, 90);

						// Pivot shared by every mouth layer during the tilt.
						mouth_close.RotationOrigin = new Vector2(89, 90);
						mouth_talk2_1.RotationOrigin = new Vector2(89, 90);
						mouth_talk2_2.RotationOrigin = new Vector2(89, 90);
						mouth_talk3.RotationOrigin = new Vector2(89, 90);
						mouth_clamp.RotationOrigin = new Vector2(89, 90);
						mouth_wonder.RotationOrigin = new Vector2(89, 90);
						mouth_wonder2_1.RotationOrigin = new Vector2(89, 90);
						mouth_wonder2_2.RotationOrigin = new Vector2(89, 90);
						mouth_wonder3.RotationOrigin = new Vector2(89, 90);



						// New pivot for the left front hair, which follows the hat's tilt below.
						hair_follow_left.RotationOrigin = new Vector2(100, 100);

						// もう一つ前髪が。。。
						hair_follow_left.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								// The left front hair follows the hat with the same −0.15 rad
								// bump. Afterwards it returns the pRad it is given, unchanged.
								if (msecProgressTime - behStartTime < headCockDur && msecProgressTime <= endTime) {
										rad = -0.15f * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - headCockDur / 2d) / (headCockDur / 2d));
								} else {
										rad = pRad;
								}
								return (float)rad;
						};

						// 前髪がOTONARI
						hair_follow_right.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								// The right front hair gets only a 0.001 rad bump during the tilt,
								// then resumes its idle sway formula.
								if (msecProgressTime - behStartTime < headCockDur && msecProgressTime <= endTime) {
										rad = 0.001f * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - headCockDur / 2d) / (headCockDur / 2d));
								} else {
										rad = -0.007f * Math.Cos(2 * Math.PI * (msecProgressTime % backHairDur) / backHairDur + 2);
								}
								return (float)rad;
						};

						// 後ろ髪が
						hair_back.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								if (msecProgressTime - behStartTime < headCockDur && msecProgressTime <= endTime) {
										// The back hair does the same: a 0.001 rad bump, then its
										// idle sway.
										rad = 0.001f * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - headCockDur / 2d) / (headCockDur / 2d));
								} else {
										rad = -0.008f * Math.Cos(2 * Math.PI * (msecProgressTime % backHairDur) / backHairDur + 1.5);
								}
								return (float)rad;
						};

						// 後ろ髪の位置をちょっと変える
						hair_back.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
								Vector2 pos = Vector2.Zero;
								if (msecProgressTime - behStartTime < headCockDur && msecProgressTime <= endTime) {
										// During the tilt, the back hair is shifted by
										// calcBackHairMoveInCock on top of its base position.
										// Otherwise it sits at the parent position plus its base
										// position.
										pos += pPos + hair_back.BasePosition + calcBackHairMoveInCock(msecProgressTime);
								} else {
										pos = pPos + hair_back.BasePosition;
								}
								return pos;
						};
						// 基点を変える
						hair_back.RotationOrigin = new Vector2(60, 50);

						// 前髪の位置をちょっと変える
						hair_follow_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
								Vector2 pos = Vector2.Zero;
								if (msecProgressTime - behStartTime < headCockDur && msecProgressTime <= endTime) {
										// The right front hair shifts by 3/5 of the back hair's
										// offset, peaking at (−7.2, −3) at d = 750.
										pos += pPos + hair_follow_right.BasePosition + (calcBackHairMoveInCock(msecProgressTime)) * 3f / 5f;
								} else {
										pos = pPos + hair_follow_right.BasePosition;
								}
								return pos;
						};
				}

				/// <summary>
				/// 終わったと判定する処理
				/// </summary>
				/// <returns></returns>
				protected override double _behCockEndTime(double msecProgressTime) {
						// Returns the given time plus the 1500 ms tilt and 100 ms more; for
						// example, 10,000 gives 11,600.
						return msecProgressTime + headCockDur + 100;
				}

				/// <summary>
				/// すべてのフレームの、うなずいている状態（途中でフレームを終了する）を定義する。
				/// </summary>
				/// <returns></returns>
				protected override void _setBehFeedback() {
						// Idle sway first; the hat and the right front hair are then replaced with
						// a repeating nod.
						_setBehNotMove();

						// 帽子が、上下に動く
						hat_back.CalcRad = delegate(float pRad, double msecProgressTime) {
								// Seeds the pair start on first use. Setting this behaviour does
								// not clear feedbackTime, so a later nod continues the earlier
								// timing.
								if (!feedbackTime.HasValue) {
										feedbackTime = msecProgressTime;
								}
								// Once nod plus pause have passed (1000 + 100 = 1100 ms for pair
								// 0), the index steps to the next pair, wrapping from 8 to 0, and
								// the pair restarts at this frame. Because the test is >, the old
								// pair still applies at exactly 1100 ms.
								if (msecProgressTime - feedbackTime > feedbackFreq[currentFeedbackFreq] + feedbackFreq[currentFeedbackFreq + 1]) {
										currentFeedbackFreq += 2;
										if (currentFeedbackFreq >= feedbackFreq.Length) {
												currentFeedbackFreq = 0;
										}
										feedbackTime = msecProgressTime;
								}
								// During the nod the hat angle is −width × cos(π/2 × (e − n/2) /
								// (n/2)), with e the time into the pair and n its nod length. For
								// pair 0 that is 0 at e = 0, −0.03 rad at e = 500 and 0 at e =
								// 1000.
								if (msecProgressTime - feedbackTime < feedbackFreq[currentFeedbackFreq]) {
										double rad = -1 * feedbackWidth[currentFeedbackFreq / 2] * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)feedbackTime - feedbackFreq[currentFeedbackFreq] / 2d) / (feedbackFreq[currentFeedbackFreq] / 2d));
										return (float)rad;
								}
								// During the pause the hat sits level at 0 rad; this replaces the
								// idle hat sway.
								return 0f;
						};

						// 前髪が、追従して動く
						hair_follow_right.CalcRad = delegate(float pRad, double msecProgressTime) {
								// Same rollover test on the same shared fields, so whichever of
								// the two delegates runs first in a frame advances the pair, and
								// the other sees it already advanced. While feedbackTime is still
								// null, the lifted comparisons are false and this returns 0.
								if (msecProgressTime - feedbackTime > feedbackFreq[currentFeedbackFreq] + feedbackFreq[currentFeedbackFreq + 1]) {
										currentFeedbackFreq += 2;
										if (currentFeedbackFreq >= feedbackFreq.Length) {
												currentFeedbackFreq = 0;
										}
										feedbackTime = msecProgressTime;
								}
								if (msecProgressTime - feedbackTime < feedbackFreq[currentFeedbackFreq]) {
										// The hair follows at 0.2 of the hat's angle, for example
										// −0.006 rad at the peak of pair 0.
										double rad = -1 * feedbackWidth[currentFeedbackFreq / 2] * 0.2 * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)feedbackTime - feedbackFreq[currentFeedbackFreq] / 2d) / (feedbackFreq[currentFeedbackFreq] / 2d));
										return (float)rad;
								}
								return 0f;
						};
				}

				/// <summary>
				/// 常に表示する。２フレームでやる
				/// </summary>
				/// <returns></returns>
				protected override double _behFeedbackEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// すべてのフレームの、不思議がっている状態を定義する。
				/// </summary>
				/// <returns></returns>
				protected override void _setBehWonder() {
						// Idle sway first. The hat then eases into a held tilt, and the face,
						// nose, mouth and left front hair get new pivots for it.
						_setBehNotMove();

						// 帽子が、どっちに向くか
						hat_back.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0;
								if (msecProgressTime - behStartTime < wonderDur && msecProgressTime <= endTime) {
										// The angle is −0.2 × cos(π/2 × (d − 2000) / 2000): 0 at d
										// = 0, about −0.141 at d = 1000, −0.2 at d = 2000. After
										// that, or once past endTime, the hat holds −0.2 rad
										// instead of returning to the idle sway.
										rad = -1 * wonderWidth * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur);
								} else {
										rad = -1 * wonderWidth;
								}
								return (float)rad;
						};
						
						// 顔を回転する
						face_neutral1.RotationOrigin = new Vector2(65, 110);
						// These wonder pivots stay in place after the behaviour ends;
						// _setBehReWonder sets the same values.
						face_neutral2.RotationOrigin = new Vector2(65, 110);
						face_neutral3.RotationOrigin = new Vector2(65, 110);
						face_smile.RotationOrigin = new Vector2(65, 110);
						face_doubtful.RotationOrigin = new Vector2(65, 110);
						face_doubtful2.RotationOrigin = new Vector2(65, 110);
						face_doubtful3.RotationOrigin = new Vector2(65, 110);
						face_surprize.RotationOrigin = new Vector2(65, 110);
						face_lookaway.RotationOrigin = new Vector2(65, 110);
						face_lookaway2.RotationOrigin = new Vector2(65, 110);
						face_lookaway3.RotationOrigin = new Vector2(65, 110);

						nose.RotationOrigin = new Vector2(60, 127);

						mouth_close.RotationOrigin = new Vector2(68, 105);
						mouth_talk2_1.RotationOrigin = new Vector2(68, 105);
						mouth_talk2_2.RotationOrigin = new Vector2(68, 105);
						mouth_talk3.RotationOrigin = new Vector2(68, 105);
						mouth_clamp.RotationOrigin = new Vector2(68, 105);
						mouth_wonder.RotationOrigin = new Vector2(68, 105);
						mouth_wonder2_1.RotationOrigin = new Vector2(68, 105);
						mouth_wonder2_2.RotationOrigin = new Vector2(68, 105);
						mouth_wonder3.RotationOrigin = new Vector2(68, 105);
						
						// 前髪が、追従して動く
						hair_follow_left.RotationOrigin = new Vector2(75, 130);
						// The left front hair follows at 0.9 of the hat tilt, holding −0.18 rad at
						// the end.
						hair_follow_left.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								if (msecProgressTime - behStartTime < wonderDur && msecProgressTime <= endTime) {
										rad = -1 * wonderWidth * 0.9 * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur);
								} else {
										rad = -1 * wonderWidth * 0.9;
								}
								return (float)rad;
						};

						// 前髪が、追従して動く
						hair_follow_right.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								// The right front hair takes only 0.1 of the tilt, ending at −0.02
								// rad.
								if (msecProgressTime - behStartTime < wonderDur && msecProgressTime <= endTime) {
										rad = -1 * wonderWidth * 0.1 * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur);
								} else {
										rad = -1 * wonderWidth * 0.1;
								}
								return (float)rad;
						};

						// 後ろ髪の位置をすごーく変える
						hair_back.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
								// The back hair is shifted by calcBackHairMoveInWonder, which
								// keeps returning its final (−6, 5) after the ease, so the hair
								// stays displaced.
								Vector2 pos = pPos + hair_back.BasePosition;

								pos += calcBackHairMoveInWonder(msecProgressTime);

								return pos;
						};
					
						// 前髪の位置をすごーく変える
						hair_follow_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
								Vector2 pos = Vector2.Zero;
								// The right front hair takes 4/5 of that shift, ending at (−4.8,
								// 4).
								pos += pPos + hair_follow_right.BasePosition + (calcBackHairMoveInWonder(msecProgressTime)) * 4f / 5f;
								return pos;
						};

						
						
				}

				/// <summary>
				/// 終わったと判定する処理
				/// </summary>
				/// <returns></returns>
				protected override double _behWonderEndTime(double msecProgressTime) {
						// Returns the given time plus the 2000 ms ease and a 100 ms margin;
						// _behReWonderEndTime uses the same length.
						return wonderDur + msecProgressTime + 100;
				}

				/// <summary>
				/// すべてのフレームの、不思議がってから戻ってきた状態を定義する。
				/// </summary>
				/// <returns></returns>
				protected override void _setBehReWonder() {
						// Reverses _setBehWonder: the hat starts at the held −0.2 rad and eases
						// back to 0 over 2000 ms, then resumes the idle hat sway. The pivots match
						// those of _setBehWonder, so this can pick up from the wonder pose without
						// a jump.
						_setBehNotMove();

						// 帽子が、どっちに向いてからかんじ
						hat_back.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								if (msecProgressTime - behStartTime < wonderDur && msecProgressTime <= endTime) {
										// The angle is −0.2 × cos(π/2 × d / 2000): −0.2 at d = 0,
										// about −0.141 at d = 1000, 0 at d = 2000.
										rad = -1 * wonderWidth * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime) / wonderDur);
								} else {
										// 見上げてから戻った
										rad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
								}
								return (float)rad;
						};

						// 顔を回転する
						face_neutral1.RotationOrigin = new Vector2(65, 110);
						// Same pivots as _setBehWonder, so the returning tilt turns about the same
						// points.
						face_neutral2.RotationOrigin = new Vector2(65, 110);
						face_neutral3.RotationOrigin = new Vector2(65, 110);
						face_smile.RotationOrigin = new Vector2(65, 110);
						face_doubtful.RotationOrigin = new Vector2(65, 110);
						face_doubtful2.RotationOrigin = new Vector2(65, 110);
						face_doubtful3.RotationOrigin = new Vector2(65, 110);
						face_surprize.RotationOrigin = new Vector2(65, 110);
						face_lookaway.RotationOrigin = new Vector2(65, 110);
						face_lookaway2.RotationOrigin = new Vector2(65, 110);
						face_lookaway3.RotationOrigin = new Vector2(65, 110);

						nose.RotationOrigin = new Vector2(60, 127);

						mouth_close.RotationOrigin = new Vector2(68, 105);
						mouth_talk2_1.RotationOrigin = new Vector2(68, 105);
						mouth_talk2_2.RotationOrigin = new Vector2(68, 105);
						mouth_talk3.RotationOrigin = new Vector2(68, 105);
						mouth_clamp.RotationOrigin = new Vector2(68, 105);
						mouth_wonder.RotationOrigin = new Vector2(68, 105);
						mouth_wonder2_1.RotationOrigin = new Vector2(68, 105);
						mouth_wonder2_2.RotationOrigin = new Vector2(68, 105);
						mouth_wonder3.RotationOrigin = new Vector2(68, 105);

						// 前髪が、追従して動く
						hair_follow_left.RotationOrigin = new Vector2(75, 130);
						// The left front hair eases from −0.18 rad to 0, then returns the pRad it
						// is given.
						hair_follow_left.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								if (msecProgressTime - behStartTime < wonderDur && msecProgressTime <= endTime) {
										rad = -1 * wonderWidth * 0.9 * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime) / wonderDur);
								} else {
										rad = pRad;
								}
								return (float)rad;
						};

						// 前髪が、追従して動く
						hair_follow_right.CalcRad = delegate(float pRad, double msecProgressTime) {
								double rad = 0d;
								// The right front hair eases from −0.02 rad to 0, then resumes its
								// idle sway.
								if (msecProgressTime - behStartTime < wonderDur && msecProgressTime <= endTime) {
										rad = -1 * wonderWidth * 0.1 * Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime) / wonderDur);
								} else {
										rad = -0.007f * Math.Cos(2 * Math.PI * (msecProgressTime % backHairDur) / backHairDur + 2);
								}
								return (float)rad;
						};

						// 後ろ髪の位置をすごーく変える
						hair_back.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
								Vector2 pos = pPos + hair_back.BasePosition;
								// The shift from calcBackHairMoveInReWonder is added only within
								// 2000 ms of behStartTime, fading from (−6, 5) to (0, 0). After
								// that the hair sits at its base position.
								if (msecProgressTime - behStartTime < wonderDur) {
										pos += calcBackHairMoveInReWonder(msecProgressTime);
								}
								return pos;
						};

						// 前髪の位置をすごーく変える
						hair_follow_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
								Vector2 pos = pPos + hair_follow_right.BasePosition;
								if (msecProgressTime - behStartTime < wonderDur) {
										// The right front hair gets 4/5 of that fading shift.
										pos += (calcBackHairMoveInReWonder(msecProgressTime)) * 4f / 5f;
								}
								return pos;
						};


				}

				/// <summary>
				/// 終わったと判定する処理
				/// </summary>
				/// <returns></returns>
				protected override double _behReWonderEndTime(double msecProgressTime) {
						return wonderDur + msecProgressTime + 100;
				}

				/// <summary>
				/// すべてのフレームの、笑って震えている状態を定義する。
				/// </summary>
				/// <returns></returns>
				protected override void _setBehLaugh() {
						// Idle sway first; the body, the right arm and the root hat then get
						// vertical jiggle offsets, measured from behStartTime.
						_setBehNotMove();

						// 胴体が、上下に震える
						body.CalcPosition = delegate(Vector2 ppos, double msecProgressTime) {
								// The body's offset is the triangle bounce from
								// calcBodyWigInLaugh, added to the parent position and the base
								// position.
								return calcBodyWigInLaugh(ppos, msecProgressTime) + ppos + body.BasePosition;
						};

						// 右腕が、胴体が上下に震える
						arm_right_neutral.CalcPosition = delegate(Vector2 ppos, double msecProgressTime) {
								// The right arm gets the same bounce; the body is attached under
								// the right arm.
								return calcBodyWigInLaugh(ppos, msecProgressTime) + ppos + arm_right_neutral.BasePosition;
						};

						// 帽子が、胴体が上下に震える
						hat_back.CalcPosition = delegate(Vector2 ppos, double msecProgressTime) {
								// The hat is the root, so this replaces the calcBodyWig drift
								// installed by _setBehNotMove. The hat uses the head sawtooth
								// rather than the body bounce.
								return calcHeadWigInLaugh(ppos, msecProgressTime) + ppos + hat_back.BasePosition;
						};
				}

				/// <summary>
				/// 終わったと判定する処理
				/// </summary>
				/// <returns></returns>
				protected override double _behLaughEndTime(double msecProgressTime) {
						return msecProgressTime;
				}

				/// <summary>
				/// 位置を調整する。
				/// </summary>
				/// <returns></returns>
				protected override void setPosition() {
						// 顔パーツの位置調整 ---------------------------------------------------------
						face_neutral1.BasePosition = new Vector2(-7, 55);
						// Every face layer shares the same offset from the head, so the layers
						// overlap exactly and any one can take another's place.
						face_neutral2.BasePosition = new Vector2(-7, 55);
						face_neutral3.BasePosition = new Vector2(-7, 55);
						face_smile.BasePosition = new Vector2(-7, 55);
						face_doubtful.BasePosition = new Vector2(-7, 55);
						face_doubtful2.BasePosition = new Vector2(-7, 55);
						face_doubtful3.BasePosition = new Vector2(-7, 55);
						face_surprize.BasePosition = new Vector2(-7, 55);
						face_lookaway.BasePosition = new Vector2(-7, 55);
						face_lookaway2.BasePosition = new Vector2(-7, 55);
						face_lookaway3.BasePosition = new Vector2(-7, 55);

						// The mouth layers use that same offset, so every mouth set lines up with
						// every face.
						mouth_close.BasePosition = new Vector2(-7, 55);
						mouth_talk2_1.BasePosition = new Vector2(-7, 55);
						mouth_talk2_2.BasePosition = new Vector2(-7, 55);
						mouth_talk3.BasePosition = new Vector2(-7, 55);
						mouth_clamp.BasePosition = new Vector2(-7, 55);
						mouth_wonder.BasePosition = new Vector2(-7, 55);
						mouth_wonder2_1.BasePosition = new Vector2(-7, 55);
						mouth_wonder2_2.BasePosition = new Vector2(-7, 55);
						mouth_wonder3.BasePosition = new Vector2(-7, 55);

						nose.BasePosition = new Vector2(-7, 55);

						// 身体パーツの位置調整--------------------------------------------------------
						// 頭・・・
						// つなぎ目がみにくくなるので、多めに書いています。
						head.BasePosition = new Vector2(12, -21);

						// 前髪などのパーツの位置を調整する --------------------------------------------------------
						// 前髪は・・・
						hair_follow_right.BasePosition = new Vector2(5, 5);

						// もっと前髪は・・・
						hair_follow_left.BasePosition = new Vector2(-7, 15);

						// 後ろ髪は・・・
						hair_back.BasePosition = new Vector2(27, 10);

						// おりぼんは・・・
						hat_follow.BasePosition = new Vector2(-10, -9);

						// 帽子は・・・ 
						hat_back.BasePosition = new Vector2(0, 70);

						// 身体パーツの位置を調整する --------------------------------------------------------
						// 体
						body.BasePosition = new Vector2(-5, -113);
						// 左腕
						arm_left_neutral.BasePosition = new Vector2(25, 113);
						// 右腕
						arm_right_neutral.BasePosition = new Vector2(-59, 159);

				}

				/// <summary>
				/// 回転中心を調整する
				/// </summary>
				/// <returns></returns>
				protected override void setRotationOrigin() {
						// Default pivots for every part, applied from LoadContent. _setBehCock,
						// _setBehWonder and _setBehReWonder overwrite the face, nose, mouth and
						// left front hair pivots with their own.
						face_neutral1.RotationOrigin = new Vector2(81, 95);
						face_neutral2.RotationOrigin = new Vector2(81, 95);
						face_neutral3.RotationOrigin = new Vector2(81, 95);
						face_smile.RotationOrigin = new Vector2(81, 95);
						face_doubtful.RotationOrigin = new Vector2(81, 95);
						face_doubtful2.RotationOrigin = new Vector2(81, 95);
						face_doubtful3.RotationOrigin = new Vector2(81, 95);
						face_surprize.RotationOrigin = new Vector2(81, 95);
						face_lookaway.RotationOrigin = new Vector2(81, 95);
						face_lookaway2.RotationOrigin = new Vector2(81, 95);
						face_lookaway3.RotationOrigin = new Vector2(81, 95);

						// The mouth layers start with the same pivot as the faces.
						mouth_close.RotationOrigin = new Vector2(81, 95);
						mouth_talk2_1.RotationOrigin = new Vector2(81, 95);
						mouth_talk2_2.RotationOrigin = new Vector2(81, 95);
						mouth_talk3.RotationOrigin = new Vector2(81, 95);
						mouth_clamp.RotationOrigin = new Vector2(81, 95);
						mouth_wonder.RotationOrigin = new Vector2(81, 95);
						mouth_wonder2_1.RotationOrigin = new Vector2(81, 95);
						mouth_wonder2_2.RotationOrigin = new Vector2(81, 95);
						mouth_wonder3.RotationOrigin = new Vector2(81, 95);

						// The nose shares the face pivot by default.
						nose.RotationOrigin = new Vector2(81, 95);
						// 頭・・・
						head.RotationOrigin = new Vector2(78, 155);
						// The right front hair pivots near its top-left corner, (10, 10).
						hair_follow_right.RotationOrigin = new Vector2(10, 10);

						// Default pivot for the left front hair; _setBehCock and the wonder
						// behaviours replace it.
						hair_follow_left.RotationOrigin = new Vector2(80, 100);
						hair_back.RotationOrigin = new Vector2(60, 50);
						// The hat feather pivot; no behaviour here changes it.
						hat_follow.RotationOrigin = new Vector2(80, 140);
						// 帽子は・・・ 
						hat_back.RotationOrigin = new Vector2(95, 90);

						// 左腕
						arm_left_neutral.RotationOrigin = new Vector2(190, 0);
						// 右腕
						arm_right_neutral.RotationOrigin = new Vector2(95, 0);
				}

				/// <summary>
				/// 初期化。ここではFaceを指定
				/// </summary>
				protected override void initFace() {
						// Hides every face layer and the nose. _setFaceNeutral, _setFaceSmile,
						// _setFaceClose and _setFaceDoubtful call this first and then enable only
						// their own layers.
						face_neutral1.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_neutral2.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_neutral3.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_smile.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_doubtful.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_doubtful2.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_doubtful3.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_surprize.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_lookaway.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_lookaway2.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						face_lookaway3.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						nose.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};
				}

				/// <summary>
				/// 初期化。ここではMouthを指定
				/// </summary>
				protected override void initMouth() {
						// Hides all nine mouth layers, leaving a blank mouth until one mouth state
						// switches its own layers on.
						mouth_close.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						mouth_talk2_1.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};
						mouth_talk2_2.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};
						mouth_talk3.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						mouth_clamp.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};

						mouth_wonder.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};
						mouth_wonder2_1.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};
						mouth_wonder2_2.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};
						mouth_wonder3.CalcVisible = delegate(double msecProgressTime) {
								return false;
						};
				}


				/// <summary>
				/// Returns the root position for the idle drift: parent position, plus the root's
				/// base position, plus a piecewise-linear X and Y drift. Each axis walks its own
				/// table of segment lengths and pixel deltas.
				/// </summary>
				protected Vector2 calcBodyWig(Vector2 ppos, double msecProgressTime) {
						// Seeds the horizontal segment start on the first frame.
						if (!bodyWigTimeWidth.HasValue) {
								bodyWigTimeWidth = msecProgressTime;
						}
						// When the current segment has run out, moves to the next one (wrapping
						// after six) and starts it at this frame. Because the test is >, the
						// segment still applies at exactly its length.
						if (msecProgressTime - bodyWigTimeWidth > bodyWigFreqWidth[currentBodyWigFreqWidth]) {
								currentBodyWigFreqWidth++;
								if (currentBodyWigFreqWidth >= bodyWigFreqWidth.Length) {
										currentBodyWigFreqWidth = 0;
								}
								bodyWigTimeWidth = msecProgressTime;
						}
						if (!bodyWigTimeHeight.HasValue) {
								bodyWigTimeHeight = msecProgressTime;
						}
						// The vertical segments advance the same way, on their own clock.
						if (msecProgressTime - bodyWigTimeHeight > bodyWigFreqHeight[currentBodyWigFreqHeight]) {
								currentBodyWigFreqHeight++;
								if (currentBodyWigFreqHeight >= bodyWigFreqHeight.Length) {
										currentBodyWigFreqHeight = 0;
								}
								bodyWigTimeHeight = msecProgressTime;
						}

						//  基準位置を設定する
						Vector2 pos = ppos + baseTextureElem.BasePosition;

						// The offset at the start of the current segment is the sum of all earlier
						// segments' deltas. Each table sums to 0, so index 0 starts at no offset.
						Vector2 move = Vector2.Zero;

						for (int i = 0; i < currentBodyWigFreqWidth; i++) {
								move.X = move.X + bodyWigWidthWidth[i];
						}
						for (int i = 0; i < currentBodyWigFreqHeight; i++) {
								move.Y = move.Y + bodyWigWidthHeight[i];
						}

						pos += move;
						// Then interpolates within the segment. Example: X at index 2, 1250 ms
						// into its 2500 ms, gives 1 − 2 = −1 from earlier segments plus 1 × 1250 /
						// 2500 = 0.5, a drift of −0.5 px.
						pos.X = pos.X + (float)(bodyWigWidthWidth[currentBodyWigFreqWidth] * (msecProgressTime - (double)bodyWigTimeWidth) / bodyWigFreqWidth[currentBodyWigFreqWidth]);
						// Y interpolates the same way, using its own segment index and start time.
						pos.Y = pos.Y + (float)(bodyWigWidthHeight[currentBodyWigFreqHeight] * (msecProgressTime - (double)bodyWigTimeHeight) / bodyWigFreqHeight[currentBodyWigFreqHeight]);

						return pos;
				}

				protected Vector2 calcBodyWigInLaugh(Vector2 ppos, double msecProgressTime) {
						// Triangle wave measured from behStartTime: rises from 0 to 0.3 px over
						// the first 250 ms of each 500 ms period, then falls back over the next
						// 250 ms. For example, 125 ms in gives 0.15 px, and 375 ms gives 0.3 − 0.3
						// × 125 / 250 = 0.15 px.
						Vector2 pos = Vector2.Zero;
						double height = 0;
						if ((msecProgressTime - (double)behStartTime) % laughWigDur < laughWigDur / 2d) {
								height = laughWigHeight * ((msecProgressTime - (double)behStartTime) % laughWigDur) / (laughWigDur / 2d);
						} else {
								height = laughWigHeight - laughWigHeight * ((msecProgressTime - (double)behStartTime) % laughWigDur - laughWigDur / 2d) / (laughWigDur / 2d);
						}

						pos.Y = pos.Y + (float)height;
						return pos;
				}

				protected Vector2 calcHeadWigInLaugh(Vector2 ppos, double msecProgressTime) {
						// Sawtooth: −0.3 px at the start of each 600 ms period, rising linearly to
						// +0.3 px at its end, then jumping back; 300 ms in gives 0.
						Vector2 pos = Vector2.Zero;
						double height = laughHeadWigHeight * ((msecProgressTime - (double)behStartTime) % laughHeadWigDur - laughHeadWigDur / 2d) / (laughHeadWigDur / 2d);

						pos.Y = pos.Y + (float)height;
						return pos;
				}

				/// <summary>
				/// Back-hair shift for the tilt, a triangle in d, the time since behStartTime: X =
				/// −(12 − |12 (d − 750) / 750|), and Y the same with 5. It is 0 at d = 0 and d =
				/// 1500 and peaks at (−12, −5) at d = 750. Past 1500 it would turn positive, so
				/// callers use it only while d &lt; 1500.
				/// </summary>
				protected Vector2 calcBackHairMoveInCock(double msecProgressTime) {
						Vector2 pos = Vector2.Zero;
						pos.X = -(float)(12d - Math.Abs(12 * (msecProgressTime - (double)behStartTime - headCockDur / 2d) / (headCockDur / 2d)));
						pos.Y = -(float)(5d - Math.Abs(5 * (msecProgressTime - (double)behStartTime - headCockDur / 2d) / (headCockDur / 2d)));

						return pos;
				}

				protected Vector2 calcBackHairMoveInWonder(double msecProgressTime) {
						// Back-hair shift for wonder: X = −(6 − |6 (d − 2000) / 2000|) and Y = 5 −
						// |5 (d − 2000) / 2000|. It moves from (0, 0) at d = 0 through (−3, 2.5)
						// at d = 1000 to (−6, 5) at d = 2000. After the ease, or once past
						// endTime, it holds (−6, 5).
						Vector2 pos = Vector2.Zero;
						if (msecProgressTime - behStartTime < wonderDur && msecProgressTime <= endTime) {
								pos.X = -(float)(6d - Math.Abs(6 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur));
								pos.Y = (float)(5d - Math.Abs(5 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur));
						} else {
								pos.X = -6f;
								pos.Y = 5f;
						}
						return pos;
				}

				protected Vector2 calcBackHairMoveInReWonder(double msecProgressTime) {
						// Reverse of the wonder shift: X = −(6 − 6d / 2000) and Y = 5 − 5d / 2000,
						// from (−6, 5) at d = 0 through (−3, 2.5) at d = 1000 to (0, 0) at d =
						// 2000. Outside that window it returns the held (−6, 5).
						Vector2 pos = Vector2.Zero;
						if (msecProgressTime - behStartTime < wonderDur && msecProgressTime <= endTime) {
								pos.X = -(float)(6d - Math.Abs(6 * (msecProgressTime - (double)behStartTime) / wonderDur));
								pos.Y = (float)(5d - Math.Abs(5 * (msecProgressTime - (double)behStartTime) / wonderDur));
						} else {
								pos.X = -6f;
								pos.Y = 5f;
						}
						return pos;
				}

		}
}
