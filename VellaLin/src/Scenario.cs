/*
 * Steps through a list of scripted conversation actions and tracks, for the current action, which
 * figure actions and BGM settings have finished. Each flag list has one entry per item in the
 * action's Name or BGMName list, so callers mark completion by that index. goNext advances and
 * rebuilds both lists for the new action; past the last action it sets IsEndAll and leaves the
 * last one current. endAction marks the whole action finished, which makes both completion checks
 * return true until goNext.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VellaLin
{
    public class Scenario
    {
        protected List<ScenarioAction> actions;
        protected int actionIndex;
        protected bool isEndAll;
        protected bool isEndAction;
        protected List<bool> isEndCurrentFigureAction;
        protected List<bool> isEndCurrentBGMSetting;

        /// <summary>
        /// Requires at least one action. An empty list, as after the parameterless constructor with
        /// no addAction, makes the indexer throw.
        /// </summary>
        public ScenarioAction CurrentAction { get { return actions[actionIndex]; } }
        public bool IsEndAll { get { return isEndAll;} }
        public bool IsEndAction { get { return isEndAction; } }

        public Scenario() {
            actionIndex = 0;
            actions = new List<ScenarioAction>();
            isEndAll = false;
            isEndAction = false;
            isEndCurrentFigureAction = new List<bool>();
            isEndCurrentBGMSetting = new List<bool>();
        }
                
        public Scenario(Microsoft.Xna.Framework.Game game, string scenarioCont) {
            actionIndex = 0;
            actions = game.Content.Load<List<ScenarioAction>>(scenarioCont);
            isEndAll = false;
            isEndAction = false;
            
            isEndCurrentFigureAction = new List<bool>();
            // The loaded list must be non-empty, since the first action's Name and BGMName size
            // the flag lists.
            for (int i = 0; i < actions[actionIndex].Name.Count(); i++)
                isEndCurrentFigureAction.Add(false);

            isEndCurrentBGMSetting = new List<bool>();
            for (int i = 0; i < actions[actionIndex].BGMName.Count(); i++)
                isEndCurrentBGMSetting.Add(false);
        }

        public void goNext() {
            // Example: with 3 actions at index 2 the test fails, so the index stays 2 and only
            // isEndAll changes; the flags are not reset.
            if (actionIndex + 1 < actions.Count()) {                
                actionIndex++;
                isEndAction = false;
                isEndCurrentFigureAction = new List<bool>();
                for (int i = 0; i < actions[actionIndex].Name.Count(); i++)
                    isEndCurrentFigureAction.Add(false);
                isEndCurrentBGMSetting = new List<bool>();
                for (int i = 0; i < actions[actionIndex].BGMName.Count(); i++)
                    isEndCurrentBGMSetting.Add(false);
            } else
                isEndAll = true;
        }

        public void endAction() { isEndAction = true; }
        /// <summary>
        /// index must lie within the current action's Name count, or the list indexer throws.
        /// </summary>
        public void endFigureAction (int index) {isEndCurrentFigureAction[index] = true;}
        public void endSetBGM(int index) { isEndCurrentBGMSetting[index] = true; }

        /// <summary>
        /// An action with no figure names has an empty flag list, so this returns true at once.
        /// </summary>
        public Boolean isEndFigureAction() {
            if (isEndAction) return true;
            Boolean ret = true;
            isEndCurrentFigureAction.ForEach( (E) => {
                if (!E) ret = false; }
                );
            return ret;
        }
        public Boolean isEndSetBGM()
        {
            if (isEndAction) return true;
            Boolean ret = true;
            isEndCurrentBGMSetting.ForEach((E) =>
            {
                if (!E) ret = false;
            }
                );
            return ret;
        }
        /// <summary>
        /// Appended actions only extend the list; the flags of the current action are not changed,
        /// except that the first action added to an empty scenario becomes current with its flags.
        /// </summary>
        public void addAction(ScenarioAction actionToAdd) {
            actions.Add(actionToAdd);
            if (actions.Count() == 1) {
                actionToAdd.Name.ForEach(E => isEndCurrentFigureAction.Add(false));
                actionToAdd.BGMName.ForEach(E => isEndCurrentBGMSetting.Add(false));
            }
        }
    }
}
