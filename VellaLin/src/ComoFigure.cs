/*
 * Animates a layered character sprite built from twenty texture parts by attaching time-driven
 * delegates to each part. LoadContent loads the textures, wraps each one in a TextureElem, links
 * them into one tree rooted at hair_back_right, then fills in base positions and rotation origins.
 * The _setFace*, _setMouth* and _setBeh* overrides install CalcVisible, CalcRad or CalcPosition
 * delegates. Each delegate takes the elapsed milliseconds and computes visibility, angle or
 * position from it. Several delegates share the instance's cycle counters and start times (blink,
 * mouth, body drift, nod), so one delegate advances a cycle and its siblings read the same index.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace VellaLin
{
    /// <summary>
    /// The timing tables are static and shared by every instance, while the counters and start
    /// times are per instance. Each table is walked by an index that wraps to zero at its end,
    /// paired with a nullable start time that stays null until the first delegate call fills it.
    /// </summary>
    public class ComoFigure : CharactorFigure
    {
        /// <summary>
        /// These parts are assigned only in LoadContent, from the matching tx_ textures, so every
        /// delegate below that refers to them needs LoadContent to have run first.
        /// </summary>
        protected TextureElem face_neutral1;                // 通常顔1
        protected TextureElem face_neutral2;                // 通常顔2
        protected TextureElem face_neutral3;                // 通常顔3
        protected TextureElem face_smile;                   // 微笑み顔
        protected TextureElem mouth_close;                  // 閉じ口
        protected TextureElem mouth_talk2_1;                // 通常口1
        protected TextureElem mouth_talk2_2;                // 通常口2
        protected TextureElem mouth_talk3;                  // 通常口3
        protected TextureElem mouth_clamp;                  // 歯くいしばり口
        protected TextureElem mouth_laugh;                  // 笑い口
        protected TextureElem head;                         // 顔
        protected TextureElem nose;                         // 鼻
        protected TextureElem hair_follow_right;            // 前髪 右
        protected TextureElem hair_follow_left;             // 前髪 左
        protected TextureElem hair_back_right;              // 後髪・右
        protected TextureElem hair_back_left;               // 後髪・左
        protected TextureElem body;                         // 胴体
        protected TextureElem obi;                          // 帯
        protected TextureElem arm_left_neutral;             // 左腕（通常）
        protected TextureElem arm_right_neutral;            // 右腕（通常）


        // ローダー
        // 顔：目
        protected Texture2D tx_face_neutral1;
        /// <summary>
        /// The tx_ fields are read only in LoadContent, where each one is wrapped in its own
        /// TextureElem; nothing else in this class reads them afterwards.
        /// </summary>
        protected Texture2D tx_face_neutral2;
        protected Texture2D tx_face_neutral3;
        protected Texture2D tx_face_smile;
        protected Texture2D tx_mouth_close;
        protected Texture2D tx_mouth_talk2_1;
        protected Texture2D tx_mouth_talk2_2;
        protected Texture2D tx_mouth_talk3;
        protected Texture2D tx_mouth_clamp;
        protected Texture2D tx_mouth_laugh;

        // 顔：本体
        protected Texture2D tx_head;
        protected Texture2D tx_nose;
        protected Texture2D tx_hair_follow_right;
        protected Texture2D tx_hair_follow_left;
        protected Texture2D tx_hair_back_right;
        protected Texture2D tx_hair_back_left;

        // 体
        protected Texture2D tx_body;
        protected Texture2D tx_obi;

        // 腕
        protected Texture2D tx_arm_right_neutral;
        protected Texture2D tx_arm_left_neutral;
        #region 動作に使う変数
        /// <summary>
        /// Open-eye intervals in milliseconds, one per blink, used in order and wrapped. After the
        /// first blink the eyes stay open 800 ms, then 300, 100, 2000 and so on. A full pass is
        /// 6000 ms of open time plus eight blinks.
        /// </summary>
        protected static double[] blinkFreq = { 800, 300, 100, 2000, 1000, 300, 500, 1000 };              // 瞬きのフレーム配列
        /// <summary>
        /// Length of one blink in milliseconds. The eye delegates split it into fifths, so with 100
        /// the shapes switch at 20, 80 and 100 ms.
        /// </summary>
        protected static double blinkLength = 100;                                                        // 瞬きの長さ
        /// <summary>
        /// Index into blinkFreq. Only the face_neutral1 delegate changes it; the other eye
        /// delegates read it.
        /// </summary>
        protected int currentBlinkFreq = 0;                                                               // いま何フレーム目まで処理が進んでいるか
        /// <summary>
        /// Start time of the current blink-plus-open cycle. While it is null, whichever eye
        /// delegate runs first takes its own time as the start.
        /// </summary>
        protected double? blinkTime = null;                                                               // 目が元に戻るときに使う

        /// <summary>
        /// mouthOpenFreq and mouthOpenDepth are read with the same index, so both must keep the
        /// same length (eleven). Entry i gives the closed pause after syllable i and whether that
        /// syllable opens wide.
        /// </summary>
        protected static double[] mouthOpenFreq = { 100, 150, 0, 200, 150, 150, 10, 150, 100, 0, 50 };    // 口を開いている時間
        protected static bool[] mouthOpenDepth = { false, false, true, false, false, false, false, true, true, false, false };    // 口の開き方（f=閉　t=開）
        /// <summary>
        /// A shallow syllable lasts mouthOpenLength2_f = 330 ms. A wide one lasts 110*2 + 140 = 360
        /// ms, and its 140 ms middle shows the widest shape.
        /// </summary>
        protected static double mouthOpenLength2_f = 330;                                                 // 口空け第二段階（f=閉）
        protected static double mouthOpenLength2_t = 110;                                                 // 口開け第二段階（t=空け）
        protected static double mouthOpenLength3 = 140;                                                   // 口開け第三段階（t=大きく開ける時間）
        /// <summary>
        /// Only the te1 delegate in _setMouthTalk advances this index and resets mouthOpenTime.
        /// </summary>
        protected int currentMouthOpenFreq = 0;                                                           // 何フレーム目まで処理が進んでいるか
        protected double? mouthOpenTime = null;                                                           // 口が元に戻るときに使う

        /// <summary>
        /// Body drift tables. Width segment i lasts bodyWigFreqWidth[i] ms and moves the root
        /// horizontally by bodyWigWidthWidth[i] pixels; the height pair does the same vertically.
        /// The offsets in each table sum to zero, so after 13500 ms horizontally and 5100 ms
        /// vertically each track is back at its start. Paired arrays must keep equal length.
        /// </summary>
        protected static double[] bodyWigFreqWidth = { 2000, 1500, 2500, 2000, 3000, 2500 };              // 体が幅で揺れる周期（各フレームの幅）
        protected static int[] bodyWigWidthWidth = { 0, 0, 1, 0, 0, -1 };                                 // 体が揺れるピクセル（各フレーム）
        protected static double[] bodyWigFreqHeight = { 800, 1000, 1000, 500, 1000, 800 };                // 体が高さで揺れる周期（各フレームの幅）
        protected static int[] bodyWigWidthHeight = { 1, -1, 2, -1, 1, -2 };                              // 体が揺れるピクセル（各フレーム）
        /// <summary>
        /// Index and segment start time for each drift track; the two tracks advance independently
        /// of each other.
        /// </summary>
        protected int currentBodyWigFreqWidth = 0;                                                        // 体の揺れ幅
        protected double? bodyWigTimeWidth = null;                                                        // 体の揺れ幅
        protected int currentBodyWigFreqHeight = 0;                                                       // 体の揺れ高さ
        protected double? bodyWigTimeHeight = null;                                                       // 体の揺れ高さ

        /// <summary>
        /// Periods in milliseconds of the cosine sways in _setBehNotMove. headCockDur is the length
        /// of the tilt in _setBehCock, and _behCockEndTime adds 100 ms to it.
        /// </summary>
        protected static double armDur = 1000;                                                            // 腕が動く周期
        protected static double headDur = 800;                                                            // 頭が動く周期
        protected static double backHairDur = 3500;                                                       // 後ろ髪が動く周期
        protected static double headCockDur = 1300;                                                        // 頭を傾ける動きの素早さ

        /// <summary>
        /// Pairs of (nod duration, pause) in milliseconds, read two at a time, so the length must
        /// stay even. This gives five pairs: (400,100), (500,1000), (500,100), (300,100),
        /// (300,100).
        /// </summary>
        protected static double[] feedbackFreq = { 400, 100, 500, 1000, 500, 100, 300, 100, 300, 100 };   // 何度か頭を縦に動かすかのフレーム
        /// <summary>
        /// One amplitude in radians per feedbackFreq pair, indexed by currentFeedbackFreq / 2, so
        /// it needs half as many entries as feedbackFreq.
        /// </summary>
        protected static double[] feedbackWidth = { 0.01, 0.01, 0.01, 0.01, 0.01 };                       // 何度か頭を縦に動かすときの動く量
        /// <summary>
        /// Start of the current nod pair. Only the head delegate in _setBehFeedback fills it when
        /// it is null.
        /// </summary>
        protected double? feedbackTime = null;                                                            // 頭を傾けさせるときに使う
        protected int currentFeedbackFreq = 0;                                                            // いま何フレーム目まで処理が進んでいるか

        /// <summary>
        /// wonderDur is the length of the tilt in _setBehWonder and of the return in
        /// _setBehReWonder. wonderWidth is the settled head angle, which ends at -0.25 rad.
        /// </summary>
        protected static double wonderDur = 1500;                                                         // 首をかしげる動作の速さ
        protected static double wonderWidth = 0.25;                                                       // 首をかしげるときの動く量

        /// <summary>
        /// Laugh shake: the body bounces up to 0.3 px in a 200 ms triangle wave, and the root moves
        /// 0.3 px either way in a 300 ms sawtooth. Both are timed from behStartTime.
        /// </summary>
        protected static double laughWigDur = 200;                                                        // 小刻みに震えるときの速さ
        protected static double laughWigHeight = 0.3;                                                     // 小刻みに震えるときの量
        protected static double laughHeadWigDur = 300;                                                    // 頭が小刻みに震えるときの速さ
        protected static double laughHeadWigHeight = 0.3;                                                 // 頭が小刻みに震えるときの量

        #endregion

        /// <summary>
        /// Parameterless constructor for subclasses. It does not assign charactorName, unlike the
        /// constructor that takes a Game.
        /// </summary>
        protected ComoFigure()
        {
        }


        /// <summary>
        /// Stores the name "como" only; textures and parts are created later, in LoadContent.
        /// </summary>
        public ComoFigure(Game _game) : base(_game)
        {
            charactorName = "como";
        }

        // アセットライブラリからモデルをロードする
        protected override void LoadContent()
        {
            // アセットを確実にロードする
            {
                // 顔：目
                tx_face_neutral1 = game.Content.Load<Texture2D>("conversation/como/como_face_neutral1");
                // Each Load goes through the game's ContentManager, which throws
                // ContentLoadException for a missing asset. A bad path therefore stops LoadContent
                // before any TextureElem is built.
                tx_face_neutral2 = game.Content.Load<Texture2D>("conversation/como/como_face_neutral2");
                tx_face_neutral3 = game.Content.Load<Texture2D>("conversation/como/como_face_neutral3");
                tx_face_smile = game.Content.Load<Texture2D>("conversation/como/como_face_smile");
                tx_mouth_close = game.Content.Load<Texture2D>("conversation/como/como_mouth_neutral");
                tx_mouth_talk2_1 = game.Content.Load<Texture2D>("conversation/como/como_mouth_talk2_1");
                tx_mouth_talk2_2 = game.Content.Load<Texture2D>("conversation/como/como_mouth_talk2_2");
                tx_mouth_talk3 = game.Content.Load<Texture2D>("conversation/como/como_mouth_talk3");
                tx_mouth_clamp = game.Content.Load<Texture2D>("conversation/como/como_mouth_clamp");
                tx_mouth_laugh = game.Content.Load<Texture2D>("conversation/como/como_mouth_laugh");

                // 顔：本体
                tx_head = game.Content.Load<Texture2D>("conversation/como/como_head");
                tx_nose = game.Content.Load<Texture2D>("conversation/como/como_nose");
                tx_hair_follow_right = game.Content.Load<Texture2D>("conversation/como/como_hair_follow_right");
                tx_hair_follow_left = game.Content.Load<Texture2D>("conversation/como/como_hair_follow_left");
                tx_hair_back_left = game.Content.Load<Texture2D>("conversation/como/como_hair_back_left");
                tx_hair_back_right = game.Content.Load<Texture2D>("conversation/como/como_hair_back_right");

                // 体
                tx_body = game.Content.Load<Texture2D>("conversation/como/como_body");
                tx_obi = game.Content.Load<Texture2D>("conversation/como/como_obi");

                // 腕
                tx_arm_right_neutral = game.Content.Load<Texture2D>("conversation/como/como_arm_right");
                tx_arm_left_neutral = game.Content.Load<Texture2D>("conversation/como/como_arm_left");
            }

            // TextureElemを生成
            face_neutral1 = new TextureElem(tx_face_neutral1);
            // Wrappers are built only after every texture has loaded, and each TextureElem gets
            // its own texture.
            face_neutral2 = new TextureElem(tx_face_neutral2);
            face_neutral3 = new TextureElem(tx_face_neutral3);
            face_smile = new TextureElem(tx_face_smile);
            mouth_close = new TextureElem(tx_mouth_close);
            mouth_talk2_1 = new TextureElem(tx_mouth_talk2_1);
            mouth_talk2_2 = new TextureElem(tx_mouth_talk2_2);
            mouth_talk3 = new TextureElem(tx_mouth_talk3);
            mouth_clamp = new TextureElem(tx_mouth_clamp);
            mouth_laugh = new TextureElem(tx_mouth_laugh);

            head = new TextureElem(tx_head);
            nose = new TextureElem(tx_nose);
            hair_follow_right = new TextureElem(tx_hair_follow_right);
            hair_follow_left = new TextureElem(tx_hair_follow_left);
            hair_back_right = new TextureElem(tx_hair_back_right);
            hair_back_left = new TextureElem(tx_hair_back_left);

            body = new TextureElem(tx_body);
            obi = new TextureElem(tx_obi);
            arm_left_neutral = new TextureElem(tx_arm_left_neutral);
            arm_right_neutral = new TextureElem(tx_arm_right_neutral);

            // 表示対象
            baseTextureElem = hair_back_right;

            // 各パーツを親子関係にする
            {
                // The tree is rooted at hair_back_right, which is also baseTextureElem. All twenty
                // parts are reachable from it, either through head (eyes, mouths, nose, left hair)
                // or through arm_right_neutral and then body (obi, left arm). calcBodyWig reads
                // baseTextureElem.BasePosition, so the root's position delegate is the one that
                // carries the body drift.
                hair_back_right.AddChildElem(hair_follow_right);        // 右後ろ髪
                hair_back_right.AddChildElem(arm_right_neutral);        // 右腕（腕振りは右髪よりも大きいので格納しなければならない）
                hair_back_right.AddChildElem(head);                     // 頭

                // Every eye and mouth variant hangs off head at the same time. Which one shows is
                // decided only by its CalcVisible delegate, and the face and mouth setters swap
                // those delegates.
                head.AddChildElem(nose);                                // 鼻
                head.AddChildElem(face_neutral1);                       // 通常目（無表情1）
                head.AddChildElem(face_neutral2);                       // 通常目（無表情2）
                head.AddChildElem(face_neutral3);                       // 通常目（無表情3）
                head.AddChildElem(face_smile);                          // 通常目（笑顔）
                head.AddChildElem(mouth_close);                         // 普通口（閉じ口）
                head.AddChildElem(mouth_talk2_1);                       // 普通口（通常口1）
                head.AddChildElem(mouth_talk2_2);                       // 普通口（通常口2）
                head.AddChildElem(mouth_talk3);                         // 普通口（通常口3）
                head.AddChildElem(mouth_clamp);                         // 普通口（歯くいしばり口）
                head.AddChildElem(mouth_laugh);                         // 普通口（笑い口）
                head.AddChildElem(hair_follow_left);                    // 左前髪
                head.AddChildElem(hair_back_left);                      // 左後ろ髪

                // 右腕
                arm_right_neutral.AddChildElem(body);                   // 体
                body.AddChildElem(obi);                                 // 帯
                body.AddChildElem(arm_left_neutral);                    // 左腕

            }

            // 座標情報を入れる
            setPosition();

            // 回転軸を入れる
            setRotationOrigin();
        }

        // 表情を描画する ※表示制御をする
        protected override void _setFaceNeutral()
        {
            // initFace first hides all four eye variants and the nose, so only the delegates
            // assigned below decide what shows; face_smile stays hidden here.
            initFace();

            // Only this delegate advances the blink cycle; face_neutral2 and face_neutral3 read
            // the same blinkTime and currentBlinkFreq. Trace with entry 0: hidden 0–100 ms, shown
            // 100–900 ms. At the first call after 900 ms the index moves to 1, blinkTime resets to
            // that time and the next blink begins.
            face_neutral1.CalcVisible = delegate(double msecProgressTime) {

                // 初期化
                if (blinkTime == null)
                {
                    blinkTime = msecProgressTime;
                }

                // 閉じ終わっていなかったら、falseで描画
                if (msecProgressTime - blinkTime < blinkLength)
                {
                    // During the 100 ms blink this open-eye part is hidden while face_neutral2 and
                    // face_neutral3 take turns.
                    return false;
                }

                // 目を開く動作になるとき
                if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq])
                {
                    return true;
                }

                // 目を閉じようとする時（回転している最中に回転を再指定したらまずいので、このような形にした）
                currentBlinkFreq++;
                // The index wraps after the eighth entry, so the open intervals repeat every eight
                // blinks.
                if (currentBlinkFreq >= blinkFreq.Length)
                {
                    currentBlinkFreq = 0;
                }
                blinkTime = msecProgressTime;
                return false;
            };

            // Within a blink this part shows for 0–20 ms and 80–100 ms, and face_neutral3 shows
            // for 20–80 ms, so a blink runs neutral2, neutral3, neutral2 before face_neutral1
            // returns. The last true branch is reached when this delegate runs at the cycle
            // boundary before face_neutral1 has reset blinkTime. It gives the same result the
            // reset would, which is visible at 0 ms.
            face_neutral2.CalcVisible = delegate(double msecProgressTime) {

                // 初期化
                if (blinkTime == null)
                {
                    blinkTime = msecProgressTime;
                }

                // 途中までは目を閉じる描画をするので、trueで描画
                if (msecProgressTime - blinkTime < blinkLength / 5)
                {
                    return true;
                }

                // 途中から目を開く描画に切り替えるので、falseで描画
                if (msecProgressTime - blinkTime < blinkLength*4/5)
                {
                    return false;
                }


                // 閉じ終わっていなかったら、trueで描画
                if (msecProgressTime - blinkTime < blinkLength)
                {
                    return true;
                }

                // 目を開く動作になるとき
                if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq])
                {
                    return false;
                }


                // 目を開く動作になるとき
                return true;
            };

            // Inverse of face_neutral2 inside the blink: this part shows only for 20–80 ms and
            // stays hidden through the open interval.
            face_neutral3.CalcVisible = delegate(double msecProgressTime) {

                // 初期化
                if (blinkTime == null)
                {
                    blinkTime = msecProgressTime;
                }

                // 途中までは目を閉じる描画をするので、falseで描画
                if (msecProgressTime - blinkTime < blinkLength / 5)
                {
                    return false;
                }

                // 途中から目を開く描画に切り替えるので、trueで描画
                if (msecProgressTime - blinkTime < blinkLength * 4 / 5)
                {
                    return true;
                }


                // 閉じ終わっていなかったら、falseで描画
                if (msecProgressTime - blinkTime < blinkLength)
                {
                    return false;
                }

                // 目を開く動作になるとき
                if (msecProgressTime - blinkTime < blinkLength + blinkFreq[currentBlinkFreq])
                {
                    return false;
                }


                // 目を開く動作になるとき
                return true;
            };



            // initFace hid the nose, so each face setter turns it back on.
            nose.CalcVisible = delegate(double msecProgressTime) { return true; };
        }
        /// <summary>
        /// Returns the time it is given, so the neutral face reports no extra duration. The smile,
        /// close, mouth, feedback and laugh end-time overrides work the same way.
        /// </summary>
        protected override double _faceNeutralEndTime(double msecProgressTime) { return msecProgressTime; }


        // 表情を描画する ※表示制御をする
        protected override void _setFaceSmile()
        {
            // Only the smile eyes and nose show, with no blinking. blinkTime and currentBlinkFreq
            // are left where the neutral face stopped.
            initFace();
            face_smile.CalcVisible = delegate(double msecProgressTime) { return true; };
            nose.CalcVisible = delegate(double msecProgressTime) { return true; };
        }
        protected override double _faceSmileEndTime(double msecProgressTime) { return msecProgressTime; }


        // 表情を描画する ※表示制御をする
        protected override void _setFaceClose()
        {
            initFace();
            // The closed eyes reuse face_neutral3, the shape shown mid-blink, held visible with no
            // timing.
            face_neutral3.CalcVisible = delegate(double msecProgressTime) { return true; };
            nose.CalcVisible = delegate(double msecProgressTime) { return true; };
        }
        protected override double _faceCloseEndTime(double msecProgressTime) { return msecProgressTime; }




        // 口を描画する
        protected override void _setMouthClose()
        {
            // Only turns mouth_close on. initMouth is not called here, so the other mouth parts
            // keep whatever visibility delegates they already had.
            mouth_close.CalcVisible = delegate(double msecProgressTime) { return true; };
        }
        protected override double _mouthCloseEndTime(double msecProgressTime) { return msecProgressTime; }


        // 口を描画する
        protected override void _setMouthTalk(mouth type)
        {
            // 初めに１枚目から入れる
            TextureElem te1 = this.mouth_close;
            TextureElem te2 = this.mouth_talk2_1;
            TextureElem te3 = this.mouth_talk2_2;
            TextureElem te4 = this.mouth_talk3;

            // te1 is the shape for the pause between syllables: mouth_close for normal talk,
            // mouth_clamp for clenched talk. te2–te4 are the same talking shapes in both cases.
            // The defaults set before the switch equal the MOUTH_TALK case, so any other mouth
            // value also gets normal talk.
            switch (type)
            {
                case mouth.MOUTH_TALK:          // 通常の喋り口
                    te1 = this.mouth_close;
                    te2 = this.mouth_talk2_1;
                    te3 = this.mouth_talk2_2;
                    te4 = this.mouth_talk3;
                    break;
                case mouth.MOUTH_TALK_CLAMP:    // 歯をくいしばって喋る口
                    te1 = this.mouth_clamp;
                    te2 = this.mouth_talk2_1;
                    te3 = this.mouth_talk2_2;
                    te4 = this.mouth_talk3;
                    break;
            }

            // Only this delegate advances the syllable index and resets mouthOpenTime; the other
            // three read them. It is hidden while a syllable plays and shown for the mouthOpenFreq
            // pause after it. Example, index 0 (shallow, pause 100): hidden 0–330 ms, shown
            // 330–430 ms, then index 1 starts.
            te1.CalcVisible = delegate(double msecProgressTime) {

                // 初回処理
                if (mouthOpenTime == null)
                {
                    mouthOpenTime = msecProgressTime;
                }

                // 閉じる時間
                double closeTime = 0;
                // closeTime is how long te1 stays hidden for this syllable: 110*2 + 140 = 360 ms
                // for a wide one, 330 ms for a shallow one.
                if (mouthOpenDepth[currentMouthOpenFreq])
                {
                    closeTime = mouthOpenLength2_t * 2 + mouthOpenLength3;
                }
                else
                {
                    closeTime = mouthOpenLength2_f;
                }

                // 閉じるフレームならば、閉じ画像を描画
                if (msecProgressTime - mouthOpenTime < closeTime)
                {
                    return false;
                }

                // 開くフレームならば、開き画像を描画
                if (msecProgressTime - mouthOpenTime < closeTime + mouthOpenFreq[currentMouthOpenFreq])
                {
                    return true;
                }

                // 次の動作をするためのカウントアップ
                currentMouthOpenFreq++;
                // The index wraps after eleven syllables. Entries with a pause of 0 (indices 2 and
                // 9) skip the shown phase, because the second test fails as soon as closeTime has
                // passed.
                if (currentMouthOpenFreq >= mouthOpenFreq.Length)
                {
                    currentMouthOpenFreq = 0;
                }
                mouthOpenTime = msecProgressTime;
                return false;
            };

            // For a shallow syllable the shape alternates with te3 at 2/7 and 5/7 of 330 ms: te2
            // shows 0–94.3 ms and 235.7–330 ms, and te3 shows 94.3–235.7 ms. For a wide syllable
            // te2 shows 0–55 ms and 305–360 ms, on either side of te3 and te4.
            te2.CalcVisible = delegate(double msecProgressTime) {

                // 初回処理
                if (mouthOpenTime == null)
                {
                    mouthOpenTime = msecProgressTime;
                }

                // 口を開けない動作の場合
                if (!mouthOpenDepth[currentMouthOpenFreq])
                {
                    // 口空け第一段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 2 / 7)
                    {
                        return true;
                    }

                    // 口空け第二半段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 5 / 7)
                    {
                        return false;
                    }

                    // 口空け第三段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f)
                    {
                        return true;
                    }


                    // 閉じるフレームならば、falseを返す
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return false;
                    }
                    // Reached only when this delegate runs after the pause ends but before te1
                    // starts the next syllable. te2 is the first shape of every new syllable, so
                    // this matches what the reset would give.
                    return true;
                }

                // 口を開ける第二段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t / 2)
                {
                    return true;
                }

                // 口を開ける終了段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t)
                {
                    return false;
                }

                // 口を大きく開ける終了段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3)
                {
                    return false;
                }

                // 口を閉じ始る作る終了段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3 + mouthOpenLength2_t / 2)
                {
                    return false;
                }


                // 口を閉じ終る終了段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3)
                {
                    return true;
                }


                // 閉じるフレームならば、falseを返す
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq])
                {
                    return false;
                }
                // Same boundary case for a wide syllable: true here agrees with the 0–55 ms
                // opening shape of the next syllable.
                return true;
            };

            // Second shape of each syllable: 94.3–235.7 ms when shallow. When wide it shows 55–110
            // ms on the way open and 250–305 ms on the way closed, on either side of te4.
            te3.CalcVisible = delegate(double msecProgressTime) {

                // 初回処理
                if (mouthOpenTime == null)
                {
                    mouthOpenTime = msecProgressTime;
                }

                // 口を開けない動作の場合
                if (!mouthOpenDepth[currentMouthOpenFreq])
                {
                    // 口空け第一段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 2 / 7)
                    {
                        return false;
                    }

                    // 口空け第二半段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f * 5 / 7)
                    {
                        return true;
                    }

                    // 口空け第三段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f)
                    {
                        return false;
                    }

                    // 閉じるフレームならば、falseを返す
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_f + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return false;
                    }
                    return true;
                }

                // 口を開ける第二段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t / 2)
                {
                    return false;
                }

                // 口を開ける終了段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t)
                {
                    return true;
                }

                // 口を大きく開ける終了段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3)
                {
                    return false;
                }

                // 口を閉じ始る作る終了段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3 + mouthOpenLength2_t / 2)
                {
                    return true;
                }


                // 口を閉じ終る終了段階
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3)
                {
                    return false;
                }


                // 閉じるフレームならば、falseを返す
                if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq])
                {
                    return false;
                }
                return true;
            };

            // Shown only in the 140 ms middle of a wide syllable (110–250 ms), and hidden
            // throughout shallow ones. A wide syllable therefore runs te2 0–55, te3 55–110, te4
            // 110–250, te3 250–305, te2 305–360, then te1 for the pause.
            te4.CalcVisible = delegate(double msecProgressTime) {

                // 初回処理
                if (mouthOpenTime == null)
                {
                    mouthOpenTime = msecProgressTime;
                }

                // 口を開ける動作の場合
                if (mouthOpenDepth[currentMouthOpenFreq])
                {
                    // 口を開ける第二段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t)
                    {
                        return false;
                    }

                    // 口を開ける終了段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t + mouthOpenLength3)
                    {
                        return true;
                    }

                    // 口を大きく開ける終了段階
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3)
                    {
                        return false;
                    }

                    // 閉じるフレームならば、falseを返す
                    if (msecProgressTime - mouthOpenTime < mouthOpenLength2_t * 2 + mouthOpenLength3 + mouthOpenFreq[currentMouthOpenFreq])
                    {
                        return false;
                    }
                    return true;
                }

                return false;
            };
        }

        protected override double _mouthTalkEndTime(double msecProgressTime) { return msecProgressTime; }



        // 口を描画する
        protected override void _setMouthClamp()
        {
            // Holds the clenched mouth with no animation and leaves the syllable counters
            // untouched.
            mouth_clamp.CalcVisible = delegate(double msecProgressTime) { return true; };
        }
        protected override double _mouthClampEndTime(double msecProgressTime) { return msecProgressTime; }




        // 口を描画する
        protected override void _setMouthLaugh()
        {
            mouth_laugh.CalcVisible = delegate(double msecProgressTime) { return true; };
        }
        protected override double _mouthLaughEndTime(double msecProgressTime) { return msecProgressTime; }




        // 普通の動きを描画する ※表示位置を判定する
        protected override void _setBehNotMove()
        {
            // 体の位置をずらす
            baseTextureElem.CalcPosition = delegate(Vector2 ppos, double msecProgressTime) {
                // The root's position comes from calcBodyWig, which already adds
                // baseTextureElem.BasePosition, so this delegate does not add it again. This
                // method replaces only this delegate and the angle delegates below. Position
                // delegates that other behaviours put on head, arms, hair and body stay in place.
                return calcBodyWig(ppos, msecProgressTime);
            };

            // Each idle angle is a cosine of the time folded into its period, ignoring pRad; for
            // example, the arms swing ±0.005 rad every 1000 ms. The right arm and right back hair
            // add a phase of 3 radians, close to half a cycle, so each pair moves nearly opposite
            // the other.
            arm_left_neutral.CalcRad = delegate(float pRad, double msecProgressTime) {
                return (float)(-0.005f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % armDur) / armDur));
            };

            arm_right_neutral.CalcRad = delegate(float pRad, double msecProgressTime) {
                return (float)(-0.005f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % armDur) / armDur + 3));
            };

            // Head sway is ±0.003 rad over 800 ms.
            head.CalcRad = delegate(float pRad, double msecProgressTime) {
                return (float)(-0.003f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % headDur) / headDur));
            };

            // Front and back hair share the 3500 ms period, with amplitudes of 0.01 and 0.03 rad.
            hair_follow_right.CalcRad = delegate(float pRad, double msecProgressTime) {
                return (float)(-0.01f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % backHairDur) / backHairDur));
            };

            hair_back_right.CalcRad = delegate(float pRad, double msecProgressTime) {
                return (float)(-0.03f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % backHairDur) / backHairDur + 3));
            };

            hair_back_left.CalcRad = delegate(float pRad, double msecProgressTime) {
                return (float)(-0.03f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % backHairDur) / backHairDur));
            };

            body.CalcRad = delegate(float pRad, double msecProgressTime) { return 0; };
        }
        protected override double _behNotMoveEndTime(double msecProgressTime) { return msecProgressTime; }


        // popupっと傾く動作
        protected override void _setBehCock()
        {
            // Starts from the idle sway so parts not overridden below keep moving. The tilt runs
            // only while less than headCockDur (1300 ms) has passed since behStartTime and endTime
            // is set and not yet passed. With a null behStartTime the lifted comparison is false
            // and the idle branch is taken.
            _setBehNotMove();

            // 頭の角度を少し傾ける
            head.CalcRad = delegate(float pRad, double msecProgressTime) {

                // 角度
                double rad = 0;

                // 動き開始直後（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < headCockDur && endTime != null && endTime >= msecProgressTime)
                {
                    // Half a sine wave. At 0 ms the cosine argument is -π/2 (angle 0), at 650 ms
                    // it is 0 (angle -0.20 rad), and at 1300 ms it is π/2 (angle 0 again).
                    rad = -0.20f * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - headCockDur / 2) / (headCockDur / 2));
                }
                else
                {
                    
                    // Outside the tilt the head sways ±0.01 rad, more than the 0.003 used in
                    // _setBehNotMove.
                    rad = -0.01f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % headDur) / headDur);
                }

                return (float)rad;
            };

            // 頭部の親子それぞれに、回転軸と位置をずらす
            face_neutral1.RotationOrigin = new Vector2(72, 87);
            // These pivots replace the ones setRotationOrigin gave the face, nose and mouth parts.
            // _setBehNotMove does not restore them, so they stay in effect until another setter
            // assigns them.
            face_neutral2.RotationOrigin = new Vector2(72, 87);
            face_neutral3.RotationOrigin = new Vector2(72, 87);
            face_smile.RotationOrigin = new Vector2(72, 87);

            nose.RotationOrigin = new Vector2(70, 80);

            mouth_close.RotationOrigin = new Vector2(59, 80);
            mouth_talk2_1.RotationOrigin = new Vector2(59, 80);
            mouth_talk2_2.RotationOrigin = new Vector2(59, 80);
            mouth_talk3.RotationOrigin = new Vector2(59, 80);
            mouth_clamp.RotationOrigin = new Vector2(59, 80);
            mouth_laugh.RotationOrigin = new Vector2(59, 80);

            hair_follow_left.RotationOrigin = new Vector2(120, 170);
            // Follows the head tilt with a -0.15 rad peak on the same half-sine timing. Outside
            // the tilt it returns pRad unchanged; it is the only angle delegate in this class that
            // passes its input through.
            hair_follow_left.CalcRad = delegate(float pRad, double msecProgressTime) {
                // 角度
                double rad = 0;

                // 動き開始直後（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < headCockDur && endTime != null && endTime >= msecProgressTime)
                {
                    rad = -0.15f * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - headCockDur / 2) / (headCockDur / 2));
                }
                else
                {
                    rad = pRad;
                }
                return (float)rad;
            };
            // Peaks at -0.05 rad during the tilt. Afterwards it sways ±0.01 rad over headDur (800
            // ms), not backHairDur.
            hair_follow_right.CalcRad = delegate(float pRad, double msecProgressTime) {

                // 角度
                double rad = 0;

                // 動き開始直後（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < headCockDur && endTime != null && endTime >= msecProgressTime)
                {
                    rad = -0.05f * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - headCockDur / 2) / (headCockDur / 2));
                }
                else
                {
                    rad = -0.01f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % headDur) / headDur);
                }


                return (float)rad;
            };


            // 髪も連動して動かす
            hair_back_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                // Keeps the body drift and, during the tilt, adds calcBackHairMoveInCock, which
                // peaks at (-12, 10) between 550 and 750 ms.
                Vector2 pos = calcBodyWig(pPos, msecProgressTime);

                // 動き開始直後だったら、加速させる
                if (msecProgressTime - behStartTime < headCockDur)
                {
                    // 動き終了直後だったら、動かさない
                    if (endTime != null && endTime >= msecProgressTime)
                    {
                        pos += calcBackHairMoveInCock(msecProgressTime);
                    }
                }

                return pos;
            };


            // For the cock offset m, the three adjustments net to X + 1.3·m.X and Y − 1.4·m.Y. At
            // the peak (-12, 10) this hair moves by (-15.6, -14). Each call recomputes the same m
            // for the same time.
            hair_back_left.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = pPos + hair_back_left.BasePosition;

                // 動き開始直後だったら、加速させる
                if (msecProgressTime - behStartTime < headCockDur)
                {
                    // 動き終了直後だったら、動かさない
                    if (endTime != null && endTime >= msecProgressTime)
                    {
                        pos -= calcBackHairMoveInCock(msecProgressTime);
                        pos.Y -= calcBackHairMoveInCock(msecProgressTime).Y * 2 / 5;
                        pos.X += calcBackHairMoveInCock(msecProgressTime).X * 2.3f;
                    }
                }

                return pos;
            };


            hair_follow_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = pPos + hair_follow_right.BasePosition;

                // 動き開始直後だったら、加速させる
                if (msecProgressTime - behStartTime < headCockDur)
                {
                    // 動き終了直後だったら、動かさない
                    if (endTime != null && endTime >= msecProgressTime)
                    {
                        pos -= calcBackHairMoveInCock(msecProgressTime);
                        pos += calcBackHairMoveInCock(msecProgressTime);
                    }
                }

                return pos;
            };

            // Takes the opposite of the back-hair offset, (+12, -10) at the peak, plus pPos and
            // its base position. Outside the tilt it is just pPos plus its base position, with no
            // idle drift.
            arm_right_neutral.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = new Vector2(0, 0);

                // 動き開始直後だったら、体の傾きを調整する（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < headCockDur && endTime != null && endTime >= msecProgressTime)
                {
                    pos = -calcBackHairMoveInCock(msecProgressTime);

                    pos += pPos + arm_right_neutral.BasePosition;
                }
                else
                {
                    pos = pPos + arm_right_neutral.BasePosition;
                }

                return pos;
            };

            // Uses the same counter-offset as the right arm, so the head and arm shift together
            // while hair_back_right moves the other way.
            head.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = new Vector2(0, 0);

                // 動き開始直後だったら、体の傾きを調整する（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < headCockDur && endTime != null && endTime >= msecProgressTime)
                {
                    pos = -calcBackHairMoveInCock(msecProgressTime);

                    pos += pPos + head.BasePosition;
                }
                else
                {
                    pos = pPos + head.BasePosition;
                }

                return pos;
            };
        }
        /// <summary>
        /// Reports now + 1400 ms: the 1300 ms tilt plus 100 ms.
        /// </summary>
        protected override double _behCockEndTime(double msecProgressTime) { return msecProgressTime + headCockDur + 100; }




        // 相槌を打つ動作
        protected override void _setBehFeedback()
        {
            _setBehNotMove();
            // Nod driven by feedbackFreq pairs. First pair: a 400 ms nod whose angle goes 0 →
            // -0.01 rad at 200 ms → 0 at 400 ms, then 100 ms at exactly 0. Once more than 500 ms
            // have passed, the index jumps by two to (500, 1000), and it wraps after the fifth
            // pair.
            head.CalcRad = delegate(float pRad, double msecProgressTime) {
                // 初回処理
                if (feedbackTime == null)
                {
                    feedbackTime = msecProgressTime;
                }

                // 回転する時間が終わったら、次の時間を決める
                if (msecProgressTime - feedbackTime > feedbackFreq[currentFeedbackFreq] + feedbackFreq[currentFeedbackFreq + 1])
                {
                    // The test is strict, so at exactly nod plus pause the current pair is still
                    // in its pause. Moving by two keeps the index even, so index + 1 never goes
                    // past the last entry.
                    currentFeedbackFreq += 2;
                    if (currentFeedbackFreq >= feedbackFreq.Length)
                    {
                        currentFeedbackFreq = 0;
                    }
                    feedbackTime = msecProgressTime;
                }

                // なんらかの処理をしている時間ならば、回転の処理
                if (msecProgressTime - feedbackTime < feedbackFreq[currentFeedbackFreq])
                {
                    // Half-sine over the nod duration d: the angle is 0 at 0 ms, −width at d/2 and
                    // 0 again at d.
                    return (float)(-1 * feedbackWidth[currentFeedbackFreq / 2] * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)feedbackTime - feedbackFreq[currentFeedbackFreq] / 2) / (feedbackFreq[currentFeedbackFreq] / 2)));
                }
                return 0;
            };

            // Runs the same state machine on the same fields, so the front hair nods with the
            // head. For a given time, whichever of the two runs first advances the pair and resets
            // feedbackTime; the other then sees 0 ms elapsed and does not advance again. While
            // feedbackTime is still null both comparisons are false and this returns 0.
            hair_follow_right.CalcRad = delegate(float pRad, double msecProgressTime) {
                // 回転する時間が終わったら、次の時間を決める
                if (msecProgressTime - feedbackTime > feedbackFreq[currentFeedbackFreq] + feedbackFreq[currentFeedbackFreq + 1])
                {
                    currentFeedbackFreq += 2;
                    if (currentFeedbackFreq >= feedbackFreq.Length)
                    {
                        currentFeedbackFreq = 0;
                    }
                    feedbackTime = msecProgressTime;
                }

                // なんらかの処理をしている時間ならば、回転の処理
                if (msecProgressTime - feedbackTime < feedbackFreq[currentFeedbackFreq])
                {
                    return (float)(-1 * feedbackWidth[currentFeedbackFreq / 2] * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)feedbackTime - feedbackFreq[currentFeedbackFreq] / 2) / (feedbackFreq[currentFeedbackFreq] / 2)));
                }
                return 0;
            };
        }
        protected override double _behFeedbackEndTime(double msecProgressTime) { return msecProgressTime; }




        // 首をかしげる動作
        protected override void _setBehWonder()
        {
            _setBehNotMove();
            // Quarter-sine tilt: at 0 ms the cosine argument is -π/2 (angle 0), and at 1500 ms it
            // is 0 (angle -0.25 rad). After that, or once endTime has passed, the head holds -0.25
            // instead of returning to the idle sway.
            head.CalcRad = delegate(float pRad, double msecProgressTime) {

                // 角度
                double rad = 0;

                // 動き開始直後（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < wonderDur && endTime != null && endTime >= msecProgressTime)
                {
                    rad = -1 * wonderWidth * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur);
                }
                else
                {
                    rad = -1 * wonderWidth;
                }

                return (float)rad;
            };

            // 頭の傾きに同調する
            face_neutral1.RotationOrigin = new Vector2(55, 90);
            // These pivots are the same ones _setBehReWonder sets, so moving from wonder to
            // rewonder keeps the face parts turning about the same points.
            face_neutral2.RotationOrigin = new Vector2(55, 90);
            face_neutral3.RotationOrigin = new Vector2(55, 90);
            face_smile.RotationOrigin = new Vector2(55, 90);
            nose.RotationOrigin = new Vector2(50, 100);
            mouth_close.RotationOrigin = new Vector2(50, 87);
            mouth_talk2_1.RotationOrigin = new Vector2(50, 87);
            mouth_talk2_2.RotationOrigin = new Vector2(50, 87);
            mouth_talk3.RotationOrigin = new Vector2(50, 87);
            mouth_clamp.RotationOrigin = new Vector2(50, 87);
            mouth_laugh.RotationOrigin = new Vector2(50, 87);

            hair_follow_left.RotationOrigin = new Vector2(70, 150);
            // Tracks 0.9 of the head angle and settles at -0.225 rad.
            hair_follow_left.CalcRad = delegate(float pRad, double msecProgressTime) {
                // 角度
                double rad = 0;

                // 動き開始直後（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < wonderDur && endTime != null && endTime >= msecProgressTime)
                {
                    rad = -1 * wonderWidth * 0.9 * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime - wonderDur) / wonderDur);
                }
                else
                {
                    rad = -1 * wonderWidth * 0.9;
                }

                return (float)rad;
            };



            // 頭の傾きに合わせて、髪も動かす
            hair_back_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                // Adds the wonder offset to the body drift. The offset ramps from (0,0) to (-15,
                // 8) over the first 1300 ms and then stays there.
                Vector2 pos = calcBodyWig( pPos, msecProgressTime );

                pos += calcBackHairMoveInWonder(msecProgressTime);

                return pos;
            };
            // For wonder offset w this nets to X + w.X and Y − 2·w.Y, so once settled this hair
            // sits (-15, -16) from pPos plus its base position.
            hair_back_left.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = pPos + hair_back_left.BasePosition;

                pos -= calcBackHairMoveInWonder(msecProgressTime);
                pos.X += calcBackHairMoveInWonder(msecProgressTime).X * 2;
                pos.Y -= calcBackHairMoveInWonder(msecProgressTime).Y;

                return pos;
            };

            // X − 2/3·w.X and Y + w.Y, which is (+10, +8) once settled.
            hair_follow_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = new Vector2(0, 0);
                Vector2 wonder = calcBackHairMoveInWonder(msecProgressTime);

                pos += pPos + hair_follow_right.BasePosition;
                pos.X -= wonder.X * 2 / 3;
                pos.Y += wonder.Y;

                return pos;
            };

            // The counter-offset −w is (+15, -8) once settled. It has no time gate, so it lasts as
            // long as this delegate stays installed.
            arm_right_neutral.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = new Vector2(0, 0);

                pos = -calcBackHairMoveInWonder(msecProgressTime);

                pos += pPos + arm_right_neutral.BasePosition;

                return pos;
            };

            // Same counter-offset as the right arm, so head and arm move together.
            head.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = new Vector2(0, 0);

                pos = -calcBackHairMoveInWonder(msecProgressTime);

                pos += pPos + head.BasePosition;

                return pos;
            };
        }
        /// <summary>
        /// Reports now + 1600 ms: the 1500 ms tilt plus 100 ms.
        /// </summary>
        protected override double _behWonderEndTime(double msecProgressTime) { return wonderDur + msecProgressTime + 100; }




        // 再動作 首を振る
        protected override void _setBehReWonder()
        {
            _setBehNotMove();

            // 頭部の角度
            head.CalcRad = delegate(float pRad, double msecProgressTime) {

                // 角度
                double rad = 0;

                // 動き開始直後（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < wonderDur && endTime != null && endTime >= msecProgressTime)
                {
                    // Reverse of the wonder tilt. The cosine argument runs from 0 at the start
                    // (angle -0.25 rad, the held wonder angle) to π/2 at 1500 ms (angle 0). After
                    // that the head returns to the ±0.01 rad sway.
                    rad = -1 * wonderWidth * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime) / wonderDur);
                }
                else
                {
                    rad = -0.01f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % headDur) / headDur);
                }

                return (float)rad;
            };

            // 頭の傾きと連動する
            face_neutral1.RotationOrigin = new Vector2(55, 90);
            face_neutral2.RotationOrigin = new Vector2(55, 90);
            face_neutral3.RotationOrigin = new Vector2(55, 90);
            face_smile.RotationOrigin = new Vector2(55, 90);
            nose.RotationOrigin = new Vector2(50, 100);
            mouth_close.RotationOrigin = new Vector2(50, 87);
            mouth_talk2_1.RotationOrigin = new Vector2(50, 87);
            mouth_talk2_2.RotationOrigin = new Vector2(50, 87);
            mouth_talk3.RotationOrigin = new Vector2(50, 87);
            mouth_clamp.RotationOrigin = new Vector2(50, 87);
            mouth_laugh.RotationOrigin = new Vector2(50, 87);

            hair_follow_left.RotationOrigin = new Vector2(70, 150);
            // Returns from -0.225 rad to 0 over 1500 ms, then sways ±0.01 rad over headDur.
            hair_follow_left.CalcRad = delegate(float pRad, double msecProgressTime) {
                // 角度
                double rad = 0;

                // 動き開始直後（動き終了後は動かさない）
                if (msecProgressTime - behStartTime < wonderDur && endTime != null && endTime >= msecProgressTime)
                {
                    rad = -1 * wonderWidth * 0.9 * System.Math.Cos(Math.PI / 2 * (msecProgressTime - (double)behStartTime) / wonderDur);
                }
                else
                {
                    rad = -0.01f * System.Math.Cos(Math.PI * 2 * (msecProgressTime % headDur) / headDur);
                }

                return (float)rad;
            };
            
            // 頭の傾きに合わせて、髪も動かす
            hair_back_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                // calcBackHairMoveInReWonder starts at (-15, 8), the settled wonder offset, and
                // heads back toward (0,0).
                Vector2 pos = calcBodyWig( pPos, msecProgressTime );

                pos += calcBackHairMoveInReWonder(msecProgressTime);

                return pos;
            };
            // Uses the same combination as the wonder version: X + r.X and Y − 2·r.Y for the
            // rewonder offset r.
            hair_back_left.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = pPos + hair_back_left.BasePosition;

                pos -=  calcBackHairMoveInReWonder(msecProgressTime);
                pos.X += calcBackHairMoveInReWonder(msecProgressTime).X * 2;
                pos.Y -= calcBackHairMoveInReWonder(msecProgressTime).Y;

                return pos;
            };

            arm_right_neutral.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = new Vector2(0, 0);

                pos = -calcBackHairMoveInReWonder(msecProgressTime);

                pos += pPos + arm_right_neutral.BasePosition;

                return pos;
            };

            // X − 2/3·r.X and Y + r.Y, mirroring the wonder version of this delegate.
            hair_follow_right.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = new Vector2(0, 0);
                Vector2 wonder = calcBackHairMoveInReWonder(msecProgressTime);

                pos += pPos + hair_follow_right.BasePosition;
                pos.X -= wonder.X * 2 / 3;
                pos.Y += wonder.Y;

                return pos;
            };

            // Counter-offset −r, so the head and right arm return from (+15, -8) toward zero
            // together.
            head.CalcPosition = delegate(Vector2 pPos, double msecProgressTime) {
                Vector2 pos = new Vector2(0, 0);

                pos = -calcBackHairMoveInReWonder(msecProgressTime);

                pos += pPos + head.BasePosition;

                return pos;
            };
        }
        protected override double _behReWonderEndTime(double msecProgressTime) { return wonderDur + msecProgressTime + 100; }



        // 笑う
        protected override void _setBehLaugh()
        {
            // Adds a small vertical shake on top of the idle sway: body and right arm use
            // calcBodyWigInLaugh, and the root uses calcHeadWigInLaugh. hair_back_right is the
            // same object as baseTextureElem, so its new delegate replaces the calcBodyWig drift
            // from _setBehNotMove while laughing.
            _setBehNotMove();

            // 体を揺らす
            body.CalcPosition = delegate(Vector2 ppos, double msecProgressTime) {
                // Both laugh helpers ignore their ppos argument, so ppos and the base position are
                // added here.
                return calcBodyWigInLaugh(ppos, msecProgressTime) + ppos + body.BasePosition;
            };

            // 体を揺らす
            arm_right_neutral.CalcPosition = delegate(Vector2 ppos, double msecProgressTime) {
                return calcBodyWigInLaugh(ppos, msecProgressTime) + ppos + arm_right_neutral.BasePosition;
            };

            // 体を揺らす
            hair_back_right.CalcPosition = delegate(Vector2 ppos, double msecProgressTime) {
                return calcHeadWigInLaugh(ppos, msecProgressTime) + ppos + hair_back_right.BasePosition;
            };
        }
        protected override double _behLaughEndTime(double msecProgressTime) { return msecProgressTime; }



        // 各種情報を入力する
        protected override void setPosition()
        {
            // Base offsets in pixels that the position delegates add to pPos. All eye, mouth and
            // nose variants share (-4, 61), so swapping their visibility never shifts the face.
            // This must run after the TextureElem parts exist, as it does in LoadContent.
            face_neutral1.BasePosition = new Vector2(-4, 61);
            face_neutral2.BasePosition = new Vector2(-4, 61);
            face_neutral3.BasePosition = new Vector2(-4, 61);
            face_smile.BasePosition = new Vector2(-4, 61);

            mouth_close.BasePosition = new Vector2(-4, 61);
            mouth_talk2_1.BasePosition = new Vector2(-4, 61);
            mouth_talk2_2.BasePosition = new Vector2(-4, 61);
            mouth_talk3.BasePosition = new Vector2(-4, 61);
            mouth_clamp.BasePosition = new Vector2(-4, 61);
            mouth_laugh.BasePosition = new Vector2(-4, 61);

            nose.BasePosition = new Vector2(-4, 61);
            head.BasePosition = new Vector2(60, 30);
            hair_follow_right.BasePosition = new Vector2(32, 58);
            hair_follow_left.BasePosition = new Vector2(-25, 15);
            hair_back_right.BasePosition = new Vector2(0, 80);
            hair_back_left.BasePosition = new Vector2(93, -25);

            body.BasePosition = new Vector2(-11, -90);
            obi.BasePosition = new Vector2(57, 198);
            arm_left_neutral.BasePosition = new Vector2(162, 83);
            arm_right_neutral.BasePosition = new Vector2(-5, 209);
                      
        }
        // 各種情報を入力する
        protected override void setRotationOrigin()
        {
            // Default pivots. _setBehCock, _setBehWonder and _setBehReWonder overwrite the face,
            // nose, mouth and hair_follow_left pivots. In this class the head, arms and other hair
            // pivots are set only here, and body and obi get none.
            face_neutral1.RotationOrigin = new Vector2(55, 80);
            face_neutral2.RotationOrigin = new Vector2(55, 80);
            face_neutral3.RotationOrigin = new Vector2(55, 80);
            face_smile.RotationOrigin = new Vector2(55, 80);

            mouth_close.RotationOrigin = new Vector2(55, 80);
            mouth_talk2_1.RotationOrigin = new Vector2(55, 80);
            mouth_talk2_2.RotationOrigin = new Vector2(55, 80);
            mouth_talk3.RotationOrigin = new Vector2(55, 80);
            mouth_clamp.RotationOrigin = new Vector2(55, 80);
            mouth_laugh.RotationOrigin = new Vector2(55, 80);

            nose.RotationOrigin = new Vector2(55, 80);
            head.RotationOrigin = new Vector2(75, 145);
            hair_follow_right.RotationOrigin = new Vector2(38, 20);
            hair_follow_left.RotationOrigin = new Vector2(68, 132);
            hair_back_right.RotationOrigin = new Vector2(55, 77);
            hair_back_left.RotationOrigin = new Vector2(40, 75);

            arm_left_neutral.RotationOrigin = new Vector2(35, 0);
            arm_right_neutral.RotationOrigin = new Vector2(75, 5);

        }


        // 表情に関することを初期化する
        protected override void initFace()
        {
            // Hides every eye variant and the nose; each face setter calls this before switching
            // its own parts back on.
            face_neutral1.CalcVisible = delegate(double msecProgressTime) { return false; };
            face_neutral2.CalcVisible = delegate(double msecProgressTime) { return false; };
            face_neutral3.CalcVisible = delegate(double msecProgressTime) { return false; };
            face_smile.CalcVisible = delegate(double msecProgressTime) { return false; };
            nose.CalcVisible = delegate(double msecProgressTime) { return false; };
        }

        // 表情に関することを初期化する
        protected override void initMouth()
        {
            // Hides all six mouth variants, including the closed and clamp shapes.
            mouth_close.CalcVisible = delegate(double msecProgressTime) { return false; };
            mouth_talk2_1.CalcVisible = delegate(double msecProgressTime) { return false; };
            mouth_talk2_2.CalcVisible = delegate(double msecProgressTime) { return false; };
            mouth_talk3.CalcVisible = delegate(double msecProgressTime) { return false; };
            mouth_clamp.CalcVisible = delegate(double msecProgressTime) { return false; };
            mouth_laugh.CalcVisible = delegate(double msecProgressTime) { return false; };
        }

        #region 本クラス独自の動作を代入する
        // 振り子が揺れるような動き
        protected Vector2 calcBodyWig(Vector2 ppos, double msecProgressTime)
        {
            // 初回処理
            if (bodyWigTimeWidth == null)
            {
                // Piecewise-linear drift on two independent tracks. Each call first advances any
                // track whose segment has run longer than its duration, at most one segment per
                // call. It then returns pPos plus the root's base position, plus the offsets of
                // all finished segments, plus the current segment's offset scaled by its elapsed
                // fraction.
                bodyWigTimeWidth = msecProgressTime;
            }

            // 回転する時間が終わったら、頭が１フレーム回転した動作になる
            if (msecProgressTime - bodyWigTimeWidth > bodyWigFreqWidth[currentBodyWigFreqWidth])
            {
                // The test is strict, so at exactly the segment length the fraction below is 1.0
                // and the full offset applies before the index moves on.
                currentBodyWigFreqWidth++;
                if (currentBodyWigFreqWidth >= bodyWigFreqWidth.Length)
                {
                    currentBodyWigFreqWidth = 0;
                }
                bodyWigTimeWidth = msecProgressTime;
            }


            // 初回処理
            if (bodyWigTimeHeight == null)
            {
                bodyWigTimeHeight = msecProgressTime;
            }

            // 回転する時間が終わったら、頭が１フレーム回転した動作になる
            if (msecProgressTime - bodyWigTimeHeight > bodyWigFreqHeight[currentBodyWigFreqHeight])
            {
                currentBodyWigFreqHeight++;
                if (currentBodyWigFreqHeight >= bodyWigFreqHeight.Length)
                {
                    currentBodyWigFreqHeight = 0;
                }
                bodyWigTimeHeight = msecProgressTime;
            }


            Vector2 pos = ppos + baseTextureElem.BasePosition;

            // 明示した座標に設置しなければならない
            Vector2 sita = Vector2.Zero;
            // Example: height index 2 at 400 ms into its 1000 ms segment. Finished segments add 1
            // + (−1) = 0 and the current one adds 2 × 0.4, so Y moves 0.8 px. At index 0 no
            // segment is finished and the sum is 0.
            for (int i=0; i<currentBodyWigFreqWidth; i++)
            {
                sita.X += bodyWigWidthWidth[i];
            }
            for (int i=0; i<currentBodyWigFreqHeight; i++)
            {
                sita.Y += bodyWigWidthHeight[i];
            }
            pos += sita;


            pos.X += (float)(bodyWigWidthWidth[currentBodyWigFreqWidth] * ((msecProgressTime - bodyWigTimeWidth) / bodyWigFreqWidth[currentBodyWigFreqWidth]));
            pos.Y += (float)(bodyWigWidthHeight[currentBodyWigFreqHeight] * ((msecProgressTime - bodyWigTimeHeight) / bodyWigFreqHeight[currentBodyWigFreqHeight]));

            return pos;
        }

        // 振り子が揺れるような動き
        protected Vector2 calcBodyWigInLaugh(Vector2 ppos, double msecProgressTime)
        {
            // Triangle wave on Y with period laughWigDur: it rises from 0 to 0.3 px over the first
            // 100 ms and falls back over the next 100. So 50 ms → 0.15, 100 ms → 0.3, 150 ms →
            // 0.15. behStartTime must be set; the cast and .Value throw InvalidOperationException
            // on null.
            Vector2 pos = Vector2.Zero;

            double height = 0;
            if ((msecProgressTime - (double)behStartTime) % laughWigDur < laughWigDur / 2)
            {
                height = laughWigHeight * ((msecProgressTime - (double)behStartTime.Value) % laughWigDur) / (laughWigDur / 2);
            }
            else
            {
                height = laughWigHeight - laughWigHeight * ((msecProgressTime - (double)behStartTime.Value) % laughWigDur - laughWigDur / 2) / (laughWigDur / 2);
            }

            pos.Y += (float)height;

            return pos;
        }
        /// <summary>
        /// Sawtooth on Y with period 300 ms: -0.3 px at the start of each period, 0 at 150 ms,
        /// rising to just under +0.3 before jumping back. It requires behStartTime to be set.
        /// </summary>
        protected Vector2 calcHeadWigInLaugh(Vector2 ppos, double msecProgressTime)
        {
            Vector2 pos = Vector2.Zero;

            double height = laughHeadWigHeight * ((msecProgressTime - (double)behStartTime.Value) % laughHeadWigDur - laughHeadWigDur / 2) / (laughHeadWigDur / 2);

            pos.Y += (float)height;

            return pos;
        }


        /// <summary>
        /// Back-hair offset for the head tilt, with headCockDur 1300. It is linear from (0,0) to
        /// (-12, 10) over 0–550 ms, held over 550–750 ms, then back to (0,0) at 1300 ms; for
        /// example, at 1025 ms it is (-6, 5). The last branch is taken whenever the first two fail,
        /// including a null or passed endTime. Callers add the result only while under 1300 ms and
        /// before endTime.
        /// </summary>
        protected Vector2 calcBackHairMoveInCock(double msecProgressTime)
        {
            Vector2 pos = Vector2.Zero;

            // 初回の動き
            if (msecProgressTime - behStartTime < headCockDur / 2 - 100 && endTime != null && endTime >= msecProgressTime)
            {
                pos.X = (float)(-12 * (msecProgressTime - (double)behStartTime.Value) / (headCockDur / 2 - 100));
                pos.Y = (float)(10 * (msecProgressTime - (double)behStartTime.Value) / (headCockDur / 2 - 100));
            }
            else if (msecProgressTime - behStartTime < headCockDur / 2 + 100 && endTime != null && endTime >= msecProgressTime)
            {
                pos.X = -12;
                pos.Y = 10;
            }
            else
            {
                //　再修正
                pos.X = -12 + (float)(12 * (msecProgressTime - (double)behStartTime.Value - (headCockDur / 2 + 100)) / (headCockDur / 2 - 100));
                pos.Y = 10 - (float)(10 * (msecProgressTime - (double)behStartTime.Value - (headCockDur / 2 + 100)) / (headCockDur / 2 - 100));
            }

            return pos;
        }
        /// <summary>
        /// Goes from (0,0) at 0 ms to (-15, 8) at 1300 ms (wonderDur − 200), using 15 − |15·(e −
        /// 1300)/1300|; at 650 ms it is (-7.5, 4). After that, and whenever endTime is null or
        /// passed, it returns the settled (-15, 8).
        /// </summary>
        protected Vector2 calcBackHairMoveInWonder(double msecProgressTime)
        {
            Vector2 pos = Vector2.Zero;

            // 初回の動き
            if (msecProgressTime - behStartTime < wonderDur - 200 && endTime != null && endTime >= msecProgressTime)
            {
                pos.X = -(float)(15 - System.Math.Abs(15 * (msecProgressTime - (double)behStartTime.Value - (wonderDur - 200)) / (wonderDur - 200)));
                pos.Y = (float)(8 - System.Math.Abs(8 * (msecProgressTime - (double)behStartTime.Value - (wonderDur - 200)) / (wonderDur - 200)));
            }
            else
            {
                pos.X = -15;
                pos.Y = 8;
            }
            return pos;
        }
        /// <summary>
        /// Reverse ramp from (-15, 8) at 0 ms to (0,0) at 1300 ms. It divides by 1300 but stays in
        /// this branch for 1500 ms, so it continues past zero, reaching about (1.15, -0.62) at 1400
        /// ms. Only then does the else branch return (0,0).
        /// </summary>
        protected Vector2 calcBackHairMoveInReWonder(double msecProgressTime)
        {
            Vector2 pos = Vector2.Zero;

            // 初回の動き
            if (msecProgressTime - behStartTime < wonderDur && endTime != null && endTime >= msecProgressTime)
            {
                pos.X = -(float)(15 - System.Math.Abs(15 * (msecProgressTime - (double)behStartTime.Value) / (wonderDur - 200)));
                pos.Y = (float)(8 - System.Math.Abs(8 * (msecProgressTime - (double)behStartTime.Value) / (wonderDur - 200)));
            }
            else
            {
                pos.X = 0;
                pos.Y = 0;
            }
            return pos;
        }
        #endregion
    }
}
