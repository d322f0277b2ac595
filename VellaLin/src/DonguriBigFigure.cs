/*
 * Animates a layered character portrait: each body part is a TextureElem whose visibility,
 * rotation or position is recomputed from elapsed milliseconds by a delegate. LoadContent loads
 * the images and wraps each in an element. It builds a tree with bug_back at the root, body
 * beneath it, and the face, mouth, arm and bug_follow parts beneath body, then sets offsets and
 * pivots. The _set... overrides replace those delegates to switch expression or looping behaviour,
 * and initFace and initMouth hide every face and mouth layer. The blink and talk cycles keep their
 * timing in shared fields: face_neutral1 and mouth_close advance each cycle, and the other layers
 * of the same group only read that timing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace VellaLin
{
	//====================================================
	//これ以下はコメントです
	//このような表示になります。
	/// <summary>
	/// CS1591警告避けのためにコメントを入れる。
	/// </summary>
	public class DonguriBigFigure : CharactorFigure
	{
		//====================================================
		//メンバ変数の定義
		protected TextureElem face_neutral1;
		/// <summary>
		/// Three face images take turns being visible to form the blink, and three mouth images do
		/// the same for talking; at most one of each group is meant to show at a time.
		/// </summary>
		protected TextureElem face_neutral2;
		protected TextureElem face_neutral3;
		protected TextureElem mouth_close;
		protected TextureElem mouth_talk2;
		protected TextureElem mouth_talk3;
		protected TextureElem body;
		protected TextureElem bug_back;
		protected TextureElem bug_follow;
		protected TextureElem arm_left_neutral;
		protected TextureElem arm_right_neutral;
		/// <summary>
		/// The raw textures are kept alongside the elements that wrap them; each element is built
		/// from the matching texture in LoadContent.
		/// </summary>
		protected Texture2D   tx_face_neutral1;
		protected Texture2D   tx_face_neutral2;
		protected Texture2D   tx_face_neutral3;
		protected Texture2D   tx_mouth_close;
		protected Texture2D   tx_mouth_talk2;
		protected Texture2D   tx_mouth_talk3;
		protected Texture2D   tx_mouth_clamp;
		protected Texture2D   tx_body;
		protected Texture2D   tx_bug_back;
		protected Texture2D   tx_bug_follow;
		protected Texture2D   tx_arm_right_neutral;
		protected Texture2D   tx_arm_left_neutral;
		
		//====================================================
		//前覚え
		protected static double[] blinkFreq = { 3000, 3000, 5000, 4000, 3000, 5000, 5000, 2000 };   //ランダム性のために乱数は使われなかった。
		/// <summary>
		/// Total length in ms of one blink: face_neutral2, then face_neutral3, then face_neutral2
		/// again, before the open-eye pause taken from blinkFreq.
		/// </summary>
		protected static double   blinkLength = 300;
		/// <summary>
		/// Closed-mouth pause in ms after each 390 ms open/close motion, used in order and wrapping
		/// after the 11th entry; a 0 entry leaves an empty pause, so the next motion starts at
		/// once.
		/// </summary>
		protected static double[] mouthOpenFreq = { 400, 400, 0, 300, 500, 400, 10, 500, 400, 0, 50 };   //ランダム性のために乱数は使われなかった。
		/// <summary>
		/// Lengths in ms of the medium-open and wide-open mouth frames; one motion is medium, wide,
		/// medium, so 120 + 150 + 120 = 390 ms.
		/// </summary>
		protected static double   mouthOpenLength2 = 120;
		protected static double   mouthOpenLength3 = 150;
		/// <summary>
		/// Every sway below is cos or sin of (time % period) / period, so each value is one full
		/// period in ms.
		/// </summary>
		protected static double   bodyDur = 2500;   //つつむ周期
		protected static double   armDur = 1000;   //腕揺れの周期
		protected static double   bugDur = 3000;   //きのこ揺れの周期
		protected static double   armCockDur = 800;   //コック揺れの周期
		protected static double   bugCockDur = 100;   //きのこコック揺れの周期
		protected static double   armWonderDur = 800;   //てぶらん揺れの周期
		protected static double   armWonderUpDur = 1000;   //てぶらん上げるの周期
		protected static double   laughDur = 500;   //笑うの周期
		
		//====================================================
		//クラス変数
		protected int currentBlinkFreq = 0;
		/// <summary>
		/// Start of the current blink cycle in ms; null means the next face delegate call stamps it
		/// with the time it is given.
		/// </summary>
		protected double? blinkTime = null;
		/// <summary>
		/// Index into mouthOpenFreq and start of the current talk cycle, shared by the three mouth
		/// delegates in the same way as the blink fields.
		/// </summary>
		protected int currentMouthOpenFreq = 0;
		protected double? mouthOpenTime = null;
		/// <summary>
		/// Start times for the arm-raise of the wonder behaviour and the bounce of the laugh
		/// behaviour; the matching _setBeh method clears each one so the motion restarts from zero.
		/// </summary>
		protected double? armWonderBeginTime = null;
		protected double? laughBeginTime = null;
		
		//====================================================
		//===== コード =======================================
		//====================================================
		
		//====================================================
		//コンストラクタ
		protected DonguriBigFigure () { }
		
		//====================================================
		//コンストラクタ
		public DonguriBigFigure (Microsoft.Xna.Framework.Game _game) : base(_game) 
		{
			// The blink cycle starts at the first pause in the table, and a cleared blinkTime is
			// stamped on the first face delegate call.
			this.charactorName = "donguri big";   //キャラクター名
			this.currentBlinkFreq = 0;
			
			this.blinkTime = null;
			this.armWonderBeginTime = null;
			this.laughBeginTime = null;
		}
		
		//====================================================
		//コンテンツのロード
		protected override void LoadContent()
		{
			//TextureElemの作成
			tx_face_neutral1 = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_face_neutral1" );
			// tx_mouth_close and tx_mouth_talk3 take their images from the talk3 and talk1 assets
			// respectively, so the field names do not match the asset names one to one.
			tx_face_neutral2 = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_face_neutral2" );
			tx_face_neutral3 = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_face_neutral3" );
			tx_mouth_close   = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_mouth_talk3" );
			tx_mouth_talk2   = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_mouth_talk2" );
			tx_mouth_talk3   = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_mouth_talk1" );
			tx_body          = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_body" );
			tx_bug_back      = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_bug_back" );
			tx_bug_follow    = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_bug_follow" );
			tx_arm_right_neutral = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_arm_right" );
			tx_arm_left_neutral = game.Content.Load<Texture2D>( @"conversation/donguri_big/big_arm_left" );
			// Each element wraps one loaded texture, so these calls must come after the loads
			// above.
			face_neutral1    = new TextureElem( tx_face_neutral1 );
			face_neutral2    = new TextureElem( tx_face_neutral2 );
			face_neutral3    = new TextureElem( tx_face_neutral3 );
			mouth_close      = new TextureElem( tx_mouth_close );
			mouth_talk2      = new TextureElem( tx_mouth_talk2 );
			mouth_talk3      = new TextureElem( tx_mouth_talk3 );
			body             = new TextureElem( tx_body );
			bug_back         = new TextureElem( tx_bug_back );
			bug_follow       = new TextureElem( tx_bug_follow );
			arm_left_neutral = new TextureElem( tx_arm_left_neutral );
			arm_right_neutral = new TextureElem( tx_arm_right_neutral );
			
			//描画階層決定
			base.baseTextureElem = bug_back;
			//後ろ
			//--body
			//----顔ニュートラル
			//----口開き
			//----右腕
			//----左腕
			//----後ろ
			
			bug_back.AddChildElem( body );
			// Face, mouth, arms and bug_follow hang under body, and body hangs under the root
			// bug_back; a delegate on bug_back or body therefore acts on the element that carries
			// the whole figure or the face group.
			body.AddChildElem( face_neutral1 );
			body.AddChildElem( face_neutral2 );
			body.AddChildElem( face_neutral3 );
			body.AddChildElem( mouth_close );
			body.AddChildElem( mouth_talk2 );
			body.AddChildElem( mouth_talk3 );
			body.AddChildElem( arm_right_neutral );
			body.AddChildElem( arm_left_neutral );
			body.AddChildElem( bug_follow );
			
			// Offsets and pivots are written onto the elements created above, so these two calls
			// must stay after they are built.
			setPosition();
			setRotationOrigin();
		}
		
		//====================================================
		//表情が変更されました
		//顔が通常になりました。
		protected override void _setFaceNeutral ()
		{
			//--顔ニュートラル１------
			//瞬き処理
			this.face_neutral1.CalcVisible = delegate ( double msecProgressTime ) {
				
				//まばたきの時間を決める
				if(this.blinkTime == null) {
					// The first call after blinkTime is cleared anchors the cycle to the current
					// time; the two other face delegates do the same, so whichever runs first sets
					// it.
					this.blinkTime = msecProgressTime;
				}
				
				//瞬きをしていない
				if( msecProgressTime - this.blinkTime < blinkLength ) {
					// For the first 300 ms the blink layers are shown and this open-eye face stays
					// hidden.
					return false;
				}
				
				//瞬きしている
				if( msecProgressTime - this.blinkTime < blinkLength + blinkFreq[this.currentBlinkFreq] ) {
					// Example: with index 0 the pause is 3000 ms, so this face shows from 300 to
					// 3300 ms of the cycle.
					return true;
				}
				
				// Only this delegate advances the pause index and restarts the cycle, so
				// face_neutral2 and face_neutral3 keep the same timing by reading the same fields.
				this.currentBlinkFreq++;
				if( this.currentBlinkFreq >= blinkFreq.Length ) {
					this.currentBlinkFreq = 0;
				}
				this.blinkTime = msecProgressTime;
				
				// Returning false here keeps the open-eye face hidden at the instant the new cycle
				// begins, just as in the first 300 ms of every cycle.
				return false;
				
			};
			//--顔ニュートラル２------
			//瞬き処理
			this.face_neutral2.CalcVisible = delegate ( double msecProgressTime ) {
				
				//まばたきの時間を決める
				if(this.blinkTime == null) {
					this.blinkTime = msecProgressTime;
				}
				
				//瞬きをしていない
				if( msecProgressTime - this.blinkTime < blinkLength/5 ) {
					// With blinkLength 300 this layer shows for 0 to 60 ms, hides for 60 to 240 ms
					// while face_neutral3 shows, then shows again for 240 to 300 ms.
					return true;
				}
				
				//半開き
				if( msecProgressTime - this.blinkTime < blinkLength*4/5 ) {
					return false;
				}
				
				//閉じてくる
				if( msecProgressTime - this.blinkTime < blinkLength ) {
					return true;
				}
				
				//閉じている
				if( msecProgressTime - this.blinkTime < blinkLength + blinkFreq[this.currentBlinkFreq] ) {
					// During the open-eye pause this layer stays hidden and face_neutral1 is shown
					// instead.
					return false;
				}
				
				// This is reached only between the end of the pause and face_neutral1's delegate
				// restarting the cycle.
				return true;
				
			};
			//--顔ニュートラル３------
			//瞬き処理
			this.face_neutral3.CalcVisible = delegate ( double msecProgressTime ) {
				
				//まばたきの時間を決める
				if(this.blinkTime == null) {
					this.blinkTime = msecProgressTime;
				}
				
				//瞬きをしていない
				if( msecProgressTime - this.blinkTime < blinkLength/5 ) {
					// This layer is the reverse of face_neutral2 inside the blink: hidden for 0 to
					// 60 ms, shown for 60 to 240 ms, hidden from 240 ms on.
					return false;
				}
				
				//半開き
				if( msecProgressTime - this.blinkTime < blinkLength*4/5 ) {
					return true;
				}
				
				//閉じてくる
				if( msecProgressTime - this.blinkTime < blinkLength ) {
					return false;
				}
				
				//閉じている
				if( msecProgressTime - this.blinkTime < blinkLength + blinkFreq[this.currentBlinkFreq] ) {
					return false;
				}
				
				// Like face_neutral2, this result lasts only until face_neutral1's delegate resets
				// blinkTime.
				return true;
				
			};
		}
		
		//====================================================
		//顔が通常になり終わる時刻
		protected override double _faceNeutralEndTime ( double msecProgressTime )
		{
			//このあたり
			return msecProgressTime;
		}
		
		//====================================================
		//顔が目つぶりとになりました。
		protected override void _setFaceClose ()
		{
			//--顔ニュートラル３------
			this.face_neutral3.CalcVisible = delegate ( double msecProgressTime ) {
				// Only face_neutral3's delegate is replaced here; face_neutral1 and face_neutral2
				// keep whatever delegate they already hold.
				return true;
			};
		}
		
		//====================================================
		//顔が目つぶりとになり終わる時刻
		protected override double _faceCloseEndTime ( double msecProgressTime )
		{
			//このあたり
			return msecProgressTime;
		}
		
		//====================================================
		//口が常時閉じされました。
		protected override void _setMouthClose ()
		{
			//--口閉じ------
			this.mouth_close.CalcVisible = delegate ( double msecProgressTime ) {
				//口を閉じておく
				return true;
			};
		}
		
		//====================================================
		//口が常時閉じされ終わる時刻
		protected override double _mouthCloseEndTime ( double msecProgressTime )
		{
			//このあたり
			return msecProgressTime;
		}
		
		//====================================================
		//口が会話に置き換わりました。typeに対応させます
		protected override void _setMouthTalk ( mouth type )
		{
			//--口閉じ------
			this.mouth_close.CalcVisible = delegate ( double msecProgressTime ) {
				// 120 * 2 + 150 = 390 ms, the length of one medium, wide, medium mouth motion.
				double openLength = mouthOpenLength2*2 + mouthOpenLength3;
				
				//口を開き始める
				if(this.mouthOpenTime == null) {
					// Stamped by whichever mouth delegate runs first after the field is null; all
					// three share this start time.
					this.mouthOpenTime = msecProgressTime;
				}
				
				//口を動かしている
				if( msecProgressTime - this.mouthOpenTime < openLength ) {
					// While the open frames play, the closed mouth is hidden.
					return false;
				}
				
				//口を閉じている
				if( msecProgressTime - this.mouthOpenTime < openLength + mouthOpenFreq[this.currentMouthOpenFreq] ) {
					// Example: index 0 gives 400 ms, so the closed mouth shows from 390 to 790 ms
					// of the cycle.
					return true;
				}
				
				// Only this delegate steps through mouthOpenFreq and restarts the cycle; the talk2
				// and talk3 delegates follow the same fields.
				this.currentMouthOpenFreq++;
				if( this.currentMouthOpenFreq >= mouthOpenFreq.Length ) {
					this.currentMouthOpenFreq = 0;
				}
				this.mouthOpenTime = msecProgressTime;
				
				// Hidden at the restart instant, because the new cycle opens with the talk2 frame.
				return false;
				
			};
			
			//--口中口開------
			this.mouth_talk2.CalcVisible = delegate ( double msecProgressTime ) {
				
				//口を開き始める
				if(this.mouthOpenTime == null) {
					this.mouthOpenTime = msecProgressTime;
				}
				
				//口を開き始める
				if( msecProgressTime - this.mouthOpenTime < mouthOpenLength2 ) {
					// talk2 shows for 0 to 120 ms, hides for 120 to 270 ms while talk3 shows, then
					// shows again for 270 to 390 ms.
					return true;
				}
				
				//口をおおきくあける
				if( msecProgressTime - this.mouthOpenTime < mouthOpenLength2 + mouthOpenLength3 ) {
					return false;
				}
				
				//口を急いでおおきくあける
				if( msecProgressTime - this.mouthOpenTime < mouthOpenLength2*2 + mouthOpenLength3 ) {
					return true;
				}
				
				//口おおきくあけたまま
				if( msecProgressTime - this.mouthOpenTime < mouthOpenLength2*2 + mouthOpenLength3 + mouthOpenFreq[this.currentMouthOpenFreq] ) {
					// During the closed pause this frame is hidden so that only mouth_close is
					// visible.
					return false;
				}
				
				// This holds only until mouth_close's delegate resets mouthOpenTime.
				return true;
				
			};
			
			//--口大口開------
			this.mouth_talk3.CalcVisible = delegate ( double msecProgressTime ) {
				
				//口を開き始める
				if(this.mouthOpenTime == null) {
					this.mouthOpenTime = msecProgressTime;
				}
				
				//口を開き始める
				if( msecProgressTime - this.mouthOpenTime < mouthOpenLength2 ) {
					// talk3 is the reverse of talk2 within the motion: hidden for 0 to 120 ms,
					// shown for 120 to 270 ms, hidden again from 270 ms on.
					return false;
				}
				
				//口中っ
				if( msecProgressTime - this.mouthOpenTime < mouthOpenLength2 + mouthOpenLength3 ) {
					return true;
				}
				
				//口大っ
				if( msecProgressTime - this.mouthOpenTime < mouthOpenLength2*2 + mouthOpenLength3 ) {
					return false;
				}
				
				//口大
				if( msecProgressTime - this.mouthOpenTime < mouthOpenLength2*2 + mouthOpenLength3 + mouthOpenFreq[this.currentMouthOpenFreq] ) {
					// Both this branch and the one above return false, so talk3 stays hidden from
					// 270 ms to the end of the pause.
					return false;
				}
				
				return true;
				
			};
		}
		
		//====================================================
		//口が会話して終わる時刻
		protected override double _mouthTalkEndTime ( double msecProgressTime )
		{
			//このあたり
			return msecProgressTime;
		}
		
		//====================================================
		//口がぽかんと開いた状態に変更されました
		protected override void _setMouthWonder ()
		{
			//--口――------
			this.mouth_talk3.CalcVisible = delegate ( double msecProgressTime ) {
				// Only talk3's delegate is replaced; mouth_close and talk2 keep their current
				// delegates.
				return true;
			};
		}
		
		//====================================================
		//口がぽかんと開いた状態に終わる時刻
		protected override double _mouthWonderEndTime ( double msecProgressTime )
		{
			//このあたり
			return msecProgressTime;
		}
		
		//====================================================
		//簡単にループするアニメーション指定 - 体が動かない / 設定を行うタイミング = キャラクターのみ描画で、かつ恒常アニメーションに入った状態
		protected override void _setBehNotMove ()
		{
			this.body.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				// Angle in radians, ±0.005 over 2500 ms; at time 0 the cosine is 1, so the body
				// starts at -0.005.
				return (float) ( -0.005f * Math.Cos( 2 * Math.PI * ( msecProgressTime % bodyDur ) / bodyDur ) );
			};
			
			//--体真っ直ぐから、小さく振れる
			//--左腕デフォルトから、大きくぶれる
			this.arm_left_neutral.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				// -0.1 * cos + 0.05 swings between -0.05 and 0.15 rad every 1000 ms; the right arm
				// uses +0.1, so the two arms move in opposite phase over the same range.
				return (float) ( -0.1f * Math.Cos( 2 * Math.PI * ( msecProgressTime % armDur ) / armDur ) + 0.05f );
			};
			//--右腕デフォルトから、大きくぶれる
			this.arm_right_neutral.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				return (float) ( 0.1f * Math.Cos( 2 * Math.PI * ( msecProgressTime % armDur ) / armDur ) + 0.05f );
			};
			//--うしろきのこ小さく
			this.bug_back.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				// The two bug layers sway ±0.05 rad over 3000 ms with opposite signs, so they lean
				// in opposite directions.
				return (float) ( -0.05f * Math.Cos( 2 * Math.PI * ( msecProgressTime % bugDur ) / bugDur ) );
			};
			//--まえきのこ小さく
			this.bug_follow.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				return (float) ( 0.05f * Math.Cos( 2 * Math.PI * ( msecProgressTime % bugDur ) / bugDur ) );
			};
		}
		
		//====================================================
		//簡単にループするアニメーション指定 - 体が動かない / 設定を行うタイミング = キャラクターのみ描画で、かつ恒常アニメーションに入った状態
		protected override double _behNotMoveEndTime ( double msecProgressTime )
		{
			//このあたり
			return msecProgressTime;
		}
		
		//====================================================
		//簡単にループするアニメーション指定 - 体がコックする / 設定を行うタイミング = キャラクターのみ描画で、かつ恒常アニメーションに入った状態
		protected override void _setBehCock ()
		{
			//--腕がコックする
			this.arm_left_neutral.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				// The angle rises linearly from 0 toward 2π every 800 ms, one full turn; the wrap
				// back to 0 gives the same orientation, so the spin looks continuous.
				return (float) ( 2.0 * Math.PI * ( msecProgressTime % armCockDur ) / armCockDur );
			};
			//--腕がコックする
			this.arm_right_neutral.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				// Same full turn as the left arm, but with a negative sign, so it spins the other
				// way.
				return (float) ( -2.0 * Math.PI * ( msecProgressTime % armCockDur ) / armCockDur );
			};
			//--胞子がコックする
			this.bug_back.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				// A fast jitter: ±0.03 rad with a 100 ms period.
				return (float) ( -0.03f * Math.Cos( 2 * Math.PI * ( msecProgressTime % bugCockDur) / bugCockDur ) );
			};
			//--胞子がコックする
			this.bug_follow.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				return (float) ( 0.03f * Math.Cos( 2 * Math.PI * ( msecProgressTime % bugCockDur ) / bugCockDur ) );
			};
			
			//--体はデフォルト
			this.body.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				// The body is held upright, replacing the sway from _setBehNotMove.
				return 0f;
			};
		}
		
		//====================================================
		//簡単にループするアニメーション指定 - 体がコックする / 設定を行うタイミング = キャラクターのみ描画で、かつ恒常アニメーションに入った状態
		protected override double _behCockEndTime ( double msecProgressTime )
		{
			//このあたりで
			return msecProgressTime;
		}
		
		//====================================================
		//簡単にループするアニメーション指定 - てぶらん / 設定を行うタイミング = キャラクターのみ描画で、かつ恒常アニメーションに入った状態
		protected override void _setBehWonder ()
		{
			//体は動かない
			_setBehNotMove();
			
			// Cleared so that the first arm delegate call stamps a new start and the raise plays
			// again from 0.
			this.armWonderBeginTime = null;
			
			//--左腕デフォルトから、大きくぶれる
			this.arm_left_neutral.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				if(this.armWonderBeginTime == null) {
					// Both arm delegates share this start; whichever runs first sets it, so the
					// two arms stay in step.
					this.armWonderBeginTime = msecProgressTime;
				}
				double rad = 0;
				if( msecProgressTime - this.armWonderBeginTime < armWonderUpDur ) {
					// Linear raise over 1000 ms from 0 to π/2; at 500 ms the left arm is at π/4.
					// Inside this branch the elapsed time is below armWonderUpDur, so the % does
					// not change it.
					rad = (Math.PI/2) * ( (msecProgressTime - this.armWonderBeginTime.Value) % armWonderUpDur ) / armWonderUpDur;
				}else{
					// After the raise, the arm swings ±0.3 rad around π/2 with an 800 ms period;
					// sin is 0 at the start of the swing, so the angle carries on from π/2 without
					// a jump.
					rad = (Math.PI/2) + 0.3f * Math.Sin( 2 * Math.PI * ( (msecProgressTime - this.armWonderBeginTime.Value - armWonderUpDur) % armWonderDur ) / armWonderDur );
				}
				return (float) rad;
			};
			//--右腕デフォルトから、大きくぶれる
			this.arm_right_neutral.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				if(this.armWonderBeginTime == null) {
					this.armWonderBeginTime = msecProgressTime;
				}
				double rad = 0;
				if( msecProgressTime - this.armWonderBeginTime < armWonderUpDur ) {
					// The right arm raises to 2π/3 instead of π/2, then swings about that angle
					// with the same ±0.3 rad and 800 ms period.
					rad = (2*Math.PI/3) * ( (msecProgressTime - this.armWonderBeginTime.Value) % armWonderUpDur ) / armWonderUpDur;
				}else{
					rad = (2*Math.PI/3) + 0.3f * Math.Sin( 2 * Math.PI * ( (msecProgressTime - this.armWonderBeginTime.Value - armWonderUpDur) % armWonderDur ) / armWonderDur );
				}
				return (float) rad;
			};
		}
		
		//====================================================
		//簡単にループするアニメーション指定 - てぶらん / 設定を行うタイミング = キャラクターのみ描画で、かつ恒常アニメーションに入った状態
		protected override double _behWonderEndTime ( double msecProgressTime )
		{
			//このあたりで
			return armWonderUpDur + msecProgressTime + 100;
		}
		
		//====================================================
		//簡単にループするアニメーション指定 - ワル笑その / 設定を行うタイミング = キャラクターのみ描画で、かつ恒常アニメーションに入った状態
		protected override void _setBehLaugh ()
		{
			//体は動かない
			_setBehNotMove();
			
			// Cleared so that the bounce restarts from its lowest point the first time bug_back is
			// positioned.
			this.laughBeginTime = null;
			
			//うしろきのこが上下にゆれる
			this.bug_back.CalcPosition = delegate ( Vector2 ppos, double msecProgressTime ) {
				if(this.laughBeginTime == null) {
					this.laughBeginTime = msecProgressTime;
				}
				// The bounce is added on top of the incoming position plus bug_back's own base
				// offset.
				Vector2 xy = ppos + this.bug_back.BasePosition;
				if( (msecProgressTime - this.laughBeginTime) % laughDur < laughDur/2 ) {
					// Triangle wave with a 500 ms period: for the first 250 ms, Y decreases
					// linearly by up to 30 pixels, so at 125 ms the part is raised by 15.
					xy.Y = xy.Y - (float)( 30 * ( (msecProgressTime - this.laughBeginTime.Value) % laughDur ) / ( laughDur/2 ) );
				}else{
					// Over the second 250 ms the lift falls from 30 back to 0, so the bounce has
					// no jump at the period boundary.
					xy.Y = xy.Y - (float)( 30 - 30 * ( (msecProgressTime - this.laughBeginTime.Value) % laughDur - laughDur/2 ) / ( laughDur/2 ) );
				}
				return xy;
			};
			//--左腕デフォルトから、大きくぶれる
			this.arm_left_neutral.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				// The arms flap ±0.4 rad in opposite phase at the laugh period; they use raw time,
				// not laughBeginTime, so their phase does not depend on when the laugh began.
				return (float) ( 0.4f * Math.Cos( 2 * Math.PI * ( ( msecProgressTime ) % laughDur ) / laughDur ) );
			};
			//--右腕デフォルトから、大きくぶれる
			this.arm_right_neutral.CalcRad = delegate ( float pRad, double msecProgressTime ) {
				return (float) ( -0.4f * Math.Cos( 2 * Math.PI * ( ( msecProgressTime ) % laughDur ) / laughDur ) );
			};
		}
		
		//====================================================
		//簡単にループするアニメーション指定 - ワル笑その / 設定を行うタイミング = キャラクターのみ描画で、かつ恒常アニメーションに入った状態
		protected override double _behLaughEndTime ( double msecProgressTime )
		{
			//このあたりで
			return msecProgressTime;
		}
		
		//====================================================
		//キャラクター個別メンバ変数
		protected override void setPosition()
		{
			//--
			this.face_neutral1.BasePosition = new Vector2( 12, 125 );
			// All face and mouth layers share the same offset and pivot, so switching which one is
			// visible swaps the frame in place.
			this.face_neutral2.BasePosition = new Vector2( 12, 125 );
			this.face_neutral3.BasePosition = new Vector2( 12, 125 );
			this.mouth_close.BasePosition = new Vector2( 12, 125 );
			this.mouth_talk2.BasePosition = new Vector2( 12, 125 );
			this.mouth_talk3.BasePosition = new Vector2( 12, 125 );
			this.body.BasePosition = new Vector2(  -55,   18 );
			this.bug_back.BasePosition   = new Vector2(  50,  150 );
			this.bug_follow.BasePosition = new Vector2( 170,   45 );
			this.arm_left_neutral.BasePosition  = new Vector2(  83, 215 );
			// The two arm layers have different pivots: the left arm turns about (30, 0) and the
			// right about its top-left corner (0, 0).
			this.arm_right_neutral.BasePosition = new Vector2(  25, 210 );
		}
		protected override void setRotationOrigin()
		{
			this.face_neutral1.RotationOrigin = new Vector2( 110, 230 );
			this.face_neutral2.RotationOrigin = new Vector2( 110, 230 );
			this.face_neutral3.RotationOrigin = new Vector2( 110, 230 );
			this.mouth_close.RotationOrigin = new Vector2( 110, 230 );
			this.mouth_talk2.RotationOrigin = new Vector2( 110, 230 );
			this.mouth_talk3.RotationOrigin = new Vector2( 110, 230 );
			// The body pivots near its base at (110, 350), so the small body sway rocks the upper
			// part the most.
			this.body.RotationOrigin		= new Vector2( 110, 350 );
			this.bug_back.RotationOrigin    = new Vector2( 40,   80 );
			this.bug_follow.RotationOrigin  = new Vector2( 0,    50 );
			this.arm_left_neutral.RotationOrigin  = new Vector2( 30,  0 );
			this.arm_right_neutral.RotationOrigin = new Vector2( 0,   0 );
		}
		
		//====================================================
		//初期化 - 顔の表情系　※非表示にしておくだけでど、動的に作成してもいい。
		protected override void initFace ()
		{
			//--
			this.face_neutral1.CalcVisible = delegate ( double msecProgressTime ) {	return false; };
			// Every face layer starts hidden; a later _setFace... call makes layers visible by
			// replacing their delegates.
			this.face_neutral2.CalcVisible = delegate ( double msecProgressTime ) {	return false; };
			this.face_neutral3.CalcVisible = delegate ( double msecProgressTime ) {	return false; };
		}
		
		//====================================================
		//初期化 - 口の部分　※非表示にしておくだけでど、動的に作成してもいい。
		protected override void initMouth ()
		{
			//--
			this.mouth_close.CalcVisible = delegate ( double msecProgressTime ) { return false; };
			// Every mouth layer starts hidden in the same way, until _setMouthClose, _setMouthTalk
			// or _setMouthWonder replaces a delegate.
			this.mouth_talk2.CalcVisible = delegate ( double msecProgressTime ) { return false; };
			this.mouth_talk3.CalcVisible = delegate ( double msecProgressTime ) { return false; };
		}
	}
}
