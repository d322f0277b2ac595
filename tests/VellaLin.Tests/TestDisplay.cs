using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace VellaLin.Tests
{
    // A display of the tests' own (Xvfb on a free number) and no sound card, for tests that run Game1.
    static class TestDisplay
    {
        static Process xvfb;

        // SDL and OpenAL read the process environment, which Environment.SetEnvironmentVariable leaves alone here.
        [DllImport("libc")]
        static extern int setenv(string name, string value, int overwrite);

        // SIGTERM lets Xvfb remove its lock file.
        [DllImport("libc")]
        static extern int kill(int pid, int signal);

        public static Game1 NewGame()
        {
            if (xvfb == null)
            {
                int n = 90;
                while (File.Exists("/tmp/.X" + n + "-lock")) n++;
                xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + n + " -screen 0 1024x768x24 -nolisten tcp") { RedirectStandardError = true });
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { kill(xvfb.Id, 15); xvfb.WaitForExit(2000); };
                for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++) Thread.Sleep(50);
                setenv("DISPLAY", ":" + n, 1);
                setenv("ALSOFT_DRIVERS", "null", 1);
            }
            Environment.SetEnvironmentVariable("VELLALIN_STORAGE", Directory.CreateTempSubdirectory().FullName);
            return new Game1();
        }
    }
}
