/*
 * Turns a plain-text scenario script into compiled content in three stages. The importer reads the
 * .txt file into one string per line, the processor groups those lines into ScenarioAction
 * objects, and the type writer serializes that list for ConversationTypeReader to load at run
 * time. Empty lines split the script into blocks, and each block holds "text:", "BGM:" and
 * "action:" sections whose lines are split at commas.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

using IHATOV_WindowsGameLibrary;
using VellaLin;

namespace IHATOV_ContentPipelineExtension
{
  /// <summary>
  /// Claims .txt files; Import returns every line of the file in order, without line terminators.
  /// </summary>
  [ContentImporter(".txt", DisplayName= "Text Importer")]
  public class TextImporter : ContentImporter<List<string>>
  {
    public override List<string> Import(string filename, ContentImporterContext context)
    { 
      List<string> textContent;
      using FileStream fileStream= new FileStream(filename, FileMode.Open, FileAccess.Read);
      using StreamReader textReader= new StreamReader(fileStream);
      
      textContent= new List<string>();
      
      // EndOfStream is checked before each read, so an empty file gives an empty list, and a final
      // line with no newline is still read.
      while(!textReader.EndOfStream) 
      {
        string word= textReader.ReadLine();
        context.Logger.LogMessage("read text: "+word);
        textContent.Add(word);
      }

      return textContent;
    }
  }
  [ContentTypeWriter]
  public class ConversationTypeWriter: ContentTypeWriter<List<ScenarioAction>>
  {
    /// <summary>
    /// Writes the action count, then for each action: E.Size, the text, all names, behaviors,
    /// times, positions and flips, then the BGM count, BGM names and BGM times. None of the five
    /// action lists gets a length of its own, so E.Size is the only count ahead of them.
    /// </summary>
    protected override void Write(ContentWriter output, List<ScenarioAction> value)
    {
      int numberOfAction= value.Count;
      output.Write(numberOfAction);
      value.ForEach(E=>
      {
        int ScenarioActionNamesNumber= E.Size;

        output.Write(ScenarioActionNamesNumber);

        output.Write(E.Text);

        List<string> Name= E.Name;
        Name.ForEach(F=>
          {
            output.Write(F);
          }
        );

        List<string> Behavior= E.Behavior;
        Behavior.ForEach(F=>
          {
            output.Write(F);
          }
        );
        
        List<double> Time= E.Time;
        Time.ForEach(F=>
          {
            output.Write(F);
          }
        );

        List<Vector2> Position= E.Position;
        Position.ForEach(F=>
          {
            output.Write(F);
          }
        );

        List<bool> Flip= E.Flip;
        Flip.ForEach(F=>
          {
            output.Write(F);
          }
        );

        // This one count covers both BGMName and BGMTime, so the two lists are expected to have
        // the same length.
        int BGMTaskNumber= E.BGMName.Count();
        output.Write(BGMTaskNumber);

        List<string> BGM= E.BGMName;
        BGM.ForEach(F=>
          {
            output.Write(F);
          }
        );

        List<double> BGMTime= E.BGMTime;
        BGMTime.ForEach(F=>
          {
            output.Write(F);
          }
        );

      });
    }
    /// <summary>
    /// Names the run-time reader for this data; its read order has to mirror Write.
    /// </summary>
    public override string GetRuntimeReader(TargetPlatform targetPlatform)
    {
      return typeof(ConversationTypeReader).AssemblyQualifiedName;
    }
  }

  [ContentProcessor( DisplayName= "ConversationProcessor")]
  public class ConversationProcessor: ContentProcessor<List<string>, List<ScenarioAction>>
  {
    /// <summary>
    /// Walks the lines with one shared index. The inner loop consumes one block, up to an empty
    /// line or the end of input. Each section loop stops on the next header or empty line and
    /// leaves the index there, so the inner loop sees that line next. A line outside any section is
    /// skipped.
    /// </summary>
    public override List<ScenarioAction> Process(List<string> input, ContentProcessorContext context)
    {
      List<ScenarioAction> scenario= new List<ScenarioAction>();

      int ScenarioIndex= 0;
      
      string Text= "";
      List<string> Name= new List<string>();
      List<string> Behavior= new List<string>();
      List<Vector2> Position= new List<Vector2>();
      List<double> Time= new List<double>();
      List<bool> Flip= new List<bool>();
      List<string> PlayBGMName= new List<string>();
      List<double> PlayBGMTime= new List<double>();

      // Set once any section header appears in the current block, so a block made only of stray
      // lines yields no ScenarioAction.
      bool comleted= false;
      
      int position1, position2;
      
      while(ScenarioIndex<input.Count)
      {
        while(ScenarioIndex<input.Count && !input[ScenarioIndex].Equals(""))
        {
          if(input[ScenarioIndex].Equals("text:"))
          {
            ScenarioIndex++;
            while(ScenarioIndex<input.Count && (!input[ScenarioIndex].Equals("text:") && !input[ScenarioIndex].Equals("action:") && !input[ScenarioIndex].Equals("BGM:") && !input[ScenarioIndex].Equals("")))
            {
              // Each text line gets a trailing newline, even the last: "Hi" and "there" give
              // "Hi\nthere\n". Several text: sections in one block append to the same string.
              Text +=(input[ScenarioIndex]);
              Text+="\n";
              context.Logger.LogMessage("add text: "+input[ScenarioIndex]);
              ScenarioIndex++;
            }
            comleted= true;
          }
          else if(input[ScenarioIndex].Equals("BGM:"))
          {
            context.Logger.LogMessage("set BGM");
            ScenarioIndex++;
            while(ScenarioIndex<input.Count && (!input[ScenarioIndex].Equals("text:") && !input[ScenarioIndex].Equals("action:") && !input[ScenarioIndex].Equals("BGM:") && !input[ScenarioIndex].Equals("")))
            {
              position1= 0;
              position2= 0;
              position1= 0;
              // A BGM line has the form name,time: "theme,2.5" gives name "theme" and time 2.5. A
              // line with no comma makes IndexOf return -1, so Substring throws and the build
              // fails.
              position2= input[ScenarioIndex].IndexOf(',',position1);

              //BGM名
              PlayBGMName.Add(input[ScenarioIndex].Substring(position1,position2-position1));
              context.Logger.LogMessage("add BGMname: "+PlayBGMName[PlayBGMName.Count-1]);


              //再生開始時間
              position1=position2+1;
              position2= input[ScenarioIndex].Length;
              // Invariant culture makes "2.5" parse the same way whatever the build machine's
              // locale.
              PlayBGMTime.Add(double.Parse( input[ScenarioIndex].Substring(position1,position2-position1), System.Globalization.CultureInfo.InvariantCulture));
              
              ScenarioIndex++;
            }
            comleted= true;
          }
          else if(input[ScenarioIndex].Equals("action:"))
          {
            ScenarioIndex++;
            while(ScenarioIndex<input.Count && (!input[ScenarioIndex].Equals("text:") && !input[ScenarioIndex].Equals("action:") && !input[ScenarioIndex].Equals("BGM:") && !input[ScenarioIndex].Equals("")))
            {
              position1=0;
              position2=0;

              position1= 0;
              // An action line has six comma-separated fields: name,behavior,time,x,y,flip. For
              // example, "hero,walk,1.5,100,200,true" gives name "hero", behavior "walk", time
              // 1.5, position (100, 200) and flip true.
              position2= input[ScenarioIndex].IndexOf(',',position1);
              Name.Add(input[ScenarioIndex].Substring(position1,position2-position1));
              context.Logger.LogMessage("add name: "+Name[Name.Count-1]);


              position1=position2+1;
              position2= input[ScenarioIndex].IndexOf(',',position1);
              Behavior.Add(input[ScenarioIndex].Substring(position1,position2-position1));
              context.Logger.LogMessage("add behavior: "+Behavior[Behavior.Count-1]);

              position1=position2+1;
              position2= input[ScenarioIndex].IndexOf(',',position1);
              Time.Add(double.Parse(input[ScenarioIndex].Substring(position1,position2-position1), System.Globalization.CultureInfo.InvariantCulture));
              context.Logger.LogMessage("add time: "+Time[Time.Count-1]);

              position1=position2+1;
              position2= input[ScenarioIndex].IndexOf(',',position1);
              // x and y are parsed as integers in the current culture, then widened to floats in
              // the Vector2.
              int x= int.Parse(input[ScenarioIndex].Substring(position1,position2-position1));

              position1= position2+1;
              position2= input[ScenarioIndex].IndexOf(',',position1);
              int y= int.Parse(input[ScenarioIndex].Substring(position1,position2-position1));

              Position.Add(new Vector2(x,y));

              position1=position2+1;
              // The last field runs to the end of the line, so everything after the fifth comma,
              // including any further commas, goes to bool.Parse.
              position2= input[ScenarioIndex].Length;
              Flip.Add(bool.Parse(input[ScenarioIndex].Substring(position1,position2-position1)));
              
              ScenarioIndex++;
            }
            comleted= true;
          }
          else ScenarioIndex++;
        }

        if(comleted) 
        {
          scenario.Add(new ScenarioAction(
            Text,
            Name,
            Behavior,
            Position,
            Time,
            Flip,PlayBGMName,PlayBGMTime));
          context.Logger.LogMessage("set");
        }
        // New lists are allocated rather than cleared, so the next block never changes the lists
        // already passed to the ScenarioAction constructor.
        Text= "";
        Name= new List<string>();
        Behavior= new List<string>();
        Position= new List<Vector2>();
        Time= new List<double>();
        Flip= new List<bool>();
        PlayBGMName= new List<string>();
        PlayBGMTime= new List<double>();

        comleted= false;
        // Steps past the empty line that ended the block. A run of empty lines passes through here
        // with comleted still false, so it adds nothing.
        ScenarioIndex++;
      }
      
	    return scenario;
    }
  }
}
