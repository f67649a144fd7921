/*
 * Tests the running program as a user would, through the shared AppFixture. Each test starts from
 * Reset's fresh state (zh, default keys, red 3 px pen, mouse mode, nothing drawn), sends real keys
 * and mouse events through xdotool, and reads the result back from the overlay's F12 snapshot or
 * from the screen. All tests share one program instance in the "app" collection, so xUnit runs
 * them one after another.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static LiveDraw.Tests.AppFixture;

namespace LiveDraw.Tests
{
    // Drawing on the overlay and its keys, as a user does: real keys and drags, read back from the F12 snapshot.
    [Collection("app")]
    public class OverlayTests
    {
        private readonly AppFixture app;
        /// <summary>
        /// xUnit builds a new instance for every test while the program stays up, so Reset here
        /// puts each test on the same starting state.
        /// </summary>
        public OverlayTests(AppFixture app) { this.app = app; app.Reset(); }

        [Fact]
        public void FreehandDragDrawsAndAClickLeavesADot()
        {
            Key("F2");
            Drag(new Point(60, 150), new Point(100, 170), new Point(140, 190), new Point(180, 210));
            Click(250, 300);
            Snapshot s = app.Snap();
            // (120, 180) lies between the samples (100, 170) and (140, 190), so red there shows
            // the samples are joined by a line, not drawn as separate dots.
            Assert.True(s.Near(120, 180, Red));
            Assert.True(s.Near(250, 300, Red));
            Assert.True(s.Empty(60, 300));
        }

        [Fact]
        public void PolylineEndsOnRightClickOrDoubleClick()
        {
            Key("F3");
            // Three clicks make a two-segment chain, and the right-click on its last point ends
            // it.
            Click(60, 100); Click(160, 100); Click(160, 200);
            Click(160, 200, 3);
            Click(60, 300);          // after the right-click a new chain starts here
            Click(100, 400); Click(200, 400);
            // A second press at (200, 400) with no mouse move makes a double-click on the chain's
            // last point.
            X("mousedown 1"); X("mouseup 1");   // double-click on the last point ends the chain
            Click(300, 500);
            Snapshot s = app.Snap();
            Assert.True(s.Near(110, 100, Red));
            Assert.True(s.Near(160, 150, Red));
            // Nothing on the way from (160, 200) to (60, 300) means the right-click really ended
            // the first chain.
            Assert.True(s.Empty(110, 250));
            Assert.True(s.Near(150, 400, Red));
            // Nothing between (200, 400) and (300, 500) means the double-click ended the second
            // chain before the last click.
            Assert.True(s.Empty(250, 450));
        }

        [Fact]
        public void LineArrowCircleAndRectangleAreDragged()
        {
            Key("F4"); Drag(new Point(40, 100), new Point(100, 130), new Point(160, 160));
            Key("F5"); Drag(new Point(200, 100), new Point(260, 100), new Point(320, 100));
            Key("F6"); Drag(new Point(40, 250), new Point(100, 290), new Point(160, 330));
            Key("F7"); Drag(new Point(200, 250), new Point(260, 290), new Point(320, 330));
            Snapshot s = app.Snap();
            Assert.True(s.Near(100, 130, Red));
            Assert.True(s.Near(260, 100, Red));
            // (314, 104) is 4 px off the shaft near the end point (320, 100), where only the arrow
            // head can be.
            Assert.True(s.Near(314, 104, Red));    // the arrow's head
            Assert.True(s.Near(40, 290, Red));
            Assert.True(s.Empty(100, 290));         // a circle, not a disc
            Assert.True(s.Near(260, 250, Red));
            // (260, 250) is on the rectangle's top edge, and (260, 290) is its empty middle.
            Assert.True(s.Empty(260, 290));
        }

        [Fact]
        public void ClickStartThenEndDrawsAndRightClickDropsThePendingStroke()
        {
            Key("F4");
            Click(40, 420); Click(160, 420);
            // The right-click drops the pending start at (40, 500), so the click at (160, 500)
            // begins a new stroke instead of finishing one.
            Click(40, 500); Click(40, 500, 3); Click(160, 500);
            X("mousemove 40 580"); X("mousedown 1"); X("mousemove 100 580"); X("mousemove 160 580");
            // The right press comes while the left button is still held, so the dragged line is
            // dropped before it is finished.
            X("mousedown 3"); X("mouseup 3"); X("mouseup 1");
            Snapshot s = app.Snap();
            Assert.True(s.Near(100, 420, Red));
            Assert.True(s.Empty(100, 500));
            Assert.True(s.Empty(100, 580));
        }

        [Fact]
        public void TheDrawingStaysOnTheScreenWhenTheOverlayIsClicked()
        {
            Key("F7"); Drag(new Point(200, 250), new Point(260, 290), new Point(320, 330));
            Key("F1");
            Click(600, 400); Click(600, 400);   // X clears the overlay's own window when it is clicked and repainted
            // Reads the real screen rather than the snapshot, so the check covers what X shows
            // after the overlay window is clicked.
            Assert.True(OnScreen(260, 250, Red));
        }

        // any pixel within 2 px of (x, y) on the screen itself close to c
        private static bool OnScreen(int x, int y, Color c)
        {
            using (Bitmap b = new Bitmap(5, 5))
            {
                // The 5×5 copy covers x-2..x+2 and y-2..y+2, and the colour distance below 60
                // matches Snapshot.Near.
                using (Graphics g = Graphics.FromImage(b)) g.CopyFromScreen(x - 2, y - 2, 0, 0, b.Size);
                for (int i = 0; i < 25; i++)
                {
                    Color p = b.GetPixel(i % 5, i / 5);
                    if (Math.Abs(p.R - c.R) + Math.Abs(p.G - c.G) + Math.Abs(p.B - c.B) < 60) return true;
                }
            }
            return false;
        }

        [Fact]
        public void MouseModeDrawsNothing()
        {
            Key("F2");
            Key("F1");
            Drag(new Point(60, 150), new Point(100, 170), new Point(140, 190));
            Click(250, 300);
            Snapshot s = app.Snap();
            Assert.True(s.Empty(100, 170));
            Assert.True(s.Empty(250, 300));
        }

        [Fact]
        public void OutlineFromShortcutsIniIsDrawn()
        {
            // Overwrites the program's own ini and reloads it, so the outline settings come
            // through the same path as a normal start.
            File.WriteAllText(Ini, "lang=zh\noutline=1\noutlineWidth=4\noutlineColor=1\n");
            app.Ui(() => Overlay.LoadShortcuts());
            Key("F4");
            Drag(new Point(40, 600), new Point(120, 600), new Point(200, 600));
            Snapshot s = app.Snap();
            Assert.True(s.Near(120, 600, Red));
            // The 3 px pen reaches 1.5 px either side of y = 600. The 4 px outline then fills 1.5
            // to 5.5 px, so y = 604 must be exactly white.
            Assert.Equal(White.ToArgb(), s.At(120, 604).ToArgb());   // 1.5 px of pen, then 4 px of white outline
            Assert.True(s.Empty(120, 612));
        }

        [Fact]
        public void FunctionKeysPickToolsColourAndWidth()
        {
            // Counts down so the loop ends on F1, and the test finishes in mouse mode.
            for (int i = 7; i >= 1; i--)
            {
                Key("F" + i);
                Assert.Equal(i - 1, app.Ui(() => Overlay.ToolIndex));
            }
            Key("F8");
            // F8 moves the colour from Reset's index 2 to the next one, index 3.
            Assert.Equal(3, app.Ui(() => Overlay.ColorIndex));
            Key("F9");
            Assert.Equal(8, app.Ui(() => Overlay.PenWidth));
            Key("F9");
            Assert.Equal(3, app.Ui(() => Overlay.PenWidth));
        }

        [Fact]
        public void BoundUndoKeyUndoesAndEscClearsAll()
        {
            // Undo has no key by default, so the test binds Ctrl+Z itself.
            app.Ui(() => Overlay.BindShortcut("undo", Keys.Z, true, false, false));
            Key("F4");
            Drag(new Point(40, 100), new Point(100, 100), new Point(160, 100));
            Drag(new Point(40, 200), new Point(100, 200), new Point(160, 200));
            Key("ctrl+z");
            Snapshot s = app.Snap();
            Assert.True(s.Near(100, 100, Red));
            Assert.True(s.Empty(100, 200));
            Key("Escape");
            Assert.True(app.Snap().Empty(100, 100));

            // listened for: undo on Ctrl+F4 shares its key with 单直画线 (F4), and each takes only its own combination
            app.Ui(() => { Overlay.ExclusiveHotkeys = false; Overlay.BindShortcut("undo", Keys.F4, true, false, false); });
            Drag(new Point(40, 100), new Point(100, 100), new Point(160, 100));
            Key("F1");
            Key("ctrl+F4");
            // Tool index 0 shows that Ctrl+F4 did not select the F4 tool. The empty snapshot shows
            // it ran undo.
            Assert.Equal(0, app.Ui(() => Overlay.ToolIndex));
            Assert.True(app.Snap().Empty(100, 100));
        }

        [Fact]
        public void ExclusiveHotkeysAreRegisteredAndStillWork()
        {
            // Reset turns exclusive mode on, so the nine default keys are all registered.
            Assert.Equal(9, app.Ui(() => Overlay.HotkeyActiveCount));   // F1-F9; undo has no key
            Assert.Empty(app.Ui(() => Overlay.HotkeyFailed));
            Key("F5");   // a registered key only reaches the overlay as WM_HOTKEY
            Assert.Equal(4, app.Ui(() => Overlay.ToolIndex));
        }
    }
}
