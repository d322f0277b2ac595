/*
 * Holds the shared state and timing of an on-screen character: face, mouth, behaviour, position,
 * visibility, flip and a single texture element. Callers pick an expression or action through
 * setFace, setMouth or setBehavior. Each of these switches on an enum value and calls a protected
 * wrapper, which runs an init step and then a virtual pair of hooks: one applies the change, the
 * other returns its finish time. The latest finish time is kept in endTime. Each Update then
 * refreshes the texture and recomputes isEnd against that time, and Draw hands the texture the
 * sprite batch and flip flag.
 */
using System;
using Microsoft.Xna.Framework;

namespace VellaLin
{
    /// <summary>
    /// キャラクター全般を扱うクラス
    /// </summary>
    public abstract class CharactorFigure
    {
        /// <summary>
        /// setBehavior maps each value to its own wrapper. A newly added value also needs a case
        /// there, or it falls into the default branch, which returns without touching endTime.
        /// </summary>
        public enum behavior   // どんな振る舞いをするか?
        {
            BEH_NOTMOVE,       // 動かない 
            BEH_COCK,          // 首を振る
            BEH_FEEDBACK,      // 斜めに移動して戻る
            BEH_WONDER,        // 迷って戻る
            BEH_REWONDER,      // バウンドして戻る
            BEH_LAUGH          // ジャンプ
        };
        /// <summary>
        /// setFace maps each value to a wrapper. A value without a case leaves endTime unchanged,
        /// but the face, position and visibility are still updated.
        /// </summary>
        public enum face      // 顔の向きをどうするか
        {
            FACE_NEUTRAL,       // 正面向き 
            FACE_SMILE,         // 微笑んでいる
            FACE_CLOSE,         // 目を閉じている
            FACE_DOUBTFUL,      // 疑惑の表情 
            FACE_SURPRIZE,      // 驚きの表情
            FACE_LOOKAWAY       // プイッとしてる
        };
        /// <summary>
        /// The three talking values all go through setMouthTalk, which receives the enum value
        /// itself. This lets a derived class tell the talking variants apart with a single hook
        /// pair.
        /// </summary>
        public enum mouth     // 口をどうするか
        {
            MOUTH_CLOSE,       // 口閉じ
            MOUTH_TALK,        // 喋ってる口
            MOUTH_TALK_CLAMP,  // 怖さ抑えて喋ってる
            MOUTH_TALK_WONDER, // 迷いながら喋ってる
            MOUTH_CLAMP,       // 怖さ抑えてる
            MOUTH_LAUGH,       // 笑ってる口
            MOUTH_WONDER,      // 迷ってる
            MOUTH_SURPRIZE     // ビクッ
        };

        // メンバ変数の宣言と初期化
        protected Microsoft.Xna.Framework.Game game;  // このキャンバスの実態

        /// <summary>
        /// Only read through CharactorName. Nothing in this class assigns it, so it stays null
        /// unless a derived class or LoadContent sets it.
        /// </summary>
        protected String charactorName;          // キャラクター名 

        // キャラクターを実際に描画する際に必要となるテクスチャやバッファ等を操作するキャラクター
        protected TextureElem baseTextureElem;   // このキャラクター画像に倣うテクスチャ

        /// <summary>
        /// Overwritten by every setFace, setMouth and setBehavior call and by BasePosition. It is
        /// passed to the texture element on each Update.
        /// </summary>
        protected Vector2 basePosition;          // キャラクターの基本となる表示位置

        /// <summary>
        /// Set true by each of the three set* entry points and false only in the constructor.
        /// </summary>
        protected bool isVisible;                // 見えてるか
        /// <summary>
        /// Forwarded to the texture element's Draw on every frame.
        /// </summary>
        protected bool isFlip;                   // 左右反転しているか

        // 各キャラクターが操作するメンバ変数
        protected face currentFace;                    // 顔情報

        /// <summary>
        /// The constructor does not assign this field, so it starts at the enum's first value,
        /// MOUTH_CLOSE (0).
        /// </summary>
        protected mouth currentMouth;                  // くち情報

        /// <summary>
        /// Starts as BEH_NOTMOVE from the constructor and is replaced on every setBehavior call,
        /// including calls whose value falls to the default branch.
        /// </summary>
        protected behavior currentBehavior;       // このキャラクターの行動

        /// <summary>
        /// Recomputed by every Update from endTime. endBehavior forces it to true between updates.
        /// </summary>
        protected bool isEnd;                    // このキャラの動きが止まったか

        /// <summary>
        /// Latest finish time among all face, mouth and behaviour changes, in the same units as
        /// msecProgressTime. It only moves forward under the max rule in the set* methods, until
        /// endBehavior resets it to 0. null means nothing has been scheduled yet.
        /// </summary>
        protected double? endTime;
        /// <summary>
        /// Assigned only by setBehavior. It is protected, so derived hooks can measure elapsed time
        /// from it.
        /// </summary>
        protected double? behStartTime;          // 行動開始時間



        // プロパティー　.............................................

        /// <summary>
        /// キャラクター名プロパティー
        /// </summary>
        public String CharactorName
        {
            get { return charactorName; }
        }

        /// <summary>
        /// 見えてるか否かのプロパティー
        /// </summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// 左右反転しているか否かのプロパティー
        /// </summary>
        public bool IsFlip
        {
            get { return isFlip; }
            set { isFlip = value; }
        }

        /// <summary>
        /// このキャラの動きが止まったか
        /// </summary>
        public bool IsEnd  // このキャラの動きが止まったか
        {
            get { return isEnd; }
        }

        /// <summary>
        /// 表示位置である座標を取得したり保持したり
        /// </summary>
        public Vector2 BasePosition
        {
            // Write-only. Any later setFace, setMouth or setBehavior call replaces the value with
            // its own pos argument.
            set { basePosition = value; }
        }

        // コンストラクタと宣言されているが、実装時に何も動かないので抽象化 .............

        /// <summary>
        /// デフォコンストラクタ流用
        /// </summary>
        protected CharactorFigure() { }

        // コンストラクタ .............

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CharactorFigure(Microsoft.Xna.Framework.Game _game)
        {
            // The game reference is stored first, so LoadContent can already use it.
            this.game = _game;
            baseTextureElem = null;

            currentFace = face.FACE_NEUTRAL;           // 顔モードを無しに

            currentBehavior = behavior.BEH_NOTMOVE;   // 行動モードを動かないに

            // Starting as true means a fresh character reports as finished until a set* call
            // schedules an endTime that lies in the future.
            isEnd = true;     // 行動が終わったか

            endTime = null;   // 顔や口や行動が終わったかの時間を null に
            behStartTime = null;

            isVisible = false;       // 上は見せてない
            isFlip = false;          // 上は反転してない

            // LoadContent is abstract and is called from the base constructor. In C# it therefore
            // runs before the derived constructor body, and it sees only derived field
            // initializers. It runs after the defaults above, so it can replace them, for example
            // by assigning baseTextureElem.
            LoadContent();
        }

        // その他の仮想関数 .............

        /// <summary>
        /// 新しい場所へ進める事ができるのか 座標の移動
        /// </summary>
        protected abstract void setPosition();  // 新しい場所へ進める事ができるのか

        /// <summary>
        /// 表示する中心座標はどこか
        /// </summary>
        protected abstract void setRotationOrigin();  // 表示する中心座標はどこか

        // 顔の表情変更用 ...............................

        /// <summary>
        /// 表情変更のための処理をまとめた
        /// </summary>
        protected abstract void initFace();

        /// <summary>
        /// 口コントロールをまとめた
        /// </summary>
        protected abstract void initMouth();

        /// <summary>
        /// 初期化
        /// </summary>
        protected abstract void LoadContent();

        /// <summary>
        /// 顔を作る
        /// </summary>
        public void setFace(face newFace, Vector2 pos, double msecProgressTime)
        {
            // Any face change makes the character visible and moves it to pos, even when the value
            // hits the default branch.
            isVisible = true;  // 見えてるよ
            basePosition = pos;  // なに座標に描くの
            currentFace = newFace;  // 顔モードを変更

            // 顔モードに応じて振る舞いを変更
            double ft = 0;
            // Each case calls a wrapper that runs initFace before the face-specific hook, so
            // subclasses can reset shared face state first.
            switch (currentFace)
            {
                case face.FACE_NEUTRAL:
                    ft = setFaceNeutral(msecProgressTime);
                    break;
                case face.FACE_SMILE:
                    ft = setFaceSmile(msecProgressTime);
                    break;
                case face.FACE_CLOSE:
                    ft = setFaceClose(msecProgressTime);
                    break;
                case face.FACE_DOUBTFUL:
                    ft = setFaceDoubtful(msecProgressTime);
                    break;
                case face.FACE_SURPRIZE:
                    ft = setFaceSurprize(msecProgressTime);
                    break;
                case face.FACE_LOOKAWAY:
                    ft = setFaceLookAway(msecProgressTime);
                    break;
                // Reached only for values outside the declared enum. It returns before the endTime
                // update, so such a call schedules no finish time.
                default:
                    return;
            }
            // Keeps the later of the old and new finish times. With endTime 3000 and a face
            // returning 2500, endTime stays 3000. With no earlier value (null), 2500 is stored.
            if ((endTime == null) || ((double)endTime < ft))
            {
                endTime = ft;
            }
        }

        /// <summary>
        /// 正面を向かせる
        /// </summary>
        protected double setFaceNeutral(double msecProgressTime)
        {
            // initFace comes first so the abstract reset happens before _setFaceNeutral applies
            // the neutral face.
            initFace();
            _setFaceNeutral();
            // The base hook returns the current time unchanged, so a face without an override is
            // due to finish at the moment it was set.
            return _faceNeutralEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setFaceNeutral() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _faceNeutralEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// 微笑みを浮かべさせる
        /// </summary>
        protected double setFaceSmile(double msecProgressTime)
        {
            initFace();
            _setFaceSmile();
            return _faceSmileEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setFaceSmile() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _faceSmileEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// 目をつむらせる
        /// </summary>
        protected double setFaceClose(double msecProgressTime)
        {
            initFace();
            _setFaceClose();
            return _faceCloseEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setFaceClose() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _faceCloseEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// 疑う顔にする
        /// </summary>
        protected double setFaceDoubtful(double msecProgressTime)
        {
            initFace();
            _setFaceDoubtful();
            return _faceDoubtfulEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setFaceDoubtful() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _faceDoubtfulEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// ビックリ顔にする
        /// </summary>
        protected double setFaceSurprize(double msecProgressTime)
        {
            initFace();
            _setFaceSurprize();
            return _faceSurprizeEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setFaceSurprize() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _faceSurprizeEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// Same pattern as the other face wrappers: reset through initFace, apply the look-away
        /// hook, then return its finish time.
        /// </summary>
        protected double setFaceLookAway(double msecProgressTime)
        {
            initFace();
            _setFaceLookAway();
            return _faceLookAwayEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setFaceLookAway() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _faceLookAwayEndTime(double msecProgressTime) { return msecProgressTime; }


        // 口の表情変更用 ................

        /// <summary>
        /// 口を作る
        /// </summary>
        public void setMouth(mouth newMouth, Vector2 pos, double msecProgressTime)
        {
            // Like setFace, this sets visibility and position before dispatching. Unlike
            // setBehavior, it does not touch behStartTime.
            isVisible = true;  // 見えてるよ
            basePosition = pos;//なに座標に描くの
            currentMouth = newMouth;  // 口の動きにしろ

            // 口モードに応じて振る舞いを変更
            double ft = 0;
            switch (currentMouth)
            {
                case mouth.MOUTH_CLOSE:
                    ft = setMouthClose(msecProgressTime);
                    break;
                case mouth.MOUTH_TALK:
                    // The talking variants share one wrapper and pass their own value, so one
                    // override of _setMouthTalk has to handle all three.
                    ft = setMouthTalk(msecProgressTime, mouth.MOUTH_TALK);
                    break;
                case mouth.MOUTH_TALK_CLAMP:
                    ft = setMouthTalk(msecProgressTime, mouth.MOUTH_TALK_CLAMP);
                    break;
                case mouth.MOUTH_TALK_WONDER:
                    ft = setMouthTalk(msecProgressTime, mouth.MOUTH_TALK_WONDER);
                    break;
                case mouth.MOUTH_CLAMP:
                    ft = setMouthClamp(msecProgressTime);
                    break;
                case mouth.MOUTH_LAUGH:
                    ft = setMouthLaugh(msecProgressTime);
                    break;
                case mouth.MOUTH_WONDER:
                    ft = setMouthWonder(msecProgressTime);
                    break;
                case mouth.MOUTH_SURPRIZE:
                    ft = setMouthSurprize(msecProgressTime);
                    break;
                default:
                    return;
            }
            // Same max rule as setFace. A short mouth change cannot pull endTime earlier than a
            // longer face or behaviour already scheduled.
            if ((endTime == null) || ((double)endTime < ft))
            {
                endTime = ft;
            }
        }

        /// <summary>
        /// 口閉じ
        /// </summary>
        protected double setMouthClose(double msecProgressTime)
        {
            // initMouth runs first, so derived mouth state is reset before the close hook applies.
            initMouth();
            _setMouthClose();
            return _mouthCloseEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setMouthClose() { }  // 口閉じ
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _mouthCloseEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// 喋り状態
        /// </summary>
        protected double setMouthTalk(double msecProgressTime, mouth type)
        {
            // The type argument goes only to _setMouthTalk. The finish-time hook receives just the
            // current time, so all three talking variants share one duration rule.
            initMouth();
            _setMouthTalk(type);
            return _mouthTalkEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setMouthTalk(mouth type) { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _mouthTalkEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// initMouth resets mouth state, then the clamp hook applies and its finish time is
        /// returned to setMouth.
        /// </summary>
        protected double setMouthClamp(double msecProgressTime)
        {
            initMouth();
            _setMouthClamp();
            return _mouthClampEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setMouthClamp() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _mouthClampEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// 笑い状態に
        /// </summary>
        protected double setMouthLaugh(double msecProgressTime)
        {
            
            // Same order as the other mouth wrappers: reset, apply the laugh hook, then report its
            // finish time.
            initMouth();
            _setMouthLaugh();
            return _mouthLaughEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setMouthLaugh() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _mouthLaughEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// The base _mouthWonderEndTime returns the current time, so without an override this mouth
        /// finishes immediately.
        /// </summary>
        protected double setMouthWonder(double msecProgressTime)
        {
            initMouth();
            _setMouthWonder();
            return _mouthWonderEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setMouthWonder() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _mouthWonderEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// Follows the shared mouth pattern of initMouth, hook, then finish-time hook.
        /// </summary>
        protected double setMouthSurprize(double msecProgressTime)
        {
            initMouth();
            _setMouthSurprize();
            return _mouthSurprizeEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setMouthSurprize() { }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _mouthSurprizeEndTime(double msecProgressTime) { return msecProgressTime; }



        // 振る舞い用 ............

        /// <summary>
        /// 態度変更
        /// </summary>
        public void setBehavior(behavior newBef, Vector2 pos, double msecProgressTime)
        {
            // The start time is recorded before dispatch, and it is recorded even for values that
            // fall to the default branch.
            behStartTime = msecProgressTime;  // 行動開始時間を現在の時間に設定

            isVisible = true;  // 見えてるよ
            
            basePosition = pos;  // なに座標に描くの
            currentBehavior = newBef;  // こんな態度にして

            // 応じた態度に変更
            double ft = 0;
            switch (currentBehavior)
            {
                case behavior.BEH_NOTMOVE:
                    ft = setBehNotMove(msecProgressTime);  // 行動モード：BEH_NOTMOVE 何もしないを開始する関数
                    break;
                case behavior.BEH_COCK:
                    ft = setBehCock(msecProgressTime);
                    break;
                case behavior.BEH_FEEDBACK:
                    ft = setBehFeedback(msecProgressTime);
                    break;
                case behavior.BEH_WONDER:
                    ft = setBehWonder(msecProgressTime);
                    break;
                case behavior.BEH_REWONDER:
                    ft = setBehReWonder(msecProgressTime);
                    break;
                case behavior.BEH_LAUGH:
                    ft = setBehLaugh(msecProgressTime);
                    break;
                default:
                    return;
            }
            // Same max rule as the face and mouth paths. One endTime covers all three channels, so
            // IsEnd turns true only after the latest of them has passed.
            if ((endTime == null) || ((double)endTime < ft))
            {
                endTime = ft;
            }
        }

        /// <summary>
        /// 動かない
        /// </summary>
        protected double setBehNotMove(double msecProgressTime)
        {
            // initBeh recomputes position and rotation origin and tells the texture about the
            // change before the behaviour hook runs.
            initBeh();
            _setBehNotMove();
            return _behNotMoveEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setBehNotMove() { }  // サブクラスで記述
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _behNotMoveEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// 首を斜めにする
        /// </summary>
        protected double setBehCock(double msecProgressTime)
        {
            // Runs initBeh, then the cock hook, then returns the hook's finish time for the max
            // rule.
            initBeh();
            _setBehCock();
            return _behCockEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setBehCock() { }  // サブクラスで記述
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _behCockEndTime(double msecProgressTime) { return msecProgressTime; }

        protected double setBehFeedback(double msecProgressTime)
        {
            // Behaviour wrappers differ only in which hook pair they call. All of them share
            // initBeh.
            initBeh();
            _setBehFeedback();
            return _behFeedbackEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setBehFeedback() { }  // サブクラスで記述
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _behFeedbackEndTime(double msecProgressTime) { return msecProgressTime; }

        protected double setBehWonder(double msecProgressTime)
        {
            // Same pattern: reset through initBeh, apply the wonder hook, return its finish time.
            initBeh();
            _setBehWonder();
            return _behWonderEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setBehWonder() { }  // サブクラスで記述
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _behWonderEndTime(double msecProgressTime) { return msecProgressTime; }

        protected double setBehReWonder(double msecProgressTime)
        {
            // Without overrides, the rewonder behaviour does nothing and finishes at the current
            // time.
            initBeh();
            _setBehReWonder();
            return _behReWonderEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setBehReWonder() { }  // サブクラスで記述
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _behReWonderEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// 笑っているかのような態度を取らせる
        /// </summary>
        protected double setBehLaugh(double msecProgressTime)
        {
            // The laugh behaviour's duration comes entirely from _behLaughEndTime, which returns
            // the current time by default.
            initBeh();
            _setBehLaugh();
            return _behLaughEndTime(msecProgressTime);
        }
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual void _setBehLaugh() { }  // サブクラスで記述
        /// <summary>
        /// 仮想関数
        /// </summary>
        protected virtual double _behLaughEndTime(double msecProgressTime) { return msecProgressTime; }

        /// <summary>
        /// 行動変更のための処理をまとめた
        /// </summary>
        protected void initBeh()
        {
            // These abstract calls run on every behaviour change, so derived classes recompute
            // placement from the freshly set basePosition.
            setPosition();  // 位置の変更
            setRotationOrigin();  // 表示変更

            // テクスチャに基本態度を伝える 
            if (baseTextureElem != null)
            {
                // Skipped when no texture element was loaded, so a character without a texture can
                // still change behaviour.
                baseTextureElem.initBeh();
            }
        }

        /// <summary>
        /// 行動終了
        /// </summary>
        public void endBehavior()
        {
            // Zero makes checkBehaviorEnd report finished for any time above 0. Because of the max
            // rule, the next set* call then replaces it, for example with 1800 as soon as a hook
            // returns 1800.
            endTime = 0;
            // Set directly, so IsEnd reads true at once instead of waiting for the next Update.
            isEnd = true;
        }



        // 時間などを同期させるために更新処理 ............
        /// <summary>
        /// 状態を更新する
        /// </summary>
        public void Update(double msecProgressTime)
        {
            // 各テクスチャ要素を更新
            if (baseTextureElem != null)
            {
                // The texture is updated before isEnd is recomputed from endTime. The second
                // argument is always 0 here.
                baseTextureElem.Update(basePosition, 0, msecProgressTime);
            }

            // 自分の行動が終わったか
            isEnd = checkBehaviorEnd(msecProgressTime);
        }

        /// <summary>
        /// 行動終了のチェック
        /// </summary>
        protected bool checkBehaviorEnd(double msecProgressTime)
        {
            // A null endTime means nothing was ever scheduled, so the character counts as
            // finished.
            if (endTime != null)
            {
                // The comparison is strict. With endTime 1500, a time of 1500 still reports
                // running and 1501 reports finished. With the default hooks, which return the set
                // time, the first later Update therefore reports finished.
                if ((msecProgressTime > (double)endTime))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }



        // 描画メソッド ............
        /// <summary>
        /// キャラクターのテクスチャを描く
        /// </summary>
        public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch sprite)
        {
            // Nothing is drawn while no texture element exists. isFlip is forwarded so the texture
            // handles the mirroring.
            if (baseTextureElem != null)
            {
                baseTextureElem.Draw(sprite, isFlip);
            }
        }

    }
}
