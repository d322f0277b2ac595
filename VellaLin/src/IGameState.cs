using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace VellaLin
{
    /// <summary>
    /// Read-only view of saved progress plus three writable settings (full screen, music and
    /// sound-effect volume). Stage values are exposed as strings while per-stage counts and scores
    /// are indexed arrays, so an implementation must map a stage string to an array index. setScore
    /// takes an Int32 although scores are stored as Double, so any conversion or accumulation rule
    /// belongs to the implementation.
    /// </summary>
    public interface IGameState
    {
        /// <summary>
        /// 現在のステージを受け取るプロパティ
        /// </summary>
        string CurrentStage { get; }

        /// <summary>
        /// 現在のステージの最大番号を受け取るプロパティ
        /// </summary>
        string CurrentMaxStage { get; }

        /// <summary>
        /// トータル生存時間を受け取るプロパティ
        /// </summary>
        TimeSpan TotalTime { get; }

        /// <summary>
        /// 各ステージのクリア回数を受け取るプロパティ
        /// </summary>
        Int32[] ClearNumber { get; }

        /// <summary>
        /// 現在のステージのクリア回数を受け取るプロパティ
        /// </summary>
        Int32 ClearNumberOfCurrentStage { get; }

        /// <summary>
        /// 各ステージのスコアを受け取るプロパティ
        /// </summary>
        Double[] Score { get; }

        /// <summary>
        /// 現在のステージのスコアを受け取るプロパティ
        /// </summary>
        Double ScoreOfCurrentStage { get; }

        /// <summary>
        /// パズルの最終ステージを受け取るプロパティ
        /// </summary>
        Int32 FinalPuzzleStage { get; }

        /// <summary>
        /// フルスクリーンか否か？
        /// </summary>
        Boolean IsFullScreen { get; set; }

        /// <summary>
        /// BGMの音量
        /// </summary>
        Single MusicVolume { get; set; }

        /// <summary>
        /// SEの音量
        /// </summary>
        Single SEVolume { get; set; }

        /// <summary>
        /// スコアを加算するメソッド
        /// </summary>
        /// <param name="newScore">スコア</param>
        void setScore(Int32 newScore);

        /// <summary>
        /// ステージをセットするメソッド
        /// </summary>
        void setStage(String stageStr);
    }
}
