/*
 * Builds a talking character figure from separate texture layers and animates each layer with
 * small time-driven delegates. LoadContent loads the images, wraps each one in a TextureElem and
 * hangs them in a tree rooted at bug_back, with body carrying the faces, mouths, arms and
 * bug_follow. The _set overrides install delegates on CalcVisible, CalcRad or CalcPosition; each
 * delegate takes the elapsed milliseconds and returns visibility, an angle or a position.
 * Delegates in one group share a nullable start-time field that is latched on the first call, so
 * their phases line up. The init methods hide every face and mouth layer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    public class DonguriTallFigure : CharactorFigure
    {
        #region フィールド
        //--表情--

        //真顔1
        protected TextureElem face_neutral1;
        //真顔2
        protected TextureElem face_neutral2;
        //真顔3
        protected TextureElem face_neutral3;
        //口を閉じる
        protected TextureElem mouth_close;
        //会話２
        protected TextureElem mouth_talk2;
        //会話３
        protected TextureElem mouth_talk3;

        //--行動--

        //体
        protected TextureElem body;
        //バグ_後ろ足
        protected TextureElem bug_back;
        //バグ_前足
        protected TextureElem bug_follow;
        //左腕_ニュートラル
        protected TextureElem arm_left_neutral;
        //右腕_ニュートラル
        protected TextureElem arm_right_neutral;
        //--画像データ--
        protected Texture2D tx_face_neutral1;
        protected Texture2D tx_face_neutral2;
        protected Texture2D tx_face_neutral3;
        protected Texture2D tx_mouth_close;
        protected Texture2D tx_mouth_talk2;
        protected Texture2D tx_mouth_talk3;
        protected Texture2D tx_mouth_clamp;
        protected Texture2D tx_body;
        protected Texture2D tx_bug_back;
        protected Texture2D tx_bug_follow;
        protected Texture2D tx_arm_right_neutral;
        protected Texture2D tx_arm_left_neutral;

        //--表情--
        protected int currentBlinkFreq;
        /// <summary>
        /// Start of the current blink cycle in elapsed milliseconds; null until a face delegate
        /// first runs, and reset by face_neutral1's delegate when a cycle ends.
        /// </summary>
        protected double? blinkTime;

        //--口の動き--
        protected int currentMouthOpenFreq;
        /// <summary>
        /// Start of the current mouth cycle; null until a mouth delegate first runs, and restarted
        /// only by the mouth_close delegate.
        /// </summary>
        protected double? mouthOpenTime;

        //--行動--
        protected double? armWonderBeginTime;
        /// <summary>
        /// Latched start times for the wonder arm raise and the laugh bounce; each _set method
        /// clears its own field so the motion restarts from zero.
        /// </summary>
        protected double? laughBeginTime;

        #endregion

        #region パブリック

        /// <summary>
        /// Builds an instance without a Game and without the initial field setup done by the public
        /// constructor.
        /// </summary>
        protected DonguriTallFigure() { }
        public DonguriTallFigure(Game _game): base(_game) 
        {
            //残しておくデータ
            //表情はパターンがすでに決まっているので乱数は利用しない
            charactorName = "donguri tall";

            // Blinking starts at the first gap in blinkFreq and waits for a face delegate to latch
            // its start time.
            currentBlinkFreq = 0;
            blinkTime = null;

            armWonderBeginTime = null;
            laughBeginTime = null;
        }

        /// <summary>
        /// Order matters here: the TextureElems need the loaded textures, and the tree must exist
        /// before positions and rotation origins are applied.
        /// </summary>
        protected override void LoadContent()
        {
            
            //画像をロード
            //--表情--
            tx_face_neutral1 = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_face_neutral1");
            tx_face_neutral2 = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_face_neutral2");
            tx_face_neutral3 = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_face_neutral3");
            // The asset names do not follow the field names: mouth_close is loaded from the talk3
            // image, and mouth_talk3 from the talk1 image.
            tx_mouth_close = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_mouth_talk3");
            tx_mouth_talk2 = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_mouth_talk2");
            tx_mouth_talk3 = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_mouth_talk1");
            //--行動--
            tx_body = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_body");
            tx_bug_back = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_bug_back");
            tx_bug_follow = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_bug_follow");
            tx_arm_right_neutral = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_arm_right");
            tx_arm_left_neutral = game.Content.Load<Texture2D>("conversation/donguri_tall/tall_arm_left");

            //Texture2DをTextureElem化
            face_neutral1       = new TextureElem(tx_face_neutral1);
            face_neutral2       = new TextureElem(tx_face_neutral2);
            face_neutral3       = new TextureElem(tx_face_neutral3);
            mouth_close         = new TextureElem(tx_mouth_close);
            mouth_talk2         = new TextureElem(tx_mouth_talk2);
            mouth_talk3         = new TextureElem(tx_mouth_talk3);
            body                = new TextureElem(tx_body);
            bug_back            = new TextureElem(tx_bug_back);
            bug_follow          = new TextureElem(tx_bug_follow);
            arm_left_neutral    = new TextureElem(tx_arm_left_neutral);
            arm_right_neutral   = new TextureElem(tx_arm_right_neutral);

            //--行動--
            //体を作る（頂点）
            baseTextureElem = bug_back;
            bug_back.AddChildElem(body);

            //子要素を作る
            {
                //体に顔・口・腕をぶら下げる
                body.AddChildElem(face_neutral1);
                body.AddChildElem(face_neutral2);
                body.AddChildElem(face_neutral3);
                body.AddChildElem(mouth_close);
                body.AddChildElem(mouth_talk2);
                body.AddChildElem(mouth_talk3);
                body.AddChildElem(arm_right_neutral);
                body.AddChildElem(arm_left_neutral);

                //バグの前足
                body.AddChildElem(bug_follow);
            }

            //座標の計算
            setPosition();
            setRotationOrigin();
        }

        //--表情--
        protected override void _setFaceNeutral() 
        {
            //真顔1：まばたきを繰り返す
            face_neutral1.CalcVisible = 
                delegate(double msecProgressTime) 
                {
                    // The first call latches the cycle start. The other two face delegates use the
                    // same field, so all three share one timeline.
                    if (blinkTime == null)
                    {
                        blinkTime = msecProgressTime;
                    }

                    //目をつむる
                    if (msecProgressTime - blinkTime < blinkLength)
                    {
                        // With blinkLength 200 and blinkFreq[0] of 3000, this face is hidden for
                        // 0–200 ms and shown for 200–3200 ms.
                        return false;
                    }
                    else if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq])
                    {
                        return true;
                    }
                    else 
                    {
                        // Only this delegate advances the gap index and restarts the cycle. It
                        // cycles through the 8 entries of blinkFreq and wraps to 0 after the last
                        // one.
                        currentBlinkFreq += 1;
                        if (currentBlinkFreq >= blinkFreq.Length)
                        {
                            currentBlinkFreq = 0;
                        }                        
                        blinkTime = msecProgressTime;
                        return false;
                    }

                    
                };

            #region d
            //図形の仕様
            //真顔2
            //
            //＊目を閉じる設定時間を1.0とする
            //0~0.2：A
            //0.2~0.8：B
            //0.8~1.0：A
            //1.0~1.+blinkFreq[currentBlinkFreq]：B
            face_neutral2.CalcVisible = 
                delegate(double msecProgressTime) 
                {
                    // This face shows only inside the blink window. With blinkLength 200 it is
                    // visible at 0–40 and 160–200 ms and hidden at 40–160 ms.
                    if (blinkTime == null)
                    {
                        blinkTime = msecProgressTime;
                    }

                    //0~0.2：A
                    if (msecProgressTime - blinkTime < blinkLength / 5)
                    {
                        return true;
                    }
                    //0.2~0.8：B
                    else if (msecProgressTime - blinkTime < blinkLength * 4/ 5)
                    {
                        return false;
                    }
                    //0.8~1.0：A
                    else if (msecProgressTime - blinkTime < blinkLength)
                    {
                        return true;
                    }
                    //1.0~1.+blinkFreq[currentBlinkFreq]：B
                    else if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq])
                    {
                        return false;
                    }
                    else
                    {
                        // Reached only when the cycle has run past its end and face_neutral1's
                        // delegate has not yet restarted it.
                        return true;
                    }
                }; 
            #endregion

            //図形の仕様
            //真顔3
            //
            //＊目を閉じる設定時間を1.0とする
            //0~0.2：B
            //0.2~0.8：A
            //0.8~1.0：B
            //1.0~1.+blinkFreq[currentBlinkFreq]：B
            face_neutral3.CalcVisible = 
                delegate(double msecProgressTime) 
                {
                    // This face is the opposite of face_neutral2 inside the blink window: it shows
                    // at 40–160 ms when blinkLength is 200. The full sequence is face2, face3,
                    // face2, then face1.
                    if (blinkTime == null)
                    {
                        blinkTime = msecProgressTime;
                    }

                    //0~0.2：B
                    if (msecProgressTime - blinkTime < blinkLength / 5)
                    {                        
                        return false;
                    }
                    //0.2~0.8：A
                    else if (msecProgressTime - blinkTime < blinkLength * 4 / 5)
                    {                        
                        return true;
                    }
                    //0.8~1.0：B
                    else if (msecProgressTime - blinkTime < blinkLength)
                    {                        
                        return false;
                    }
                    //1.0~1.+blinkFreq[currentBlinkFreq]：B
                    else if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq])
                    {                        
                        return false;
                    }
                    else
                    {
                        // As with face_neutral2, this is reached only before face_neutral1
                        // restarts the cycle.
                        return true;
                    }
                }; 
        }


        /// <summary>
        /// Returns the time it is given, so this state adds no extra duration.
        /// </summary>
        protected override double _faceNeutralEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        protected override void _setFaceClose()
        {
            // Keeps face_neutral3, the middle image of a blink, visible with no timing. The other
            // face delegates are not changed here.
            face_neutral3.CalcVisible =
                delegate(double msecProgressTime)
                {
                    return true;
                };
        }

        protected override double _faceCloseEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        protected override void _setMouthClose()
        {
            // The closed mouth is shown constantly. The other mouth layers keep whatever delegates
            // they already have.
            mouth_close.CalcVisible =
                delegate(double msecProgressTime)
                {
                    return true;
                };
        }

        protected override double _mouthCloseEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// The type argument is not read. All three mouth delegates share mouthOpenTime, and only
        /// conditionMouthClose restarts the cycle.
        /// </summary>
        protected override void _setMouthTalk(CharactorFigure.mouth type)
        {
            //__ビジュアル__
            //[ mouth_talk2 ]→[ mouth_talk3 ]→[ mouth_talk2 ]→[ mouth_close ]
            //mouth_closeの表示が終わったら次の間隔に切り替えて繰り返す

            System.Func<double, bool> conditionMouthClose =
                delegate(double msecProgressTime)
                {
                    // One open phase lasts 100*2 + 120 = 320 ms: talk2, then talk3, then talk2
                    // again.
                    double durationMouthOpen = mouthOpenLength2 * 2 + mouthOpenLength3;

                    if (mouthOpenTime == null)
                    {
                        mouthOpenTime = msecProgressTime;
                    }

                    if (msecProgressTime - mouthOpenTime < durationMouthOpen)
                    {
                        return false;
                    }
                    //口を閉じる
                    else if (msecProgressTime - mouthOpenTime < durationMouthOpen + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return true;
                    }
                    else
                    {
                        // Cycles through the 11 entries of mouthOpenFreq and restarts the open
                        // phase at the current time.
                        currentMouthOpenFreq += 1;
                        if (currentMouthOpenFreq >= mouthOpenFreq.Length)
                        {
                            currentMouthOpenFreq = 0;
                        }
                        mouthOpenTime = msecProgressTime;
                        return false;
                    }
                };

            System.Func<double, bool> conditionMouthTalk2 =
                delegate(double msecProgressTime)
                {
                    if (mouthOpenTime == null)
                    {
                        mouthOpenTime = msecProgressTime;
                    }

                    // talk2 shows at 0–100 ms, hides at 100–220 ms while talk3 shows, and shows
                    // again at 220–320 ms.
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2)
                    {
                        return true;
                    }
                    else if (msecProgressTime - mouthOpenTime < mouthOpenLength2 + mouthOpenLength3)
                    {
                        return false;
                    }
                    else if (msecProgressTime - mouthOpenTime < mouthOpenLength2 * 2 + mouthOpenLength3)
                    {
                        return true;
                    }
                    else if (msecProgressTime - mouthOpenTime < mouthOpenLength2 * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return false;
                    }
                    else
                    {
                        // Reached only when the cycle has run past its end and mouth_close's
                        // delegate has not yet restarted it.
                        return true;
                    }
                };

            System.Func<double, bool> conditionMouthTalk3 =
                delegate(double msecProgressTime)
                {
                    if (mouthOpenTime == null)
                    {
                        mouthOpenTime = msecProgressTime;
                    }

                    // talk3 shows only in the middle slot, 100–220 ms, and stays hidden for the
                    // rest of the cycle.
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2)
                    {
                        return false;
                    }
                    else if (msecProgressTime - mouthOpenTime < mouthOpenLength2 + mouthOpenLength3)
                    {
                        return true;
                    }
                    else if (msecProgressTime - mouthOpenTime < mouthOpenLength2 * 2 + mouthOpenLength3)
                    {
                        return false;
                    }
                    else if (msecProgressTime - mouthOpenTime < mouthOpenLength2 * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                };
            
            // The delegates are assigned together so that all three layers read the same shared
            // cycle state.
            mouth_close.CalcVisible = conditionMouthClose;

            mouth_talk2.CalcVisible = conditionMouthTalk2;

            mouth_talk3.CalcVisible = conditionMouthTalk3;  
        }

        protected override double _mouthTalkEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        protected override void _setMouthWonder()
        {
            // Holds talk3 open with no timing. The other mouth layers keep their current
            // delegates.
            mouth_talk3.CalcVisible = 
                delegate(double msecProgressTime)
                {                    
                    return true;
                };
        }

        protected override double _mouthWonderEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        //--行動--
        protected override void _setBehNotMove()
        {
            //ノットムーブ
            //		体：2500msec周期で揺れる
            //		手：1000msec周期で上下
            //		バグ：3000msec周期で揺れる
            body.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    // The body sways by ±0.005 rad: −0.005 at t=0 and +0.005 at t=1250.
                    return (float)(-0.005f * Math.Cos(Math.PI * 2 * (msecProgressTime % bodyDur) / bodyDur));
                };

            arm_left_neutral.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    // The left arm swings between −0.05 and 0.15 rad. The right arm covers the
                    // same range in opposite phase, so at t=0 the left is −0.05 and the right is
                    // 0.15.
                    return (float)(-0.1f * Math.Cos(Math.PI * 2 * (msecProgressTime % armDur) / armDur) + 0.05);
                };

            arm_right_neutral.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    return (float)(+0.1f * Math.Cos(Math.PI * 2 * (msecProgressTime % armDur) / armDur) + 0.05);
                };

            bug_back.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    // The two bug parts tilt ±0.05 rad in opposite phase, which makes them rock
                    // against each other.
                    return (float)(-0.05f * Math.Cos(Math.PI * 2 * (msecProgressTime % bugDur) / bugDur));
                };

            bug_follow.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    return (float)(+0.05f * Math.Cos(Math.PI * 2 * (msecProgressTime % bugDur) / bugDur));
                };
        }

        protected override double _behNotMoveEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        protected override void _setBehCock()
        {
            // Each arm turns a full circle every 600 ms in the opposite direction to the other. At
            // t=150 the left arm is at π/2 and the right at −π/2.
            arm_left_neutral.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    return (float)(+1 * Math.PI * 2 * (msecProgressTime % armCockDur) / armCockDur);
                };

            arm_right_neutral.CalcRad =
                delegate(float pRad, double msecProgressTime)
                {
                    return (float)(-1 * Math.PI * 2 * (msecProgressTime % armCockDur) / armCockDur);
                };

            bug_back.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    // The bug parts shake ±0.03 rad with a 100 ms period. Below, the body is held
                    // at 0.
                    return (float)(-0.03f * Math.Cos(Math.PI * 2 * (msecProgressTime % bugCockDur) / bugCockDur));
                };

            bug_follow.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    return (float)(+0.03f * Math.Cos(Math.PI * 2 * (msecProgressTime % bugCockDur) / bugCockDur));
                };

            body.CalcRad=
                delegate(float pRad, double msecProgressTime)
                {
                    return (float)(0f);
                };
        }

        protected override double _behCockEndTime(double msecProgressTime)
        {
            return msecProgressTime;//半永久的に持続する動作
        }

        protected override void _setBehWonder()
        {
            // Clears the latch so that the arm raise starts again from zero the next time a
            // delegate runs.
            armWonderBeginTime = null;

            // Uses the idle motion for the body and bug parts, then replaces the two arm delegates
            // below.
            _setBehNotMove();

            //600msecで腕を上げる
            //その後600msec周期で腕を上下
            arm_left_neutral.CalcRad =
                delegate(float pRad, double msecProgressTime)
                {
                    // Both arm delegates share this latch, so whichever one runs first sets the
                    // start time for both.
                    if (armWonderBeginTime == null)
                    {
                        armWonderBeginTime = msecProgressTime;
                    }

                    double value = 0.0f;

                    if (msecProgressTime - armWonderBeginTime < armWonderUpDur)
                    {
                        // The arm rises linearly to π/2 over 600 ms. For example, 300 ms after the
                        // start it is at π/4.
                        value = (Math.PI / 2) * ((msecProgressTime - armWonderBeginTime.Value) % armWonderUpDur) / (armWonderUpDur);
                    }
                    else
                    {
                        // After the raise, the arm swings about π/2 by ±0.3 rad with a 600 ms
                        // period, starting from the top of the raise.
                        value = Math.PI / 2 + 0.3f * Math.Sin(Math.PI * 2 * ((msecProgressTime - armWonderBeginTime.Value - armWonderUpDur) % armWonderDur) / (armWonderDur));
                    }

                    return (float)value;
                };

            arm_right_neutral.CalcRad =
                delegate(float pRad, double msecProgressTime)
                {
                    if (armWonderBeginTime == null)
                    {
                        armWonderBeginTime = msecProgressTime;
                    }

                    double value = 0.0f;

                    if (msecProgressTime - armWonderBeginTime < armWonderUpDur)
                    {
                        // The right arm rises further than the left, to 2π/3, over the same 600
                        // ms.
                        value = (Math.PI / 3 * 2) * ((msecProgressTime - armWonderBeginTime.Value) % armWonderUpDur) / (armWonderUpDur);
                    }
                    else
                    {
                        value = Math.PI / 3 * 2 + 0.3f * Math.Sin(Math.PI * 2 * ((msecProgressTime - armWonderBeginTime.Value - armWonderUpDur) % armWonderDur) / (armWonderDur));
                    }

                    return (float)value;
                };
        }

        protected override double _behWonderEndTime(double msecProgressTime)
        {
            // Lasts for the 600 ms raise plus 100 ms, so a start time of 1000 gives 1700.
            return armWonderUpDur + msecProgressTime + 100;
        }

        protected override void _setBehLaugh()
        {
            // Clears the latch so that the bounce starts from the rest height.
            laughBeginTime = null;

            // _setBehNotMove only sets rotations, so it does not replace this bug_back position
            // delegate.
            _setBehNotMove();

            //cycle of 500msec
            //    Bug:pos.y - 30 height
            //    Hand:normal shake                
            bug_back.CalcPosition =
                delegate(Vector2 ppos, double msecProgressTime)
                {
                    if(laughBeginTime == null)
                    {
                        laughBeginTime = msecProgressTime;
                    }
                    // The parent position is offset by this element's BasePosition, and the bounce
                    // is applied on top of that. Because bug_back is the root, the whole figure
                    // moves.
                    Vector2 result = ppos + bug_back.BasePosition;

                    //+30
                    if((msecProgressTime - laughBeginTime)%laughDur < laughDur/2)
                    {
                        // In the first half of the 500 ms cycle the figure rises linearly. At 125
                        // ms Y is lowered by 15, reaching 30 at 250 ms.
                        result.Y -= (float)(30 * ((msecProgressTime - laughBeginTime.Value)%laughDur)/(laughDur/2));
                    }
                    //-30
                    else
                    {
                        // In the second half the figure comes back down. At 375 ms the lift is 30
                        // − 30*(125/250) = 15, and it returns to 0 at 500 ms.
                        result.Y -= (float)(30 - 30 * ((msecProgressTime - laughBeginTime.Value) % laughDur -(laughDur/2))/(laughDur/2));
                    }

                    return result;
                };            

            arm_left_neutral.CalcRad =
                delegate(float pRad, double msecProgressTime)
                {
                    // The arms swing ±0.4 rad in opposite phase with the same 500 ms period, timed
                    // from absolute time rather than from laughBeginTime.
                    return (float)(0.4f * Math.Cos(Math.PI * 2 * (msecProgressTime % laughDur) / laughDur));
                };

            arm_right_neutral.CalcRad =
                delegate(float pRad, double msecProgressTime)
                {
                    return (float)(-0.4f * Math.Cos(Math.PI * 2 * (msecProgressTime % laughDur) / laughDur));
                };
        }

        protected override double _behLaughEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }


        protected override void setPosition()
        {
            // All face and mouth layers share one offset, so swapping which one is visible makes
            // them replace each other in place.
            face_neutral1.BasePosition = new Vector2(12.0f, 111.0f);
            face_neutral2.BasePosition = new Vector2(12.0f, 111.0f);
            face_neutral3.BasePosition = new Vector2(12.0f, 111.0f);
            mouth_close.BasePosition = new Vector2(12.0f, 111.0f);
            mouth_talk2.BasePosition = new Vector2(12.0f, 111.0f);
            mouth_talk3.BasePosition = new Vector2(12.0f, 111.0f);

            // These are offsets from each element's parent in the tree built by LoadContent: body
            // under bug_back, everything else under body.
            body.BasePosition = new Vector2(27.0f, -138.0f);
            bug_back.BasePosition = new Vector2(60.0f, 200.0f);
            bug_follow.BasePosition = new Vector2(95.0f, 140.0f);
            arm_left_neutral.BasePosition = new Vector2(50.0f, 210.0f);
            arm_right_neutral.BasePosition = new Vector2(20.0f, 208.0f);
        }

        protected override void setRotationOrigin()
        {
            //元の位置
            face_neutral1.RotationOrigin = new Vector2(110.0f, 230.0f);
            face_neutral2.RotationOrigin = new Vector2(110.0f, 230.0f);
            face_neutral3.RotationOrigin = new Vector2(110.0f, 230.0f);
            mouth_close.RotationOrigin = new Vector2(110.0f, 230.0f);
            mouth_talk2.RotationOrigin = new Vector2(110.0f, 230.0f);
            mouth_talk3.RotationOrigin = new Vector2(110.0f, 230.0f);

            body.RotationOrigin = new Vector2(110.0f, 350.0f);
            bug_back.RotationOrigin = new Vector2(65.0f, 0f);
            bug_follow.RotationOrigin = new Vector2(0.0f, 0.0f);
            arm_left_neutral.RotationOrigin = new Vector2(20.0f, 0.0f);
            arm_right_neutral.RotationOrigin = new Vector2(0.0f, 0.0f);
        }

        /**
         * 顔を、TextureElem要素群を使って初期化する
         */
        protected override void initFace()
        {
            // Hides every face layer. The _setFace methods install the delegates that show them
            // again.
            face_neutral1.CalcVisible =
                delegate(double msecProgressTime)
                {
                    return false;
                };

            face_neutral2.CalcVisible =
                delegate(double msecProgressTime)
                {
                    return false;
                };

            face_neutral3.CalcVisible =
                delegate(double msecProgressTime)
                {
                    return false;
                };
        }

        /**
        * 口を、TextureElem要素群を使って初期化する
        */
        protected override void initMouth()
        {
            // Hides every mouth layer until one of the _setMouth methods assigns new delegates.
            mouth_close.CalcVisible =
                delegate(double msecProgressTime)
                {
                    return false;
                };

            mouth_talk2.CalcVisible =
                delegate(double msecProgressTime)
                {
                    return false;
                };

            mouth_talk3.CalcVisible =
                delegate(double msecProgressTime)
                {
                    return false;
                };
        }

        #endregion

        #region プロテクト

        /// <summary>
        /// Pause in milliseconds after each blink, used in turn and wrapping after the eighth
        /// entry.
        /// </summary>
        protected static double[] blinkFreq = { 3000, 3000, 2000, 2000, 3000, 1000, 5000, 2000 };
        protected static double blinkLength = 200;
        /// <summary>
        /// Closed-mouth pause in milliseconds after each open phase, used in turn. The 0 entry
        /// gives no pause.
        /// </summary>
        protected static double[] mouthOpenFreq = { 200, 300, 100, 100, 200, 400, 200, 10, 400, 0, 50 };
        /// <summary>
        /// Display times in milliseconds for the talk2 and talk3 slots of one open phase.
        /// </summary>
        protected static double mouthOpenLength2 = 100;
        protected static double mouthOpenLength3 = 120;
        /// <summary>
        /// Periods in milliseconds for the idle, cock, wonder and laugh motions. armWonderUpDur is
        /// the duration of the initial arm raise.
        /// </summary>
        protected static double bodyDur = 2500;
        protected static double armDur = 1000;
        protected static double bugDur = 3000;
        protected static double armCockDur = 600;
        protected static double bugCockDur = 100;
        protected static double armWonderDur = 600;
        protected static double armWonderUpDur = 600;
        protected static double laughDur = 500;

        #endregion
    }
}
