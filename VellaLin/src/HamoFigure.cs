/*
 * Builds and animates the layered "hamo" conversation figure. LoadContent loads one texture per
 * part, wraps each in a TextureElem, links them into a tree rooted at hair_back, then sets base
 * positions and pivots. The face, mouth and behaviour setters only assign lambdas to each
 * element's CalcVisible, CalcRad and CalcPosition, which take the progress time in milliseconds.
 * Blink, talk, sway and feedback lambdas share index and start-time fields, and whichever lambda
 * first reads a null start time fixes it. Each behaviour setter except _setBehNotMove first calls
 * it, then replaces just the lambdas that differ, using the offset helpers at the end.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using IHATOV_WindowsGameLibrary;

namespace VellaLin
{
    /// <summary>
    /// The timing and amplitude tables above are static, so every HamoFigure instance reads the
    /// same values and a change to one table changes all of them. Only the index and start-time
    /// fields further down are per instance, so each figure walks the shared tables at its own
    /// pace.
    /// </summary>
    public class HamoFigure : CharactorFigure
    {
        /// <summary>
        /// Gaps in ms between blinks, used in turn and wrapping at the end.
        /// </summary>
        protected static double[] blinkFreq = { 1000, 3000, 1000, 2000, 3000, 3000, 500, 200 };

        /// <summary>
        /// 目をつぶっている長さ
        /// </summary>
        protected static double blinkLength = 120;

        /// <summary>
        /// 口を開いている間隔
        /// </summary>
        protected static double[] mouthOpenFreq = { 200, 150, 0, 200, 100, 200, 10, 150, 100, 0, 50 };

        /// <summary>
        /// For each entry of mouthOpenFreq, true makes that open deep (half, full, half) and false
        /// makes it a shallow half-open flutter. It must be the same length as mouthOpenFreq.
        /// </summary>
        protected static bool[] mouthOpenDepth = { false, false, true, false, false, false, false, true, true, false, false };

        /// <summary>
        /// 口の空いている時間。閉じている時間はmouthOpenFreqの値と同じ
        /// </summary>
        protected static double mouthOpenLength2_f = 350;

        /// <summary>
        /// 口の空いている時間。閉じている時間はmouthOpenFreqの値と同じ
        /// </summary>
        protected static double mouthOpenLength2_t = 120;

        /// <summary>
        /// 口の空いている時間。閉じている時間はmouthOpenFreqの値と同じ
        /// </summary>
        protected static double mouthOpenLength3 = 150;

        /// <summary>
        /// 体が左右に動く速さ．時間はミリ秒
        /// </summary>
        protected static double[] bodyWigFreqWidth = { 2000, 1500, 2500, 2000, 3000, 2500 };

        /// <summary>
        /// 体が左右に動く幅
        /// </summary>
        protected static int[] bodyWigWidthWidth = { 3, -2, 1, -3, 2, -1 };

        /// <summary>
        /// 体が上下に動く速さ．時間はミリ秒
        /// </summary>
        protected static double[] bodyWigFreqHeight = { 1000, 2500, 3000, 2500, 3000, 3000 };

        /// <summary>
        /// 体が上下に動く幅
        /// </summary>
        protected static int[] bodyWigWidthHeight = { 2, -3, 1, -2, 3, -1 };

        /// <summary>
        /// 左腕が往復する周期
        /// </summary>
        protected static double armDur = 3000;

        /// <summary>
        /// 頭が左右に動く周期
        /// </summary>
        protected static double headDur = 3000;

        /// <summary>
        /// 髪の毛が動く周期
        /// </summary>
        protected static double earingDur = 1500;

        /// <summary>
        /// 後ろ髪が動く周期
        /// </summary>
        protected static double backHairDur = 2000;

        /// <summary>
        /// 首を傾げて戻るまでの周期
        /// </summary>
        protected static double headCockDur = 1000;

        /// <summary>
        /// 考え事をするときの口の動く時間配列
        /// </summary>
        protected static double[] feedbackFreq = {800, 100, 500, 1000, 500, 100, 600, 100, 400, 2000};

        /// <summary>
        /// 考え事をするときの体の左右のぶれ幅配列
        /// </summary>
        protected static double[] feedbackWidth = {0.05, 0.02, 0.02, 0.02, 0.01}; 

        /// <summary>
        /// 悩むときの動く時間
        /// </summary>
        protected static double wonderDur = 1500;

        /// <summary>
        /// 悩むときの動きの幅
        /// </summary>
        protected static double wonderWidth = 0.25;

        /// <summary>
        /// 笑うときの体のぶれが動く時間
        /// </summary>
        protected static double laughWigDur = 400;

        /// <summary>
        /// 笑うときの体のぶれが動く高さ
        /// </summary>
        protected static double laughWigHeight = 0.3;

        /// <summary>
        /// 笑うときの頭が動く時間
        /// </summary>
        protected static double laughHeadWigDur = 500;

        /// <summary>
        /// 笑うときの頭が動く高さ
        /// </summary>
        protected static double laughHeadWigHeight = 0.5;

        /// <summary>
        /// One TextureElem per drawable layer. All of them stay null until LoadContent creates
        /// them, and every setter below dereferences them, so no face, mouth or behaviour setter
        /// can run before LoadContent.
        /// </summary>
        protected TextureElem face_neutral1;
        /// <summary>
        /// face_neutral1, face_neutral2 and face_neutral3 are the three frames of the neutral
        /// blink: eyes open, half closed and shut, as chosen by the lambdas in _setFaceNeutral.
        /// </summary>
        protected TextureElem face_neutral2; 
        protected TextureElem face_neutral3;
        protected TextureElem face_smile;
        protected TextureElem face_doubtful;
        /// <summary>
        /// face_doubtful2 and face_doubtful3 play the same half-closed and shut frames for the
        /// doubtful face that face_neutral2 and face_neutral3 play for the neutral face.
        /// </summary>
        protected TextureElem face_doubtful2;
        protected TextureElem face_doubtful3;
        protected TextureElem face_surprize;

        /// <summary>
        /// All mouth layers are children of head at the same base position. Talk uses mouth_close,
        /// mouth_clamp or mouth_wonder as its closed frame and the talk2 and talk3 or wonder2 and
        /// wonder3 layers as its open frames.
        /// </summary>
        protected TextureElem mouth_close;
        protected TextureElem mouth_talk2_1;
        protected TextureElem mouth_talk2_2;
        protected TextureElem mouth_talk3;
        protected TextureElem mouth_clamp;
        protected TextureElem mouth_laugh;
        protected TextureElem mouth_wonder;
        protected TextureElem mouth_wonder2_1;
        protected TextureElem mouth_wonder2_2;
        protected TextureElem mouth_wonder3;
        protected TextureElem mouth_surprize;

        /// <summary>
        /// head is the parent of the nose, every face and mouth layer, the left front hair and the
        /// left earring, so any rotation or shift given to head carries all of those with it.
        /// </summary>
        protected TextureElem head;
        protected TextureElem nose;
        protected TextureElem hair_follow_right;
        protected TextureElem hair_follow_left;
        protected TextureElem hair_back;
        protected TextureElem earing_right;
        protected TextureElem earing_left;

        /// <summary>
        /// body hangs under arm_right_neutral, not under hair_back directly, and in turn carries
        /// the muffler, body_follow and the left arm.
        /// </summary>
        protected TextureElem body;
        protected TextureElem body_follow;

        /// <summary>
        /// maff and its six string children get base positions and a place in the tree, but no
        /// setter in this class gives them lambdas, so they move only by following their parents.
        /// </summary>
        protected TextureElem maff;
        protected TextureElem maff_string1;
        protected TextureElem maff_string2;
        protected TextureElem maff_string3;
        protected TextureElem maff_string4;
        protected TextureElem maff_string5;
        protected TextureElem maff_string6;

        /// <summary>
        /// arm_right_neutral sits between hair_back and body, which is why the cock, wonder and
        /// laugh behaviours set its position: whatever it does, the whole body branch does too.
        /// </summary>
        protected TextureElem arm_left_neutral;
        protected TextureElem arm_right_neutral;

        /// <summary>
        /// The raw textures from the content pipeline. Each one is loaded before the TextureElem
        /// that wraps it is built.
        /// </summary>
        protected Texture2D tx_face_neutral1;
        protected Texture2D tx_face_neutral2;
        protected Texture2D tx_face_neutral3;
        protected Texture2D tx_face_smile;
        protected Texture2D tx_face_doubtful;
        protected Texture2D tx_face_doubtful2;
        protected Texture2D tx_face_doubtful3;
        protected Texture2D tx_face_surprize;

        protected Texture2D tx_mouth_close;
        protected Texture2D tx_mouth_talk2_1;
        protected Texture2D tx_mouth_talk2_2;
        protected Texture2D tx_mouth_talk3;
        protected Texture2D tx_mouth_clamp;
        protected Texture2D tx_mouth_laugh;
        protected Texture2D tx_mouth_wonder;
        protected Texture2D tx_mouth_wonder2_1;
        protected Texture2D tx_mouth_wonder2_2;
        protected Texture2D tx_mouth_wonder3;
        protected Texture2D tx_mouth_surprize;

        protected Texture2D tx_head;
        protected Texture2D tx_nose;
        protected Texture2D tx_hair_follow_right;
        protected Texture2D tx_hair_follow_left;
        protected Texture2D tx_hair_back;
        protected Texture2D tx_earing_right;
        protected Texture2D tx_earing_left;

        protected Texture2D tx_body;
        protected Texture2D tx_body_follow;

        protected Texture2D tx_maff;
        protected Texture2D tx_maff_string1;
        protected Texture2D tx_maff_string2;
        protected Texture2D tx_maff_string3;
        protected Texture2D tx_maff_string4;
        protected Texture2D tx_maff_string5;
        protected Texture2D tx_maff_string6;

        protected Texture2D tx_arm_right_neutral;
        protected Texture2D tx_arm_left_neutral;

        /// <summary>
        /// Index and start-time pairs for the looping sequences. A null time means the sequence
        /// starts on its next evaluation.
        /// </summary>
        protected int currentBlinkFreq;
        /// <summary>
        /// Shared by every blink lambda of the neutral, doubtful and surprised faces. No face
        /// setter resets it, so switching between blinking faces keeps the blink phase and index
        /// instead of starting a new cycle.
        /// </summary>
        protected double? blinkTime;
        /// <summary>
        /// currentMouthOpenFreq indexes both mouthOpenFreq and mouthOpenDepth. The constructor does
        /// not set these two, so they begin at the language defaults of 0 and null.
        /// </summary>
        protected int currentMouthOpenFreq;
        protected double? mouthOpenTime;
        /// <summary>
        /// The width and height sway each keep their own index and clock; only calcBodyWig reads
        /// and advances them.
        /// </summary>
        protected int currentBodyWigFreqWidth;
        protected double? bodyWigTimeWidth;
        protected int currentBodyWigFreqHeight;
        protected double? bodyWigTimeHeight;
        /// <summary>
        /// feedbackTime and currentFeedbackFreq step together; currentFeedbackFreq starts at 0 and
        /// only ever grows by 2 or wraps to 0, so it is always even.
        /// </summary>
        protected double? feedbackTime;
        protected int currentFeedbackFreq;

        /// <summary>
        /// Passes no Game to the base and sets nothing, but the fields still start at their
        /// defaults, null times and zero indices, so the lazy start logic behaves as with the other
        /// constructor.
        /// </summary>
        protected HamoFigure()
        {
        }

        /// <summary>
        /// Sets the name and resets the blink, sway and feedback state. No texture is loaded here,
        /// so the figure has no elements until LoadContent runs.
        /// </summary>
        public HamoFigure(Game _game)
            : base(_game)
        {
            // The content paths in LoadContent spell out the "hamo" folder literally and do not
            // read this field.
            this.charactorName = "hamo";

            // A null start time makes each sequence take its first reading as its start, so the
            // first blink is timed from whatever progress time the first blink lambda sees.
            this.currentBlinkFreq = 0;
            this.blinkTime = null;

            this.currentBodyWigFreqWidth = 0;
            this.bodyWigTimeWidth = null;

            this.currentBodyWigFreqHeight = 0;
            this.bodyWigTimeHeight = null;

            this.feedbackTime = null;
            this.currentFeedbackFreq = 0;
        }

        /// <summary>
        /// Loads and wraps every texture, builds the tree, and only then lays it out.
        /// ContentManager.Load throws if an asset is missing, which leaves every field after that
        /// one null.
        /// </summary>
        protected override void LoadContent()
        {
            tx_face_neutral1 = game.Content.Load<Texture2D>("conversation/hamo/hamo_face_neutral1");
            tx_face_neutral2 = game.Content.Load<Texture2D>("conversation/hamo/hamo_face_neutral2");
            tx_face_neutral3 = game.Content.Load<Texture2D>("conversation/hamo/hamo_face_neutral3");
            tx_face_smile = game.Content.Load<Texture2D>("conversation/hamo/hamo_face_smile");
            tx_face_doubtful = game.Content.Load<Texture2D>("conversation/hamo/hamo_face_doubtful");
            tx_face_doubtful2 = game.Content.Load<Texture2D>("conversation/hamo/hamo_face_doubtful2");
            tx_face_doubtful3 = game.Content.Load<Texture2D>("conversation/hamo/hamo_face_doubtful3");
            tx_face_surprize = game.Content.Load<Texture2D>("conversation/hamo/hamo_face_surprize");

            // The asset names do not match the field names one to one: the closed mouth loads the
            // "neutral" asset and mouth_talk2_2 loads the asset without the _2 suffix.
            tx_mouth_close = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_neutral");
            tx_mouth_talk2_1 = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_talk2_1");
            tx_mouth_talk2_2 = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_talk2");
            tx_mouth_talk3 = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_talk3");
            tx_mouth_clamp = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_clamp");
            tx_mouth_laugh = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_laugh");
            tx_mouth_wonder= game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_wonder");
            tx_mouth_wonder2_1 = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_wonder2_1");
            tx_mouth_wonder2_2 = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_wonder2_2");
            tx_mouth_wonder3 = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_wonder3");
            tx_mouth_surprize = game.Content.Load<Texture2D>("conversation/hamo/hamo_mouth_surprize");

            tx_head = game.Content.Load<Texture2D>("conversation/hamo/hamo_head");
            tx_nose = game.Content.Load<Texture2D>("conversation/hamo/hamo_nose");
            // The right front hair loads the asset ending in follow2 and the left one loads the
            // plain follow asset.
            tx_hair_follow_right = game.Content.Load<Texture2D>("conversation/hamo/hamo_hair_follow2");
            tx_hair_follow_left = game.Content.Load<Texture2D>("conversation/hamo/hamo_hair_follow");
            tx_hair_back = game.Content.Load<Texture2D>("conversation/hamo/hamo_hair_back");
            tx_earing_right= game.Content.Load<Texture2D>("conversation/hamo/hamo_earring_right");
            tx_earing_left= game.Content.Load<Texture2D>("conversation/hamo/hamo_earring_left");

            tx_body = game.Content.Load<Texture2D>("conversation/hamo/hamo_body");
            tx_body_follow = game.Content.Load<Texture2D>("conversation/hamo/hamo_body2");

            tx_maff= game.Content.Load<Texture2D>("conversation/hamo/hamo_maf");
            tx_maff_string1= game.Content.Load<Texture2D>("conversation/hamo/hamo_maf_st1");
            tx_maff_string2= game.Content.Load<Texture2D>("conversation/hamo/hamo_maf_st2");
            tx_maff_string3= game.Content.Load<Texture2D>("conversation/hamo/hamo_maf_st3");
            tx_maff_string4= game.Content.Load<Texture2D>("conversation/hamo/hamo_maf_st4");
            tx_maff_string5= game.Content.Load<Texture2D>("conversation/hamo/hamo_maf_st5");
            tx_maff_string6= game.Content.Load<Texture2D>("conversation/hamo/hamo_maf_st6");

            tx_arm_right_neutral = game.Content.Load<Texture2D>("conversation/hamo/hamo_arm_right");
            tx_arm_left_neutral = game.Content.Load<Texture2D>("conversation/hamo/hamo_arm_left");

            // Each TextureElem is built from the texture loaded above, so this block must stay
            // after the loads.
            face_neutral1 = new TextureElem(tx_face_neutral1);
            face_neutral2 = new TextureElem(tx_face_neutral2);
            face_neutral3 = new TextureElem(tx_face_neutral3);
            face_smile = new TextureElem(tx_face_smile);
            face_doubtful = new TextureElem(tx_face_doubtful);
            face_doubtful2 = new TextureElem(tx_face_doubtful2);
            face_doubtful3 = new TextureElem(tx_face_doubtful3);
            face_surprize = new TextureElem(tx_face_surprize);

            mouth_close = new TextureElem(tx_mouth_close);
            mouth_talk2_1 = new TextureElem(tx_mouth_talk2_1);
            mouth_talk2_2 = new TextureElem(tx_mouth_talk2_2);
            mouth_talk3 = new TextureElem(tx_mouth_talk3);
            mouth_clamp = new TextureElem(tx_mouth_clamp);
            mouth_laugh = new TextureElem(tx_mouth_laugh);
            mouth_wonder = new TextureElem(tx_mouth_wonder);
            mouth_wonder2_1 = new TextureElem(tx_mouth_wonder2_1);
            mouth_wonder2_2 = new TextureElem(tx_mouth_wonder2_2);
            mouth_wonder3 = new TextureElem(tx_mouth_wonder3);
            mouth_surprize = new TextureElem(tx_mouth_surprize);

            head = new TextureElem(tx_head);
            nose = new TextureElem(tx_nose);
            hair_follow_right = new TextureElem(tx_hair_follow_right);
            hair_follow_left = new TextureElem(tx_hair_follow_left);
            hair_back = new TextureElem(tx_hair_back);
            earing_right = new TextureElem(tx_earing_right);
            earing_left = new TextureElem(tx_earing_left);

            body = new TextureElem(tx_body);
            body_follow = new TextureElem(tx_body_follow);

            maff = new TextureElem(tx_maff);
            maff_string1 = new TextureElem(tx_maff_string1);
            maff_string2 = new TextureElem(tx_maff_string2);
            maff_string3 = new TextureElem(tx_maff_string3);
            maff_string4 = new TextureElem(tx_maff_string4);
            maff_string5 = new TextureElem(tx_maff_string5);
            maff_string6 = new TextureElem(tx_maff_string6);

            arm_left_neutral = new TextureElem(tx_arm_left_neutral);
            arm_right_neutral = new TextureElem(tx_arm_right_neutral);

            // hair_back is the root of the tree. Children are positioned relative to their parent,
            // so the order below sets the parent chain: back hair → right arm → body → muffler and
            // left arm, and back hair → head → face parts.
            this.baseTextureElem = hair_back;

            // Order of adding children is presumably the draw order, so the right arm and right
            // hair sit behind the head and the left hair in front of it.
            hair_back.AddChildElem(arm_right_neutral);

            // The right front hair and right earring hang from hair_back, not head, so head
            // rotation does not reach them; the cock and wonder behaviours give them their own
            // lambdas to keep them with the head.
            hair_back.AddChildElem(hair_follow_right);
            hair_back.AddChildElem(earing_right);

            hair_back.AddChildElem(head);

            // The nose is added before the faces and mouths, so the layers that follow it in the
            // list are drawn over it if child order is draw order.
            head.AddChildElem(nose);
            // All eight faces are children of head and only their visibility lambdas choose which
            // shows. A new face must also be added to initFace, setPosition and setRotationOrigin,
            // or it keeps whatever state it had.
            head.AddChildElem(face_neutral1);
            head.AddChildElem(face_neutral2);
            head.AddChildElem(face_neutral3);
            head.AddChildElem(face_smile);
            head.AddChildElem(face_doubtful);
            head.AddChildElem(face_doubtful2);
            head.AddChildElem(face_doubtful3);
            head.AddChildElem(face_surprize);

            // A new mouth layer likewise needs entries in initMouth, setPosition,
            // setRotationOrigin and the pivot lists of the cock, wonder and re-wonder behaviours.
            head.AddChildElem(mouth_close);
            head.AddChildElem(mouth_talk2_1);
            head.AddChildElem(mouth_talk2_2);
            head.AddChildElem(mouth_talk3);
            head.AddChildElem(mouth_clamp);
            head.AddChildElem(mouth_laugh);
            head.AddChildElem(mouth_wonder);
            head.AddChildElem(mouth_wonder2_1);
            head.AddChildElem(mouth_wonder2_2);
            head.AddChildElem(mouth_wonder3);
            head.AddChildElem(mouth_surprize);

            // The left front hair and left earring hang from head, so unlike their right-hand
            // partners they already turn with every head tilt.
            head.AddChildElem(hair_follow_left);
            head.AddChildElem(earing_left);

            // Because body is a child of the right arm, the right arm's position and rotation
            // lambdas move the body, muffler and left arm too.
            arm_right_neutral.AddChildElem(body);

            body.AddChildElem(maff);
            body.AddChildElem(body_follow);
            body.AddChildElem(arm_left_neutral);

            // The six muffler strings are attached to maff, so they follow the body branch.
            maff.AddChildElem(maff_string1);
            maff.AddChildElem(maff_string2);
            maff.AddChildElem(maff_string3);
            maff.AddChildElem(maff_string4);
            maff.AddChildElem(maff_string5);
            maff.AddChildElem(maff_string6);

            // Positions and pivots need every element created above, so they are set last.
            setPosition();
            setRotationOrigin();
        }

        /// <summary>
        /// Shows the nose and runs a three-layer blink in which the open, half-closed and shut
        /// frames read one shared clock, so at any time exactly one eye layer is visible.
        /// </summary>
        protected override void _setFaceNeutral()
        {
            // All faces are hidden first so that only the layers set below can show.
            initFace();

            face_neutral1.CalcVisible 
                = (msecProgressTime) =>
                  {
                      // blink
                      if (blinkTime == null)
                      {
                          // Whichever of the three blink lambdas is evaluated first sets the
                          // shared start; the other two then see it set.
                          blinkTime = msecProgressTime;
                      }
                      // face_neutral1 shows open eyes. It hides for blinkLength (120 ms) after
                      // each blink start, then shows for the current blinkFreq gap. After that it
                      // picks the next gap, wrapping at the end of the table, and restarts the
                      // blink. Only this lambda advances currentBlinkFreq and blinkTime, so the
                      // other blink frames depend on it being evaluated.
                      if (msecProgressTime - blinkTime < blinkLength)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < (blinkLength + blinkFreq[currentBlinkFreq]))
                      {
                          // Between blinks the open-eye frame shows for the whole gap taken from
                          // blinkFreq.
                          return true;
                      }
                      else
                      {
                          // Example: with index 0 the gap is 1000 ms, so this branch first runs at
                          // 1120 ms or later; the index becomes 1, giving a 3000 ms gap after the
                          // next blink. After index 7 (200 ms) the index returns to 0.
                          currentBlinkFreq++;
                          if (currentBlinkFreq >= blinkFreq.Length)
                          {
                              currentBlinkFreq = 0;
                          }
                          // The new start is the current frame time, not the old start plus the
                          // period, so any lateness of the frame is added to the cycle rather than
                          // caught up.
                          blinkTime = msecProgressTime;
                          // Returning false hides the open eyes on the very frame the new blink
                          // starts, matching the first window of the blink.
                          return false;
                      }
                  };
            face_neutral2.CalcVisible 
                = (msecProgressTime) =>
                  {
                      // blink
                      if (blinkTime == null)
                      {
                          blinkTime = msecProgressTime;
                      }
                      // Blink frames over the 120 ms: 0-24 ms this half-closed frame, 24-96 ms
                      // face_neutral3 (eyes shut), 96-120 ms this frame again.
                      if (msecProgressTime - blinkTime < blinkLength / 5)
                      {
                          return true;
                      }
                      else if (msecProgressTime - blinkTime < blinkLength * 4 / 5)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < blinkLength)
                      {
                          return true;
                      }
                      else if (msecProgressTime - blinkTime < (blinkLength + blinkFreq[currentBlinkFreq]))
                      {
                          // Between blinks this half-closed frame stays hidden while face_neutral1
                          // shows.
                          return false;
                      }
                      else
                      {
                          // This branch is reached only if this lambda runs after the time passes
                          // the gap but before face_neutral1 resets blinkTime in the same frame.
                          return true;
                      }
                  };
            // The shut-eye frame only reads the shared blink index and clock; face_neutral1 is the
            // one lambda that advances them.
            face_neutral3.CalcVisible 
                = (msecProgressTime) =>
                  {
                      // blink
                      if (blinkTime == null)
                      {
                          blinkTime = msecProgressTime;
                      }
                      if (msecProgressTime - blinkTime < blinkLength / 5)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < blinkLength * 4 / 5)
                      {
                          return true;
                      }
                      else if (msecProgressTime - blinkTime < blinkLength)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < (blinkLength + blinkFreq[currentBlinkFreq]))
                      {
                          return false;
                      }
                      else
                      {
                          // Like the last branch of face_neutral2, this is reached only when the
                          // gap has ended but the blink clock has not yet been reset.
                          return true;
                      }
                  };
            // initFace hid the nose, so every face setter has to turn it back on.
            nose.CalcVisible
                = (msecProgressTime) =>
                  {
                      return true;
                  };
        }

        /// <summary>
        /// Returning the given time adds no duration to the neutral face; its blink lambdas keep
        /// running until another setter replaces them.
        /// </summary>
        protected override double _faceNeutralEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// A static smile with no blink. blinkTime is left alone, so when a blinking face is set
        /// again its first reading sees a long elapsed time, advances the blink index once and
        /// starts a blink at once.
        /// </summary>
        protected override void _setFaceSmile()
        {
            initFace();

            face_smile.CalcVisible 
                = (msecProgressTime) =>
                  {
                      return true;
                  };
            nose.CalcVisible 
                = (msecProgressTime) =>
                  {
                      return true;
                  };
        }

        protected override double _faceSmileEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// Keeps the eyes shut for as long as this face is set by giving the shut-eye layer
        /// face_neutral3 a constant true lambda.
        /// </summary>
        protected override void _setFaceClose()
        {
            initFace();

            face_neutral3.CalcVisible 
                = (msecProgressTime) =>
                  {
                      return true;
                  };
            nose.CalcVisible 
                = (msecProgressTime) =>
                  {
                      return true;
                  };
        }

        protected override double _faceCloseEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// Uses the same three-layer blink as the neutral face on the doubtful layers, with
        /// face_doubtful as the open-eye frame that advances the shared blink index and clock.
        /// </summary>
        protected override void _setFaceDoubtful()
        {
            initFace();

            face_doubtful.CalcVisible 
                = (msecProgressTime) =>
                  {
                      // blink
                      if (blinkTime == null)
                      {
                          blinkTime = msecProgressTime;
                      }
                      // Hidden for the 120 ms blink and shown for the current gap, exactly as
                      // face_neutral1 is.
                      if (msecProgressTime - blinkTime < blinkLength)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < (blinkLength + blinkFreq[currentBlinkFreq]))
                      {
                          return true;
                      }
                      else
                      {
                          currentBlinkFreq++;
                          if (currentBlinkFreq >= blinkFreq.Length)
                          {
                              currentBlinkFreq = 0;
                          }
                          blinkTime = msecProgressTime;
                          return false;
                      }
                  };
            // face_doubtful2 and face_doubtful3 use the same windows as face_neutral2 and
            // face_neutral3: half closed for 0-24 and 96-120 ms, shut for 24-96 ms.
            face_doubtful2.CalcVisible 
                = (msecProgressTime) =>
                  {
                      // blink
                      if (blinkTime == null)
                      {
                          blinkTime = msecProgressTime;
                      }
                      if (msecProgressTime - blinkTime < blinkLength / 5)
                      {
                          return true;
                      }
                      else if (msecProgressTime - blinkTime < blinkLength * 4 / 5)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < blinkLength)
                      {
                          return true;
                      }
                      else if (msecProgressTime - blinkTime < (blinkLength + blinkFreq[currentBlinkFreq]))
                      {
                          return false;
                      }
                      else
                      {
                          return true;
                      }
                  };
            face_doubtful3.CalcVisible 
                = (msecProgressTime) =>
                  {
                      // blink
                      if (blinkTime == null)
                      {
                          blinkTime = msecProgressTime;
                      }
                      if (msecProgressTime - blinkTime < blinkLength / 5)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < blinkLength * 4 / 5)
                      {
                          return true;
                      }
                      else if (msecProgressTime - blinkTime < blinkLength)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < (blinkLength + blinkFreq[currentBlinkFreq]))
                      {
                          return false;
                      }
                      else
                      {
                          return true;
                      }
                  };
            nose.CalcVisible
                = (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _faceDoubtfulEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// The surprised face blinks with two layers only, face_surprize for open eyes and
        /// face_neutral3 for the closed span, so it shows no half-closed frame.
        /// </summary>
        protected override void _setFaceSurprize()
        {
            // setFaceSurprize has already run initFace, so no layer of an earlier face stays visible.
            face_surprize.CalcVisible 
                = (msecProgressTime) =>
                  {
                      // blink
                      if (blinkTime == null)
                      {
                          blinkTime = msecProgressTime;
                      }
                      // face_surprize hides for the whole blink and advances the shared index and
                      // clock the same way face_neutral1 does.
                      if (msecProgressTime - blinkTime < blinkLength)
                      {
                          return false;
                      }
                      else if (msecProgressTime - blinkTime < (blinkLength + blinkFreq[currentBlinkFreq]))
                      {
                          return true;
                      }
                      else
                      {
                          currentBlinkFreq++;
                          if (currentBlinkFreq >= blinkFreq.Length)
                          {
                              currentBlinkFreq = 0;
                          }
                          blinkTime = msecProgressTime;
                          return false;
                      }
                  };
            face_neutral3.CalcVisible 
                = (msecProgressTime) =>
                  {
                      // blink
                      if (blinkTime == null)
                      {
                          blinkTime = msecProgressTime;
                      }
                      // Here face_neutral3 covers the eyes for the whole 120 ms blink instead of
                      // the three-step blink of the neutral face.
                      if (msecProgressTime - blinkTime < blinkLength)
                      {
                          return true;
                      }
                      else if (msecProgressTime - blinkTime < (blinkLength + blinkFreq[currentBlinkFreq]))
                      {
                          // Between blinks the shut layer is hidden so face_surprize shows alone.
                          return false;
                      }
                      else
                      {
                          return true;
                      }
                  };
            nose.CalcVisible
                = (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _faceSurprizeEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// 口を閉じる
        /// </summary>
        protected override void _setMouthClose()
        {
            // Shows only the closed mouth. mouthOpenTime and currentMouthOpenFreq are not reset,
            // so a later talk picks up the sequence where it stopped and, after a long pause,
            // advances one entry on its first reading.
            mouth_close.CalcVisible
                = (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _mouthCloseEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// Runs a looping talk cycle over four textures: closed, two half-open frames and fully
        /// open. Exactly one of them is meant to be visible at any time, and each uses the same
        /// window boundaries.
        /// </summary>
        protected override void _setMouthTalk(CharactorFigure.mouth type)
        {
            // The defaults match MOUTH_TALK, so any other mouth value plays the normal talking
            // set.
            TextureElem tmp_close = mouth_close;
            TextureElem tmp1 = mouth_talk2_1;
            TextureElem tmp2 = mouth_talk2_2;
            TextureElem tmp3 = mouth_talk3;
            switch (type)
            {
                // MOUTH_TALK repeats the defaults set above.
                case CharactorFigure.mouth.MOUTH_TALK:
                    tmp_close = mouth_close;
                    tmp1 = mouth_talk2_1;
                    tmp2 = mouth_talk2_2;
                    tmp3 = mouth_talk3;
                    break;
                // Clamp talk changes only the closed frame; the three open frames stay the normal
                // talk layers.
                case CharactorFigure.mouth.MOUTH_TALK_CLAMP:
                    tmp_close = mouth_clamp;
                    tmp1 = mouth_talk2_1;
                    tmp2 = mouth_talk2_2;
                    tmp3 = mouth_talk3;
                    break;
                // Wonder talk swaps all four layers for the wonder set.
                case CharactorFigure.mouth.MOUTH_TALK_WONDER:
                    tmp_close = mouth_wonder;
                    tmp1 = mouth_wonder2_1;
                    tmp2 = mouth_wonder2_2;
                    tmp3 = mouth_wonder3;
                    break;
            }

            // The closed frame's lambda owns the stepping. When the index moves on, the depth of
            // the new entry changes the timeline that all four lambdas read from then on.
            tmp_close.CalcVisible
                = (msecProgressTime) =>
                {
                    double tmpoc2;
                    // A deep open (true in mouthOpenDepth) takes 120*2 + 150 = 390 ms: half-open,
                    // fully open, half-open. A shallow open takes 350 ms. The closed texture shows
                    // only after that, for mouthOpenFreq[current] ms.
                    if (mouthOpenDepth[currentMouthOpenFreq] == true)
                    {
                        tmpoc2 = mouthOpenLength2_t * 2 + mouthOpenLength3;
                    }
                    else
                    {
                        tmpoc2 = mouthOpenLength2_f;
                    }

                    // Any of the four talk lambdas may set the clock first, whichever is evaluated
                    // first.
                    if (mouthOpenTime == null)
                    {
                        mouthOpenTime = msecProgressTime;
                    }

                    if (msecProgressTime - mouthOpenTime < tmpoc2)
                    {
                        return false;
                    }
                    else if (msecProgressTime - mouthOpenTime < tmpoc2 + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        // Example: entry 0 is shallow with a 200 ms gap, so the closed mouth shows
                        // from 350 to 550 ms. Entry 2 is deep with a 0 gap, so its closed range is
                        // 390 to 390, which is empty, and the next open starts at once.
                        return true;
                    }
                    else 
                    {
                        // Only the closed mouth's lambda advances the open index and resets
                        // mouthOpenTime. The three open-mouth textures read the same index and
                        // clock, so this lambda must be evaluated for the sequence to move on. An
                        // entry of 0 in mouthOpenFreq means no closed gap before the next open.
                        currentMouthOpenFreq++;
                        // The index wraps after entry 10; mouthOpenDepth has the same eleven
                        // entries, so both reads stay in range.
                        if(currentMouthOpenFreq>=mouthOpenFreq.Length)
                        {
                            currentMouthOpenFreq=0;
                        }
                        // As with the blink, the next open is timed from this frame, so lateness
                        // lengthens the cycle rather than being caught up.
                        mouthOpenTime = msecProgressTime;
                        return false;
                    }
                };
            tmp1.CalcVisible
                = (msecProgressTime) =>
                {
                    if (mouthOpenTime == null)
                    {
                        mouthOpenTime = msecProgressTime;
                    }
                    // Deep-open timeline with 120/150: 0-60 ms this frame, 60-120 the second
                    // half-open frame, 120-270 fully open, 270-330 the second frame, 330-390 this
                    // frame again, then closed.
                    if (mouthOpenDepth[currentMouthOpenFreq] == true)
                    {
                        if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t / 2)
                        {
                            return true;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3)
                        {
                            // The fully open span, 120 to 270 ms, belongs to tmp3, so this frame
                            // is hidden there.
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3 + mouthOpenLength2_t / 2)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3)
                        {
                            return true;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq])
                        {
                            return false;
                        }
                        else
                        {
                            // Past the gap this frame shows. On the reset frame it reads true
                            // whether it runs before or after the closed lambda, because after a
                            // reset the elapsed time is 0 and the first window also shows it.
                            return true;
                        }
                    }
                    else
                    {
                        // Shallow-open timeline with 350 ms: 0-100 this frame, 100-250 the second
                        // frame, 250-350 this frame, then closed. The 2/7 and 5/7 split gives 100
                        // and 250.
                        if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 2 / 7)
                        {
                            return true;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 5 / 7)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f)
                        {
                            return true;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f + mouthOpenFreq[currentMouthOpenFreq])
                        {
                            // Shallow example: an entry with a 150 ms gap hides this frame from
                            // 350 to 500 ms while the closed frame shows.
                            return false;
                        }
                        else 
                        {
                            return true;
                        }
                    }
                };
            // tmp2 mirrors tmp1 during the open part: it shows in exactly the windows where tmp1
            // is hidden and tmp3 is not showing, and it is hidden during the closed gap.
            tmp2.CalcVisible
                = (msecProgressTime) =>
                {
                    if (mouthOpenTime == null)
                    {
                        mouthOpenTime = msecProgressTime;
                    }
                    if (mouthOpenDepth[currentMouthOpenFreq] == true)
                    {
                        if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t / 2)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t)
                        {
                            return true;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3 + mouthOpenLength2_t / 2)
                        {
                            return true;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq])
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
                        if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 2 / 7)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 5 / 7)
                        {
                            return true;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f + mouthOpenFreq[currentMouthOpenFreq])
                        {
                            return false;
                        }
                        else 
                        {
                            return true;
                        }
                    }
                };
            // tmp3 shows only from mouthOpenLength2_t to mouthOpenLength2_t + mouthOpenLength3,
            // which is 120 to 270 ms with the current values.
            tmp3.CalcVisible
                = (msecProgressTime) =>
                {
                    if (mouthOpenTime == null)
                    {
                        mouthOpenTime = msecProgressTime;
                    }
                    if (mouthOpenDepth[currentMouthOpenFreq] == true)
                    {
                        if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3)
                        {
                            return true;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3)
                        {
                            return false;
                        }
                        else if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq])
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
                        // The fully open texture is used only in a deep open.
                        return false;
                    }
                };
        }

        protected override double _mouthTalkEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }
            
        /// <summary>
        /// As a still mouth, clamp shows the same layer that MOUTH_TALK_CLAMP uses as its closed
        /// frame.
        /// </summary>
        protected override void _setMouthClamp()
        {
            mouth_clamp.CalcVisible
                = (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _mouthClampEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// The laugh mouth is static; the laughing motion comes from the lambdas set in
        /// _setBehLaugh.
        /// </summary>
        protected override void _setMouthLaugh()
        {
            mouth_laugh.CalcVisible
                = (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _mouthLaughEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// The still wonder mouth uses mouth_wonder3, the layer that wonder talk shows fully open,
        /// not mouth_wonder, which that talk uses as its closed frame.
        /// </summary>
        protected override void _setMouthWonder()
        {
            mouth_wonder3.CalcVisible
                = (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _mouthWonderEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        protected override void _setMouthSurprize()
        {
            mouth_surprize.CalcVisible
                = (msecProgressTime) =>
                {
                    return true;
                };
        }

        protected override double _mouthSurprizeEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// Apart from the root's, this sets no CalcPosition and does not touch hair_follow_left's
        /// CalcRad, so those keep whatever lambda an earlier behaviour set.
        /// </summary>
        protected override void _setBehNotMove()
        {
            // baseTextureElem is hair_back after LoadContent, so this is the same element the cock
            // and wonder setters later give their own CalcPosition.
            baseTextureElem.CalcPosition
                = (ppos, msecProgressTime) =>
                    {
                        return calcBodyWig(ppos, msecProgressTime);
                    };

            // Example: at 0 ms the cosine is 1, so the left arm sits at 0.04 rad; at 1500 ms the
            // cosine is -1 and it reaches 0.06 rad.
            arm_left_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    // Arms, head and hair sway with cosine on their own periods. The idle offsets
                    // of 0.05 and 0.03 rad keep the arms turned slightly while they sway.
                    double tmprad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % armDur) / armDur) + 0.05;
                    return (float)tmprad;
                };
            // The right arm swings the same way between 0.02 and 0.04 rad, on the same period and
            // phase as the left.
            arm_right_neutral.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double tmprad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % armDur) / armDur) + 0.03;
                    return (float)tmprad;
                };

            // The head sways within ±0.01 rad over 3000 ms and has no idle offset.
            head.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double tmprad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
                    return (float)tmprad;
                };
            // The right front hair hangs from hair_back, not head, so it is given the head's exact
            // formula to turn in step with it.
            hair_follow_right.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double tmprad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
                    return (float)tmprad;
                };

            // The left earring swings ±0.05 rad on the shorter 1500 ms period, five times the
            // head's amplitude.
            earing_left.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double tmprad = -0.05f * Math.Cos(2 * Math.PI * (msecProgressTime % earingDur) / earingDur);
                    return (float)tmprad;
                };
            earing_right.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    // A phase offset of 1.5 rad keeps the right earring and the back hair out of
                    // step with the left earring.
                    double tmprad = -0.05f * Math.Cos(2 * Math.PI * (msecProgressTime % earingDur) / earingDur + 1.5);
                    return (float)tmprad;
                };

            // The back hair sways ±0.02 rad over 2000 ms, with the same 1.5 rad phase offset as
            // the right earring.
            hair_back.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double tmprad = -0.02f * Math.Cos(2 * Math.PI * (msecProgressTime % backHairDur) / backHairDur + 1.5);
                    return (float)tmprad;
                };
            body.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    // The body is pinned at 0 so that it keeps no leftover rotation from another
                    // behaviour.
                    return 0;
                };
        }

        protected override double _behNotMoveEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// Each cock lambda checks two limits, the time since behStartTime against headCockDur and
        /// endTime against the current time, and uses the idle value outside them. If behStartTime
        /// is null, the lifted comparison is false and the idle value is used.
        /// </summary>
        protected override void _setBehCock()
        {
            // The idle setup is applied first, and then only the parts that differ are replaced.
            _setBehNotMove();

            head.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double tmpRad = 0;
                    // The tilt runs only for headCockDur after the behaviour starts, and only
                    // until endTime. The cosine phase goes from -π/2 to π/2, so the angle rises
                    // from 0 to -0.2 rad at 500 ms and returns to 0 at 1000 ms. After that the
                    // head goes back to the idle 3000 ms sway.
                    if (msecProgressTime - behStartTime < headCockDur && endTime >= msecProgressTime)
                    {
                        // Example: at 250 ms the phase is (π/2)(250 - 500)/500 = -π/4, so the
                        // angle is -0.2·cos(-π/4), about -0.141 rad.
                        tmpRad = -0.2f * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime - headCockDur / 2) / (headCockDur / 2));
                    }
                    else
                    {
                        // After the tilt the head returns to the idle 3000 ms sway, because
                        // _setBehNotMove has already set that formula.
                        tmpRad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
                    }
                    return (float)tmpRad;
                };

            // The face, nose and mouth pivots move while the head tilts. These origins are not
            // reset when another behaviour sets up, so they stay until setRotationOrigin or
            // another behaviour changes them.
            face_neutral1.RotationOrigin = new Vector2(72, 60);
            face_neutral2.RotationOrigin = new Vector2(72, 60);
            face_neutral3.RotationOrigin = new Vector2(72, 60);
            face_smile.RotationOrigin = new Vector2(72, 60);
            face_doubtful.RotationOrigin = new Vector2(72, 60);
            face_doubtful2.RotationOrigin = new Vector2(72, 60);
            face_doubtful3.RotationOrigin = new Vector2(72, 60);
            face_surprize.RotationOrigin = new Vector2(72, 60);

            nose.RotationOrigin = new Vector2(68, 60);

            mouth_close.RotationOrigin = new Vector2(64, 60);
            mouth_talk2_1.RotationOrigin = new Vector2(64, 60);
            mouth_talk2_2.RotationOrigin = new Vector2(64, 60);
            mouth_talk3.RotationOrigin = new Vector2(64, 60);
            mouth_clamp.RotationOrigin = new Vector2(64, 60);
            mouth_laugh.RotationOrigin = new Vector2(64, 60);
            mouth_wonder.RotationOrigin = new Vector2(64, 60);
            mouth_wonder2_1.RotationOrigin = new Vector2(64, 60);
            mouth_wonder2_2.RotationOrigin = new Vector2(64, 60);
            mouth_wonder3.RotationOrigin = new Vector2(64, 60);
            mouth_surprize.RotationOrigin = new Vector2(64, 60);

            // The left front hair pivot moves from (100, 150) to (109, 150), and it tilts by at
            // most 0.15 rad, less than the head's 0.2.
            hair_follow_left.RotationOrigin = new Vector2(109, 150);
            hair_follow_left.CalcRad
                = (pRad, msecProgressTime) =>
                {
                    double tmpRad = 0;
                    if (msecProgressTime - behStartTime < headCockDur && endTime >= msecProgressTime)
                    {
                        tmpRad = -0.15f * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime - headCockDur / 2) / (headCockDur / 2));
                    }
                    else
                    {
                        // Outside the tilt the left front hair returns pRad as it is, unlike the
                        // right front hair, which falls back to the idle sway.
                        tmpRad = pRad;
                    }
                    return (float)tmpRad;
                };

            // The right front hair pivot moves from (40, 70) to (50, 70).
            hair_follow_right.RotationOrigin = new Vector2(50, 70);
            hair_follow_right.CalcRad
                = (pRad, msecProgressTime) =>
                {
                    double tmpRad = 0;
                    if (msecProgressTime - behStartTime < headCockDur && endTime >= msecProgressTime)
                    {
                        tmpRad = -0.15f * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime - headCockDur / 2) / (headCockDur / 2));
                    }
                    else
                    {
                        tmpRad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
                    }
                    return (float)tmpRad;
                };

            hair_back.CalcPosition 
                = (pPos, msecProgressTime) =>
                    { 
                        Vector2 ret_pos = calcBodyWig(pPos, msecProgressTime);
                        // Outside the window the root gets only the idle sway, so the whole figure
                        // settles back onto calcBodyWig when the tilt ends.
                        if (msecProgressTime - behStartTime < headCockDur)
                        {
                            if (endTime >= msecProgressTime)
                            {
                                // The back hair is the root element, so its shift moves
                                // everything. The head, right arm and front hair subtract the same
                                // shift so that they stay in place while the hair behind moves.
                                ret_pos += calcBackHairMoveInCock(msecProgressTime);
                            }
                        }
                        return ret_pos; 
                    };
            arm_right_neutral.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    if (msecProgressTime - behStartTime < headCockDur)
                    {
                        if (endTime >= msecProgressTime)
                        {
                            // Example: at 500 ms the root moves by (-15, -5) and this adds (15,
                            // 5), so the right arm and the body under it have a net shift of zero.
                            retvec = -calcBackHairMoveInCock(msecProgressTime);
                            retvec += pPos + arm_right_neutral.BasePosition;
                        }
                        else
                        {
                            // Both fallback branches give the plain layout position; only the
                            // in-window case changes it.
                            retvec = pPos + arm_right_neutral.BasePosition;
                        }
                    }
                    else
                    {
                        retvec = pPos + arm_right_neutral.BasePosition;
                    }

                    return retvec;
                };
            hair_follow_right.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    if (msecProgressTime - behStartTime < headCockDur)
                    {
                        if (endTime >= msecProgressTime)
                        {
                            retvec = -calcBackHairMoveInCock(msecProgressTime);
                            retvec += pPos + hair_follow_right.BasePosition;
                        }
                        else
                        {
                            retvec = pPos + hair_follow_right.BasePosition;
                        }
                    }
                    else
                    {
                        retvec = pPos + hair_follow_right.BasePosition;
                    }

                    return retvec;
                };
            // Example at 500 ms, with a shift of (-15, -5): X gains 10 and Y gains 10 relative to
            // the parent position.
            earing_right.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    Vector2 tmpVec;
                    if (msecProgressTime - behStartTime < headCockDur)
                    {
                        if (endTime >= msecProgressTime)
                        {
                            tmpVec = calcBackHairMoveInCock(msecProgressTime);
                            retvec = pPos + earing_right.BasePosition;
                            // The earrings take a scaled share of the shift (-2/3 and -2 on the
                            // right, +1/4 and +2 on the left), so they swing apart from the head.
                            retvec.X = retvec.X - tmpVec.X * 2 / 3;
                            retvec.Y = retvec.Y - tmpVec.Y * 2;
                        }
                        else
                        {
                            retvec = pPos + earing_right.BasePosition;
                        }
                    }
                    else
                    {
                        retvec = pPos + earing_right.BasePosition;
                    }

                    return retvec;
                };
            // Example at 500 ms: X changes by -15/4 = -3.75 and Y by -10, so the left earring
            // moves against the right one.
            earing_left.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    Vector2 tmpVec;
                    if (msecProgressTime - behStartTime < headCockDur)
                    {
                        if (endTime >= msecProgressTime)
                        {
                            tmpVec = calcBackHairMoveInCock(msecProgressTime);
                            retvec = pPos + earing_left.BasePosition;
                            retvec.X = retvec.X + tmpVec.X / 4;
                            retvec.Y = retvec.Y + tmpVec.Y * 2;
                        }
                        else
                        {
                            retvec = pPos + earing_left.BasePosition;
                        }
                    }
                    else
                    {
                        retvec = pPos + earing_left.BasePosition;
                    }

                    return retvec;
                };
            // head gets the same cancelling shift as the right arm, so the face, mouth, left hair
            // and left earring keep their place while the back hair moves.
            head.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    if (msecProgressTime - behStartTime < headCockDur)
                    {
                        if (endTime >= msecProgressTime)
                        {
                            retvec = -calcBackHairMoveInCock(msecProgressTime);
                            retvec += pPos + head.BasePosition;
                        }
                        else
                        {
                            retvec = pPos + head.BasePosition;
                        }
                    }
                    else
                    {
                        retvec = pPos + head.BasePosition;
                    }

                    return retvec;
                };
        }

        protected override double _behCockEndTime(double msecProgressTime)
        {
            // 100 ms past the tilt, so endTime is after the last tilt frame and the motion
            // finishes before the behaviour ends.
            return msecProgressTime + headCockDur + 100;
        }

        /// <summary>
        /// Only the head and the right front hair change; every other part keeps the idle lambdas
        /// just set by _setBehNotMove.
        /// </summary>
        protected override void _setBehFeedback()
        {
            _setBehNotMove();

            head.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    // On first use the feedback clock starts at the current time, so the first
                    // move begins immediately.
                    if (feedbackTime == null)
                    {
                        feedbackTime = msecProgressTime;
                    }

                    // Each feedback step uses a pair of entries: a move time at the even index and
                    // a rest time at the next index. The even index never passes 8 with this
                    // ten-entry table, so currentFeedbackFreq + 1 stays in range. A table of odd
                    // length would read past the end.
                    if (msecProgressTime - feedbackTime > feedbackFreq[currentFeedbackFreq] + feedbackFreq[currentFeedbackFreq + 1])
                    {
                        // Example: the first pair is 800 ms of move plus 100 ms of rest, so the
                        // step advances once more than 900 ms have passed; after index 8 (400 ms
                        // move, 2000 ms rest) the index returns to 0.
                        this.currentFeedbackFreq += 2;
                        if (this.currentFeedbackFreq >= feedbackFreq.Length)
                        {
                            this.currentFeedbackFreq = 0;
                        }
                        // Only one pair advances per reading, and the new pair is timed from this
                        // frame.
                        feedbackTime = msecProgressTime;
                    }

                    if (msecProgressTime - feedbackTime < feedbackFreq[currentFeedbackFreq])
                    {
                        // feedbackWidth is indexed by the pair number: index 0, 2, 4, 6, 8 reads
                        // width 0, 1, 2, 3, 4. The cosine runs from 0 at the start of the move,
                        // through the full width at the middle, back to 0 at the end. For the
                        // first pair, 800 ms of move peak at 400 ms with -0.05 rad.
                        double tmpRad = -1 * feedbackWidth[currentFeedbackFreq / 2] * Math.Cos((Math.PI / 2) * (msecProgressTime - feedbackTime.Value - feedbackFreq[currentFeedbackFreq] / 2) / (feedbackFreq[currentFeedbackFreq] / 2));
                        return (float)tmpRad;
                    }
                    else
                    {
                        // During the rest part of a pair the head is held at 0, not on the idle
                        // sway.
                        return 0;
                    }
                };
            hair_follow_right.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    // The head and the right front hair share feedbackTime and
                    // currentFeedbackFreq. Whichever runs first in a frame advances the pair, and
                    // the other then sees the reset time and does not advance again. This lambda
                    // has no null check, so it relies on head.CalcRad setting feedbackTime earlier
                    // in the same frame. If feedbackTime is null, the comparison is false and the
                    // subtraction below gives null, which fails on .Value.
                    if (msecProgressTime - feedbackTime > feedbackFreq[currentFeedbackFreq] + feedbackFreq[currentFeedbackFreq + 1])
                    {
                        this.currentFeedbackFreq+=2;
                        if (this.currentFeedbackFreq >= feedbackFreq.Length)
                        {
                            this.currentFeedbackFreq = 0;
                        }
                        feedbackTime = msecProgressTime;
                    }

                    if (msecProgressTime - feedbackTime < feedbackFreq[currentFeedbackFreq])
                    {
                        // Example: at pair index 2 (500 ms move) the width is feedbackWidth[1] =
                        // 0.02, so at 250 ms into that pair the hair is at -0.02 rad, the same
                        // angle as the head.
                        double tmpRad = -1 * feedbackWidth[currentFeedbackFreq / 2] * Math.Cos((Math.PI / 2) * (msecProgressTime - feedbackTime.Value - feedbackFreq[currentFeedbackFreq] / 2) / (feedbackFreq[currentFeedbackFreq] / 2));
                        return (float)tmpRad;
                    }
                    else
                    {
                        return 0;
                    }
                };
        }

        protected override double _behFeedbackEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// Turns the head to -wonderWidth and keeps it there, shifting the root by
        /// calcBackHairMoveInWonder while head and the right arm cancel that shift. _setBehReWonder
        /// plays the same motion in reverse.
        /// </summary>
        protected override void _setBehWonder()
        {
            _setBehNotMove();

            head.CalcRad =
                (pRad, msecProgressTime) =>
                {
                    double tmpRad = 0;
                    // Example: at 750 ms the phase is (π/2)(750 - 1500)/1500 = -π/4, giving
                    // -0.25·0.707, about -0.177 rad.
                    if (msecProgressTime - behStartTime < wonderDur && endTime >= msecProgressTime)
                    {
                        // Phase goes from -π/2 to 0, so the angle rises from 0 to -wonderWidth
                        // (-0.25 rad) over wonderDur and is then held at -0.25 rad.
                        tmpRad = -1 * wonderWidth * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur);
                    }
                    else
                    {
                        // This branch also covers time after endTime, so the head holds the turned
                        // angle rather than going back to the idle sway.
                        tmpRad = -1 * wonderWidth;
                    }
                    return (float)tmpRad;
                };

            // The face, nose and mouth pivots used here, (53, 73), (53, 78) and (56, 70), differ
            // from the ones the cock sets.
            face_neutral1.RotationOrigin = new Vector2(53, 73);
            face_neutral2.RotationOrigin = new Vector2(53, 73);
            face_neutral3.RotationOrigin = new Vector2(53, 73);
            face_smile.RotationOrigin = new Vector2(53, 73);
            face_doubtful.RotationOrigin = new Vector2(53, 73);
            face_doubtful2.RotationOrigin = new Vector2(53, 73);
            face_doubtful3.RotationOrigin = new Vector2(53, 73);
            face_surprize.RotationOrigin = new Vector2(53, 73);

            nose.RotationOrigin = new Vector2(53, 78);

            mouth_close.RotationOrigin = new Vector2(56, 70);
            mouth_talk2_1.RotationOrigin = new Vector2(56, 70);
            mouth_talk2_2.RotationOrigin = new Vector2(56, 70);
            mouth_talk3.RotationOrigin = new Vector2(56, 70);
            mouth_clamp.RotationOrigin = new Vector2(56, 70);
            mouth_laugh.RotationOrigin = new Vector2(56, 70);
            mouth_wonder.RotationOrigin = new Vector2(56, 70);
            mouth_wonder2_1.RotationOrigin = new Vector2(56, 70);
            mouth_wonder2_2.RotationOrigin = new Vector2(56, 70);
            mouth_wonder3.RotationOrigin = new Vector2(56, 70);
            mouth_surprize.RotationOrigin = new Vector2(56, 70);

            // The left front hair pivot moves to (96, 150), and the right one to (30, 70) below.
            hair_follow_left.RotationOrigin = new Vector2(96, 150);
            hair_follow_left.CalcRad
                = (pRad, msecProgressTime) =>
                {
                    double tmpRad = 0;
                    if (msecProgressTime - behStartTime < wonderDur && endTime >= msecProgressTime)
                    {
                        // The left and right front hair follow the head at 0.9 and 0.2 of its
                        // angle, and they also hold that angle once the motion ends.
                        tmpRad = -1 * wonderWidth * 0.9 * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur);
                    }
                    else
                    {
                        tmpRad = -1 * wonderWidth*0.9;
                    }
                    return (float)tmpRad;
                };

            hair_follow_right.RotationOrigin = new Vector2(30, 70);
            hair_follow_right.CalcRad
                = (pRad, msecProgressTime) =>
                {
                    double tmpRad = 0;
                    if (msecProgressTime - behStartTime < wonderDur && endTime >= msecProgressTime)
                    {
                        tmpRad = -1 * wonderWidth * 0.2 * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur);
                    }
                    else
                    {
                        tmpRad = -1 * wonderWidth * 0.2;
                    }
                    return (float)tmpRad;
                };

            // Unlike the cock, the shift is added for as long as this behaviour is set, because
            // calcBackHairMoveInWonder itself holds (-15, -5) once the ramp ends.
            hair_back.CalcPosition
                = (pPos, msecProgressTime) =>
                    {
                        Vector2 ret_pos = calcBodyWig(pPos, msecProgressTime);
                        ret_pos += calcBackHairMoveInWonder(msecProgressTime);
                        return ret_pos;
                    };
            arm_right_neutral.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    retvec = -calcBackHairMoveInWonder(msecProgressTime);
                    retvec += pPos + arm_right_neutral.BasePosition;
                    return retvec;
                };
            // Here the right front hair gets the earring's scaled share of the shift rather than
            // the full cancellation it gets in the cock.
            hair_follow_right.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    Vector2 tmpVec = calcBackHairMoveInWonder(msecProgressTime);
                    // retvec starts as zero, so += here is the same as assignment.
                    retvec += pPos + hair_follow_right.BasePosition;
                    retvec.X = retvec.X - tmpVec.X * 2 / 3;
                    retvec.Y = retvec.Y - tmpVec.Y * 2;
                    return retvec;
                };
            earing_right.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    Vector2 tmpVec = calcBackHairMoveInWonder(msecProgressTime);
                    retvec = pPos + earing_right.BasePosition;
                    retvec.X = retvec.X - tmpVec.X * 2 / 3;
                    retvec.Y = retvec.Y - tmpVec.Y * 2;

                    return retvec;
                };
            earing_left.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    Vector2 tmpVec = calcBackHairMoveInWonder(msecProgressTime);
                    retvec = pPos + earing_left.BasePosition;
                    retvec.X = retvec.X + tmpVec.X / 4;
                    retvec.Y = retvec.Y + tmpVec.Y * 2;

                    return retvec;
                };
            // As in the cock, head subtracts the shift, so the face layers stay in place while the
            // back hair behind them moves.
            head.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    retvec = -calcBackHairMoveInWonder(msecProgressTime);
                    retvec += pPos + head.BasePosition;

                    return retvec;
                };
        }

        protected override double _behWonderEndTime(double msecProgressTime)
        {
            // The extra 100 ms keeps endTime after the end of the motion.
            return wonderDur + msecProgressTime + 100;
        }

        /// <summary>
        /// Uses the same pivots and parts as _setBehWonder, but every ramp starts at the held
        /// wonder pose and ends at the idle pose.
        /// </summary>
        protected override void _setBehReWonder()
        {
            _setBehNotMove();

            head.CalcRad =
            (pRad, msecProgressTime) =>
            {
                double tmpRad = 0;
                // Example: at 750 ms the phase is (π/2)(750)/1500 = π/4, so the head is at about
                // -0.177 rad on its way back from -0.25.
                if (msecProgressTime - behStartTime < wonderDur && endTime >= msecProgressTime)
                {
                    // Phase goes from 0 to π/2, so the angle returns from -wonderWidth to 0 over
                    // wonderDur. It then goes back to the idle sway, undoing the held pose from
                    // _setBehWonder.
                    tmpRad = -1 * wonderWidth * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime) / wonderDur);
                }
                else
                {
                    tmpRad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
                }
                return (float)tmpRad;
            };

            face_neutral1.RotationOrigin = new Vector2(53, 73);
            face_neutral2.RotationOrigin = new Vector2(53, 73);
            face_neutral3.RotationOrigin = new Vector2(53, 73);
            face_smile.RotationOrigin = new Vector2(53, 73);
            face_doubtful.RotationOrigin = new Vector2(53, 73);
            face_doubtful2.RotationOrigin = new Vector2(53, 73);
            face_doubtful3.RotationOrigin = new Vector2(53, 73);
            face_surprize.RotationOrigin = new Vector2(53, 73);

            nose.RotationOrigin = new Vector2(53, 78);

            mouth_close.RotationOrigin = new Vector2(56, 70);
            mouth_talk2_1.RotationOrigin = new Vector2(56, 70);
            mouth_talk2_2.RotationOrigin = new Vector2(56, 70);
            mouth_talk3.RotationOrigin = new Vector2(56, 70);
            mouth_clamp.RotationOrigin = new Vector2(56, 70);
            mouth_laugh.RotationOrigin = new Vector2(56, 70);
            mouth_wonder.RotationOrigin = new Vector2(56, 70);
            mouth_wonder2_1.RotationOrigin = new Vector2(56, 70);
            mouth_wonder2_2.RotationOrigin = new Vector2(56, 70);
            mouth_wonder3.RotationOrigin = new Vector2(56, 70);
            mouth_surprize.RotationOrigin = new Vector2(56, 70);

            hair_follow_left.RotationOrigin = new Vector2(96, 150);
            hair_follow_left.CalcRad
                = (pRad, msecProgressTime) =>
                {
                    double tmpRad = 0;
                    if (msecProgressTime - behStartTime < wonderDur && endTime >= msecProgressTime)
                    {
                        // At the start this gives -0.225 rad, the angle the left front hair held
                        // at the end of the wonder.
                        tmpRad = -1 * wonderWidth * 0.9 * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime) / wonderDur);
                    }
                    else
                    {
                        // After the return the left front hair takes the head's idle sway rather
                        // than the pRad value used after the cock.
                        tmpRad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
                    }
                    return (float)tmpRad;
                };

            hair_follow_right.RotationOrigin = new Vector2(30, 70);
            hair_follow_right.CalcRad
                = (pRad, msecProgressTime) =>
                {
                    double tmpRad = 0;
                    if (msecProgressTime - behStartTime < wonderDur && endTime >= msecProgressTime)
                    {
                        tmpRad = -1 * wonderWidth * 0.2 * Math.Cos((Math.PI / 2) * (msecProgressTime - (double)behStartTime) / wonderDur);
                    }
                    else
                    {
                        tmpRad = -0.01f * Math.Cos(2 * Math.PI * (msecProgressTime % headDur) / headDur);
                    }
                    return (float)tmpRad;
                };

            // The root's shift ramps from (-15, -5) back to zero, and the head and the right arm
            // below subtract the same amount.
            hair_back.CalcPosition
                = (pPos, msecProgressTime) =>
                    {
                        Vector2 ret_pos = calcBodyWig(pPos, msecProgressTime);
                        ret_pos += calcBackHairMoveInReWonder(msecProgressTime);
                        return ret_pos;
                    };
            arm_right_neutral.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    retvec = -calcBackHairMoveInReWonder(msecProgressTime);
                    retvec += pPos + arm_right_neutral.BasePosition;
                    return retvec;
                };
            hair_follow_right.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    Vector2 tmpVec = calcBackHairMoveInReWonder(msecProgressTime);
                    retvec += pPos + hair_follow_right.BasePosition;
                    retvec.X = retvec.X - tmpVec.X * 2 / 3;
                    retvec.Y = retvec.Y - tmpVec.Y * 2;
                    return retvec;
                };
            earing_right.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    Vector2 tmpVec = calcBackHairMoveInReWonder(msecProgressTime);
                    retvec = pPos + earing_right.BasePosition;
                    retvec.X = retvec.X - tmpVec.X * 2 / 3;
                    retvec.Y = retvec.Y - tmpVec.Y * 2;

                    return retvec;
                };
            earing_left.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    Vector2 tmpVec = calcBackHairMoveInReWonder(msecProgressTime);
                    retvec = pPos + earing_left.BasePosition;
                    retvec.X = retvec.X + tmpVec.X / 4;
                    retvec.Y = retvec.Y + tmpVec.Y * 2;

                    return retvec;
                };
            head.CalcPosition
                = (pPos, msecProgressTime) =>
                {
                    Vector2 retvec = new Vector2();
                    retvec = -calcBackHairMoveInReWonder(msecProgressTime);
                    retvec += pPos + head.BasePosition;

                    return retvec;
                };
        }

        protected override double _behReWonderEndTime(double msecProgressTime)
        {
            return wonderDur + msecProgressTime + 100;
        }

        /// <summary>
        /// Each laugh offset is added to the incoming position and the element's base position, so
        /// it is a small shift on top of the normal layout.
        /// </summary>
        protected override void _setBehLaugh()
        {
            _setBehNotMove();

            // body and arm_right_neutral add the same triangle offset, up to 0.3 in Y.
            body.CalcPosition
                = (ppos, msecProgressTime) =>
                {
                    // The laugh replaces the positions of the body, right arm and back hair. The
                    // back hair no longer uses calcBodyWig, so the idle sway stops during a laugh.
                    return calcBodyWigInLaugh(ppos, msecProgressTime) + ppos + body.BasePosition;
                };

            arm_right_neutral.CalcPosition
                = (ppos, msecProgressTime) =>
                {
                    return calcBodyWigInLaugh(ppos, msecProgressTime) + ppos + arm_right_neutral.BasePosition;
                };

            // The root's sawtooth runs on 500 ms against the body's 400 ms triangle, so the two
            // bounces drift in and out of step.
            hair_back.CalcPosition
                = (ppos, msecProgressTime) =>
                {
                    return calcHeadWigInLaugh(ppos, msecProgressTime) + ppos + hair_back.BasePosition;
                };
        }

        protected override double _behLaughEndTime(double msecProgressTime)
        {
            return msecProgressTime;
        }

        /// <summary>
        /// Sets only BasePosition, never a lambda. The cock, wonder and laugh lambdas read these
        /// values back through BasePosition, so changing one here moves that part in every
        /// behaviour.
        /// </summary>
        protected override void setPosition()
        {
            face_neutral1.BasePosition = new Vector2(12, 92);
            face_neutral2.BasePosition = new Vector2(12, 92);
            face_neutral3.BasePosition = new Vector2(12, 92);
            face_smile.BasePosition = new Vector2(12, 92);
            face_doubtful.BasePosition = new Vector2(12, 92);
            face_doubtful2.BasePosition = new Vector2(12, 92);
            face_doubtful3.BasePosition = new Vector2(12, 92);
            face_surprize.BasePosition = new Vector2(12, 92);

            mouth_close.BasePosition = new Vector2(12, 92);
            mouth_talk2_1.BasePosition = new Vector2(12, 92);
            mouth_talk2_2.BasePosition = new Vector2(12, 92);
            mouth_talk3.BasePosition = new Vector2(12, 92);
            mouth_clamp.BasePosition = new Vector2(12, 92);
            mouth_laugh.BasePosition = new Vector2(12, 92);
            mouth_wonder.BasePosition = new Vector2(12, 92);
            mouth_wonder2_1.BasePosition = new Vector2(12, 92);
            mouth_wonder2_2.BasePosition = new Vector2(12, 92);
            mouth_wonder3.BasePosition = new Vector2(12, 92);
            mouth_surprize.BasePosition = new Vector2(12, 92);

            nose.BasePosition = new Vector2(12, 92);
            // Face, mouth and nose share (12, 92) inside the head, so swapping visibility swaps
            // the expression without moving it.
            head.BasePosition = new Vector2(-116, -87);

            // The right front hair's position is relative to hair_back, while the left front
            // hair's is relative to head, so the two are not measured from the same origin.
            hair_follow_right.BasePosition = new Vector2(-114, 5);
            hair_follow_left.BasePosition = new Vector2(-15, 25);
            hair_back.BasePosition = new Vector2(105, 164);

            earing_right.BasePosition= new Vector2(-102, 53);
            earing_left.BasePosition= new Vector2(106, 140);

            // The body's position is relative to the right arm, its parent in the tree.
            body.BasePosition= new Vector2(-49, -72);
            // body_follow sits exactly on body's origin.
            body_follow.BasePosition= new Vector2(0, 0);

            maff.BasePosition= new Vector2(97, 98);
            maff_string1.BasePosition= new Vector2(85, 145);
            maff_string2.BasePosition= new Vector2(85, 140);
            maff_string3.BasePosition= new Vector2(6, 103);
            maff_string4.BasePosition= new Vector2(41, 138);
            maff_string5.BasePosition= new Vector2(-33, 109);
            maff_string6.BasePosition= new Vector2(-48,165);

            arm_left_neutral.BasePosition = new Vector2(190, 68);
            arm_right_neutral.BasePosition = new Vector2(-150, 121);
        }

        /// <summary>
        /// Sets the default pivots. head's pivot, (78, 155), is set only here, so every head tilt
        /// in every behaviour turns about the same point.
        /// </summary>
        protected override void setRotationOrigin()
        {
            face_neutral1.RotationOrigin = new Vector2(60, 60);
            face_neutral2.RotationOrigin = new Vector2(60, 60);
            face_neutral3.RotationOrigin = new Vector2(60, 60);
            face_smile.RotationOrigin = new Vector2(60, 60);
            face_doubtful.RotationOrigin = new Vector2(60, 60);
            face_doubtful2.RotationOrigin = new Vector2(60, 60);
            face_doubtful3.RotationOrigin = new Vector2(60, 60);
            face_surprize.RotationOrigin = new Vector2(60, 60);
            mouth_close.RotationOrigin = new Vector2(60, 60);
            mouth_talk2_1.RotationOrigin = new Vector2(60, 60);
            mouth_talk2_2.RotationOrigin = new Vector2(60, 60);
            mouth_talk3.RotationOrigin = new Vector2(60, 60);
            mouth_clamp.RotationOrigin = new Vector2(60, 60);
            mouth_laugh.RotationOrigin = new Vector2(60, 60);
            mouth_wonder.RotationOrigin = new Vector2(60, 60);
            mouth_wonder2_1.RotationOrigin = new Vector2(60, 60);
            mouth_wonder2_2.RotationOrigin = new Vector2(60, 60);
            mouth_wonder3.RotationOrigin = new Vector2(60, 60);
            mouth_surprize.RotationOrigin = new Vector2(60, 60);
            nose.RotationOrigin = new Vector2(60, 60);
            head.RotationOrigin = new Vector2(78, 155);

            hair_follow_right.RotationOrigin = new Vector2(40, 70);
            hair_follow_left.RotationOrigin = new Vector2(100, 150);
            hair_back.RotationOrigin = new Vector2(20, 7);

            earing_right.RotationOrigin= new Vector2(12, 2);
            earing_left.RotationOrigin= new Vector2(11, 2);

            arm_left_neutral.RotationOrigin = new Vector2(33, 1);
            arm_right_neutral.RotationOrigin = new Vector2(65, 1);
        }

        /// <summary>
        /// Hides every face layer and the nose. A face setter then turns on only what it needs.
        /// </summary>
        protected override void initFace()
        {
            face_neutral1.CalcVisible
                = (msecProgressTime) =>
                    {
                        return false;
                    };
            face_neutral2.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            face_neutral3.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            face_smile.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            face_doubtful.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            face_doubtful2.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            face_doubtful3.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            face_surprize.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            // The nose is hidden here too, which is why each face setter gives it a fresh true
            // lambda.
            nose.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
        }

        /// <summary>
        /// Hides every mouth layer. It is not called by the mouth setters shown here, so they
        /// depend on it being called before them.
        /// </summary>
        protected override void initMouth()
        {
            // Each mouth layer gets its own constant false lambda, so a later talk or still-mouth
            // setter only has to turn on its own layers.
            mouth_close.CalcVisible
                = (msecProgressTime) =>
                    {
                        return false;
                    };
            mouth_talk2_1.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_talk2_2.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_talk3.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_clamp.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_laugh.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_wonder.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_wonder2_1.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_wonder2_2.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_wonder3.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
            mouth_surprize.CalcVisible
                = (msecProgressTime) =>
                {
                    return false;
                };
        }

        /// <summary>
        /// Idle sway for the base element. It returns the parent position plus the base position
        /// plus a piecewise-linear offset. State is kept in the bodyWig fields, so every caller in
        /// a frame advances the same sequence.
        /// </summary>
        protected Vector2 calcBodyWig(Vector2 ppos, double msecProgressTime)
        {
            if (this.bodyWigTimeWidth == null)
            {
                this.bodyWigTimeWidth = msecProgressTime;
            }
            // The width and height sway each step through their own duration table on their own
            // clock, so the two motions drift against each other rather than repeating in
            // lockstep.
            if (msecProgressTime - this.bodyWigTimeWidth > bodyWigFreqWidth[this.currentBodyWigFreqWidth])
            {
                // At most one step advances per call, and the new step is timed from the current
                // time, so a long gap between calls skips no steps.
                this.currentBodyWigFreqWidth++;
                if (this.currentBodyWigFreqWidth >= bodyWigFreqWidth.Length)
                {
                    this.currentBodyWigFreqWidth = 0;
                }
                this.bodyWigTimeWidth = msecProgressTime;
            }
            if (this.bodyWigTimeHeight == null)
            {
                this.bodyWigTimeHeight = msecProgressTime;
            }
            if (msecProgressTime - this.bodyWigTimeHeight > bodyWigFreqHeight[this.currentBodyWigFreqHeight])
            {
                this.currentBodyWigFreqHeight++;
                if (this.currentBodyWigFreqHeight >= bodyWigFreqHeight.Length)
                {
                    this.currentBodyWigFreqHeight = 0;
                }
                this.bodyWigTimeHeight = msecProgressTime;
            }

            // It adds the root's base position, so its result is a full position only for the root
            // element.
            Vector2 retVec = ppos + baseTextureElem.BasePosition;
            Vector2 retVec2 = Vector2.Zero;
            // Sum the finished steps of the sway. Because each width table adds up to 0
            // (3-2+1-3+2-1), the offset returns to the start each time the index wraps to 0.
            // Changing a width without keeping the sum at 0 would make the figure drift in a jump
            // at every wrap.
            for (int i = 0; i < currentBodyWigFreqWidth; i++)
            {
                // Adds up the widths of the steps already finished in this round; for index 0 the
                // loop does not run and the offset starts at 0.
                retVec2.X += bodyWigWidthWidth[i];
            }
            for (int i = 0; i < currentBodyWigFreqHeight; i++)
            {
                retVec2.Y += bodyWigWidthHeight[i];
            }

            retVec += retVec2;
            // The offset grows linearly from the summed earlier steps toward the sum including the
            // current step. Example: at width index 1, 750 ms into its 1500 ms, X = 3 + (-2 * 750
            // / 1500) = 2.
            retVec.X += (float)(bodyWigWidthWidth[currentBodyWigFreqWidth] * (msecProgressTime - this.bodyWigTimeWidth) / bodyWigFreqWidth[currentBodyWigFreqWidth]);
            // Height example: at index 0 (1000 ms, width 2), 500 ms into the step Y is 2 · 500 /
            // 1000 = 1.
            retVec.Y += (float)(bodyWigWidthHeight[currentBodyWigFreqHeight] * (msecProgressTime - this.bodyWigTimeHeight) / bodyWigFreqHeight[currentBodyWigFreqHeight]);

            return retVec;
        }

        /// <summary>
        /// Returns an offset whose X is always 0; the laugh lambdas add the position and base
        /// position themselves.
        /// </summary>
        protected Vector2 calcBodyWigInLaugh(Vector2 ppos, double msecProgressTime)
        {
            Vector2 retvec = Vector2.Zero;
            double tmpHeight=0;

            // A triangle wave with a 400 ms period: Y rises 0 to 0.3 over 200 ms and falls back
            // over the next 200 ms. It requires behStartTime to be set, because .Value throws on
            // null.
            if ((msecProgressTime - behStartTime.Value) % laughWigDur < laughWigDur / 2)
            {
                // Example: 100 ms into the behaviour Y is 0.3 · 100 / 200 = 0.15, and at 300 ms it
                // is 0.3 - 0.3 · 100 / 200 = 0.15 on the way down.
                tmpHeight = laughWigHeight * ((msecProgressTime - behStartTime.Value) % laughWigDur) / (laughWigDur / 2);
            }
            else
            {
                tmpHeight = laughWigHeight - laughWigHeight * ((msecProgressTime - behStartTime.Value) % laughWigDur - laughWigDur / 2) / (laughWigDur / 2);
            }

            retvec.Y += (float)tmpHeight;

            return retvec;
        }

        /// <summary>
        /// Like the body bounce it reads behStartTime.Value, so it needs the behaviour start time
        /// to be set.
        /// </summary>
        protected Vector2 calcHeadWigInLaugh(Vector2 ppos, double msecProgressTime)
        {
            Vector2 retvec = Vector2.Zero;
            double tmpHeight=0;

            // A sawtooth with a 500 ms period: Y goes linearly from -0.5 to 0.5, then jumps back.
            tmpHeight = laughHeadWigHeight * ((msecProgressTime - behStartTime.Value) % laughHeadWigDur - laughHeadWigDur / 2) / (laughHeadWigDur / 2);

            // Example: at 0 ms into the cycle Y is -0.5, at 250 ms it is 0, and just before 500 ms
            // it is close to 0.5 before jumping back.
            retvec.Y += (float)tmpHeight;

            return retvec;
        }

        protected Vector2 calcBackHairMoveInCock(double msecProgressTime)
        {
            Vector2 retvec = Vector2.Zero;
            // A triangle peaking at the middle of headCockDur: X reaches -15 and Y reaches -5 at
            // 500 ms, and both are 0 at the start and at the end. It is valid only inside the cock
            // window, and callers check that.
            retvec.X = -(float)(15 - Math.Abs(15 * (msecProgressTime - (double)behStartTime - headCockDur / 2) / (headCockDur / 2)));
            // Example: at 250 ms X is -(15 - |15 · (-250)/500|) = -7.5 and Y is -2.5, halfway to
            // the peak.
            retvec.Y = -(float)(5 - Math.Abs(5 * (msecProgressTime - (double)behStartTime - headCockDur / 2) / (headCockDur / 2)));
            return retvec;
        }

        /// <summary>
        /// Outside the ramp, whether because wonderDur or endTime has passed, the offset is held at
        /// (-15, -5). If behStartTime is null the lifted comparison is false, and the held value is
        /// returned.
        /// </summary>
        protected Vector2 calcBackHairMoveInWonder(double msecProgressTime)
        {
            Vector2 retvec = Vector2.Zero;
            if (msecProgressTime - behStartTime < wonderDur)
            {
                if (endTime >= msecProgressTime)
                {
                    // A linear ramp from 0 to (-15, -5) over wonderDur, then held at (-15, -5).
                    // This is the reverse of calcBackHairMoveInReWonder.
                    retvec.X = -(float)(15 - Math.Abs(15 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur));
                    // Example: at 750 ms X is -(15 - |15 · (-750)/1500|) = -7.5 and Y is -2.5.
                    retvec.Y = -(float)(5 - Math.Abs(5 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur));
                }
                else
                {
                    retvec.X = -15;
                    retvec.Y = -5;
                }
            }
            else
            {
                retvec.X = -15;
                retvec.Y = -5;
            }

            return retvec;
        }

        /// <summary>
        /// Starts at (-15, -5) and returns to zero. With a null behStartTime the comparison is
        /// false and the result is zero.
        /// </summary>
        protected Vector2 calcBackHairMoveInReWonder(double msecProgressTime)
        {
            Vector2 retvec = Vector2.Zero;
            if (msecProgressTime - behStartTime < wonderDur)
            {
                if (endTime >= msecProgressTime)
                {
                    // Ramps from (-15, -5) back to 0 over wonderDur, then stays 0, matching where
                    // the wonder pose was held.
                    retvec.X = -(float)(15 - Math.Abs(15 * (msecProgressTime - (double)behStartTime) / wonderDur));
                    // Example: at 750 ms X is -(15 - 7.5) = -7.5 and Y is -2.5, the same midpoint
                    // the wonder ramp passes through.
                    retvec.Y = -(float)(5 - Math.Abs(5 * (msecProgressTime - (double)behStartTime) / wonderDur));
                }
                else
                {
                    retvec.X = 0;
                    retvec.Y = 0;
                }
            }
            else
            {
                retvec.X = 0;
                retvec.Y = 0;
            }

            return retvec;
        }
    }
}
