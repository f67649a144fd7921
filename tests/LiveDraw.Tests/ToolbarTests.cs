/*
 * Clicks the toolbar's buttons, its colour palette, its drag grip and its tray menu on the running
 * app through the shared AppFixture, then checks Overlay state, tooltips and the captured screen.
 * Button finds a toolbar button by its kind's position in ToolbarForm.KINDS, and Tip reads that
 * button's tooltip on the UI thread. Every test starts from Reset, and several draw a line with F4
 * and a drag before checking that the area is empty. Showing looks for a visible X window whose
 * title equals a given text, which is how a real tooltip is seen.
 */
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using static LiveDraw.Tests.AppFixture;

namespace LiveDraw.Tests
{
    // The toolbar's buttons, palette, drag and tray, clicked as a user does.
    [Collection("app")]
    public class ToolbarTests
    {
        private readonly AppFixture app;
        public ToolbarTests(AppFixture app) { this.app = app; app.Reset(); }

        private Control Button(string kind) { return app.Toolbar.Buttons[System.Array.IndexOf(ToolbarForm.KINDS, kind)]; }
        private string Tip(string kind) { return app.Ui(() => app.Toolbar.Tips.GetToolTip(Button(kind))); }

        [Fact]
        public void ToolButtonsPickTheirToolAndCarryTheirTooltips()
        {
            // Buttons 0 to 6 must set ToolIndex to their own position. Counting down makes every
            // click change the tool from the one before.
            for (int i = 6; i >= 0; i--)
            {
                app.ClickOn(app.Toolbar.Buttons[i]);
                Assert.Equal(i, app.Ui(() => Overlay.ToolIndex));
            }
            Assert.Equal("鼠标（不画线，鼠标交还给直播软件）", Tip("none"));
            Assert.Equal("退出程序", Tip("quit"));
            Rectangle quit = app.Ui(() => Button("quit").RectangleToScreen(Button("quit").ClientRectangle));
            X("mousemove " + (quit.Left + 10) + " " + (quit.Top + 10));   // the bar is never the active window
            Assert.True(Showing("退出程序"));
        }

        // A window of that title is on screen (Mono names a tooltip's window after its text).
        private static bool Showing(string title)
        {
            for (int i = 0; i < 30; i++)
            {
                // Settles before each of the 30 attempts, giving the tooltip time to appear.
                Settle();
                // UTF-8 output keeps the Chinese titles intact for the comparison.
                ProcessStartInfo psi = new ProcessStartInfo("xdotool", "search --onlyvisible --name . getwindowname %@") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
                using (Process p = Process.Start(psi))
                    if (p.StandardOutput.ReadToEnd().Split('\n').Contains(title)) return true;
            }
            return false;
        }

        [Fact]
        public void PalettePicksAColourAndItsClicksAreNotDrawn()
        {
            Key("F2");
            app.ClickOn(Button("color"));
            Rectangle palette = app.Ui(() => Overlay.PaletteBounds);
            Assert.False(palette.IsEmpty);
            // 4 px inset + 4 swatches × 28 px + 12 puts the click at Left + 128, inside the fifth
            // swatch.
            Click(palette.Left + 4 + 4 * 28 + 12, palette.Top + 16);   // fifth swatch: green
            Assert.Equal(4, app.Ui(() => Overlay.ColorIndex));
            Assert.True(app.Ui(() => Overlay.PaletteBounds.IsEmpty));
            // F2 picked a drawing tool first, so the palette click would have left ink if it had
            // reached the overlay.
            Assert.True(app.Snap().Empty(palette.Left + 4 + 4 * 28 + 12, palette.Top + 16));
        }

        [Fact]
        public void WidthAndUndoButtons()
        {
            app.ClickOn(Button("thin"));
            // Widths start at 3. One thin step gives 3 − WIDTH_STEP, and two thick steps after it
            // give 3 + WIDTH_STEP.
            Assert.Equal(3 - OverlayForm.WIDTH_STEP, app.Ui(() => Overlay.PenWidth));
            app.ClickOn(Button("thick"));
            app.ClickOn(Button("thick"));
            Assert.Equal(3 + OverlayForm.WIDTH_STEP, app.Ui(() => Overlay.PenWidth));
            Key("F4");
            Drag(new Point(40, 100), new Point(100, 100), new Point(160, 100));
            app.ClickOn(Button("undo"));
            Assert.True(app.Snap().Empty(100, 100));
        }

        [Fact]
        public void HideAndShowDrawingsKeepsTheBarOnTopAndClickable()
        {
            app.ClickOn(Button("eye"));
            Assert.False(app.Ui(() => Overlay.LayerVisible));
            // While the drawings are hidden, the eye button's tooltip changes to offer showing
            // them again.
            Assert.Equal("重新显示画线", Tip("eye"));
            app.ClickOn(Button("eye"));
            Assert.True(app.Ui(() => Overlay.LayerVisible));
            app.ClickOn(Button("circle"));
            // The circle button still works after the layer is shown again, so the bar is still
            // clickable.
            Assert.Equal(5, app.Ui(() => Overlay.ToolIndex));
        }

        [Fact]
        public void TrayHidesBarAndLayerAndComesBackByMenuOrShortcut()
        {
            app.ClickOn(Button("tray"));
            Assert.False(app.Ui(() => app.Toolbar.Visible || Overlay.LayerVisible));
            // While hidden, the bar reserves no area on the overlay.
            Assert.True(app.Ui(() => Overlay.ToolbarBounds.IsEmpty));
            app.Ui(() => app.Toolbar.TrayMenu.Items[0].PerformClick());   // 显示画线工具栏
            Assert.True(app.Ui(() => app.Toolbar.Visible && Overlay.LayerVisible));
            app.ClickOn(Button("tray"));
            // Hides the bar again, then brings it back with the shortcut this time.
            Key("F3");
            Assert.True(app.Ui(() => app.Toolbar.Visible && Overlay.LayerVisible));
            app.ClickOn(Button("poly"));   // still above the overlay and clickable
            Assert.Equal(2, app.Ui(() => Overlay.ToolIndex));
        }

        [Fact]
        public void TrayMenuClearsAll()
        {
            Key("F4");
            Drag(new Point(40, 100), new Point(100, 100), new Point(160, 100));
            app.Ui(() => app.Toolbar.TrayMenu.Items[2].PerformClick());   // 清除全部画线
            // The tray's clear-all item erased the line through (100, 100).
            Assert.True(app.Snap().Empty(100, 100));
        }

        [Fact]
        public void BarIsDraggedByItsGrip()
        {
            Rectangle before = app.Ui(() => app.Toolbar.Bounds);
            // Grabs the grip 7 px in from the left edge and moves it up by 100 and then by another
            // 100, 200 pixels in all.
            Drag(new Point(before.Left + 7, before.Top + 20), new Point(before.Left + 7, before.Top - 80), new Point(before.Left + 7, before.Top - 180));
            Rectangle after = app.Ui(() => app.Toolbar.Bounds);
            Assert.Equal(before.Top - 200, after.Top);
            // The overlay's ToolbarBounds follows the bar to its new place.
            Assert.Equal(after, app.Ui(() => Overlay.ToolbarBounds));
            // Drags the bar back down by the same 200 pixels, so the shared app's bar ends up
            // where it started.
            Drag(new Point(after.Left + 7, after.Top + 20), new Point(after.Left + 7, after.Top + 120), new Point(after.Left + 7, after.Top + 220));
        }
    }
}
