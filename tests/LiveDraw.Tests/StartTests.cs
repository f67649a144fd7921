/*
 * Runs real copies of LiveDraw.exe under mono from fresh temporary folders and inspects them from
 * outside the process with xdotool. CopyApp and Launch also serve SettingsTests, which uses them
 * to start a second copy. StartAndQuit waits for the toolbar window by its title and then clicks
 * near the window's right edge, which must end the program. The last test points the program at a
 * display with no server and expects an error log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace LiveDraw.Tests
{
    // The program started as the README says (mono LiveDraw.exe), each on an X server of its own.
    public class StartTests
    {
        internal static string CopyApp()
        {
            // The GUID gives each copy its own folder, so copies never share an ini or logs.
            string dir = Path.Combine(Path.GetTempPath(), "livedraw-app-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string f in new[] { "LiveDraw.exe", "LiveDraw.exe.config", "libwin32stub.so" })
                File.Copy(Path.Combine(AppFixture.Dir, f), Path.Combine(dir, f));
            return dir;
        }

        internal static Process Launch(string dir, string display, string lang)
        {
            // UseShellExecute must be false for EnvironmentVariables to apply. A null display or
            // lang keeps the inherited value.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "LiveDraw.exe") { WorkingDirectory = dir, UseShellExecute = false };
            if (display != null) psi.EnvironmentVariables["DISPLAY"] = display;
            if (lang != null) psi.EnvironmentVariables["LANG"] = lang;
            return Process.Start(psi);
        }

        private static string Run(string display, string file, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            psi.EnvironmentVariables["DISPLAY"] = display;
            using (Process p = Process.Start(psi))
            {
                // Reading all the output before WaitForExit keeps a full pipe from blocking the
                // child.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        // Window id of the toolbar, found by its title in the program's language.
        private static string WaitForWindow(string display, string title)
        {
            // Tries for about 15 seconds. Every round lists all named windows and compares each
            // one's title, and the method returns null if none matches.
            for (int i = 0; i < 150; i++)
            {
                foreach (string id in Run(display, "xdotool", "search --name .").Split('\n').Where(s => s.Length > 0))
                    if (Run(display, "xdotool", "getwindowname " + id).Trim() == title) return id;
                Thread.Sleep(100);
            }
            return null;
        }

        // Starts in the ini's language, else the system's; the red × quits.
        private static void StartAndQuit(string dir, string display, string lang, string title)
        {
            using (Process app = Launch(dir, display, lang))
            {
                string bar = WaitForWindow(display, title);
                Assert.NotNull(bar);
                string[] geometry = Run(display, "xdotool", "getwindowgeometry --shell " + bar).Split('\n');
                // Reads "KEY=value" lines from xdotool's --shell output.
                Func<string, int> get = k => int.Parse(geometry.First(l => l.StartsWith(k + "=")).Substring(k.Length + 1));
                // With X=100 and WIDTH=400 the click lands at x = 480, 20 pixels inside the right
                // edge and halfway down the window.
                int x = get("X") + get("WIDTH") - 20, y = get("Y") + get("HEIGHT") / 2;
                Run(display, "xdotool", "mousemove " + x + " " + y + " click 1");
                Assert.True(app.WaitForExit(15000));
            }
        }

        [Fact]
        public void StartsInTheIniLanguageElseTheSystemsAndQuits()
        {
            // -displayfd 1 makes Xvfb write its display number to stdout once it is ready.
            Process xvfb = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1280x800x24") { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                string display = ":" + xvfb.StandardOutput.ReadLine().Trim();
                string dir = CopyApp();
                // With no ini, the ja_JP system language decides the title. On the second start,
                // the ini's lang=hk overrides the same LANG.
                StartAndQuit(dir, display, "ja_JP.UTF-8", "描画ツールバー");
                File.WriteAllText(Path.Combine(dir, "shortcuts.ini"), "lang=hk\n");
                StartAndQuit(dir, display, "ja_JP.UTF-8", "畫線工具欄");
            }
            finally { xvfb.Kill(); }
        }

        [Fact]
        public void ABrokenStartLeavesErrorLog()
        {
            string dir = CopyApp();
            using (Process app = Launch(dir, ":4321", null))   // no X server there
                Assert.True(app.WaitForExit(30000));
            // The error log must name the display as the cause.
            Assert.Contains("display", File.ReadAllText(Path.Combine(dir, "error.log")));
        }
    }
}
