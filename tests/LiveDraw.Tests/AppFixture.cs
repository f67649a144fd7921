using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LiveDraw.Tests
{
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture> { }

    // The program as Program.Start joins it, on its own UI thread, driven with real X input (xdotool).
    public class AppFixture : IDisposable
    {
        internal static readonly string Dir = Path.GetDirectoryName(typeof(AppFixture).Assembly.Location);
        internal static readonly string Ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "shortcuts.ini");   // the program's, beside the test host
        internal static readonly Color Red = Color.FromArgb(255, 60, 60), White = Color.White;
        internal readonly string Temp = Path.Combine(Path.GetTempPath(), "livedraw-tests-" + Process.GetCurrentProcess().Id);
        internal static OverlayForm Overlay;
        private readonly Thread ui;

        public AppFixture()
        {
            Directory.CreateDirectory(Temp);
            // Snap looks for overlay_snap.bmp in Temp, so TEMP must point there before
            // Program.Start runs.
            Environment.SetEnvironmentVariable("TEMP", Temp);
            File.WriteAllText(Ini, "lang=zh\n");
            ManualResetEvent ready = new ManualResetEvent(false);
            // Overlay is set before ready fires, and Application.Run then pumps the messages every
            // Invoke needs.
            ui = new Thread(() => { Overlay = Program.Start(); ready.Set(); Application.Run(); });
            ui.SetApartmentState(ApartmentState.STA);
            // As a background thread it cannot keep the test host alive if Quit hangs and Join
            // gives up after 5 s.
            ui.IsBackground = true;
            ui.Start();
            ready.WaitOne();
            Thread.Sleep(800);
        }

        public void Dispose()
        {
            Ui(() => Overlay.Quit());
            ui.Join(5000);
        }

        internal ToolbarForm Toolbar { get { return Overlay.Toolbar; } }
        /// <summary>
        /// Invoke blocks until the delegate has run on the UI thread.
        /// </summary>
        internal T Ui<T>(Func<T> f) { return (T)Overlay.Invoke(f); }
        internal void Ui(Action a) { Overlay.Invoke(a); }

        // Back to what a fresh start has: zh, default keys and looks, red pen of 3 px, mouse mode, nothing drawn.
        internal void Reset()
        {
            Ui(() =>
            {
                // Closing settings first cancels any key recording and lifts the overlay's input
                // block.
                if (SettingsForm.Current != null) SettingsForm.Current.Close();
                Toolbar.RestoreIfMinimized();
                if (!Overlay.LayerVisible) Overlay.ToggleVisible();
                Lang.Set("zh");
                Overlay.ExclusiveHotkeys = true;
                Overlay.ResetShortcuts();
                Overlay.OutlineOn = false;
                Overlay.OutlineColorIndex = 0;
                Overlay.OutlineWidth = 2;
                Overlay.ToolbarBackIndex = 1;
                Overlay.ToolbarLineIndex = 0;
                Overlay.SetColorIndex(2);
                // ChangeWidth takes a difference: from 8 px it gets -5, and from 3 px it gets 0.
                Overlay.ChangeWidth(3 - Overlay.PenWidth);
                Overlay.SetToolIndex(0);
                Overlay.ClearAll();
                Toolbar.RefreshToolbar();
            });
            Thread.Sleep(300);
        }

        // ---- input through the X server ----
        internal static void X(string args)
        {
            Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false });
            p.WaitForExit();
            Settle();
        }

        // Let the overlay's 12 ms timer run a few times. Off the main thread Mono only checks its timers
        // when the UI thread wakes, so wake it (the program itself runs its loop on the main thread).
        internal static void Settle()
        {
            for (int i = 0; i < 4; i++)
            {
                Thread.Sleep(15);
                Overlay.Invoke((Action)delegate { });
            }
        }
        internal static void Key(string key) { X("keydown " + key); X("keyup " + key); }
        internal static void Click(int x, int y, int button = 1) { X("mousemove " + x + " " + y); X("mousedown " + button); X("mouseup " + button); }
        internal static void Drag(params Point[] pts)
        {
            X("mousemove " + pts[0].X + " " + pts[0].Y);
            X("mousedown 1");
            foreach (Point p in pts.Skip(1)) X("mousemove " + p.X + " " + p.Y);
            X("mouseup 1");
        }
        internal void ClickOn(Control c)
        {
            Rectangle r = Ui(() => c.RectangleToScreen(c.ClientRectangle));
            Click(r.Left + r.Width / 2, r.Top + r.Height / 2);
        }

        // ---- the overlay's own F12 snapshot ----
        internal Snapshot Snap()
        {
            string path = Path.Combine(Temp, "overlay_snap.bmp");
            // Otherwise a file left by an earlier Snap would be read as the new one.
            File.Delete(path);
            Settle();   // what was done just before is drawn first
            Key("F12");
            for (int i = 0; i < 100; i++)
            {
                Settle();
                if (!File.Exists(path)) continue;
                byte[] data = File.ReadAllBytes(path);
                // The file may be half written, so it counts only at 54 header bytes plus 4 per
                // pixel. Height is negative for top-down rows, so 1920×1080 needs 8294454 bytes.
                if (data.Length > 54 && data.Length == 54 + 4 * BitConverter.ToInt32(data, 18) * -BitConverter.ToInt32(data, 22))
                    return new Snapshot(data);
            }
            throw new TimeoutException("no snapshot");
        }

        internal static T Find<T>(Control root, Func<T, bool> match) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                T t = c as T;
                if (t != null && match(t)) return t;
                T inner = Find(c, match);
                if (inner != null) return inner;
            }
            return null;
        }
    }

    // BGRA top-down BMP as SaveSnap writes it.
    internal class Snapshot
    {
        private readonly byte[] bmp;
        private readonly int width;
        internal Snapshot(byte[] bmp) { this.bmp = bmp; width = BitConverter.ToInt32(bmp, 18); }

        internal Color At(int x, int y)
        {
            // Each row of 4-byte pixels is already a multiple of 4 bytes, so rows carry no
            // padding, and bytes run B, G, R.
            int i = 54 + (y * width + x) * 4;
            return Color.FromArgb(bmp[i + 2], bmp[i + 1], bmp[i]);
        }

        // any pixel within 2 px of (x, y) close to c
        internal bool Near(int x, int y, Color c)
        {
            // The channel differences must sum below 60, so (255, 60, 60) matches (230, 50, 70) at
            // 45.
            return Any(x, y, p => Math.Abs(p.R - c.R) + Math.Abs(p.G - c.G) + Math.Abs(p.B - c.B) < 60);
        }

        // nothing drawn within 2 px: only the snapshot's backdrop (90, 120, 95)
        internal bool Empty(int x, int y) { return !Any(x, y, p => p.R != 90 || p.G != 120 || p.B != 95); }

        private bool Any(int x, int y, Func<Color, bool> match)
        {
            // This reads a 5×5 block with no bounds check, so x and y must stay 2 px inside the
            // image.
            for (int dy = -2; dy <= 2; dy++)
                for (int dx = -2; dx <= 2; dx++)
                    if (match(At(x + dx, y + dy))) return true;
            return false;
        }
    }
}
