/*
 * Builds a talking character figure from ten textures. Each texture is wrapped in a TextureElem,
 * and the elements are linked into a tree rooted at hat_back, then given offsets and rotation
 * origins. The base class's expression and behaviour hooks are overridden to install per-element
 * delegates: visibility for the face and mouth layers, a bounce on the root position and a swing
 * on both arms. The four mouth delegates share mouthOpenTime and currentMouthOpenFreq, so together
 * they run one lip-sync cycle in which one mouth layer is visible at a time. LoadContent has to
 * run before the hooks, because they dereference the elements it creates.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VellaLin
{
	/**
	 * @brief 半神のキャラ立ち
	 */
	public class HashiraFigure : CharactorFigure
	{
		/// <summary>
		/// Parameterless constructor for subclasses; unlike the public one it passes no game to the
		/// base and leaves charactorName unset.
		/// </summary>
		protected HashiraFigure()
		{
		}

		/**
		 * @brief コンストラクタ
		 * @param _game コンテキスト
		 */
		public HashiraFigure(Game _game)
			: base(_game)
		{
			// The name matches the hashira folder used in every asset path in LoadContent.
			charactorName = "hashira";
		}

		/**
		 * @brief コンテンツ読み込みメソッド
		 * @note Game.LoadContent()で呼び出す
		 */
		protected override void LoadContent()
		{
			// テクスチャ画像の読み込み
			tx_face_neutral = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_face_neutral");
			tx_mouth_close = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_mouth_close");
			tx_mouth_talk2_1 = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_mouth_talk2_1");
			tx_mouth_talk2_2 = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_mouth_talk2_2");
			tx_mouth_talk3 = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_mouth_talk3");
			tx_hat_follow = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_hat_follow");
			tx_hat_back = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_hat_back");
			tx_body = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_body");
			tx_arm_follow_neutral = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_arm_follow");
			tx_arm_back_neutral = game.Content.Load<Texture2D>(
				"conversation/hashira/hashira_arm_back");

			// 表情差分の読み込み
			face_neutral = new TextureElem(tx_face_neutral);
			// Each wrapper takes a texture loaded above, so the loads must come first.
			mouth_close = new TextureElem(tx_mouth_close);
			mouth_talk2_1 = new TextureElem(tx_mouth_talk2_1);
			mouth_talk2_2 = new TextureElem(tx_mouth_talk2_2);
			mouth_talk3 = new TextureElem(tx_mouth_talk3);
			hat_follow = new TextureElem(tx_hat_follow);
			hat_back = new TextureElem(tx_hat_back);
			body = new TextureElem(tx_body);
			arm_follow_neutral = new TextureElem(tx_arm_follow_neutral);
			arm_back_neutral = new TextureElem(tx_arm_back_neutral);

			// 親子関係登録
			baseTextureElem = hat_back;
			// hat_back is the root and holds the back arm, body and front hat; body holds the
			// front arm, the face and all four mouth variants, whose offsets are therefore
			// relative to body.
			hat_back.AddChildElem(arm_back_neutral);
			hat_back.AddChildElem(body);
			hat_back.AddChildElem(hat_follow);
			body.AddChildElem(arm_follow_neutral);
			body.AddChildElem(face_neutral);
			body.AddChildElem(mouth_close);
			body.AddChildElem(mouth_talk2_1);
			body.AddChildElem(mouth_talk2_2);
			body.AddChildElem(mouth_talk3);

			// テクスチャ位置指定
			setPosition();
			// Both calls write to the elements created above, so they must stay after
			// construction; the bounce delegate later reads hat_back.BasePosition set here.
			setRotationOrigin();
		}

		/**
		 * @brief 通常表情入力
		 * @note 拡張クラスで再定義
		 */
		protected override void _setFaceNeutral()
		{
			// The face stays visible for every time value; initFace is the counterpart that hides
			// it.
			face_neutral.CalcVisible = delegate(double msecProgressTime)
			{
				return true;
			};
		}

		/**
		 * @brief 通常表情の終了時間取得
		 * @note 拡張クラスで再定義
		 * @param msecProgressTime シナリオの表示開始からの時間
		 * @return 通常表情の終了時間 [msec]
		 */
		protected override double _faceNeutralEndTime(double msecProgressTime)
		{
			// Returns the time it is given, so the end time equals the query time; the other
			// end-time overrides here do the same.
			return msecProgressTime;
		}

		/**
		 * @brief 口閉じ表情取得
		 * @note 拡張クラスで再定義
		 */
		protected override void _setMouthClose()
		{
			mouth_close.CalcVisible = delegate(double msecProgressTime)
			{
				return true;
			};
		}

		/**
		 * @brief 口閉じの終了時間取得
		 * @note 拡張クラスで再定義
		 * @param msecProgressTime シナリオの表示開始からの時間
		 * @return 口閉じの終了時間 [msec]
		 */
		protected override double _mouthCloseEndTime(double msecProgressTime)
		{
			return msecProgressTime;
		}

		/**
		 * @brief 口パク表情入力
		 * @note 拡張クラスで再定義
		 * @param type 口パクの種類
		 */
		protected override void _setMouthTalk(mouth type)
		{
			TextureElem mouthClose = mouth_close;
			TextureElem mouthTalk2_1 = mouth_talk2_1;
			TextureElem mouthTalk2_2 = mouth_talk2_2;
			TextureElem mouthTalk3 = mouth_talk3;
			// Every value of type, MOUTH_TALK included, leaves the four locals on the same fields,
			// so the delegates below always attach to the same elements.
			switch (type)
			{
				case mouth.MOUTH_TALK:
					mouthClose = mouth_close;
					mouthTalk2_1 = mouth_talk2_1;
					mouthTalk2_2 = mouth_talk2_2;
					mouthTalk3 = mouth_talk3;
					break;
				default:
					break;
			}
			// With depth true the open phase is 120*2+150 = 390 ms, so the closed mouth is hidden
			// for elapsed 0–390 and shown until 390+100 = 490; with depth false it shows from 350
			// to 450. Once past that point, only this delegate advances currentMouthOpenFreq
			// (wrapping at mouthOpenFreq.Length) and restarts the cycle by setting mouthOpenTime
			// to now.
			mouthClose.CalcVisible = delegate(double msecProgressTime)
			{
				// Whichever mouth delegate runs first while mouthOpenTime is null starts the cycle
				// at the current time, and the others measure from that same start.
				if (!mouthOpenTime.HasValue)
				{
					mouthOpenTime = msecProgressTime;
				}
				double mouthOpenWait = 0;
				if (mouthOpenDepth[currentMouthOpenFreq])
				{
					mouthOpenWait =
						  mouthOpenLength2_t * 2
						+ mouthOpenLength3;
				}
				else
				{
					mouthOpenWait = mouthOpenLength2_f;
				}
				// Open2_1
				if (msecProgressTime - mouthOpenTime
					< mouthOpenWait + 0)
				{
					return false;
				}
				// Close2_1
				else if (msecProgressTime - mouthOpenTime
					< mouthOpenWait + mouthOpenFreq[currentMouthOpenFreq])
				{
					return true;
				}
				else
				{
					// The same counter indexes mouthOpenDepth, so both arrays need equal length or
					// the next depth lookup goes out of range.
					currentMouthOpenFreq++;
					if (currentMouthOpenFreq
							>= mouthOpenFreq.Length)
					{
						currentMouthOpenFreq = 0;
					}
					mouthOpenTime = msecProgressTime;
					return false;
				}
			};
			// Deep cycle, elapsed ms: talk2_1 shows 0–60, talk2_2 60–120, talk3 120–270, talk2_2
			// 270–330, talk2_1 330–390, then close 390–490. Here 60 is 120/2, 270 is 120+150, and
			// 330 is 270+60. Past 490 this returns true, which lasts only until mouth_close
			// restarts the cycle.
			mouthTalk2_1.CalcVisible = delegate(double msecProgressTime)
			{
				if (!mouthOpenTime.HasValue)
				{
					mouthOpenTime = msecProgressTime;
				}
				if (mouthOpenDepth[currentMouthOpenFreq])
				{
					// Close2_1
					if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t / 2)
					{
						return true;
					}
					// Open2_1
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t)
					{
						return false;
					}
					// Close2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t + mouthOpenLength3)
					{
						return false;
					}
					// Open2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t + mouthOpenLength3
						+ mouthOpenLength2_t / 2)
					{
						return false;
					}
					// Close2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t * 2 + mouthOpenLength3)
					{
						return true;
					}
					// Open2_1
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t * 2 + mouthOpenLength3
						+ mouthOpenFreq[currentMouthOpenFreq])
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else
				{
					// Shallow cycle: 350*2/7 = 100 and 350*5/7 = 250, so talk2_1 shows 0–100 and
					// 250–350, and is hidden 100–450 apart from that.
					if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_f * 2 / 7)
					{
						return true;
					}
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_f * 5 / 7)
					{
						return false;
					}
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_f)
					{
						return true;
					}
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_f + mouthOpenFreq[currentMouthOpenFreq])
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			};
			// Deep cycle: visible 60–120 and 270–330, the segments between talk2_1 and talk3; in
			// the shallow branch below it shows only 100–250.
			mouthTalk2_2.CalcVisible = delegate(double msecProgressTime)
			{
				if (!mouthOpenTime.HasValue)
				{
					mouthOpenTime = msecProgressTime;
				}
				if (mouthOpenDepth[currentMouthOpenFreq])
				{
					// Close2_2
					if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t / 2)
					{
						return false;
					}
					// Open2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t)
					{
						return true;
					}
					// Close2_1
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t + mouthOpenLength3)
					{
						return false;
					}
					// Open2_1
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t + mouthOpenLength3
						+ mouthOpenLength2_t / 2)
					{
						return true;
					}
					// Close2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t * 2 + mouthOpenLength3)
					{
						return false;
					}
					// Open2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t * 2 + mouthOpenLength3
						+ mouthOpenFreq[currentMouthOpenFreq])
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else
				{
					if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_f * 2 / 7)
					{
						return false;
					}
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_f * 5 / 7)
					{
						return true;
					}
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_f)
					{
						return false;
					}
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_f + mouthOpenFreq[currentMouthOpenFreq])
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			};
			// Shown only in the deep cycle, from 120 to 270 ms, between the two 120 ms shallow
			// segments; with depth false it stays hidden.
			mouthTalk3.CalcVisible = delegate(double msecProgressTime)
			{
				if (!mouthOpenTime.HasValue)
				{
					mouthOpenTime = msecProgressTime;
				}
				if (mouthOpenDepth[currentMouthOpenFreq])
				{
					// Close2_2
					if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t)
					{
						return false;
					}
					// Open2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t + mouthOpenLength3)
					{
						return true;
					}
					// Close2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t * 2 + mouthOpenLength3)
					{
						return false;
					}
					// Open2_2
					else if (msecProgressTime - mouthOpenTime
						< mouthOpenLength2_t * 2 + mouthOpenLength3
						+ mouthOpenFreq[currentMouthOpenFreq])
					{
						return false;
					}
					else
					{
						return true;
					}
				}
				else
				{
					return false;
				}
			};
		}

		/**
		 * @brief 口パクの終了時間取得
		 * @note 拡張クラスで再定義
		 * @param msecProgressTime シナリオの表示開始からの時間
		 * @return 口パクの終了時間 [msec]
		 */
		protected override double _mouthTalkEndTime(double msecProgressTime)
		{
			return msecProgressTime;
		}

		/**
		 * @brief 通常の入力
		 * @note 拡張クラスで再定義
		 */
		protected override void _setBehNotMove()
		{
		}

		/**
		 * @brief 通常の終了時間取得
		 * @note 拡張クラスで再定義
		 * @param msecProgressTime シナリオの表示開始からの時間
		 * @return 通常の終了時間 [msec]
		 */
		protected override double _behNotMoveEndTime(double msecProgressTime)
		{
			return msecProgressTime;
		}

		/**
		 * @brief ゆらゆら入力
		 * @note 拡張クラスで再定義
		 */
		protected override void _setBehWonder()
		{
			// Adds a triangle wave of amplitude wonderHeight and period wonderFerq to the parent
			// position plus this element's offset. With 150 ms and 10, the phase (time since
			// behStartTime mod 150) splits into 37.5 ms quarters: Y goes 0→10, back to 0, 0→−10,
			// then back to 0. For example, phase 50 falls in the second quarter, so Y +=
			// (75−50)*10/37.5 ≈ 6.67.
			hat_back.CalcPosition = delegate(Vector2 pPos, double msecProgressTime)
			{
				Vector2 pos = pPos + hat_back.BasePosition;
				if ((msecProgressTime - behStartTime) % wonderFerq
					   < wonderFerq / 4)
				{
					pos.Y += (float)(wonderHeight
						* ((msecProgressTime - behStartTime) % wonderFerq)
						/ (wonderFerq / 4));
				}
				else
					if ((msecProgressTime - behStartTime) % wonderFerq
						< wonderFerq * 2 / 4)
					{
						pos.Y += (float)((wonderFerq * 2 / 4
							- (msecProgressTime - behStartTime) % wonderFerq)
							* wonderHeight
							/ (wonderFerq / 4));
					}
					else
						if ((msecProgressTime - behStartTime) % wonderFerq
							< wonderFerq * 3 / 4)
						{
							pos.Y -= (float)(wonderHeight
								- (wonderFerq * 3 / 4
								- (msecProgressTime - behStartTime) % wonderFerq)
								* wonderHeight
								/ (wonderFerq / 4));
						}
						else
						{
							pos.Y -= (float)(wonderHeight * (
								wonderFerq
								- (msecProgressTime - behStartTime) % wonderFerq)
								/ (wonderFerq / 4));
						}
				return pos;
			};
		}

		/**
		 * @brief ゆらゆらの終了時間取得
		 * @note 拡張クラスで再定義
		 * @param msecProgressTime シナリオの表示開始からの時間
		 * @return ゆらゆらの終了時間 [msec]
		 */
		protected override double _behWonderEndTime(double msecProgressTime)
		{
			return msecProgressTime;
		}

		/**
		 * @brief カクカク入力
		 * @note 拡張クラスで再定義
		 */
		protected override void _setBehLaugh()
		{
			// Returns −laughWidth*cos(π/2*(e−50)/50), where e is the ms since behStartTime: a 200
			// ms cosine that is 0 at e=0, −0.05 at 50, 0 at 100 and +0.05 at 150. pRad is not
			// used. behStartTime must hold a value, since .Value throws InvalidOperationException
			// on null.
			arm_follow_neutral.CalcRad = delegate(float pRad, double msecProgressTime)
			{
				return (float)(-laughWidth
					* Math.Cos(Math.PI / 2
						* (msecProgressTime - behStartTime.Value - laughFreq / 2)
						/ (laughFreq / 2)));
			};
			// Same formula as the front arm, so both arms swing in phase, each with its own origin
			// from setRotationOrigin.
			arm_back_neutral.CalcRad = delegate(float pRad, double msecProgressTime)
			{
				return (float)(-laughWidth
					* Math.Cos(Math.PI / 2
						* (msecProgressTime - behStartTime.Value - laughFreq / 2)
						/ (laughFreq / 2)));
			};
		}

		/**
		 * @brief カクカクの終了時間取得
		 * @note 拡張クラスで再定義
		 * @param msecProgressTime シナリオの表示開始からの時間
		 * @return カクカクの終了時間 [msec]
		 */
		protected override double _behLaughEndTime(double msecProgressTime)
		{
			return msecProgressTime;
		}

		/**
		 * @brief テクスチャ位置指定
		 * @note 拡張クラスで再定義
		 */
		protected override void setPosition()
		{
			// 親に対した座標差分なので、現在位置表示時の親からの位置に変更
			face_neutral.BasePosition = new Vector2(48, 96);
			// All face and mouth layers share (48, 96) under body, so they overlap exactly and
			// only the visibility delegates decide which mouth shows.
			mouth_close.BasePosition = new Vector2(48, 96);
			mouth_talk2_1.BasePosition = new Vector2(48, 96);
			mouth_talk2_2.BasePosition = new Vector2(48, 96);
			mouth_talk3.BasePosition = new Vector2(48, 96);
			hat_follow.BasePosition = new Vector2(-50, -150);
			hat_back.BasePosition = new Vector2(0, 0);
			body.BasePosition = new Vector2(-16, 0);
			arm_follow_neutral.BasePosition = new Vector2(-155, 267);
			arm_back_neutral.BasePosition = new Vector2(-52, 380);
		}

		/**
		 * @brief 回転の支点調整
		 * @note 拡張クラスで再定義
		 */
		protected override void setRotationOrigin()
		{
			// Origins for the two arms, the only elements whose CalcRad is set in this class.
			arm_follow_neutral.RotationOrigin = new Vector2(270, 140);
			arm_back_neutral.RotationOrigin = new Vector2(200, 50);
		}

		/**
		 * @brief 表情すべてを非表示
		 * @note 拡張クラスで再定義
		 */
		protected override void initFace()
		{
			// Replaces the always-visible delegate from _setFaceNeutral with one that hides the
			// face at every time.
			face_neutral.CalcVisible = delegate(double msecProgressTime)
			{
				return false;
			};
		}

		/**
		 * @brief 口がすべてを非表示
		 * @note 拡張クラスで再定義
		 */
		protected override void initMouth()
		{
			// Replaces all four mouth delegates, the lip-sync ones included, so no mouth layer
			// shows; mouthOpenTime and currentMouthOpenFreq are left unchanged.
			mouth_close.CalcVisible = delegate(double msecProgressTime)
			{
				return false;
			};
			mouth_talk2_1.CalcVisible = delegate(double msecProgressTime)
			{
				return false;
			};
			mouth_talk2_2.CalcVisible = delegate(double msecProgressTime)
			{
				return false;
			};
			mouth_talk3.CalcVisible = delegate(double msecProgressTime)
			{
				return false;
			};
		}

		// TextureElem

		protected TextureElem face_neutral;

		/// <summary>
		/// Driven together with the three talk elements below by the shared lip-sync state in
		/// _setMouthTalk.
		/// </summary>
		protected TextureElem mouth_close;

		protected TextureElem mouth_talk2_1;

		protected TextureElem mouth_talk2_2;

		protected TextureElem mouth_talk3;

		protected TextureElem hat_follow;

		/// <summary>
		/// Root of the tree and baseTextureElem; the bounce from _setBehWonder is applied to its
		/// position.
		/// </summary>
		protected TextureElem hat_back;

		/// <summary>
		/// Parent of the front arm, the face and every mouth layer.
		/// </summary>
		protected TextureElem body;

		/// <summary>
		/// Its rotation comes from _setBehLaugh, about the origin (270, 140).
		/// </summary>
		protected TextureElem arm_follow_neutral;

		protected TextureElem arm_back_neutral;

		// テクスチャ

		protected Texture2D tx_face_neutral;

		protected Texture2D tx_mouth_close;

		protected Texture2D tx_mouth_talk2_1;

		protected Texture2D tx_mouth_talk2_2;

		protected Texture2D tx_mouth_talk3;

		protected Texture2D tx_hat_follow;

		protected Texture2D tx_hat_back;

		protected Texture2D tx_body;

		protected Texture2D tx_arm_follow_neutral;

		protected Texture2D tx_arm_back_neutral;

		// 口開閉枠情報

		// 口開閉周期配列
		protected static double[] mouthOpenFreq = new double[1]{100
				};

		// 口開閉周期配列の何番目か
		protected int currentMouthOpenFreq;

		// 口開閉深さ配列
		// 大きく開くならtrue e.g.あ
		// 小さく開くならfalse e.g.言
		protected static bool[] mouthOpenDepth = new bool[1]{true
				}; 

		// 口開閉深さが浅い時の時間
		protected static double mouthOpenLength2_f = 350;
		// 口開閉深さが深い時の浅い部分の時間
		protected static double mouthOpenLength2_t = 120;
		// 口開閉深さが深い時の深い部分の時間
		protected static double mouthOpenLength3 = 150;

		// 口開閉配列指定時刻 [msec]
		protected double? mouthOpenTime = null;

		// ゆらゆらタイマ [msec]
		protected static double wonderFerq = 150;

		// ゆらゆら幅
		protected static double wonderHeight = 10;

		// カクカク タイマ [msec]
		protected static double laughFreq = 100;

		// カクカク幅
		protected static double laughWidth = 0.05;
	}
}
