/*
 * Runs the stage-select map screen as a game component. Initialize opens the XACT audio banks.
 * LoadContent loads textures and builds the list of selectable map elements from the furthest
 * stage reached. Update and Draw then run every frame. Update advances the progress clock and
 * waits out a one-second fade-in before starting the background music; only then does it read pad
 * and keyboard input to move the selection, open the menu or confirm. Confirming stops the music
 * and starts a two-second fade-out, after which End is called with a string naming the chosen
 * stage or menu entry. Draw only reads fields that Update writes, so it holds no timing logic of
 * its own.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;


namespace VellaLin
{
    #region Map1

    /// <summary>
    /// Holds the selection and menu state and turns input into either a stage choice or a menu
    /// choice. All timing compares against msecProgressTime, which is read after
    /// calcProgressTime(gameTime) is called at the top of each Update.
    /// </summary>
    public class Map : GameProgress
    {



        #region protected1

        #region テクスチャ
        /// <summary>
        /// Drawn first at the origin, so every label, marker, menu and fade overlay is drawn on top
        /// of it.
        /// </summary>
        protected Texture2D backgroundTexture;
        /// <summary>
        /// Drawn only over the element whose Stage equals nextStage, offset up and to the left of
        /// that element's position.
        /// </summary>
        protected Texture2D nextTexture; //すっぽんぽんの上に出てくるやつ
        /// <summary>
        /// Drawn beside the selected element, rotated by selRot about its own centre.
        /// </summary>
        protected Texture2D selTexture; //セレクトの下に出てくるやつ
        #endregion

        #region 動かし用(タイマー)
        /// <summary>
        /// Time of the last flip of nextIsUp. It is null until the first unlocked frame, which only
        /// records the time and does not flip.
        /// </summary>
        protected double? nextUpdateTime; //更新時間
        /// <summary>
        /// Static and in milliseconds: nextIsUp flips once more than 500 ms have passed since the
        /// last flip, so the marker alternates between two heights roughly every half second.
        /// </summary>
        protected static double nextUpdateDur = 500d; //更新しだいに遷移させる間隔
        /// <summary>
        /// Picks the marker's vertical offset in Draw: 35 pixels above the element position when
        /// true, 30 when false.
        /// </summary>
        protected bool nextIsUp;
        /// <summary>
        /// Time selRot was last advanced; the gap between this and the current time sets the size
        /// of the next increment.
        /// </summary>
        protected double? selUpdateTime;
        /// <summary>
        /// Rotation added per second of elapsed time. Update scales it by elapsed milliseconds over
        /// 1000, so a 16 ms frame adds 5 * 16 / 1000 = 0.08.
        /// </summary>
        protected static double selRotD = 5d; //何度回転させるか
        /// <summary>
        /// Accumulated angle handed to SpriteBatch.Draw, which takes radians. It only grows and is
        /// not wrapped.
        /// </summary>
        protected float selRot;
        #endregion

        //stages
        protected List<MapElement> mapElements; //プロローグ等を入れてる
        /// <summary>
        /// Starts as currentGameState.CurrentStage. It is written back through gameState.setStage
        /// on each unlocked frame without the menu, and Draw compares it to each element's Stage to
        /// choose the highlight.
        /// </summary>
        protected string selectedStage; //現在選択されてるstageを入れる

        /// <summary>
        /// Set in LoadContent to the furthest stage reached, or to the empty string after the last
        /// stage, where no element matches and no marker is drawn.
        /// </summary>
        protected string nextStage; //次stage すっぽんぽんが乗っているstageを入れる

        /// <summary>
        /// Null during the fade-in. It is set once, at the first frame past msecFadeinDur, when the
        /// music starts, and input is read only after that.
        /// </summary>
        protected double? msecMapBeginTime; //Map処理が始まった時間

        //menu
        protected bool isShowingMenu; //メニュー表示するかどうか

        #region サウンド
        /// <summary>
        /// The XACT engine is updated at the end of each Update so that cue starts and stops take
        /// effect.
        /// </summary>
        protected AudioEngine audio;
        protected WaveBank waveSE;
        protected WaveBank waveBGM;
        protected WaveBank waveZingle;
        protected SoundBank soundSE;
        protected SoundBank soundBGM;
        protected SoundBank soundZingle;
        /// <summary>
        /// Fetched in Initialize and first played in Update once the fade-in ends. It is stopped
        /// AsAuthored when a stage or a menu entry is confirmed.
        /// </summary>
        protected Cue cueBGM;
        #endregion

        #endregion

        #region private1

        /// <summary>
        /// Fade-in length in ms. During this span input stays locked and the fadeTexture overlay
        /// goes from full to zero alpha.
        /// </summary>
        private double msecFadeinDur = 1000d;
        /// <summary>
        /// Fade-out length in ms, counted from msecFadeoutBeginTime. When it has fully passed,
        /// Update calls End.
        /// </summary>
        private double msecFadeoutDur = 2000d;

        private SpriteBatch spriteBatch;

        /// <summary>
        /// Set only by an accepted Enter outside the menu; at the end of the fade-out it decides
        /// whether End reports the selected stage.
        /// </summary>
        private bool selected; //stageが決定されたかどうか
        private Texture2D fadeTexture;
        /// <summary>
        /// Null until a confirm is accepted. Once it is set, input handling stops, Draw adds the
        /// fade-out overlay and Update waits msecFadeoutDur before ending.
        /// </summary>
        private double? msecFadeoutBeginTime;
        /// <summary>
        /// Built in LoadContent. While isShowingMenu is true it receives input in Update and is
        /// drawn over the map.
        /// </summary>
        private MapMenu menu;
        /// <summary>
        /// When true at the end of the fade-out, selectedMenu rather than the stage picks the End
        /// message.
        /// </summary>
        private bool menuSelected; //メニューが決定されたかどうか
        /// <summary>
        /// Copied from menu.CurrentCursorPos on confirm and later matched against DIARY, SAVE, EXIT
        /// and CONFIG.
        /// </summary>
        private string selectedMenu;
        /// <summary>
        /// Start of the input lock. For msecWeightDur ms after it no input is handled, so a held
        /// direction moves at most one step per 200 ms.
        /// </summary>
        private double? msecWeightBegin;
        /// <summary>
        /// Game service fetched in LoadContent. It supplies the starting selection and
        /// CurrentMaxStage, which limits both the elements built and where the cursor may step.
        /// </summary>
        private IGameState currentGameState;

        /// <summary>
        /// Sets only the screen name and starting state. Audio, textures and the element list are
        /// filled later in Initialize and LoadContent.
        /// </summary>
        public Map(Game game) :
            base(game)
        {
            gameProgressName = "Map";

            //protected1
            mapElements = new List<MapElement>(); //7箇所を入れる場所
            selected = false;

            // The null timers make the first unlocked Update frame record a start time instead of
            // computing a step from zero.
            nextUpdateTime = null;
            nextIsUp = false;
            selUpdateTime = null;
            selRot = 0.0f;
            msecFadeoutBeginTime = null;
            msecMapBeginTime = null;
            isShowingMenu = false;
            menuSelected = false;
            // Stays empty until a menu entry is confirmed.
            selectedMenu = "";
        }
        #endregion

        /// <summary>
        /// Loads the XACT project and its three wave and sound bank pairs, applies the stored
        /// volumes, then calls base.Initialize, which in XNA leads on to LoadContent.
        /// </summary>
        public override void Initialize()
        {

            #region soud

            audio = new AudioEngine("Content/witchingIHATOVaudio.xgs");
            waveSE = new WaveBank(audio, "Content/SE.xwb");
            waveZingle = new WaveBank(audio, "Content/ZINGLE.xwb");
            waveBGM = new WaveBank(audio, "Content/BGM.xwb");
            soundSE = new SoundBank(audio, "Content/SE.xsb");
            soundZingle = new SoundBank(audio, "Content/ZINGLE.xsb");
            soundBGM = new SoundBank(audio, "Content/BGM.xsb");
            // Updates the engine once after the banks are created and before its categories and
            // cues are queried.
            audio.Update();

            

            // Effects play through the Default category and music through the Music category, each
            // set from the volume stored in gameState.
            AudioCategory category = audio.GetCategory("Default");
            category.SetVolume(gameState.SEVolume);
            category = audio.GetCategory("Music");
            category.SetVolume(gameState.MusicVolume);

            // Only fetched here; Update starts it once the fade-in ends.
            cueBGM = soundBGM.GetCue("Springwalk");
            #endregion




            base.Initialize();
        }

        /// <summary>
        /// Fetches the game state service, loads textures and seeds the selection. It then builds
        /// mapElements and nextStage from CurrentMaxStage, and finally builds the menu.
        /// </summary>
        protected override void LoadContent()
        {

            //CurrentGameStateオブジェクトの外部サービスを取得
            currentGameState =
            (IGameState)Game.Services.GetService(typeof(IGameState));

            #region テクスチャを取ってくる
            //テクスチャ
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            // Every texture load here goes through the shared Game.Content manager.
            backgroundTexture = Game.Content.
                Load<Texture2D>("map/background");

            //すっぽんぽんテクスチャ
            nextTexture = Game.Content.
                            Load<Texture2D>("map/next");

            //セレクト画面テクスチャ1
            selTexture = Game.Content.
                            Load<Texture2D>("map/sel");



            //フェードアウトテクスチャ
            fadeTexture = Game.Content.Load<Texture2D>("fadeout");
            #endregion


            // The cursor starts on the stage last stored in the game state, which need not be the
            // furthest one reached.
            selectedStage = currentGameState.CurrentStage;

            #region posisiton

            // Screen pixel positions of the eight stage labels, in stage order. Draw places the
            // selection and next markers relative to them.
            Vector2 mapPos1 = new Vector2(555, 139);
            Vector2 mapPos2 = new Vector2(418, 255);
            Vector2 mapPos3 = new Vector2(602, 381);
            Vector2 mapPos4 = new Vector2(400, 558);
            Vector2 mapPos5 = new Vector2(258, 408);
            Vector2 mapPos6 = new Vector2(35, 330);
            Vector2 mapPos7 = new Vector2(120, 268);
            Vector2 mapPos8 = new Vector2(45, 155);
            #endregion

            // Each case adds every stage up to and including CurrentMaxStage, so the list is
            // cumulative; for example, 森のどんぐりたち yields three elements and sets nextStage to
            // itself. A value matching no case adds nothing and leaves nextStage unset, and Draw
            // then has no elements to iterate.
            switch (currentGameState.CurrentMaxStage)
            {
                case "プロローグ":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    nextStage = "プロローグ";
                    break;
                case "月夜のでんしんばしら":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    mapElements.Add(new MapElement("月夜のでんしんばしら", mapPos2,
                        Game.Content.Load<Texture2D>("map/placename1")));
                    nextStage = "月夜のでんしんばしら";
                    break;
                case "森のどんぐりたち":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    mapElements.Add(new MapElement("月夜のでんしんばしら", mapPos2,
                        Game.Content.Load<Texture2D>("map/placename1")));
                    mapElements.Add(new MapElement("森のどんぐりたち", mapPos3,
                        Game.Content.Load<Texture2D>("map/placename2")));
                    nextStage = "森のどんぐりたち";
                    break;
                case "村娘ともる":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    mapElements.Add(new MapElement("月夜のでんしんばしら", mapPos2,
                        Game.Content.Load<Texture2D>("map/placename1")));
                    mapElements.Add(new MapElement("森のどんぐりたち", mapPos3,
                        Game.Content.Load<Texture2D>("map/placename2")));
                    mapElements.Add(new MapElement("村娘ともる", mapPos4,
                         Game.Content.Load<Texture2D>("map/placename3")));
                    nextStage = "村娘ともる";
                    break;
                case "うそつききつね":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    mapElements.Add(new MapElement("月夜のでんしんばしら", mapPos2,
                        Game.Content.Load<Texture2D>("map/placename1")));
                    mapElements.Add(new MapElement("森のどんぐりたち", mapPos3,
                        Game.Content.Load<Texture2D>("map/placename2")));
                    mapElements.Add(new MapElement("村娘ともる", mapPos4,
                         Game.Content.Load<Texture2D>("map/placename3")));
                    mapElements.Add(new MapElement("うそつききつね", mapPos5,
                         Game.Content.Load<Texture2D>("map/placename3_2")));
                    nextStage = "うそつききつね";
                    break;
                case "気のいい火山弾":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    mapElements.Add(new MapElement("月夜のでんしんばしら", mapPos2,
                        Game.Content.Load<Texture2D>("map/placename1")));
                    mapElements.Add(new MapElement("森のどんぐりたち", mapPos3,
                        Game.Content.Load<Texture2D>("map/placename2")));
                    mapElements.Add(new MapElement("村娘ともる", mapPos4,
                         Game.Content.Load<Texture2D>("map/placename3")));
                    mapElements.Add(new MapElement("うそつききつね", mapPos5,
                         Game.Content.Load<Texture2D>("map/placename3_2")));
                    mapElements.Add(new MapElement("気のいい火山弾", mapPos6,
                        Game.Content.Load<Texture2D>("map/placename4")));
                    nextStage = "気のいい火山弾";
                    break;
                case "We are the Night":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    mapElements.Add(new MapElement("月夜のでんしんばしら", mapPos2,
                        Game.Content.Load<Texture2D>("map/placename1")));
                    mapElements.Add(new MapElement("森のどんぐりたち", mapPos3,
                        Game.Content.Load<Texture2D>("map/placename2")));
                    mapElements.Add(new MapElement("村娘ともる", mapPos4,
                         Game.Content.Load<Texture2D>("map/placename3")));
                    mapElements.Add(new MapElement("うそつききつね", mapPos5,
                         Game.Content.Load<Texture2D>("map/placename3_2")));
                    mapElements.Add(new MapElement("気のいい火山弾", mapPos6,
                        Game.Content.Load<Texture2D>("map/placename4")));
                    mapElements.Add(new MapElement("We are the Night", mapPos7,
                        Game.Content.Load<Texture2D>("map/placename5")));
                    nextStage = "We are the Night";
                    break;
                case "忘れじの山猫":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    mapElements.Add(new MapElement("月夜のでんしんばしら", mapPos2,
                        Game.Content.Load<Texture2D>("map/placename1")));
                    mapElements.Add(new MapElement("森のどんぐりたち", mapPos3,
                        Game.Content.Load<Texture2D>("map/placename2")));
                    mapElements.Add(new MapElement("村娘ともる", mapPos4,
                         Game.Content.Load<Texture2D>("map/placename3")));
                    mapElements.Add(new MapElement("うそつききつね", mapPos5,
                         Game.Content.Load<Texture2D>("map/placename3_2")));
                    mapElements.Add(new MapElement("気のいい火山弾", mapPos6,
                        Game.Content.Load<Texture2D>("map/placename4")));
                    mapElements.Add(new MapElement("We are the Night", mapPos7,
                        Game.Content.Load<Texture2D>("map/placename5")));
                    mapElements.Add(new MapElement("忘れじの山猫", mapPos8,
                        Game.Content.Load<Texture2D>("map/placename5_2")));
                    nextStage = "忘れじの山猫";
                    break;
                case "終わらないあそそび":
                    mapElements.Add(new MapElement("プロローグ", mapPos1,
                        Game.Content.Load<Texture2D>("map/placename0")));
                    mapElements.Add(new MapElement("月夜のでんしんばしら", mapPos2,
                        Game.Content.Load<Texture2D>("map/placename1")));
                    mapElements.Add(new MapElement("森のどんぐりたち", mapPos3,
                        Game.Content.Load<Texture2D>("map/placename2")));
                    mapElements.Add(new MapElement("村娘ともる", mapPos4,
                         Game.Content.Load<Texture2D>("map/placename3")));
                    mapElements.Add(new MapElement("うそつききつね", mapPos5,
                         Game.Content.Load<Texture2D>("map/placename3_2")));
                    mapElements.Add(new MapElement("気のいい火山弾", mapPos6,
                        Game.Content.Load<Texture2D>("map/placename4")));
                    mapElements.Add(new MapElement("We are the Night", mapPos7,
                        Game.Content.Load<Texture2D>("map/placename5")));
                    mapElements.Add(new MapElement("忘れじの山猫", mapPos8,
                        Game.Content.Load<Texture2D>("map/placename5_2")));
                    // After the final stage all eight elements are shown, but nextStage matches
                    // none of them, so no next marker is drawn.
                    nextStage = "";
                    break;

            }

            // Passes the menu its textures and font. menu.CurrentCursorPos later gives the entry
            // that was confirmed.
            menu = new MapMenu(Game.Content.Load<Texture2D>("map/menu/menu_back"),
                                Game.Content.Load<Texture2D>("map/menu/menu_sel"),
                                Game.Content.Load<Texture2D>("map/menu/menu_sel_diary"),
                                Game.Content.Load<Texture2D>("map/menu/menu_sel_save"),
                                Game.Content.Load<Texture2D>("map/menu/menu_sel_exit"),
                                Game.Content.Load<Texture2D>("map/menu/menu_sel_config"),
                                Game.Content.Load<SpriteFont>("map/small"));

            base.LoadContent();
        }

        /// <summary>
        /// Releases nothing of this screen; only the base behaviour runs.
        /// </summary>
        protected override void UnloadContent()
        {

            base.UnloadContent();
        }

        /// <summary>
        /// Per frame: advance the clock, start the music after the fade-in, animate markers and
        /// handle input between the fade-in and the fade-out, end the screen once the fade-out
        /// completes, and finally pump the audio engine.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            calcProgressTime(gameTime);

            // The null check makes this run once. With msecFadeinDur at 1000, the first frame at,
            // say, 1016 ms plays the music and records 1016 as the map start.
            if (msecProgressTime > msecFadeinDur && msecMapBeginTime==null)
            {
                cueBGM.Play();
                msecMapBeginTime = msecProgressTime;
            }

            #region キーの取得
            //ゲームパッドの入力状態 
            GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
            //キーボードの入力状態
            KeyboardState keyboardState = Keyboard.GetState(PlayerIndex.One);

            //入力状態からキーの状態を取得
            InputState mapInputState = new InputState(gamePadState, keyboardState);
            #endregion

            // Animation and input run only between the end of the fade-in and the start of the
            // fade-out, so presses after a confirm are ignored.
            if (msecMapBeginTime != null && msecFadeoutBeginTime==null)
            {

                #region すっぽんぽんの更新
                //一定時間ごとにすっぽんぽんのUpDownを更新する
                if (nextUpdateTime == null) nextUpdateTime = msecProgressTime;
                else if (msecProgressTime - nextUpdateTime > nextUpdateDur)
                {
                    nextIsUp = !nextIsUp; //上下入れ替え
                    nextUpdateTime = msecProgressTime;
                }


                #endregion

                #region 回転するマークの更新
                // On the first unlocked frame this only records the time, so the first rotation
                // step is measured from here rather than from zero.
                if (selUpdateTime == null) selUpdateTime = msecProgressTime; //まだ更新してない時
                else
                {
                    // Scales selRotD by the frame's elapsed seconds, which keeps the spin speed
                    // independent of frame rate; .Value unwraps the nullable result.
                    selRot += (float)(selRotD * (msecProgressTime - selUpdateTime) / 1000).Value;
                    selUpdateTime = msecProgressTime; //計算しだい更新
                }
                #endregion

                //打鍵を喰うためのならし
                bool isWaiting = msecWeightBegin != null && msecProgressTime - msecWeightBegin < msecWeightDur;

                // isWaiting is true within msecWeightDur of the last handled input. For example, a
                // move at 3000 ms blocks all input until 3200 ms.
                if (!isWaiting)
                {
                    // While the menu is open, map navigation is skipped and input goes only to the
                    // menu.
                    if (isShowingMenu)
                    {
                        // Confirming a menu entry takes the same fade-out path as a stage choice,
                        // but it sets menuSelected so the End message comes from selectedMenu.
                        if (mapInputState.doEnter && canEnter)
                        {
                            cueBGM.Stop(AudioStopOptions.AsAuthored);
                            msecFadeoutBeginTime = msecProgressTime;
                            menuSelected = true;
                            selectedMenu = menu.CurrentCursorPos;
                            soundSE.PlayCue("sel");
                            msecWeightBegin = msecProgressTime;
                        }
                        // Cancel closes the menu. Otherwise menu.Update handles the input, and a
                        // true result from it starts the input lock.
                        if (mapInputState.doCancel)
                        {
                            this.isShowingMenu = false;
                            soundSE.PlayCue("sel");
                            msecWeightBegin = msecProgressTime; //重み
                        }
                        else if (menu.Update(mapInputState, soundSE)) msecWeightBegin = msecProgressTime; //重み

                        // canEnter becomes true only on a frame without Enter, and Enter acts only
                        // while canEnter is true.
                        if(!mapInputState.doEnter) canEnter = true;

                    }else
                    {

                        // Set by any handled direction, Enter or menu button so that the input
                        // lock starts afterwards. A direction that leaves the cursor in place
                        // still counts.
                        bool moved = false;

                        // The four direction switches form a hand-made graph over the label
                        // positions. From several stages the target depends on CurrentMaxStage,
                        // which is checked before stepping onto a later stage; a press that leaves
                        // the cursor in place plays no cue.
                        if (mapInputState.doUp) //上を押した時
                        {
                            moved = true;
                            switch (selectedStage)
                            {
                                case "プロローグ":
                                    selectedStage = "プロローグ";
                                    break;
                                case "月夜のでんしんばしら":
                                    selectedStage = "プロローグ"; soundSE.PlayCue("sel");
                                    break;
                                case "森のどんぐりたち":
                                    selectedStage = "月夜のでんしんばしら"; soundSE.PlayCue("sel");
                                    break;
                                case "村娘ともる":
                                    selectedStage = "森のどんぐりたち"; soundSE.PlayCue("sel");
                                    break;
                                // Up from here depends on progress: it goes to 気のいい火山弾 if that
                                // stage or any later one has been reached, otherwise back to
                                // 月夜のでんしんばしら.
                                case "うそつききつね":
                                    //進行度確認

                                    if (currentGameState.CurrentMaxStage.Equals("気のいい火山弾"))
                                    { selectedStage = "気のいい火山弾"; soundSE.PlayCue("sel"); }
                                    else if (currentGameState.CurrentMaxStage.Equals("We are the Night"))
                                    { selectedStage = "気のいい火山弾"; soundSE.PlayCue("sel"); }
                                    else if (currentGameState.CurrentMaxStage.Equals("忘れじの山猫"))
                                    { selectedStage = "気のいい火山弾"; soundSE.PlayCue("sel"); }
                                    else if (currentGameState.CurrentMaxStage.Equals("終わらないあそそび"))
                                    { selectedStage = "気のいい火山弾"; soundSE.PlayCue("sel"); }
                                    else { selectedStage = "月夜のでんしんばしら"; soundSE.PlayCue("sel"); }
                                    break;
                                // Goes up to We are the Night only when that stage or a later one
                                // has been reached, otherwise back to 月夜のでんしんばしら.
                                case "気のいい火山弾":
                                    if (currentGameState.CurrentMaxStage.Equals("We are the Night") ||
                                        currentGameState.CurrentMaxStage.Equals("忘れじの山猫") ||
                                        currentGameState.CurrentMaxStage.Equals("終わらないあそそび"))
                                    { selectedStage = "We are the Night"; soundSE.PlayCue("sel"); }
                                    else { selectedStage = "月夜のでんしんばしら"; soundSE.PlayCue("sel"); }
                                    break;
                                case "We are the Night":
                                    if (currentGameState.CurrentMaxStage.Equals("忘れじの山猫") ||
                                        currentGameState.CurrentMaxStage.Equals("終わらないあそそび"))
                                    { selectedStage = "忘れじの山猫"; soundSE.PlayCue("sel"); }
                                    else
                                    { selectedStage = "月夜のでんしんばしら"; soundSE.PlayCue("sel"); }
                                    break;
                                // Both share a target. 終わらないあそそび has no element of its own, so the
                                // cursor lands on 忘れじの山猫.
                                case "忘れじの山猫":
                                case "終わらないあそそび":
                                    selectedStage = "忘れじの山猫";
                                    break;
                            }
                        }
                        else if (mapInputState.doDown) //下を押した時
                        {
                            moved = true;
                            switch (selectedStage)
                            {
                                // Down from the first stage moves on only when more than the
                                // prologue has been reached; with CurrentMaxStage 森のどんぐりたち, for
                                // example, it goes to 月夜のでんしんばしら.
                                case "プロローグ":
                                    if(currentGameState.CurrentMaxStage.Equals("プロローグ"))
                                        selectedStage = "プロローグ";
                                    else
                                    { selectedStage = "月夜のでんしんばしら"; soundSE.PlayCue("sel"); }
                                    break; 
                                case "月夜のでんしんばしら":
                                    if (currentGameState.CurrentMaxStage.Equals("プロローグ") ||
                                        currentGameState.CurrentMaxStage.Equals("月夜のでんしんばしら"))
                                        selectedStage = "月夜のでんしんばしら";
                                    else
                                    { selectedStage = "森のどんぐりたち"; soundSE.PlayCue("sel"); }
                                    break;
                                case "森のどんぐりたち":
                                    if (currentGameState.CurrentMaxStage.Equals("プロローグ") ||
                                        currentGameState.CurrentMaxStage.Equals("月夜のでんしんばしら") ||
                                        currentGameState.CurrentMaxStage.Equals("森のどんぐりたち"))
                                        selectedStage = "森のどんぐりたち";
                                    else
                                    { selectedStage = "村娘ともる"; soundSE.PlayCue("sel"); }
                                    break;
                                case "村娘ともる":
                                    selectedStage = "村娘ともる";
                                    break;
                                case "うそつききつね":
                                    selectedStage = "村娘ともる";
                                    soundSE.PlayCue("sel");
                                    break;
                                case "気のいい火山弾":
                                    selectedStage = "うそつききつね";
                                    soundSE.PlayCue("sel");
                                    break;
                                case "We are the Night":
                                    selectedStage = "気のいい火山弾";
                                    soundSE.PlayCue("sel");
                                    break;
                                case "忘れじの山猫":
                                case "終わらないあそそび":
                                    selectedStage = "We are the Night";
                                    soundSE.PlayCue("sel");
                                    break;
                            }
                        }
                        else if (mapInputState.doRight) //右を押した時
                        {
                            moved = true;
                            switch (selectedStage)
                            {
                                case "プロローグ":
                                    selectedStage = "プロローグ";
                                    break;
                                case "月夜のでんしんばしら":
                                    if (currentGameState.CurrentMaxStage.Equals("プロローグ") || currentGameState.CurrentMaxStage.Equals("月夜のでんしんばしら"))
                                    { selectedStage = "プロローグ"; soundSE.PlayCue("sel"); }
                                    else { selectedStage = "森のどんぐりたち"; soundSE.PlayCue("sel"); }
                                    break;
                                case "森のどんぐりたち":
                                    selectedStage = "森のどんぐりたち";
                                    break;
                                case "村娘ともる":
                                    selectedStage = "森のどんぐりたち";
                                    soundSE.PlayCue("sel");
                                    break;
                                case "うそつききつね":
                                    selectedStage = "村娘ともる";
                                    soundSE.PlayCue("sel");
                                    break;
                                case "気のいい火山弾":
                                    selectedStage = "うそつききつね";
                                    soundSE.PlayCue("sel");
                                    break;
                                case "We are the Night":
                                    selectedStage = "月夜のでんしんばしら";
                                    soundSE.PlayCue("sel");
                                    break;
                                case "忘れじの山猫":
                                case "終わらないあそそび":
                                    selectedStage = "We are the Night";
                                    soundSE.PlayCue("sel");
                                    break;
                            }
                        }
                        else if (mapInputState.doLeft) //左を押した時
                        {
                            moved = true;
                            switch (selectedStage)
                            {
                                case "プロローグ":
                                    if (currentGameState.CurrentMaxStage.Equals("プロローグ"))
                                        selectedStage = "プロローグ";
                                    else { selectedStage = "月夜のでんしんばしら"; soundSE.PlayCue("sel"); }
                                    break;

                                // Left from here jumps into the later branch: to We are the Night
                                // when it or a later stage is reached, otherwise to the max stage
                                // itself if that is 気のいい火山弾, うそつききつね or 村娘ともる. Below those it
                                // stays put.
                                case "月夜のでんしんばしら":
                                    if (currentGameState.CurrentMaxStage.Equals("We are the Night") ||
                                        currentGameState.CurrentMaxStage.Equals("忘れじの山猫") ||
                                        currentGameState.CurrentMaxStage.Equals("終わらないあそそび"))
                                    { selectedStage = "We are the Night"; soundSE.PlayCue("sel"); }
                                    else if (currentGameState.CurrentMaxStage.Equals("気のいい火山弾"))
                                    { selectedStage = "気のいい火山弾"; soundSE.PlayCue("sel"); }
                                    else if (currentGameState.CurrentMaxStage.Equals("うそつききつね"))
                                    { selectedStage = "うそつききつね"; soundSE.PlayCue("sel"); }
                                    else if (currentGameState.CurrentMaxStage.Equals("村娘ともる"))
                                    { selectedStage = "村娘ともる"; soundSE.PlayCue("sel"); }
                                    else selectedStage = "月夜のでんしんばしら";
                                    break;
                                case "森のどんぐりたち":
                                    if (currentGameState.CurrentMaxStage.Equals("プロローグ") ||
                                        currentGameState.CurrentMaxStage.Equals("月夜のでんしんばしら") ||
                                        currentGameState.CurrentMaxStage.Equals("森のどんぐりたち"))
                                    { selectedStage = "月夜のでんしんばしら"; soundSE.PlayCue("sel"); }
                                    else { selectedStage = "村娘ともる"; soundSE.PlayCue("sel"); }
                                    break;
                                case "村娘ともる":
                                    if (currentGameState.CurrentMaxStage.Equals("プロローグ") ||
                                        currentGameState.CurrentMaxStage.Equals("月夜のでんしんばしら") ||
                                        currentGameState.CurrentMaxStage.Equals("森のどんぐりたち") ||
                                        currentGameState.CurrentMaxStage.Equals("村娘ともる"))
                                        selectedStage = "村娘ともる";
                                    else { selectedStage = "うそつききつね"; soundSE.PlayCue("sel"); }
                                    break;
                                // Steps left to 気のいい火山弾 only once that stage or a later one has
                                // been reached; otherwise it stays.
                                case "うそつききつね":
                                    if (currentGameState.CurrentMaxStage.Equals("気のいい火山弾") ||
                                        currentGameState.CurrentMaxStage.Equals("We are the Night") ||
                                        currentGameState.CurrentMaxStage.Equals("忘れじの山猫") ||
                                        currentGameState.CurrentMaxStage.Equals("終わらないあそそび"))
                                    { selectedStage = "気のいい火山弾"; soundSE.PlayCue("sel"); }
                                    else selectedStage = "うそつききつね";
                                    break;
                                case "気のいい火山弾":
                                    selectedStage = "気のいい火山弾";
                                    break;
                                case "We are the Night":
                                    selectedStage = "気のいい火山弾";
                                    soundSE.PlayCue("sel");
                                    break;
                                case "忘れじの山猫":
                                case "終わらないあそそび":
                                    selectedStage = "気のいい火山弾";
                                    soundSE.PlayCue("sel");
                                    break;
                            }
                        }
                        else if (mapInputState.doEnter) //enterを押した時
                        {
                            // Only an Enter accepted through canEnter confirms the stage: the
                            // music stops, a jingle plays from the zingle bank and the fade-out
                            // begins. The End call itself comes from the block after input
                            // handling.
                            if (canEnter)
                            {
                                moved = true;
                                msecFadeoutBeginTime = msecProgressTime;
                                cueBGM.Stop(AudioStopOptions.AsAuthored);
                                soundZingle.PlayCue("mysterious1");
                                selected = true;
                            }
                        }
                        else if (mapInputState.doRotate) //○ボタンを押した時
                        {
                            // Opens the menu; from the next unlocked frame, input goes to the menu
                            // branch instead.
                            moved = true;
                            isShowingMenu = true;
                            soundSE.PlayCue("sel");
                        }

                        // Writes the selection to gameState on every handled frame, even when it
                        // did not change, so the stored stage follows the cursor without a
                        // confirm.
                        gameState.setStage(selectedStage);

                        if (!mapInputState.doEnter) canEnter = true;

                        // Any handled press starts the input lock from this frame.
                        if (moved) msecWeightBegin = msecProgressTime; //重み

                    }
                }
            }

            #region ボタン入力以外
            // Runs even while input is locked. For example, a confirm at 5000 ms ends the screen
            // on the first frame at or after 7000 ms.
            if (msecFadeoutBeginTime != null &&
                    msecProgressTime - (double)msecFadeoutBeginTime >= msecFadeoutDur)
            {
                if (menuSelected)
                {
                    // The message follows the confirmed entry; any value outside these four leads
                    // to no End call.
                    switch (selectedMenu)
                    {
                        case "DIARY":
                            End("Map Ended Diary");
                            break;
                        case "SAVE":
                            End("Map Ended Save");
                            break;
                        case "EXIT":
                            End("Map Ended Exit");
                            break;
                        case "CONFIG":
                            End("Map Ended Config");
                            break;
                    }
                }
                else
                {
                    if (selected)
                    {
                        // The stage name is appended, for example "Map Ended Selected プロローグ".
                        End("Map Ended Selected "+selectedStage);
                    }
                    else
                    {
                        // Reached when the fade-out began with neither a stage nor a menu entry
                        // chosen.
                        End("Map Ended Exit");
                    }
                }
            }

            #endregion

            // Pumps XACT once per frame, after all cue calls of this frame.
            audio.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the background, labels and markers, then the menu, then the fade overlays, all in
        /// one deferred batch, so each later call lands on top of the earlier ones.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {


            //画面クリア
            Game.GraphicsDevice.Clear(Color.YellowGreen);

            //画面描画開始
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            //背景表示
            spriteBatch.Draw(backgroundTexture, Vector2.Zero, Color.White);

            #region 7箇所+1

            // Draws elements in list order. The selected one is tinted yellow and gets the
            // spinning selTexture; any other is drawn untinted.
            mapElements.ForEach(E =>
            {
                if (selectedStage.Equals(E.Stage))
                {
                    //Positionの所にstage文字を表示
                    spriteBatch.Draw(E.StageNameTexture, E.Position,
                                        Color.Yellow);

                    // The marker is centred 17 pixels left of and 10 pixels below the label
                    // position and turns by selRot about its own centre.
                    spriteBatch.Draw(selTexture, E.Position -
                                        new Vector2(17, -10),
                                        null, Color.White, selRot,
                                        new Vector2(selTexture.Width / 2, selTexture.Height / 2),
                                        1.0f, SpriteEffects.None, 0.0f);
                    }
                    else
                    {
                        //Positionの所にstage文字を表示
                        spriteBatch.Draw(E.StageNameTexture, E.Position,
                                            Color.White);
                    }
                    // nextStage can be empty after the final stage, and then no element matches.
                    if (nextStage.Equals(E.Stage))
                    {
                        Vector2 nextTexlPos = new Vector2(E.Position.X, E.Position.Y);
                        // The two offsets differ by 5 pixels in Y, so flipping nextIsUp in Update
                        // makes the marker bob.
                        if (nextIsUp)
                        {
                            nextTexlPos.X = nextTexlPos.X - 19;
                            nextTexlPos.Y = nextTexlPos.Y - 35;
                        }
                        else
                        {
                            nextTexlPos.X = nextTexlPos.X - 19;
                            nextTexlPos.Y = nextTexlPos.Y - 30;
                        }
                        spriteBatch.Draw(nextTexture, nextTexlPos, Color.White);
                    }
                }
            );
            #endregion

            //メニュー
            if (this.isShowingMenu) menu.Draw(spriteBatch);


            #region フェードイン・アウト等
            // フェードイン
            if (msecProgressTime < msecFadeinDur)
            {
                // Alpha falls linearly from 255 to 0 over the fade-in; at 250 ms, for example, the
                // rate is 0.25 and alpha is (byte)191.25 = 191.
                double fadeInRate = msecProgressTime / msecFadeinDur;
                Color fadeinColor = new Color((byte)255, (byte)255, (byte)255,
                            (byte)(255.0 * (1.0 - fadeInRate)));
                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), fadeinColor);
            }
            //フェードアウト
            if (msecFadeoutBeginTime != null)
            {
                // Alpha rises linearly from 0 after the confirm; 1000 ms into the fade-out, for
                // example, the rate is 0.5 and alpha is (byte)127.5 = 127.
                double fadeOutRate =
                    (msecProgressTime - (double)msecFadeoutBeginTime) / msecFadeoutDur;
                Color fadeOutColor = new Color((byte)255, (byte)255, (byte)255,
                                            (byte)(255.0 * fadeOutRate));
                spriteBatch.Draw(fadeTexture, new Vector2(0, 0), fadeOutColor);
            }
            #endregion

            //描画終了
            spriteBatch.End();

            base.Draw(gameTime);
        }


        /// <summary>
        /// Length in ms of the input lock after each handled press, compared against
        /// msecWeightBegin through isWaiting in Update.
        /// </summary>
        private static int msecWeightDur = 200;//msec if push the button cant move and cant reaction

    }
    #endregion
}
