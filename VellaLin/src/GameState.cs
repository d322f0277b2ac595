/*
 * Holds the game's progress and settings: the fixed list of stage names, the current and furthest
 * stage, the play time, and the clear counts and best scores for the three puzzle stages, plus
 * full screen and volume options. The constructor resets all of these and starts an asynchronous
 * storage device selection. Its callback fills the static save and config paths that save, load,
 * getFileDes and configSave use, so those methods can only reach a file after the callback has
 * run. A save file holds five lines: furthest stage name, current stage name, play time as
 * hours:minutes:seconds, comma-separated clear counts and comma-separated scores. Most problems
 * are reported with a Guide message box and a false return.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace VellaLin
{
    /// <summary>
    /// Holds the play progress (current and furthest stage, play time, clear counts, best scores)
    /// and the display and volume settings, and reads and writes them as text files in the selected
    /// storage container.
    /// </summary>
    class GameState: IGameState 
    {
        //GameStateを保持しているGame
        private Microsoft.Xna.Framework.Game game;

        //config情報 Config.cs上で扱う
        protected bool isFullScreen;
        /// <summary>
        /// Stored as given, with no clamping. The constructor and configLoad default it to 1.0, and
        /// the Advertisement scene copies it into the Music audio category when it initializes.
        /// </summary>
        protected float musicVolume;
        /// <summary>
        /// Same handling as musicVolume. The Advertisement scene applies it to the Default audio
        /// category.
        /// </summary>
        protected float seVolume;

        //このゲーム内で使用するステージ名
        private static string[] stageItems = {
                                                 "プロローグ",
                                                 "プロローグ2",
                                                 "プロローグ3",
                                                 "月夜のでんしんばしら",
                                                 "月夜のでんしんばしら2",
                                                 "月夜のでんしんばしら3",
                                                 "森のどんぐりたち",
                                                 "森のどんぐりたち2",
                                                 "宣伝"
                                             };

        //すべてのステージを列挙する配列へのアクセサメソッド
        public static string[] StageItems
        {
            // Returns the shared static array itself, not a copy, so writing into it changes the
            // stage names for every caller and every GameState.
            get { return stageItems; }
        }

        //オープニング（最初のシーン）のステージ名を返すメソッド
        public static string Stage_Opening
        {
            // Relies on STAGE_OPENING being 0, so this is the first entry of stageItems.
            get { return stageItems[(int)stageID.STAGE_OPENING]; }
        }

        // ファイル無し
        private static string nodata = "NO DATA";
        /// <summary>
        /// Used by getFileDes as the title of a slot whose file is missing or whose first line is
        /// empty.
        /// </summary>
        public static string Str_NODATA
        {
            get { return nodata; }
        }

        //ゲームの最終パズルステージ数
        private static int finalPuzzleStage = 6;
        /// <summary>
        /// Static value exposed through an instance property. setScore compares a stage's clear
        /// count against it before it records a best score.
        /// </summary>
        public int FinalPuzzleStage
        {
            get { return finalPuzzleStage; }
        }

        // 全画面表示したかのフラグ config.svで設定可能
        public bool IsFullScreen
        {
            // Only stored here. configSave writes it and configLoad reads it back as the first
            // line of the config file.
            get { return isFullScreen; }
            set { isFullScreen = value; }
        }

        // 音楽のボリュームレベル config.svで設定可能
        public float MusicVolume
        {
            get { return musicVolume; }
            set { musicVolume = value; }
        }

        // SEのボリュームレベル config.svで設定可能
        public float SEVolume
        {
            get { return seVolume; }
            set { seVolume = value; }
        }
      
        //パズルステージ数→ここではデフォルトで3ステージ
        private static int puzzleStage = 3;

        /* ファイルパスの保持 */
        protected static string[] fileNames = { "savefile1.sv", "savefile2.sv", "savefile3.sv" }; //ファイル名の初期化
        /// <summary>
        /// Static and rebuilt by every constructor, so a second GameState resets the paths shared
        /// with the first until the device callback fills them again.
        /// </summary>
        protected static string[] filePaths; //セーブファイルへのパスを保持する配列を、callbackStorageDeviceSelector()で得るstorageContainerの内容から初期化
        /// <summary>
        /// Combined with the storage path in the device callback to form configFilePath.
        /// </summary>
        protected static string configFileName = "config.sv"; //コンフィグファイル名の初期化
        /// <summary>
        /// Stays null until the device callback succeeds. configSave refuses to write while it is
        /// null, and configLoad falls back to defaults because File.Exists returns false for a null
        /// path.
        /// </summary>
        protected static string configFilePath; //config.svへのパスを保持するstringを、callbackStorageDeviceSelector()で得るstorageContainerの内容から初期化
        /// <summary>
        /// Passed to OpenContainer in the device callback, so every save slot and the config file
        /// live in this one container.
        /// </summary>
        protected static string storageContainerName = "savefiles_IHATOV_trial"; //セーブファイル用のStorageContainerにつける名前。このGameでは常に一定

        //GameStateコンストラクターで、StorageDeviceからセーブファイルへのパスを得て、このgameStateで保持する
        //パスは実機にStorageDeviceが挿入されている場合はメモリーカードで、
        //そうでない場合はXNA Game Studioによって定められた場所が選択される
        public static string[] FilePaths
        {
            // Returns the static array itself. Its entries stay null until the device callback has
            // combined them with the storage path.
            get { return filePaths; }
        }

        //セーブファイルの本数
        public static int FileNumber
        {
            // Throws if read before any GameState has been constructed, because filePaths stays
            // null until then.
            get { return filePaths.Length; }
        }

        //ステージ名のIDリスト→このリストはStageItemsにあるストーリー順と一致する
        //要素数はstageItemsと等しくすること
        protected enum stageID
        {
            /// <summary>
            /// Each value is the index of the matching name in stageItems, so casting either way
            /// between the enum and an index must keep the two lists in the same order.
            /// </summary>
            STAGE_OPENING = 0,
            STAGE_OPENING2 = 1,
            STAGE_OPENING3 = 2,
            STAGE_STAGE1 = 3,
            STAGE_STAGE1_2 = 4,
            STAGE_STAGE1_3 = 5,
            STAGE_STAGE2 = 6,
            STAGE_STAGE2_2 = 7,
            /// <summary>
            /// The last stage. goNextStage refuses to move past it, and save writes a different
            /// current stage in its place.
            /// </summary>
            STAGE_AD = 8
        }


        //現在のステージ
        protected stageID currentStage;
        /// <summary>
        /// Maps the enum to its display name. The constructor never assigns currentStage, so it
        /// starts at the enum default 0, which is STAGE_OPENING.
        /// </summary>
        public String CurrentStage
        {
            get
            {
                return stageItems[(int)currentStage];
            }
        }

        //現在の最高到達ステージ
        protected stageID currentMaxStage;
        /// <summary>
        /// Reports the furthest stage reached. setStage and goNextStage only raise it, while load
        /// can replace it with any value read from a save file.
        /// </summary>
        public String CurrentMaxStage
        {
            get
            {
                return stageItems[(int)currentMaxStage];
            }
        }

        //ゲームの開始時間 セーブファイルから復活の可能性があるため、代入以外での変更は避ける
        private TimeSpan startTime;
        //ゲームの総プレイ時間
        protected TimeSpan totalTime;
        //ゲームの総プレイ時間へのgetメソッド
        public TimeSpan TotalTime
        {
            // Only changes through addTotalTime and load, so it lags the real play time until
            // addTotalTime is called.
            get
            {
                return totalTime;
            }
        }

        //ステージごとのクリア数
        protected int[] clearNumber;
        //ステージごとのクリア数へのgetメソッド
        public int[] ClearNumber
        {
            // Returns the live array, so a caller that writes into it changes the counts that save
            // writes out.
            get
            {
                return clearNumber;
            }
        }
        //現在のステージのクリア数へのgetメソッド
        public int ClearNumberOfCurrentStage
        {
            get
            {
                // Only three stages carry puzzle results and they map to slots 0, 1 and 2. Every
                // other stage reports 0 instead of indexing past the three-element arrays.
                switch (currentStage)
                {
                    // Slot 0 for the opening stage, slot 1 for STAGE_STAGE1 and slot 2 for
                    // STAGE_STAGE2. setScore and ScoreOfCurrentStage use the same mapping.
                    case stageID.STAGE_OPENING: return clearNumber[0];
                    case stageID.STAGE_STAGE1: return clearNumber[1];
                    case stageID.STAGE_STAGE2: return clearNumber[2];
                    default: return 0;
                }
            }
        }

        //ステージごとの最高スコア
        protected double[] score;
        //ステージごとの最高スコアへのgetメソッド
        public double[] Score
        {
            get
            {
                return score;
            }
        }
        //現在のステージの最高スコアへのgetメソッド
        public double ScoreOfCurrentStage
        {
            get
            {
                // Uses the same stage-to-slot mapping as ClearNumberOfCurrentStage, and returns 0
                // for stages without a slot.
                switch (currentStage)
                {
                    case stageID.STAGE_OPENING: return score[0];
                    case stageID.STAGE_STAGE1: return score[1];
                    case stageID.STAGE_STAGE2: return score[2];
                    default: return 0f;
                }
            }
        }

        //コンストラクタ
        public GameState(Microsoft.Xna.Framework.Game _game)
        {
            // GameStateを保持しているGameを格納
            game = _game;

            // セーブファイルへのパスを保持する配列をセーブナンバ管理のために、すべて空で初期化
            filePaths = new string[fileNames.Length];

            // 個数の初期化
            startTime = new TimeSpan(0, 0, 0); //開始時間を０で初期化
            // currentStage is not set here and keeps its default of STAGE_OPENING.
            currentMaxStage = stageID.STAGE_OPENING; //初期ステージの設定
            totalTime = new TimeSpan(0, 0, 0); //プレイ時間（秒）をカウント
            // Sized by puzzleStage (3), which must match the three stages that have slots in
            // setScore and the getters.
            clearNumber = new int[puzzleStage]; //クリア回数をカウントするためのint配列
            // Scores start at 0, so the first recorded score must be above 0 to replace the
            // starting value.
            score = new double[puzzleStage]; //スコアの初期化

            //Configの初期化
            isFullScreen = false; //ウィンドウ表示で設定
            // These defaults apply until configLoad finds a config file and overwrites them.
            musicVolume = 1.0f;
            seVolume = 1.0f;

            //ストレージデバイスの選択を非同期で開始し、結果はdelegateで受け取る
            Guide.BeginShowStorageDeviceSelector( new AsyncCallback(callbackStorageDeviceSelector), null);
            
            //config情報のロード
            configLoad();
        }

        /// <summary>
        /// ストレージデバイス選択の終了処理向けのdelegate
        /// 選択されたデバイスからセーブファイルとconfigファイルのパスを得る
        /// </summary>
        /// <param name="ar">IAsyncResult</param>
        protected void callbackStorageDeviceSelector( IAsyncResult ar )
        {
            //ShowStorageDeviceSelectorメソッドの呼び出しに対応するStorageContainerを開く
            StorageDevice device = Guide.EndShowStorageDeviceSelector(ar);
            // A null device means the player cancelled or no storage exists. The paths then stay
            // null, and every later save or load reports an invalid path.
            if( device != null )
            {
                // Opens the game's named container on the chosen device. Its Path is the folder
                // that all save and config paths are built from.
                StorageContainer storage = device.OpenContainer( storageContainerName );
                //個数分のセーブファイルのパスを得る
                for (int i = 0; i < fileNames.Length; i++)
                {
                    // Each slot path is the container folder joined with the slot file name, so
                    // filePaths[0] ends in savefile1.sv.
                    filePaths[i] = Path.Combine(storage.Path, fileNames[i]);
                }
                configFilePath = Path.Combine(storage.Path, configFileName);
                // Only the path strings are kept. The container is closed right away, and the
                // files are opened by path afterwards.
                storage.Dispose();
            }
            else
            {
                // The callbacks are null, so nothing else runs when the dialog closes and the
                // paths keep their null values.
                Guide.BeginShowMessageBox( PlayerIndex.One,
                                        "エラー",
                                        "ストレージが確保できません." +
                                        "\nGameState.callbackStorageDeviceSelector()",
                                        Common.MsgButton,
                                        0,
                                        MessageBoxIcon.Error,
                                        null,
                                        null
                                        );
            }
        }

        //ステージクリア情報の登録
        public void setScore(int newScore)
        {
            // Holds the slot index for the current stage. The switch below sets it before it is
            // used.
            int i = 0;
            // Stages without a puzzle slot are ignored completely, so their clear count is never
            // increased.
            switch (currentStage)
            {
                case stageID.STAGE_OPENING:
                    i = 0;
                    break;
                case stageID.STAGE_STAGE1:
                    i = 1;
                    break;
                case stageID.STAGE_STAGE2:
                    i = 2;
                    break;
                // Any other stage has no clear or score slot, so the method returns with nothing
                // changed.
                default:
                    return;
            }

            // 現在のステージのクリア数を増加させる
            clearNumber[i]++;

            //新スコアの設定
            if ((clearNumber[i] >= finalPuzzleStage) //最終パズル数の条件を満たしていて、スコアが上回っているならば
                && (score[i] < newScore))
            {
                // With finalPuzzleStage 6, the first five clears only raise the count. From the
                // sixth clear on, a newScore of 120 replaces a stored 0, while a lower score later
                // leaves 120 in place.
                score[i] = newScore;
            }
        }

        //総プレイ時間の更新
        public void addTotalTime(TimeSpan totalRealTime)
        {
            // startTime is the play time read from a save, so the total is the loaded time plus
            // the running time. With 1:00:00 loaded and 0:10:00 running, the total is 1:10:00.
            totalTime = startTime + totalRealTime;
        }

        //引数が、IDと一致する名前であればステージを変更し(不一致ならエラー表示)
        //同時に過去最高到達ステージの更新
        public void setStage(String stageStr)
        {
            // Linear search over the stage names. The index of the first exact match becomes the
            // stage ID.
            for (int i = 0; i < stageItems.Length; i++)
            {
                // Matching is exact and case-sensitive, and a null stageStr throws here. On
                // success the furthest stage only ever moves forward.
                if (stageStr.Equals(stageItems[i]))
                {
                    // The cast works because the enum values equal the stageItems indices.
                    currentStage = (stageID)i;
                    if (currentStage > currentMaxStage)
                    {
                        currentMaxStage = currentStage;
                    }
                    return;
                }
            }
            // Reached only when no name matched. Both the current stage and the furthest stage
            // keep their old values.
            Guide.BeginShowMessageBox( PlayerIndex.One,
                                        "エラー",
                                        "ステージ名が正しくありません." +
                                        "\nGameState.setStage()",
                                        Common.MsgButton,
                                        0,
                                        MessageBoxIcon.Error,
                                        null,
                                        null
                                     );
        }

        //次のステージへ進み、そのステージ名を返す
        public String goNextStage()
        {
            // 最終ステージの場合は次ステージはないので、エラー表示
            if (currentStage == stageID.STAGE_AD)
            {
                // At STAGE_AD the stage is left unchanged and a dialog is shown, yet the method
                // still returns the name of the current stage below.
                Guide.BeginShowMessageBox( PlayerIndex.One,
                                        "エラー",
                                        "次のステージに行けません." +
                                        "\nGameState.goNextStage()",
                                        Common.MsgButton,
                                        0,
                                        MessageBoxIcon.Error,
                                        null,
                                        null
                                     );
            }
            // 最終ステージでない場合はstageIDのインクリメント（次ステージへ）
            else
            {
                // Relies on consecutive enum values. STAGE_AD is excluded above, so the result
                // stays inside stageItems.
                currentStage = currentStage + 1;
                if (currentStage > currentMaxStage)
                {
                    // Moving forward past the old furthest stage raises it, so after goNextStage
                    // the furthest stage is never behind the current one.
                    currentMaxStage = currentStage;
                }
            }
            // Returns the name of the new stage, or of the unchanged one when the error branch
            // ran.
            return stageItems[(int)currentStage];
        }

        // ステージ番号、累計プレイ時間、ステージのクリアの状況、最高スコアをセーブする
        // セーブするファイルは引数のセーブファイル番号
        public Boolean save(int fileNumber)
        {
            // 引数のセーブファイルの指定が不正な場合（例：fileNumber = 3）
            if (fileNumber >= filePaths.Length)
            {
                // filePaths is static and has fileNames.Length entries, so the valid slot numbers
                // are 0, 1 and 2.
                Guide.BeginShowMessageBox( PlayerIndex.One,
                                            "エラー",
                                            "セーブ先のパス番号が不正です." +
                                            "\nGameState.save()",
                                            Common.MsgButton,
                                            0,
                                            MessageBoxIcon.Error,
                                            null,
                                            null
                                         );
                return false;
            }

            //セーブファイルパスを得る
            String savePath = filePaths[fileNumber];

            //セーブファイルパスが開けるならば・・・
            if (checkFilePath(savePath))
            {
                // Creates the file or overwrites it, so a slot always holds only the latest save.
                StreamWriter sw = new StreamWriter(savePath);

                // カンマ区切りのステージクリアの数
                String clearStageNumStr = clearNumber[0].ToString();
                // Joins the counts with commas. Counts of 2, 0 and 7 give "2,0,7", the format load
                // splits again.
                for (int i = 1; i < clearNumber.Length; i++)
                {
                    // カンマ区切りの文字列を作成
                    clearStageNumStr = clearStageNumStr + "," + clearNumber[i].ToString();
                }

                // カンマ区切りのスコア
                string scoreStr = score[0].ToString();
                // Scores are whole numbers stored as doubles, so a score of 120 is written as
                // "120", which load can parse as an integer.
                for (int i = 1; i < score.Length; i++)
                {
                    // カンマ区切りの文字列を作成
                    scoreStr = scoreStr + "," + score[i].ToString();
                }

                //最高到達ステージ
                sw.WriteLine(stageItems[(int)currentMaxStage]);

                //現在のステージ
                if (stageItems[(int)currentStage].Equals("宣伝"))
                {
                    //再開時に「宣伝」に戻ってくると始めの画面に飛ぶため
                    sw.WriteLine("森のどんぐりたち");
                }
                else
                {
                    //それ以外は現在のステージ名
                    sw.WriteLine(stageItems[(int)currentStage]);
                }

                //総プレイ時間
                int hour = totalTime.Days * 24 + totalTime.Hours;
                // Whole days are folded into hours, so 1 day and 3 hours gives 27. The value is
                // capped at 999 so it never needs more than three digits.
                if (hour > 999)
                {
                    hour = 999;
                }
                // 27 hours, 5 minutes and 9 seconds is written as "027:05:09". Fractions of a
                // second are dropped.
                string realTime = String.Format("{0:000}:{1:00}:{2:00}"
                                                , hour
                                                , totalTime.Minutes
                                                , totalTime.Seconds
                                                ); //時間は最大3桁
                sw.WriteLine(realTime);

                //パズルステージのクリア数
                sw.WriteLine(clearStageNumStr);

                //スコア
                sw.WriteLine(scoreStr);

                // Disposing the writer flushes the five lines and closes the file.
                sw.Dispose();
                return true;
            }
            else
            {
                Guide.BeginShowMessageBox( PlayerIndex.One,
                                            "エラー",
                                            "セーブ先のパスが不正です." +
                                            "\nGameState.save()",
                                            Common.MsgButton,
                                            0,
                                            MessageBoxIcon.Error,
                                            null,
                                            null
                                         );
                return false;
            }
        }

        // 引数のセーブファイルから以下の情報をロードし、セーブした情報から累計プレイ時間を再生成
        // ステージ番号、累計プレイ時間、ステージのクリアの状況、最高スコア
        public Boolean load(int fileNumber)
        {
            // セーブファイルの指定が不正な場合
            if (fileNumber >= filePaths.Length)
            {
                // Checks the same slot range as save.
                Guide.BeginShowMessageBox( PlayerIndex.One,
                                            "エラー",
                                            "ロード先のパス番号が不正です." +
                                            "\nGameState.load()",
                                            Common.MsgButton,
                                            0,
                                            MessageBoxIcon.Error,
                                            null,
                                            null
                                         );
                return false;
            }

            //セーブファイルパスを得る
            String loadPath = filePaths[fileNumber];

            //セーブファイルパスが開けるならば・・・
            if (checkFilePath(loadPath))
            {
                // Opens the slot file by path. A file that does not exist makes this constructor
                // throw, and the catch below does not handle that because the constructor runs
                // before the try.
                StreamReader sr = new StreamReader(loadPath);

                // A StreamReader constructor never returns null, so this else branch never runs. A
                // missing file throws an exception in the constructor instead.
                // 行が欠けていたり数値が読めなかったりするファイルも、不正なセーブファイルとして報告する
                try
                {
                    if (sr != null)
                    {
                        // 最高到達ステージ
                        String maxstage = sr.ReadLine();
                        // stageIDとの照合
                        Boolean foundMaxStage = false;
                        // The first line must equal one of the stage names exactly.
                        for (int i = 0; i < stageItems.Length; i++)
                        {
                            // A file with fewer lines gives a null string here, and calling Equals on
                            // it throws; the catch below then shows the damaged-file message.
                            if (maxstage.Equals(stageItems[i]))
                            {
                                // Fields are replaced as each line is read, so a failure on a
                                // later line returns false with the fields that came before
                                // already overwritten.
                                currentMaxStage = (stageID)i;
                                foundMaxStage = true;
                                break;
                            }
                        }
                        if (!foundMaxStage)
                        {
                            Guide.BeginShowMessageBox( PlayerIndex.One,
                                                        "エラー",
                                                        "セーブファイルのステージ名が不正です." +
                                                        "\nGameState.load()",
                                                        Common.MsgButton,
                                                        0,
                                                        MessageBoxIcon.Error,
                                                        null,
                                                        null
                                                     );
                            return false;
                        }

                        // 現在のステージ
                        String current = sr.ReadLine();
                        // stageIDとの照合
                        Boolean foundCurrentStage = false;
                        // The second line is checked the same way and sets the current stage.
                        for (int i = 0; i < stageItems.Length; i++)
                        {
                            if (current.Equals(stageItems[i]))
                            {
                                currentStage = (stageID)i;
                                foundCurrentStage = true;
                                break;
                            }
                        }
                        if (!foundCurrentStage)
                        {
                            Guide.BeginShowMessageBox( PlayerIndex.One,
                                                        "エラー",
                                                        "セーブファイルのステージ名が不正です." +
                                                        "\nGameState.load()",
                                                        Common.MsgButton,
                                                        0,
                                                        MessageBoxIcon.Error,
                                                        null,
                                                        null
                                                     );
                            return false;
                        }

                        //セーブしたゲームプレイ時間を「時:分:秒」でロード
                        String time = sr.ReadLine(); //ゲームプレイ時間を時刻文字列で読み取る
                        char[] delimiter = { ':' };
                        // Splitting "027:05:09" gives "027", "05" and "09", which become a
                        // TimeSpan of 27 hours, 5 minutes and 9 seconds. Fewer than three parts or
                        // text that is not a number throws, and the catch below reports it.
                        String[] timeSplited = time.Split(delimiter);

                        //加算するTimeSpanの作成
                        totalTime = new TimeSpan(Int32.Parse(timeSplited[0])
                                    , Int32.Parse(timeSplited[1])
                                    , Int32.Parse(timeSplited[2]));

                        //ロードした総プレイ時間を開始時間とする
                        startTime = totalTime;

                        //パズルステージのクリア数
                        //セーブデータ中の文字列を分割して初期化する
                        String clearStr = sr.ReadLine();
                        char[] clearDelimiter = { ',' };
                        // The fourth line is split on commas into the clear counts.
                        String[] clearSplited = clearStr.Split(clearDelimiter);
                        // The count of comma-separated fields must equal puzzleStage, so a save
                        // written with a different number of puzzle stages is rejected.
                        if (clearNumber.Length == clearSplited.Length)
                        {
                            for (int i = 0; i < clearNumber.Length; i++)
                            {
                                // Int32.Parse throws on text that is not a number, and the catch
                                // below reports it as a damaged save file.
                                clearNumber[i] = Int32.Parse(clearSplited[i]);
                            }
                        }
                        else
                        {
                            Guide.BeginShowMessageBox( PlayerIndex.One,
                                                        "エラー",
                                                        "セーブファイルのステージクリア数が" +
                                                        "不正です." +
                                                        "\nGameState.load()",
                                                        Common.MsgButton,
                                                        0,
                                                        MessageBoxIcon.Error,
                                                        null,
                                                        null
                                                     );
                            return false;
                        }

                        //スコア
                        String scoreStr = sr.ReadLine();
                        // The fifth line uses the same comma delimiter, and its field count must
                        // equal the length of the score array.
                        String[] scoreSplited = scoreStr.Split(clearDelimiter);
                        if (score.Length == scoreSplited.Length)
                        {
                            for (int i = 0; i < score.Length; i++)
                            {
                                // Parsed as an integer although the array holds doubles. This matches
                                // save only while the scores are whole numbers, which holds because
                                // setScore stores integers.
                                score[i] = Int32.Parse(scoreSplited[i]);
                            }
                        }
                        else
                        {
                            Guide.BeginShowMessageBox( PlayerIndex.One,
                                                        "エラー",
                                                        "セーブファイルのスコアが" +
                                                        "不正です." +
                                                        "\nGameState.load()",
                                                        Common.MsgButton,
                                                        0,
                                                        MessageBoxIcon.Error,
                                                        null,
                                                        null
                                                     );
                            return false;
                        }
                    }
                    else
                    {
                        Guide.BeginShowMessageBox( PlayerIndex.One,
                                                "エラー",
                                                "ロード先のパスが不正です." +
                                                "\nGameState.load()",
                                                Common.MsgButton,
                                                0,
                                                MessageBoxIcon.Error,
                                                null,
                                                null
                                             );
                        return false;
                    }

                    // Reached only after all five lines have been read and checked.
                    return true;
                }
                catch (Exception)
                {
                    // Any exception from reading or parsing ends up here, including a null line
                    // from a file that is too short.
                    Guide.BeginShowMessageBox( PlayerIndex.One,
                                                "エラー",
                                                "セーブファイルが不正です." +
                                                "\nGameState.load()",
                                                Common.MsgButton,
                                                0,
                                                MessageBoxIcon.Error,
                                                null,
                                                null
                                             );
                    return false;
                }
                finally
                {
                    // Runs on every exit from the try, including the early false returns, so the
                    // reader is always closed.
                    sr.Dispose();
                }
            }
            else
            {
                Guide.BeginShowMessageBox( PlayerIndex.One,
                                        "エラー",
                                        "ロード先のパスが不正です." +
                                        "\nGameState.load()",
                                        Common.MsgButton,
                                        0,
                                        MessageBoxIcon.Error,
                                        null,
                                        null
                                     );
                return false;
            }
        }//load()

        /// <summary>
        /// Returns true only when path is non-null and equals one of the stored slot paths.
        /// </summary>
        protected Boolean checkFilePath(String path)
        {
            // Slots the device callback has not filled yet hold null, and no non-null path can
            // equal them.
            for (int i = 0; i < filePaths.Length; i++)
            {
                // The check is an exact string comparison with one of the stored slot paths. It
                // does not check that the file exists.
                if (path != null && path.Equals(filePaths[i]))
                {
                    return true;
                }
            }
            return false;
        }

        // 引数の配列それぞれに、各セーブファイルの以下の情報を格納する
        // ここでは[最高到達ステージ名], [総プレイ時間]を読み取る
        public void getFileDes(String[] retTitles, TimeSpan[] retTimes)
        {
            // 配列数がセーブファイル数と一致しない場合
            if ((retTitles.Length != filePaths.Length)
                || (retTimes.Length != filePaths.Length))
            {
                // Both arrays must have exactly one entry per save slot, because the loop below
                // writes by slot index.
                Guide.BeginShowMessageBox( PlayerIndex.One,
                                        "エラー",
                                        "配列数が正しくありません." +
                                        "\nGameState.getFileDes()",
                                        Common.MsgButton,
                                        0,
                                        MessageBoxIcon.Error,
                                        null,
                                        null
                                     );
                // Returns without touching either array, so the caller's arrays keep their old
                // contents.
                return;
            }

            // Reads only the first three lines of each file, which is enough for a slot list
            // showing the furthest stage and the play time.
            for (int i = 0; i < filePaths.Length; i++)
            {
                // A missing file is not an error here. It fills the slot with NO DATA and zero
                // time so that the caller always gets every entry.
                if (System.IO.File.Exists(filePaths[i]))
                {
                    // セーブファイルがある場合はセーブファイルの内容を取得する
                    System.IO.StreamReader sr = new System.IO.StreamReader(filePaths[i]);
                    try
                    {
                        // 空のファイルはNO DATAとする
                        retTitles[i] = sr.ReadLine() ?? nodata;//１行目は最高到達ステージ
                        // The current stage line is read and discarded to reach the time line.
                        sr.ReadLine();//２行目は現在のステージ

                        //３行目は総プレイ時間
                        String time = sr.ReadLine();
                        char[] delimiter = { ':' };
                        // A short file gives a null time here and the Split call throws. The catch
                        // then sets the time to zero while the title read above stays in place.
                        String[] timeSplited = time.Split(delimiter);
                        retTimes[i] = new TimeSpan(Int32.Parse(timeSplited[0])
                                                    , Int32.Parse(timeSplited[1])
                                                    , Int32.Parse(timeSplited[2])
                                                  );
                    }
                    catch (Exception)
                    {
                        // 総プレイ時間が読めない場合は0とし、ロード時に不正なファイルとして報告する
                        retTimes[i] = new TimeSpan(0, 0, 0);
                    }
                    finally
                    {
                        // Closes the reader whether or not the time line could be parsed.
                        sr.Dispose();
                    }
                }
                else
                {
                    // セーブファイルがない場合はNO DATAとでも出力しておく
                    retTitles[i] = nodata;
                    // A missing file gives the same result as an empty one: NO DATA and zero time.
                    retTimes[i] = new TimeSpan(0, 0, 0);
                }
            }
        }

        /// <summary>
        /// config情報を保存する
        /// </summary>
        /// <returns>正常に終了したらtrue</returns>
        public bool configSave()
        {
            // ストレージが確保できていない場合は保存できない
            if (configFilePath == null)
            {
                // The path is only set by a successful device callback, so without storage the
                // settings stay in memory only.
                Guide.BeginShowMessageBox( PlayerIndex.One,
                                        "エラー",
                                        "コンフィグの保存先のパスが不正です." +
                                        "\nGameState.configSave()",
                                        Common.MsgButton,
                                        0,
                                        MessageBoxIcon.Error,
                                        null,
                                        null
                                     );
                // Nothing is written, and the settings in memory are kept.
                return false;
            }

            // 保存用ファイルを開く
            StreamWriter fw = new StreamWriter(configFilePath);

            // それぞれの項目を保存
            fw.WriteLine(isFullScreen.ToString());
            // Written with the current culture's number format, and configLoad parses with the
            // current culture, so both must run under the same culture.
            fw.WriteLine(musicVolume.ToString());
            // The three lines are full screen, music volume and SE volume, and configLoad reads
            // them back in this order.
            fw.WriteLine(seVolume.ToString());
            // Disposing flushes the lines to the file and closes it.
            fw.Dispose();

            return true;
        }

        // config.svファイルから情報をロード
        // ファイルがない場合はデフォルト設定をロード
        public bool configLoad()
        {
            // config.svがある場合
            if (System.IO.File.Exists(configFilePath))
            {
                // StreamReaderで保存用ファイルを開く
                StreamReader fr = new StreamReader(configFilePath);

                // それぞれの項目をロード
                string tmpIsFullScreen = fr.ReadLine();
                // Each line must hold text that its Parse call accepts, such as True or False as
                // written by configSave. Any other text, or a missing line, throws, and this
                // method has no catch.
                isFullScreen = bool.Parse(tmpIsFullScreen);

                string tmpMusicVolume = fr.ReadLine();
                // Parsed with the current culture to match the format configSave used.
                musicVolume = float.Parse(tmpMusicVolume);

                string tmpSEVolume = fr.ReadLine();
                seVolume = float.Parse(tmpSEVolume);

                // Closes the reader only after all three lines have parsed.
                fr.Dispose();
            }
            else
            {
                // config.sv ロード失敗
                isFullScreen = false; //ウィンドウ表示で設定
                // With no config file, or while configFilePath is still null, the settings return
                // to full volume and windowed mode.
                musicVolume = 1.0f;
                seVolume = 1.0f;
            }

            // Both branches return true, so the return value never signals a problem.
            return true;
        }
    }//class GameState
}
