using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace VellaLin.Tests
{
    // Game1 as Program starts it, on a display of the tests' own (Xvfb on a free number) with no
    // sound card and a storage folder of its own. After its first frame it runs in game time, as
    // fast as the machine allows, with the keys a player would hold.
    // A TestGame is never disposed, as MonoGame shuts its sound system down for good when a Game
    // is, nor finalized, as the finalizers of its graphics would then work on another game's.
    class TestGame : Game1
    {
        static readonly List<TestGame> games = new List<TestGame>();
        static Process xvfb;
        static readonly TimeSpan frame = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        static readonly MethodInfo setKeys = typeof(Keyboard).GetMethod("SetKeys", BindingFlags.NonPublic | BindingFlags.Static);
        TimeSpan total = TimeSpan.FromSeconds(1);
        int frames;

        public readonly string Storage;

        // SDL and OpenAL read the process environment, which Environment.SetEnvironmentVariable leaves alone here.
        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        // SIGTERM lets Xvfb remove its lock file; -terminate ends it when the test host ends otherwise.
        [DllImport("libc")]
        static extern int kill(int pid, int signal);

        static string openDisplay()
        {
            if (xvfb == null)
            {
                int n = 90;
                while (File.Exists("/tmp/.X" + n + "-lock")) n++;
                xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + n + " -screen 0 1024x768x24 -nolisten tcp -terminate"));
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { kill(xvfb.Id, 15); xvfb.WaitForExit(2000); };
                for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++) Thread.Sleep(50);
                setenv("DISPLAY", ":" + n, 1);
                setenv("ALSOFT_DRIVERS", "null", 1);
            }
            string storage = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("VELLALIN_STORAGE", storage);
            return storage;
        }

        public TestGame() : this(openDisplay()) { }

        TestGame(string storage)
        {
            Storage = Path.Combine(storage, "VellaLin", "savefiles_IHATOV_trial");
            games.Add(this);
            RunOneFrame();
        }

        public GameProgress Screen
        {
            get { return (GameProgress)Components.Single(); }
        }

        // Runs msec of game time with the given keys held.
        public void Run(double msec, params Keys[] held)
        {
            setKeys.Invoke(null, new object[] { held.ToList() });
            for (double t = 0; t < msec; t += frame.TotalMilliseconds)
            {
                total += frame;
                GameTime gameTime = new GameTime(total, frame);
                Update(gameTime);
                // As on a slow machine, several updates run for each frame drawn: a frame takes
                // tens of milliseconds to draw under Xvfb.
                if (++frames % 20 == 0 && BeginDraw())
                {
                    Draw(gameTime);
                    EndDraw();
                }
            }
            setKeys.Invoke(null, new object[] { new List<Keys>() });
        }

        // Presses the keys one after another, as a player does: held 100 ms, then 300 ms apart.
        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Run(100, key);
                Run(300);
            }
        }

        // Runs until a screen of type T is on, at most msec of game time.
        public T RunUntil<T>(double msec = 30000) where T : GameProgress
        {
            for (double t = 0; t < msec && !(Screen is T); t += 100) Run(100);
            return Assert.IsAssignableFrom<T>(Screen);
        }

        // Runs until the current screen ends, at most msec of game time, and gives its message.
        public string RunUntilEnded(double msec = 30000)
        {
            GameProgress screen = Screen;
            for (double t = 0; t < msec && !screen.IsEnded; t += 100) Run(100);
            Assert.True(screen.IsEnded, screen.GetType().Name + " did not end");
            Run(20);
            return screen.EndedMsg;
        }
    }
}
