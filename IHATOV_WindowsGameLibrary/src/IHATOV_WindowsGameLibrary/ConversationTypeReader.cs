/*
 * Rebuilds a list of ScenarioAction records from XNA compiled content, reading fields in exactly
 * the order they were written. The stream gives a record count, then for each record an actor
 * count, the text, five lists of that length (names, behaviors, times, positions, flips), then a
 * music count and that many names and times. Any change to this read order must be matched on the
 * writing side, or every following value is misread.
 */
using System.Collections.Generic;
 
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using VellaLin;
namespace IHATOV_WindowsGameLibrary
{
    public class ConversationTypeReader : ContentTypeReader<List<ScenarioAction>>
    {
        protected override List<ScenarioAction> Read(ContentReader input, List<ScenarioAction> existingInstance)
        {
            // A supplied existingInstance is reused as is, so new records are appended after any
            // entries it already holds.
            List<ScenarioAction> list;
            if (existingInstance == null)
            {
                list = new List<ScenarioAction>();
            }
            else
            {
                list = existingInstance;
            }

            int listCount = input.ReadInt32();
            for (int j = 0 ; j < listCount ; j++){
                string text = "";
                List<string> name = new List<string>();
                List<string> behavior = new List<string>();
                List<double> time = new List<double>();
                List<Vector2> position = new List<Vector2>();
                List<bool> flip = new List<bool>();
                List<string> bgmName = new List<string>();
                List<double> bgmTime = new List<double>();
                // This actor count is read before the text and sizes all five actor lists, keeping
                // them parallel by index: a count of 2 yields two names, two behaviors, two times,
                // two positions and two flips.
                int subListCount = input.ReadInt32();
                text = input.ReadString();
                for (int i = 0 ; i < subListCount ; ++i)
                {
                    name.Add(input.ReadString());
                }
                for (int i = 0 ; i < subListCount ; ++i)
                {
                    behavior.Add(input.ReadString());
                }
                for (int i = 0 ; i < subListCount ; ++i)
                {
                    time.Add(input.ReadDouble());
                }
                for (int i = 0; i < subListCount; ++i)
                {
                    position.Add(input.ReadVector2());
                }
                for (int i = 0 ; i < subListCount ; ++i)
                {
                    flip.Add(input.ReadBoolean());
                }
                // The music count is separate from the actor count, so a record can have actors
                // and no music or the reverse.
                int bgmSubCount = input.ReadInt32();
                for (int i = 0 ; i < bgmSubCount ; i++)
                {
                    bgmName.Add(input.ReadString());
                }
                for (int i = 0 ; i < bgmSubCount ; i++)
                {
                    bgmTime.Add(input.ReadDouble());
                }

                // The constructor takes position before time, the reverse of the read order, so
                // the argument order here must not follow the stream.
                list.Add(new ScenarioAction(text, name, behavior, position, time, flip,bgmName,bgmTime));
            }
            return list;

            
        }
    }
}
