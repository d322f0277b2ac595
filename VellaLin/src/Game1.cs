/*
 * Runs the game's screen flow as a chain of GameProgress components, with only one registered in
 * Components at a time. The constructor fixes an 800x600 back buffer, creates the GameState,
 * matches the window's fullscreen mode to it and publishes it in Services as IGameState for other
 * classes to use. Initialize starts the chain with OpCredit. On each Update, once the current
 * component reports IsEnded, its EndedMsg text picks the next component, which may change
 * GameState first. The conversation and puzzle classes are chosen from GameState.CurrentStage.
 */
namespace VellaLin
{
  using System;
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Audio;
  using Microsoft.Xna.Framework.Content;
  using Microsoft.Xna.Framework.GamerServices;
  using Microsoft.Xna.Framework.Graphics;
  using Microsoft.Xna.Framework.Input;
  using IHATOV_WindowsGameLibrary;

  /// <summary>
  /// アプリケーションのメイン クラスです。
  /// </summary>
  public class Game1 : Game
  {
    /// <summary>
    /// ゲームの進行状態を管理するメンバ
    /// </summary>
    private GameProgress currentProgress;

    /// <summary>
    /// ゲーム全体の状態を管理するメンバ
    /// </summary>
    private GameState currentGameState;
    
    /// <summary>
    /// GraphicsDeviceManager メンバ
    /// グラフィックデバイスを管理するメンバ
    /// </summary>
    private GraphicsDeviceManager graphics;

    /// <summary>
    /// SpriteBatch メンバ
    /// スプライト（テクスチャ）を表示するのに用いるメンバ
    /// </summary>
    private SpriteBatch spriteBatch;
    
    /// <summary>
    /// Game1 コンストラクタ
    /// Game1クラスのインスタンス化時に行われる初期化処理を行う。
    /// </summary>
    public Game1()
    {
      // メンバの初期化
      // グラフィックデバイスとコンテンツディレクトリ意を指定
      graphics = new GraphicsDeviceManager(this);
      // 画面の配置は XNA 3.1 の既定の 800x600 を前提にしている
      graphics.PreferredBackBufferWidth = 800;
      graphics.PreferredBackBufferHeight = 600;
      Content.RootDirectory = "Content";

      // ゲーム全体の状態を保持するオブジェクトを生成する
      currentGameState = new GameState(this);


      // フルスクリーンの状態を反映する
      if ((currentGameState.IsFullScreen && !graphics.IsFullScreen) ||
          (!currentGameState.IsFullScreen && graphics.IsFullScreen))
      {
        // ToggleFullScreen flips the mode, so it is called only when the saved setting and the
        // current mode differ; toggling when they already match would leave them mismatched.
        graphics.ToggleFullScreen();
      }

      // 生成したゲーム状態を公開する
      Services.AddService(typeof(IGameState), currentGameState);
    }
    

    /// <summary>
    /// Initialize メソッド
    /// インスタンス化時に行われる初期化処理を行う。
    /// </summary>
    protected override void Initialize()
    {
      // ゲームの最初の状態はオープニングを表示するため，オープニング表示を行う，
      // OpCreditクラスのインスタンスを生成し，ゲームを進行するためのメンバに登録する。
      currentProgress = new OpCredit(this);
      // The component must be in Components to get Update and Draw calls from the base Game;
      // Update later replaces it here with each new screen.
      this.Components.Add(currentProgress);

      // コンポーネントを開始する
      currentProgress.Begin();
      
      // Game.Initialize initializes the components already registered, including the OpCredit
      // added above, and then calls LoadContent.
      base.Initialize();
    }


    /// <summary>
    /// LoadContent メソッド
    /// コンテンツを読み込む時の処理を行う
    /// </summary>
    protected override void LoadContent()
    {
      // （テクスチャを表示するために用いるメンバの）spriteBatchを初期化する
      spriteBatch = new SpriteBatch(GraphicsDevice);
    }


    /// <summary>
    /// UnloadContent メソッド
    /// </summary>
    protected override void UnloadContent()
    {
      
    }


    /// <summary>
    /// Update メソッド
    /// 更新処理を行う
    /// ロジックやゲームの進行具合を更新を行う際の処理を行う
    /// </summary>
    protected override void Update(GameTime gameTime)
    {
      // 現在の進行状態が処理を終了しているならば，
      // 次にゲームの状態を変更する必要がある
      if (currentProgress.IsEnded)
      {
        // 終了した後どのようにゲームの進行状態を変更するためのメッセージを取得する
        string msg = currentProgress.EndedMsg;

        // 現在のゲームの進行状態を破棄する
        this.Components.Clear();
        // Components.Clear comes first, so the disposed component is no longer in the collection
        // that base.Update and base.Draw walk through.
        currentProgress.Dispose();

        // ゲーム状態の保存する総プレイ時間を反映する
        currentGameState.addTotalTime(gameTime.TotalGameTime);

        // メッセージによって，ゲームの進行状態を処理ごとに動的に変更する
        if (msg.Equals("Op Credit Ended"))
        {
          currentProgress = new Start(this);
        }
        else if (msg.Equals("Start Ended NewGame"))
        {
          // makeConversationObject chooses its class from CurrentStage, so a new game must set the
          // opening stage before the call.
          currentGameState.setStage(GameState.Stage_Opening);
          currentProgress = makeConversationObject(true);
        }
        else if (msg.Equals("Start Ended Continue"))
        {
          // Both arrays have one entry per save slot; getFileDes fills in each slot's description
          // and play time, which the Load screen receives.
          string[] fileDescriptions = new string[GameState.FileNumber];
          TimeSpan[] fileTimespans = new TimeSpan[GameState.FileNumber];
          currentGameState.getFileDes(fileDescriptions, fileTimespans);
          currentProgress = new Load(this, fileDescriptions, fileTimespans);
        }
        else if (msg.Equals("Start Ended Config"))
        {
          currentProgress = new Config(this, true, graphics);
        }
        else if (msg.StartsWith("Load Ended Selected"))
        {
          // The prefix and one separator character are skipped, so "Load Ended Selected 2" leaves
          // "2" for int.Parse. Any other remainder makes int.Parse throw.
          string selectNumber = msg.Substring("Load Ended Selected".Length + 1);
          currentGameState.load(int.Parse(selectNumber));
          currentProgress = new Map(this);
        }
        else if (msg.Equals("Load Ended Canseld"))
        {
          currentProgress = new Start(this);
        }
        else if (msg.Equals("Conversation Ended Yes"))
        {
          // The Yes answer goes straight to the puzzle for the current stage, with the stage left
          // unchanged.
          currentProgress = makePuzzleObject();
        }
        else if (msg.Equals("Conversation Ended No"))
        {
          currentProgress = new Map(this);
        }
        else if (msg.Equals("Conversation Ended Retry"))
        {
          currentProgress = makePuzzleObject();
        }
        else if (msg.Equals("Conversation Ended Return"))
        {
          currentProgress = new Map(this);
        }
        else if (msg.Equals("Conversation Ended Clear"))
        {
          // Clear moves GameState to the next stage and returns to the map, while Next below moves
          // it and starts that stage's conversation at once.
          currentGameState.goNextStage();
          currentProgress = new Map(this);
        }
        else if (msg.Equals("Conversation Ended Next"))
        {
          currentGameState.goNextStage();
          currentProgress = makeConversationObject(true);
        }
        else if (msg.Equals("Conversation Ended Diary"))
        {
          currentProgress = new DiaryInConversation(this);
        }
        else if (msg.Equals("Conversation Ended End"))
        {
          currentGameState.goNextStage();
          currentProgress = new Advertisement(this);
        }
        else if (msg.Equals("DiaryInConversation Ended"))
        {
          currentGameState.goNextStage();
          currentProgress = makeConversationObject(true);
        }
        else if (msg.Equals("Advertisement Ended"))
        {
          // After the advertisement the game starts over from the credits with a brand-new
          // GameState, so the fullscreen setting is applied again.
          currentProgress = new OpCredit(this);

          // ゲーム状態を生成し直し公開する
          currentGameState = new GameState(this);

          // フルスクリーンの状態を反映する
          if ((currentGameState.IsFullScreen && !graphics.IsFullScreen) ||
              (!currentGameState.IsFullScreen && graphics.IsFullScreen))
          {
            graphics.ToggleFullScreen();
          }
          // GameServiceContainer.AddService throws if the type is already registered, so the old
          // IGameState is removed before the new one is added.
          Services.RemoveService(typeof(IGameState));
          Services.AddService(typeof(IGameState), currentGameState);
        }
        else if (msg.Equals("Puzzle Ended Clear"))
        {
          // The puzzle result becomes isCleared, and isStart is false so the conversation resumes
          // rather than starting from the beginning.
          currentProgress = makeConversationObject(false, true);
        }
        else if (msg.Equals("Puzzle Ended Not Clear"))
        {
          currentProgress = makeConversationObject(false, false);
        }
        else if (msg.StartsWith("Map Ended Selected"))
        {
          // The remainder after the prefix and one separator is a stage name, which must match a
          // case in the two factory methods to get a stage-specific class.
          string selectStage = msg.Substring("Map Ended Selected".Length + 1);
          currentGameState.setStage(selectStage);
          currentProgress = makeConversationObject(true);
        }
        else if(msg.Equals("Map Ended Exit"))
        {
          // Returning skips both re-registering a component and base.Update for this frame.
          this.Exit();
          // 終了したマップを再び登録しない
          return;
        }
        else if (msg.Equals("Map Ended Save"))
        {
          string[] fileDescriptions = new string[GameState.FileNumber];
          TimeSpan[] fileTimespans = new TimeSpan[GameState.FileNumber];
          currentGameState.getFileDes(fileDescriptions, fileTimespans);
          currentProgress = new Save(this, fileDescriptions, fileTimespans);
        }
        else if (msg.Equals("Map Ended Config"))
        {
          currentProgress = new Config(this, false, graphics);
        }
        else if (msg.Equals("Map Ended Diary"))
        {
          currentProgress = new Diary(this);
        }
        else if (msg.Equals("Diary Ended"))
        {
          currentProgress = new Map(this);
        }
        else if (msg.StartsWith("Save Ended Selected"))
        {
          // Same parsing as the Load case, but the slot number is written to rather than read
          // from.
          string selectNumber = msg.Substring("Save Ended Selected".Length + 1);
          currentGameState.save(int.Parse(selectNumber));
          currentProgress = new Map(this);
        }
        else if (msg.Equals("Save Ended Canseld"))
        {
          currentProgress = new Map(this);
        }
        else if (msg.Equals("Config Ended Start"))
        {
          currentProgress = new Start(this);
          // The configuration is saved only after the Config screen has ended, once its changes
          // are final.
          currentGameState.configSave();
        }
        else if (msg.Equals("Config Ended Map"))
        {
          currentProgress = new Map(this);
          currentGameState.configSave();
        }
        else
        {
          // An unrecognised message falls back to a plain GameProgress object, so the game does
          // not crash on it.
          currentProgress = new GameProgress(this);
        }
        // Every branch except Exit reaches these two lines, so each new component is registered
        // and begun in the same frame its predecessor ended.
        this.Components.Add(currentProgress);
        currentProgress.Begin();
      }
      // base.Update updates the registered components, including the one just begun.
      base.Update(gameTime);
    }

    /// <summary>
    /// パズルを表示するクラスのインスタンスを生成するメソッド
    /// 
    /// 戻り値 このゲームの進行状態のメンバに代入すべきインスタンスへの参照
    /// </summary>
    /// <returns>このゲームの進行状態のメンバに代入すべきインスタンスへの参照</returns>
    protected Puzzle makePuzzleObject()
    {
      // Only three stage names have their own puzzle. Any other stage, including the numbered
      // follow-on stages, gets PuzzleStandard.
      switch (currentGameState.CurrentStage)
      {
        case "プロローグ":
          return new PuzzleStandard(this);
        case "月夜のでんしんばしら":
          return new Puzzle1(this);
        case "森のどんぐりたち":
          return new Puzzle2(this);
        default:
          return new PuzzleStandard(this);
      }
    }

    /// <summary>
    /// 会話を表示するクラスのインスタンスを生成するメソッド
    /// 
    /// 戻り値 このゲームの進行状態のメンバに代入すべきインスタンスへの参照
    /// </summary>
    /// <param name="isStart">物語の最初から始めるならばtrue，最初からでないならばfalse</param>
    /// <param name="isCleared">直前のパズルでクリアしたならばtrue、しなかったならばfalse</param>
    /// <returns>このゲームの進行状態のメンバに代入すべきインスタンスへの参照</returns>
    protected Conversation makeConversationObject(bool isStart, bool? isCleared = null)
    {
      // The base stage names pass isStart and isCleared through unchanged.
      switch (currentGameState.CurrentStage)
      {
        case "プロローグ":
          return new ConversationOpening(this, isStart, isCleared);
        case "プロローグ2":
          // The numbered follow-on stages ignore both arguments and always pass fixed values:
          // false, false here and in the next case, and false, true for the later ones.
          return new ConversationOpening2(this, false, false);
        case "プロローグ3":
          return new ConversationOpening3(this, false, false);
        case "月夜のでんしんばしら":
          return new Conversation1(this, isStart, isCleared);
        case "月夜のでんしんばしら2":
          return new Conversation1_2(this, false, true);
        case "月夜のでんしんばしら3":
          return new Conversation1_3(this, false, true);
        case "森のどんぐりたち":
          return new Conversation2(this, isStart, isCleared);
        case "森のどんぐりたち2":
          return new Conversation2_2(this, false, true);
        // An unknown stage name falls back to Conversation1 and keeps the caller's arguments.
        default:
          return new Conversation1(this, isStart, isCleared);
      }
    }

    /// <summary>
    /// Draw メソッド
    /// 描画処理を行う
    /// （このゲームで必要な処理は上で行われているのでこの処理で行う処理はない）
    /// </summary>
    /// <param name="gameTime">ゲームの時間</param>
    protected override void Draw(GameTime gameTime)
    {
      // base.Draw draws the registered components, which handle all on-screen output. The
      // spriteBatch created in LoadContent is not used here.
      base.Draw(gameTime);
    }
  }
}
