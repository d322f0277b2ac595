/*
 * Holds one scenario step: a line of text, per-actor lists that are parallel by index (name,
 * behavior, position, time, flip), and parallel music name and time lists. Values are set once by
 * the public constructor and exposed only through getters.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Content;

namespace VellaLin
{
    public class ScenarioAction
    {
        protected string text;
        protected List<string> name;
        protected List<string> behavior;
        protected List<Vector2> position;
        protected List<double> time;
        protected List<bool> flip;
        protected List<string> bgmName;
        protected List<double> bgmTime;

        /// <summary>
        /// Leaves every field null, so Size fails unless a subclass assigns name first.
        /// </summary>
        protected ScenarioAction()
        {

        }
        /// <summary>
        /// The lists are stored by reference, so later changes by the caller show through these
        /// properties.
        /// </summary>
        public ScenarioAction(string _text, List<string> _name, List <string> _behavior, List<Vector2> _position, 
                             List<double>_time,List<bool>_flip,List<string> _bgmName,List<double> _bgmTime)
        {
            text = _text;
            name = _name;
            behavior = _behavior;
            position = _position;
            time = _time;
            flip = _flip;
            bgmName = _bgmName;
            bgmTime = _bgmTime;
        }

        public string Text
        {
            get { return text; }
        }
        public List<string> Name
        {
            get { return name; }
        }                                     
        public List<string> Behavior
        {
            get { return behavior; }
        }
        public List<Vector2> Position
        {
            get { return position; }
        }
        public List<double> Time
        {
            get { return time; }
        }
        public List<bool> Flip
        {
            get { return flip; }
        }

        public List<string> BGMName
        {
            get { return bgmName; }
        }
        public List<double> BGMTime
        {
            get { return bgmTime; }
        }
        /// <summary>
        /// Counts only the name list; when built by the reader, each other actor list has the same
        /// length.
        /// </summary>
        public int Size
        {
            get { return name.Count; }
        }
    }
}
