/*
 * Tests the conversation script compiler and the Scenario that plays its result. A script is a run
 * of sections headed text:, action: and BGM:, with a blank line closing a scene; an action line is
 * name, behavior, time, x, y, flip, and a BGM line is name, time. One test builds a script with
 * the real mgcb tool and loads it back through a ContentManager; the others call
 * ConversationProcessor.Process directly.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using MonoGame.Framework.Content.Pipeline.Builder;
using IHATOV_ContentPipelineExtension;
using VellaLin;
using Xunit;

namespace VellaLin.Tests
{
    public class StoryScriptTests
    {
        /// <summary>
        /// The context takes one throwaway folder for all its paths, so the processor runs outside
        /// a content build.
        /// </summary>
        static List<ScenarioAction> process(params string[] lines)
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            var context = new PipelineProcessorContext(new PipelineManager(dir, dir, dir), new PipelineBuildEvent());
            return new ConversationProcessor().Process(new List<string>(lines), context);
        }

        [Fact]
        public void MgcbBuildsAScriptThatTheGameReadsBack()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            // Two scenes split by the blank line: the first has text, two actions and one BGM
            // line, the second only text.
            File.WriteAllText(Path.Combine(dir, "script.txt"),
                "text:\nはじめまして\naction:\nhamo,b_nomove,0,100,200,false\nmol,f_smile,1500,-20,40,true\nBGM:\nSpringwalk,2500\n\n" +
                "text:\nつぎのばめん\n");
            // The response file loads the extension built beside the tests and runs its
            // TextImporter and ConversationProcessor on the script.
            File.WriteAllText(Path.Combine(dir, "Content.mgcb"),
                "/reference:" + Path.Combine(System.AppContext.BaseDirectory, "IHATOV_ContentPipelineExtension.dll") +
                "\n/importer:TextImporter\n/processor:ConversationProcessor\n/build:script.txt\n");
            // The same arguments as the game's build (MonoGame.Content.Builder.Task) gives mgcb.
            var mgcb = Process.Start(new ProcessStartInfo("dotnet",
                "mgcb /quiet /@:" + Path.Combine(dir, "Content.mgcb") + " /platform:DesktopGL /outputDir:" + dir + "/bin /intermediateDir:" + dir + "/obj /workingDir:" + dir + "/")
            { WorkingDirectory = System.AppContext.BaseDirectory, RedirectStandardOutput = true, RedirectStandardError = true });
            string log = mgcb.StandardOutput.ReadToEnd() + mgcb.StandardError.ReadToEnd();
            mgcb.WaitForExit();
            // The tool's output becomes the failure message.
            Assert.True(mgcb.ExitCode == 0, log);

            var content = new ContentManager(new GameServiceContainer(), Path.Combine(dir, "bin"));
            // The built script.xnb is read back by its asset name alone, with no graphics service
            // registered.
            List<ScenarioAction> scenes = content.Load<List<ScenarioAction>>("script");

            Assert.Equal(2, scenes.Count);
            // Each text line is stored with a newline after it.
            Assert.Equal("はじめまして\n", scenes[0].Text);
            Assert.Equal(new[] { "hamo", "mol" }, scenes[0].Name);
            Assert.Equal(new[] { "b_nomove", "f_smile" }, scenes[0].Behavior);
            Assert.Equal(new[] { 0.0, 1500.0 }, scenes[0].Time);
            // Times become doubles, and x and y a Vector2, in the order of the action lines.
            Assert.Equal(new[] { new Vector2(100, 200), new Vector2(-20, 40) }, scenes[0].Position);
            Assert.Equal(new[] { false, true }, scenes[0].Flip);
            Assert.Equal(new[] { "Springwalk" }, scenes[0].BGMName);
            Assert.Equal(new[] { 2500.0 }, scenes[0].BGMTime);
            Assert.Equal("つぎのばめん\n", scenes[1].Text);
            // A scene with no action or BGM section has empty lists.
            Assert.Empty(scenes[1].Name);
            Assert.Empty(scenes[1].BGMName);
        }

        [Fact]
        public void ABlankLineClosesTheSceneAndASceneWithNoSectionIsNotStored()
        {
            // いち is closed by the blank line; the second blank and the line ただの行, which has no
            // section header, make a scene with nothing stored; に is closed by the end of input.
            List<ScenarioAction> scenes = process("text:", "いち", "", "", "ただの行", "", "text:", "に");

            Assert.Equal(new[] { "いち\n", "に\n" }, scenes.ConvertAll(E => E.Text));
        }

        [Fact]
        public void SectionsComeInAnyOrderAndASecondTextAppends()
        {
            // No blank line falls between them, so all sections belong to one scene, and each
            // repeated section adds to the one before.
            List<ScenarioAction> scenes = process("BGM:", "start,0", "action:", "como,b_nomove,0,1,2,true",
                                                  "text:", "うえ", "action:", "mol,b_nomove,10,3,4,false", "text:", "した");

            ScenarioAction scene = Assert.Single(scenes);
            Assert.Equal("うえ\nした\n", scene.Text);
            Assert.Equal(new[] { "como", "mol" }, scene.Name);
            Assert.Equal(new[] { "start" }, scene.BGMName);
        }

        [Fact]
        public void AScenarioBuiltActionByActionWaitsForTheFiguresOfItsFirstAction()
        {
            Scenario scenario = new Scenario();
            scenario.addAction(new ScenarioAction("はじめまして", new List<string> { "hamo" }, new List<string> { "b_nomove" },
                new List<Vector2> { Vector2.Zero }, new List<double> { 0 }, new List<bool> { false }, new List<string>(), new List<double>()));

            // The first action waits for its figures until endFigureAction(0) is called.
            Assert.False(scenario.isEndFigureAction());
            scenario.endFigureAction(0);
            Assert.True(scenario.isEndFigureAction());
        }

        [Fact]
        public void AMalformedLineStopsTheBuild()
        {
            // A fractional coordinate fails to parse, and a BGM line without its time lacks a
            // field; each throws out of Process.
            Assert.Throws<System.FormatException>(() => process("action:", "hamo,b_nomove,0,100.5,200,false"));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => process("BGM:", "start"));
        }
    }
}
