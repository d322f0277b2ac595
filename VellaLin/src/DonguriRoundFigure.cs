/*
 * Builds and animates a layered conversation character. LoadContent loads textures, wraps each in
 * a TextureElem and hangs every part under the body element, which becomes the base element; it
 * then places the parts and sets their rotation origins. The expression and motion overrides
 * install lambdas on those elements that take an elapsed time in milliseconds. CalcVisible picks
 * which face or mouth layer shows, CalcRad gives a part's rotation and CalcPosition moves the
 * body. Blink and talk lambdas each share a start-time field and a cycle index, so several layers
 * stay in step on one timeline, and one lambda in each group advances the cycle.
 */
using IHATOV_WindowsGameLibrary;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace VellaLin
{
    /// <summary>
    /// Each visible part is a TextureElem field paired with the Texture2D it wraps. The timing
    /// fields hold animation state for each figure, while the static arrays and durations are
    /// shared by all instances.
    /// </summary>
    public class DonguriRoundFigure : CharactorFigure
    {

        /// <summary>
        /// Face layers: the blink lambdas show face_neutral1 between blinks, and alternate
        /// face_neutral2 and face_neutral3 during each blink.
        /// </summary>
        protected TextureElem face_neutral1;
        protected TextureElem face_neutral2;
        protected TextureElem face_neutral3;

        /// <summary>
        /// Mouth layers: while talking, mouth_talk2 and mouth_talk3 alternate, and mouth_close
        /// fills the pause between openings.
        /// </summary>
        protected TextureElem mouth_close;
        protected TextureElem mouth_talk2;
        protected TextureElem mouth_talk3;

        /// <summary>
        /// Body is the root; every other element is added to it as a child in LoadContent.
        /// </summary>
        protected TextureElem body;
        protected TextureElem bug_right;
        protected TextureElem bug_left;
        protected TextureElem flower;
        protected TextureElem arm_left_neutral;
        protected TextureElem arm_right_neutral;




        /// <summary>
        /// Raw textures filled in LoadContent and wrapped by the TextureElem fields above.
        /// </summary>
        protected Texture2D tx_face_neutral1;
        protected Texture2D tx_face_neutral2;
        protected Texture2D tx_face_neutral3;

        protected Texture2D tx_mouth_close;
        protected Texture2D tx_mouth_talk2;
        protected Texture2D tx_mouth_talk3;
        protected Texture2D tx_mouth_clamp;


        protected Texture2D tx_body;
        protected Texture2D tx_bug_left;
        protected Texture2D tx_bug_right;
        protected Texture2D tx_flower;
        protected Texture2D tx_arm_right_neutral;
        protected Texture2D tx_arm_left_neutral;

        /// <summary>
        /// Index into blinkFreq for the current blink cycle; it wraps to 0 after the last entry.
        /// </summary>
        protected int currentBlinkFreq;
        /// <summary>
        /// Elapsed time at which the current blink cycle began. Null makes the first face lambda
        /// evaluated take the current time as the start.
        /// </summary>
        protected double? blinkTime;

        /// <summary>
        /// Index into mouthOpenFreq. It starts at the int default of 0, and mouthOpenTime starts at
        /// null, since the constructor sets neither.
        /// </summary>
        protected int currentMouthOpenFreq;
        protected double? mouthOpenTime;

        /// <summary>
        /// Start times for the wonder arm raise and the laugh hop. Their _set methods clear them,
        /// so each new motion starts from zero.
        /// </summary>
        protected double? armWonderBeginTime;
        protected double? laughBeginTime;


        /// <summary>
        /// Open-eye time in ms after each blink, used in turn. The short 30 and 50 entries make the
        /// next blink follow almost at once.
        /// </summary>
        protected static double[] blinkFreq =
            { 1000, 1000, 2000, 1500, 30, 50, 1000, 2000 };
        /// <summary>
        /// A blink lasts 300 ms: face_neutral2 shows for 0–60, face_neutral3 for 60–240, and
        /// face_neutral2 again for 240–300.
        /// </summary>
        protected static double blinkLength = 300;

        /// <summary>
        /// Closed-mouth pause in ms after each opening, used in turn; a 0 entry starts the next
        /// opening immediately.
        /// </summary>
        protected static double[] mouthOpenFreq =
            { 300, 400, 0, 300, 30, 400, 10, 200, 400, 0, 50 };
        /// <summary>
        /// One opening runs talk2 for 110 ms, talk3 for 140 and talk2 for 110 again, 360 ms in all.
        /// </summary>
        protected static double mouthOpenLength2 = 110;
        protected static double mouthOpenLength3 = 140;

        /// <summary>
        /// Periods in ms of the idle sway: body and flower, arms, and bugs.
        /// </summary>
        protected static double bodyDur = 2000;
        protected static double armDur = 800;
        protected static double bugDur = 3200;


        /// <summary>
        /// Cock motion periods: the arms spin one full turn per 800 ms, and the bugs and flower
        /// jitter every 100 ms.
        /// </summary>
        protected static double armCockDur = 800;
        protected static double bugCockDur = 100;


        /// <summary>
        /// Wonder: the arms rise over 1300 ms, then sway with a 600 ms period.
        /// </summary>
        protected static double armWonderDur = 600;
        protected static double armWonderUpDur = 1300;

        /// <summary>
        /// Period of one laugh hop and of one laugh arm swing.
        /// </summary>
        protected static double laughDur = 500;



        protected DonguriRoundFigure() : base() { }
        /// <summary>
        /// Clears the blink and motion start times, so the first evaluation of each lambda starts
        /// its own timeline.
        /// </summary>
        public DonguriRoundFigure(Game _game) : base(_game) 
        {
            charactorName = "donguri round";

            currentBlinkFreq = 0;

            blinkTime = null;

            armWonderBeginTime = null;

            laughBeginTime = null;

        }

        /// <summary>
        /// Textures must be loaded and wrapped before the elements are linked. setPosition and
        /// setRotationOrigin run last because they write to the TextureElem objects created here.
        /// </summary>
        protected override void LoadContent()
        {

            tx_face_neutral1 =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_face_neutral1");
            tx_face_neutral2 =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_face_neutral2");
            tx_face_neutral3 =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_face_neutral3");


            tx_mouth_close =
                    game.Content.Load<Texture2D>(
                        "conversation/donguri_round/round_mouth_talk3");

            tx_mouth_talk2 =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_mouth_talk2");
            tx_mouth_talk3 =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_mouth_talk1");
            

            tx_body =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_body");

            tx_bug_right = 
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_bug_right");

            tx_bug_left = 
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_bug_left");

            tx_flower =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_flower");

            tx_arm_right_neutral =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_arm_right");

            tx_arm_left_neutral =
                game.Content.Load<Texture2D>(
                    "conversation/donguri_round/round_arm_left");


            face_neutral1 = new TextureElem(tx_face_neutral1);
            face_neutral2 = new TextureElem(tx_face_neutral2);
            face_neutral3 = new TextureElem(tx_face_neutral3);

            mouth_close = new TextureElem(tx_mouth_close);
            mouth_talk2 = new TextureElem(tx_mouth_talk2);
            mouth_talk3 = new TextureElem(tx_mouth_talk3);

            body = new TextureElem(tx_body);
            bug_right = new TextureElem(tx_bug_right);
            bug_left = new TextureElem(tx_bug_left);
            flower = new TextureElem(tx_flower);
            arm_left_neutral = new TextureElem(tx_arm_left_neutral);
            arm_right_neutral = new TextureElem(tx_arm_right_neutral);

            // The body becomes the base element, so the whole figure hangs off it through the
            // children added below.
            baseTextureElem = body;



            body.AddChildElem(face_neutral1);
            body.AddChildElem(face_neutral2);
            body.AddChildElem(face_neutral3);

            body.AddChildElem(mouth_close);
            body.AddChildElem(mouth_talk2);
            body.AddChildElem(mouth_talk3);

            body.AddChildElem(arm_right_neutral);
            body.AddChildElem(arm_left_neutral);


            body.AddChildElem(bug_right);
            body.AddChildElem(bug_left);
            body.AddChildElem(flower);

            setPosition();
            setRotationOrigin();
            

        }






        //**********************************************************************//
        // 表情系
        //**********************************************************************//
        protected override void _setFaceNeutral()
        {
            // Hidden during the 300 ms blink and shown for blinkFreq[currentBlinkFreq] ms after
            // it; once that runs out it moves to the next interval and restarts the cycle at the
            // current time. With index 0: hidden 0–300, shown 300–1300, reset at 1300. Only this
            // lambda advances the cycle, so the other two face layers follow its reset.
            face_neutral1.CalcVisible =
                (msecProgressTime) =>
                {
                    // Every face lambda sets the shared start on first use, so whichever runs
                    // first fixes it for all three.
                    if (blinkTime == null) blinkTime = msecProgressTime;

                    if (msecProgressTime - blinkTime < blinkLength)
                    {
                        return false;
                    }

                    if (msecProgressTime - blinkTime
                        < blinkLength + blinkFreq[currentBlinkFreq])
                    {
                        return true;
                    }

                    // Wraps after the last of the eight entries.
                    currentBlinkFreq++;
                    if (currentBlinkFreq >= blinkFreq.Length) currentBlinkFreq = 0;

                    blinkTime = msecProgressTime;

                    return false;
                };

            // Shown in the first and last fifth of the blink (0–60 and 240–300 ms) and hidden in
            // between and through the open-eye gap. The final true holds only until face_neutral1
            // resets blinkTime.
            face_neutral2.CalcVisible =
                (msecProgressTime) =>
                {
                    if (blinkTime == null) blinkTime = msecProgressTime;

                    if (msecProgressTime - blinkTime 
                        < blinkLength / 5)
                    {
                        return true;
                    }

                    if (msecProgressTime - blinkTime
                        < blinkLength * 4 / 5)
                    {
                        return false;
                    }

                    if (msecProgressTime - blinkTime
                        < blinkLength)
                    {
                        return true;
                    }

                    if (msecProgressTime - blinkTime 
                        < blinkLength + blinkFreq[currentBlinkFreq])
                    {
                        return false;
                    }
                    return true;


                };


            // Shown for the middle 60–240 ms of the blink and hidden for the rest of the cycle.
            // Past the cycle end it returns true until face_neutral1 resets the start.
            face_neutral3.CalcVisible =
                (msecProgressTime) =>
                {
                    if (blinkTime == null) blinkTime = msecProgressTime;

                    if (msecProgressTime - blinkTime 
                        < blinkLength / 5)
                    {
                        return false;
                    }
                    
                    if (msecProgressTime - blinkTime
                        < blinkLength * 4 / 5)
                    {
                        return true;
                    }

                    if (msecProgressTime - blinkTime
                        < blinkLength)
                    {
                        return false;
                    }


                    if(msecProgressTime - blinkTime 
                        < blinkLength + blinkFreq[currentBlinkFreq])
                    {
                        return false;
                    }


                    return true;
                };
        }

        /// <summary>
        /// Returns the given time unchanged; compare _behWonderEndTime, which adds a fixed length.
        /// </summary>
        protected override double _faceNeutralEndTime(double msecProgressTime)
        {

            return msecProgressTime;

        }

        /// <summary>
        /// Replaces only face_neutral3's lambda. The other face layers keep whatever visibility
        /// lambdas they already hold.
        /// </summary>
        protected override void _setFaceClose()
        {
            face_neutral3.CalcVisible =
                (msecProgressTime) =>
                {
                    return true;
                };
        }
        protected override double _faceCloseEndTime(double msecProgressTime)
        {

            return msecProgressTime;

        }



        /// <summary>
        /// Replaces only mouth_close's lambda; mouth_talk2 and mouth_talk3 keep their current
        /// lambdas.
        /// </summary>
        protected override void _setMouthClose()
        {

            mouth_close.CalcVisible =
                (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _mouthCloseEndTime(double msecProgressTime)
        {

            return msecProgressTime;

        }



        protected override void _setMouthTalk(mouth type)
        {
            // Hidden for the 360 ms opening, then shown for the pause taken from mouthOpenFreq,
            // after which it advances the index and restarts. With index 2 the pause is 0, so at
            // 360 ms it resets at once and the next opening begins. Only this lambda advances the
            // talk cycle.
            mouth_close.CalcVisible =
                (msecProgressTime) =>
                {
                    double len = mouthOpenLength2 * 2 + mouthOpenLength3;

                    // mouthOpenTime is not cleared when talk is set. A start left from earlier
                    // talk that lies more than a cycle back therefore reaches the reset branch on
                    // the first evaluation.
                    if (mouthOpenTime == null) mouthOpenTime = msecProgressTime;

                    if (msecProgressTime - mouthOpenTime < len) return false;

                    if(msecProgressTime - mouthOpenTime
                        < len + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return true;
                    }

                    currentMouthOpenFreq++;
                    if (currentMouthOpenFreq >= mouthOpenFreq.Length) currentMouthOpenFreq = 0;

                    mouthOpenTime = msecProgressTime;

                    return false;
                };

            // Shown for 0–110 and 250–360 ms, and hidden during talk3's 110–250 and during the
            // pause.
            mouth_talk2.CalcVisible =
                (msecProgressTime) =>
                {
                    if (mouthOpenTime == null) mouthOpenTime = msecProgressTime;

                    if (msecProgressTime - mouthOpenTime
                        < mouthOpenLength2)
                    {
                        return true;
                    }

                    if (msecProgressTime - mouthOpenTime
                        < mouthOpenLength2 + mouthOpenLength3)
                    {
                        return false;
                    }

                    if (msecProgressTime - mouthOpenTime
                        < mouthOpenLength2 * 2 + mouthOpenLength3)
                    {
                        return true;
                    }

                    if (msecProgressTime - mouthOpenTime
                        < mouthOpenLength2 * 2 + mouthOpenLength3 
                        + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return false;
                    }


                    return true;
                };

            // Shown only for 110–250 ms of each opening. After the pause it returns true until
            // mouth_close resets the start.
            mouth_talk3.CalcVisible =
                (msecProgressTime) =>
                {
                    if (mouthOpenTime == null) mouthOpenTime = msecProgressTime;

                    if (msecProgressTime - mouthOpenTime
                        < mouthOpenLength2)
                    {
                        return false;
                    }

                    if (msecProgressTime - mouthOpenTime
                        < mouthOpenLength2 + mouthOpenLength3)
                    {
                        return true;
                    }

                    if (msecProgressTime - mouthOpenTime
                        < mouthOpenLength2 * 2 + mouthOpenLength3)
                    {
                        return false;
                    }

                    if (msecProgressTime - mouthOpenTime
                        < mouthOpenLength2 * 2 + mouthOpenLength3
                        + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return false;
                    }


                    return true;
                };
        }

        protected override double _mouthTalkEndTime(double msecProgressTime)
        {
            return msecProgressTime;

        }


        /// <summary>
        /// Turns mouth_talk3 on for good; mouth_close and mouth_talk2 keep their current lambdas.
        /// </summary>
        protected override void _setMouthWonder()
        {
            mouth_talk3.CalcVisible =
                (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _mouthWonderEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }



        //モーション系
        protected override void _setBehNotMove()
        {

            // Each CalcRad returns an angle from elapsed time modulo its period and ignores pRad.
            // The body rocks by ±0.004 rad every 2000 ms and sits at -0.004 when the time is a
            // multiple of the period.
            body.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = -0.004f * Math.Cos(
                            Math.PI * 2 * (msecProgressTime % bodyDur) / bodyDur);

                    return (float)rad;
                };

            // Swings between -0.01 and 0.03 rad on the body's 2000 ms period; the +0.01 offset
            // moves its centre.
            flower.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = 0.02f * Math.Cos(
                            Math.PI * 2 * (msecProgressTime % bodyDur) / bodyDur)
                        + 0.01;



                    return (float)rad;
                };

            // Left and right arms use opposite signs on the same 800 ms cosine. Both move over
            // -0.05 to 0.15 rad but out of phase: at t=0 the left is at -0.05 and the right at
            // 0.15.
            arm_left_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = -0.1f * Math.Cos(
                            2 * Math.PI * (msecProgressTime % armDur) / armDur)
                        + 0.05;

                    return (float)rad;
                };

            arm_right_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = 0.1f * Math.Cos(
                            2 * Math.PI * (msecProgressTime % armDur) / armDur)
                        + 0.05;

                    return (float)rad;
                };


            // The bugs mirror each other by ±0.05 rad over 3200 ms.
            bug_left.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = -0.05f * Math.Cos(
                            2 * Math.PI * (msecProgressTime % bugDur) / bugDur);

                    return (float)rad;
                };

            bug_right.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = 0.05f * Math.Cos(
                            2 * Math.PI * (msecProgressTime % bugDur) / bugDur);

                    return (float)rad;
                };


        }

        protected override double _behNotMoveEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }


        /// <summary>
        /// Replaces the arm, bug and flower rotations; the body keeps its current CalcRad.
        /// </summary>
        protected override void _setBehCock()
        {
            arm_left_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    // The angle climbs linearly from 0 to 2π every 800 ms, so the arm makes a full
                    // turn; at 200 ms it is π/2. The right arm uses the negative, so it turns the
                    // other way.
                    double rad = 2 * Math.PI * (msecProgressTime % armCockDur) / armCockDur;


                    return (float)rad;
                };

            arm_right_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = -2 * Math.PI * (msecProgressTime % armCockDur) / armCockDur;

                    return (float)rad;
                };


            // The bugs flicker ±0.03 rad with the 100 ms period.
            bug_left.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = -0.03f * Math.Cos(
                            2 * Math.PI * (msecProgressTime % bugCockDur) / bugCockDur);

                    return (float)rad;
                };

            bug_right.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = 0.03f * Math.Cos(
                            2 * Math.PI * (msecProgressTime % bugCockDur) / bugCockDur);

                    return (float)rad;
                };

            flower.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    // The flower also uses the 100 ms bug period, ranging from -0.015 to 0.005
                    // rad.
                    double rad = 0.01f * Math.Cos(
                            2 * Math.PI * (msecProgressTime % bugCockDur) / bugCockDur)
                        - 0.005;



                    return (float)rad;
                };
        }

        protected override double _behCockEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// Clears the start and installs the idle motion for body, flower and bugs, then overrides
        /// both arms. The arms share armWonderBeginTime, so whichever arm lambda runs first fixes
        /// the start for both.
        /// </summary>
        protected override void _setBehWonder()
        {
            armWonderBeginTime = null;

            _setBehNotMove();

            arm_left_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    if (armWonderBeginTime == null) armWonderBeginTime = msecProgressTime;

                    double rad = 0;

                    // Rises linearly to π/2 over 1300 ms, then sways ±0.3 rad around it with the
                    // 600 ms period. Sin starts at 0, so the angle is continuous at the switch. At
                    // 650 ms it is π/4.
                    if (msecProgressTime - armWonderBeginTime < armWonderUpDur)

                        rad = Math.PI / 2
                        * ((msecProgressTime - (double)armWonderBeginTime) % armWonderUpDur) / armWonderUpDur;
                    else
                        rad = Math.PI / 2 + 0.3f * Math.Sin(
                                Math.PI * 2 * ((msecProgressTime - (double)armWonderBeginTime - armWonderUpDur) % armWonderDur) / armWonderDur);


                    return (float)rad;
                };

            arm_right_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    if (armWonderBeginTime == null) armWonderBeginTime = msecProgressTime;

                    double rad = 0;

                    // Same shape, but the arm rises to 2π/3; at 650 ms it is π/3.
                    if (msecProgressTime - armWonderBeginTime < armWonderUpDur)

                        rad = 2 * Math.PI / 3 *
                        ((msecProgressTime - (double)armWonderBeginTime) % armWonderUpDur) / armWonderUpDur;
                    else
                        rad = 2 * Math.PI / 3 + 0.3f * Math.Sin(2 * Math.PI * 
                                ((msecProgressTime -  (double)armWonderBeginTime - armWonderUpDur) % armWonderDur) / armWonderDur);

                    return (float)rad;
                };

        }

        /// <summary>
        /// The end time is 1400 ms after the given time: the 1300 ms rise plus 100. Called at 5000,
        /// it returns 6400.
        /// </summary>
        protected override double _behWonderEndTime(double msecProgressTime)
        {
            return armWonderUpDur + msecProgressTime + 100;
        }


        /// <summary>
        /// Clears the hop start and installs the idle rotation, then adds a vertical hop on the
        /// body and a faster arm swing.
        /// </summary>
        protected override void _setBehLaugh()
        {
            laughBeginTime = null;

            _setBehNotMove();

            body.CalcPosition =
                (ppos, msecProgressTime) =>
                {
                    if (laughBeginTime == null) laughBeginTime = msecProgressTime;

                    // The result is the passed-in position plus body.BasePosition, so the hop is
                    // an offset on top of the base layout.
                    var pos = ppos + body.BasePosition;

                    // Triangle wave: Y falls by up to 30 over the first 250 ms of each 500 ms hop
                    // and comes back over the second half. At 125 ms the offset is 30*125/250 =
                    // 15; at 375 ms it is 30 - 30*125/250 = 15.
                    if ((msecProgressTime - (double)laughBeginTime) % laughDur
                        < laughDur / 2)
                    {
                        pos.Y -= (float)(30 * ((msecProgressTime - (double)laughBeginTime) % laughDur) / (laughDur / 2));
                    }
                    else
                    {
                        pos.Y -= (float)(30 - 30 *
                        ((msecProgressTime - (double)laughBeginTime) % laughDur - (laughDur / 2)) / (laughDur / 2));
                    }



                    return pos;
                };

            arm_left_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    // The arms swing ±0.4 rad in opposite directions over 500 ms. They are timed
                    // from absolute elapsed time, not from laughBeginTime.
                    double rad = 0.4f * Math.Cos(
                            Math.PI * 2 * (msecProgressTime % laughDur) / laughDur);

                    return (float)rad;
                };

            arm_right_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double rad = -0.4f * Math.Cos(
                            Math.PI * 2 * (msecProgressTime % laughDur) / laughDur);

                    return (float)rad;
                };

        }

        protected override double _behLaughEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// The face and mouth layers share one offset, so switching which one is visible changes
        /// the image without shifting it.
        /// </summary>
        protected override void setPosition()
        {
            face_neutral1.BasePosition = new Vector2(15, 83);
            face_neutral2.BasePosition = new Vector2(15, 83);
            face_neutral3.BasePosition = new Vector2(15, 83);

            mouth_close.BasePosition = new Vector2(15, 83);
            mouth_talk2.BasePosition = new Vector2(15, 83);
            mouth_talk3.BasePosition = new Vector2(15, 83);

            body.BasePosition = new Vector2(0, 260);
            bug_right.BasePosition = new Vector2(130, 113);
            bug_left.BasePosition = new Vector2(165, 113);
            flower.BasePosition = new Vector2(115, 40);
            arm_left_neutral.BasePosition = new Vector2(75, 168);
            arm_right_neutral.BasePosition = new Vector2(33, 170);

        }

        /// <summary>
        /// All six face and mouth layers share one rotation origin, so they turn together as a
        /// unit.
        /// </summary>
        protected override void setRotationOrigin()
        {
            face_neutral1.RotationOrigin = new Vector2(110, 230);
            face_neutral2.RotationOrigin = new Vector2(110, 230);
            face_neutral3.RotationOrigin = new Vector2(110, 230);


            mouth_close.RotationOrigin = new Vector2(110, 230);
            mouth_talk2.RotationOrigin = new Vector2(110, 230);
            mouth_talk3.RotationOrigin = new Vector2(110, 230);


            body.RotationOrigin = new Vector2(110, 350);



            bug_left.RotationOrigin = new Vector2(0, 10);
            bug_right.RotationOrigin = new Vector2(0, 5);
            flower.RotationOrigin = new Vector2(45, 50);

            arm_left_neutral.RotationOrigin = new Vector2(25, 0);
            arm_right_neutral.RotationOrigin = new Vector2(0, 0);

         
        }

        /// <summary>
        /// Turns every face layer off. After this, _setFaceClose alone leaves only face_neutral3
        /// visible, since it replaces just that lambda.
        /// </summary>
        protected override void initFace()
        {
            face_neutral1.CalcVisible =
                (msecProgressTime) =>
                {
                    return false;
                };
            face_neutral2.CalcVisible =
                (msecProgressTime) =>
                {
                    return false;
                };
            face_neutral3.CalcVisible =
                (msecProgressTime) =>
                {
                    return false;
                };
        }

            /// <summary>
            /// Turns every mouth layer off. After this, _setMouthClose or _setMouthWonder alone
            /// leaves a single mouth layer visible.
            /// </summary>
            protected override void initMouth()
        {
            mouth_close.CalcVisible =
                (msecProgressTime) =>
                {
                    return false;
                };
            mouth_talk2.CalcVisible =
                (msecProgressTime) =>
                {
                    return false;
                };
            mouth_talk3.CalcVisible =
                (msecProgressTime) =>
                {
                    return false;
                };
        }


    }
}
