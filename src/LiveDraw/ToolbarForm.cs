/*
 * Builds a borderless, topmost strip of 15 buttons placed after a drag grip. A left click on a
 * button is routed by its index: to the canvas (tool, width, undo, visibility, quit), to a colour
 * palette popup, to the settings window, or to the tray. The toolbar writes its own bounds, the
 * palette's bounds and its window handle into canvas properties. RefreshToolbar reads colours,
 * language and state back from the canvas and repaints everything, so it follows every change made
 * through a button. DrawIcon draws each icon in code and is shared with the settings preview.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LiveDraw
{
    // 小工具栏: 无边框、置顶、可拖动; 图标全部代码画, 深底自动换浅色图标.
    internal class ToolbarForm : Form
    {
        /// <summary>
        /// BTN is the button size, GAP the space between buttons, PAD the outer margin and GRIP the
        /// width of the drag area on the left.
        /// </summary>
        private const int BTN = 32, GAP = 2, PAD = 4, GRIP = 14;
        // 按钮: 七种工具 + 颜色 / 细 / 粗 / 撤销 / 设置 / 隐藏画线 / 托盘 / 退出
        internal static readonly string[] KINDS = { "none", "free", "poly", "line", "arrow", "circle", "rect",
                                                    "color", "thin", "thick", "undo", "settings", "eye", "tray", "quit" };
        /// <summary>
        /// Tooltips are matched to KINDS by position, so both arrays must keep the same length and
        /// order.
        /// </summary>
        private static readonly string[] TIPS = { "鼠标（不画线，鼠标交还给直播软件）", "自由画（按住拖动随手画）",
            "连续直画（单击落点连折线，右键收笔）", "单直画线（拖出一条直线）", "箭头线", "圆", "方框",
            "颜色（点一下展开调色板）", "线条变细一档", "线条变粗一档", "撤销上一笔", "设置（快捷键、颜色、描边）",
            "暂时隐藏画线（内容不丢）", "缩小到托盘", "退出程序" };

        private readonly OverlayForm overlay;
        internal readonly ToolTip Tips = new ToolTip { ShowAlways = true };   // 工具栏从不是活动窗口
        private readonly NotifyIcon tray = new NotifyIcon();
        internal readonly ContextMenuStrip TrayMenu = new ContextMenuStrip();
        /// <summary>
        /// Buttons are held in KINDS order, so Buttons[i] always stands for KINDS[i]; TogglePalette
        /// relies on this through Buttons[7], the colour button.
        /// </summary>
        internal readonly List<Control> Buttons = new List<Control>();
        /// <summary>
        /// This is null while the palette is closed. TogglePalette and ClosePalette keep it in step
        /// with overlay.PaletteBounds.
        /// </summary>
        private PaletteForm palette;
        /// <summary>
        /// Set by MinimizeToTray and cleared by RestoreIfMinimized, so a restore does nothing
        /// unless the toolbar was sent to the tray.
        /// </summary>
        private bool inTray;
        private bool dragging;
        /// <summary>
        /// The cursor's offset from the window's top-left corner at mouse-down, in screen pixels.
        /// </summary>
        private Point dragOffset;

        internal ToolbarForm(OverlayForm overlay)
        {
            this.overlay = overlay;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            ShowInTaskbar = false;
            DoubleBuffered = true;
            for (int i = 0; i < KINDS.Length; i++)
            {
                // Each delegate needs its own copy of the index, because a C# for-loop variable is
                // shared by every closure created in the loop.
                int index = i;
                ToolButton b = new ToolButton(this, KINDS[i]);
                // Button 0 starts at x = 14 + 4 = 18, button 1 at 18 + 34 = 52, and so on, each 34
                // pixels apart.
                b.Bounds = new Rectangle(GRIP + PAD + i * (BTN + GAP), PAD, BTN, BTN);
                // The action fires only if the release lands inside the button, so pressing and
                // then sliding off cancels it.
                b.MouseUp += delegate(object s, MouseEventArgs e) { if (e.Button == MouseButtons.Left && b.ClientRectangle.Contains(e.Location)) OnButton(index); };
                Buttons.Add(b);
                Controls.Add(b);
            }
            // For 15 buttons the width is 14 + 8 + 15 × 34 − 2 = 530 and the height is 32 + 8 =
            // 40.
            ClientSize = new Size(GRIP + PAD * 2 + KINDS.Length * (BTN + GAP) - GAP, BTN + PAD * 2);
            Rectangle wa = Screen.PrimaryScreen.WorkingArea;   // 屏幕下方居中
            Location = new Point(wa.Left + (wa.Width - Width) / 2, wa.Bottom - Height - 40);

            // The four items start with empty text. RefreshToolbar fills them in by position, so
            // they must stay in the same order as its menu array.
            TrayMenu.Items.Add("", null, delegate { RestoreIfMinimized(); KeepOnTop(); });
            TrayMenu.Items.Add("", null, delegate { SettingsForm.ShowFor(overlay); });
            TrayMenu.Items.Add("", null, delegate { overlay.ClearAll(); });
            TrayMenu.Items.Add("", null, delegate { overlay.Quit(); });
            tray.Icon = SystemIcons.Application;
            tray.ContextMenuStrip = TrayMenu;
            tray.MouseClick += delegate(object s, MouseEventArgs e) { if (e.Button == MouseButtons.Left) RestoreIfMinimized(); };
            tray.Visible = true;
            // Sets the first colours, tooltips and tray texts from the canvas state.
            RefreshToolbar();
        }

        private void OnButton(int i)
        {
            string kind = KINDS[i];
            // This relies on the first seven KINDS being the tools, in the canvas's tool-index
            // order.
            if (i < 7) overlay.SetToolIndex(i);
            else if (kind == "color") { TogglePalette(); return; }
            else if (kind == "thin") overlay.ChangeWidth(-OverlayForm.WIDTH_STEP);
            else if (kind == "thick") overlay.ChangeWidth(OverlayForm.WIDTH_STEP);
            else if (kind == "undo") overlay.Undo();
            else if (kind == "settings") SettingsForm.ShowFor(overlay);
            else if (kind == "eye") overlay.ToggleVisible();
            else if (kind == "tray") { MinimizeToTray(); return; }
            else if (kind == "quit") { overlay.Quit(); return; }
            // Colour, tray and quit return early and skip this step. Every other action repaints
            // so the highlighted tool, the colour-dot size and the eye icon show the new state.
            RefreshToolbar();
        }

        // 从画布状态重画: 工具、颜色、粗细、图层显示、配色、语言
        internal void RefreshToolbar()
        {
            // Does nothing once the form has been disposed.
            if (IsDisposed) return;
            BackColor = overlay.ToolbarBack;
            Text = Lang.T("画线工具栏");
            for (int i = 0; i < Buttons.Count; i++)
            {
                // When the drawing layer is hidden, the eye button's tooltip switches to the "show
                // again" text.
                string tip = KINDS[i] == "eye" && !overlay.LayerVisible ? "重新显示画线" : TIPS[i];
                Tips.SetToolTip(Buttons[i], Lang.T(tip));
                Buttons[i].Invalidate();
            }
            tray.Text = Lang.T("台球画线 V1.0（单击恢复工具栏）");
            string[] menu = { "显示画线工具栏", "设置…", "清除全部画线", "退出程序" };
            // This assumes TrayMenu holds exactly the four items added in the constructor.
            for (int i = 0; i < menu.Length; i++) TrayMenu.Items[i].Text = Lang.T(menu[i]);
            if (palette != null) palette.Invalidate();
            Invalidate();
            KeepOnTop();
        }

        // 画布重新显示后会盖住工具栏: 工具栏、调色板、设置窗口重新提到最上面
        private void KeepOnTop()
        {
            // Skipped while the toolbar is hidden in the tray, so a refresh does not raise a
            // window that is meant to be away.
            if (!Visible) return;
            BringToFront();
            if (palette != null) palette.BringToFront();
            SettingsForm.BringOpenToFront();
        }

        /// <summary>
        /// Called from the tray icon's left click and its first menu item. The canvas is restored
        /// before the toolbar is shown and raised, so the canvas ends up underneath.
        /// </summary>
        internal void RestoreIfMinimized()
        {
            if (!inTray) return;
            inTray = false;
            overlay.RestoreFromTray();
            Show();
            KeepOnTop();
        }

        private void MinimizeToTray()
        {
            // The palette is closed first so it does not stay on screen and its bounds are cleared
            // on the canvas; Hide then empties ToolbarBounds through OnVisibleChanged.
            ClosePalette();
            inTray = true;
            Hide();
            overlay.HideForTray();
            // The balloon is requested with a 3000 ms timeout.
            tray.ShowBalloonTip(3000, Lang.T("台球画线已缩小到托盘"), Lang.T("单击托盘图标即可重新显示工具栏。"), ToolTipIcon.Info);
        }

        private void TogglePalette()
        {
            // A second click on the colour button closes the open palette instead of opening
            // another.
            if (palette != null) { ClosePalette(); return; }
            palette = new PaletteForm(this);
            Rectangle wa = Screen.FromControl(this).WorkingArea;
            // The palette is aligned with the colour button's left edge (client x plus the form's
            // screen x, which match for a borderless form) and kept within the screen's working
            // area.
            int x = Math.Max(wa.Left, Math.Min(wa.Right - palette.Width, Buttons[7].Left + Left));
            // The palette goes 4 pixels above the toolbar when it fits, otherwise 4 below. For
            // example, with the toolbar top at 980 and a palette 32 high, y = 944.
            int y = Top - palette.Height - 4 >= wa.Top ? Top - palette.Height - 4 : Bottom + 4;
            palette.Location = new Point(x, y);
            palette.Show();
            // Read after Show so the canvas gets the final on-screen rectangle.
            overlay.PaletteBounds = palette.Bounds;
        }

        private void ClosePalette()
        {
            // Returns at once when no palette is open.
            if (palette == null) return;
            overlay.PaletteBounds = Rectangle.Empty;
            palette.Close();
            palette = null;
        }

        private void UpdateHitBounds()
        {
            // A hidden toolbar reports Rectangle.Empty.
            overlay.ToolbarBounds = Visible ? Bounds : Rectangle.Empty;
            // A palette left open during a drag would be stranded at its old spot beside the moved
            // toolbar, so it is closed.
            if (dragging) ClosePalette();
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            overlay.ToolbarHandle = Handle;
        }
        /// <summary>
        /// Every move and every show or hide pushes fresh bounds to the canvas.
        /// </summary>
        protected override void OnMove(EventArgs e) { base.OnMove(e); UpdateHitBounds(); }
        protected override void OnVisibleChanged(EventArgs e) { base.OnVisibleChanged(e); UpdateHitBounds(); }
        protected override void OnFormClosing(FormClosingEventArgs e)
        {   // Mono 的 Application.Exit 不发 FormClosed, 只发 FormClosing: 托盘图标在这里收掉
            tray.Visible = false;
            tray.Dispose();
            base.OnFormClosing(e);
        }

        // 拖动: 按住工具栏空白处 (左侧握把) 移动
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Buttons are child controls that get their own mouse events, so this only fires on
            // the grip and the gaps.
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            dragging = true;
            // Example: window at (500, 900) and press at screen (510, 920) give an offset of (10,
            // 20). The cursor at (610, 870) then moves the window to (600, 850), keeping the grab
            // point under the cursor.
            dragOffset = new Point(MousePosition.X - Left, MousePosition.Y - Top);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging) Location = new Point(MousePosition.X - dragOffset.X, MousePosition.Y - dragOffset.Y);
        }
        /// <summary>
        /// Any button release ends a drag.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); dragging = false; }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // Width − 1 and Height − 1 keep the right and bottom edges of the border inside the
            // form.
            using (Pen border = new Pen(overlay.ToolbarLine)) g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
            // For a height of 40 the loop gives y = 12, 17 and 22: three rows of two 3-pixel dots
            // at x = 5 and 10, marking the grip.
            using (SolidBrush dot = new SolidBrush(IconColor(overlay.ToolbarDark)))
                for (int y = Height / 2 - 8; y <= Height / 2 + 6; y += 5)
                {
                    g.FillEllipse(dot, PAD + 1, y, 3, 3);
                    g.FillEllipse(dot, PAD + 6, y, 3, 3);
                }
        }

        /// <summary>
        /// Light icons on a dark toolbar, dark icons on a light one.
        /// </summary>
        internal static Color IconColor(bool dark)
        {
            return dark ? Color.FromArgb(236, 239, 244) : Color.FromArgb(52, 58, 68);
        }

        // 按钮图标 (设置窗口的「实际效果」预览也用它)
        internal static void DrawIcon(Graphics g, string kind, Rectangle r, Color fg, OverlayForm o)
        {
            // c is r shrunk by 8 on each side, so a 32-pixel button gives a 16 × 16 drawing box at
            // (8, 8). Only the colour icon uses the full r, and an unknown kind draws nothing.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle c = Rectangle.Inflate(r, -8, -8);
            using (Pen pen = new Pen(fg, 2f))
            using (SolidBrush brush = new SolidBrush(fg))
            {
                pen.StartCap = pen.EndCap = LineCap.Round;
                pen.LineJoin = LineJoin.Round;
                switch (kind)
                {
                    case "none":
                        g.FillPolygon(brush, new Point[] { new Point(c.Left + 2, c.Top), new Point(c.Left + 2, c.Bottom),
                            new Point(c.Left + 6, c.Bottom - 4), new Point(c.Left + 9, c.Bottom + 1), new Point(c.Left + 11, c.Bottom),
                            new Point(c.Left + 8, c.Bottom - 5), new Point(c.Right - 1, c.Bottom - 5) });
                        break;
                    case "free":
                        g.DrawBezier(pen, c.Left, c.Bottom - 2, c.Left + 6, c.Top - 6, c.Right - 6, c.Bottom + 6, c.Right, c.Top + 2);
                        break;
                    case "poly":
                        Point[] pts = { new Point(c.Left, c.Bottom), new Point(c.Left + 5, c.Top + 3), new Point(c.Right - 5, c.Bottom - 3), new Point(c.Right, c.Top) };
                        g.DrawLines(pen, pts);
                        foreach (Point p in pts) g.FillEllipse(brush, p.X - 2, p.Y - 2, 4, 4);
                        break;
                    case "line":
                        g.DrawLine(pen, c.Left, c.Bottom, c.Right, c.Top);
                        break;
                    case "arrow":
                        g.DrawLine(pen, c.Left, c.Bottom, c.Right, c.Top);
                        g.DrawLines(pen, new Point[] { new Point(c.Right - 8, c.Top), new Point(c.Right, c.Top), new Point(c.Right, c.Top + 8) });
                        break;
                    case "circle":
                        g.DrawEllipse(pen, c);
                        break;
                    case "rect":
                        g.DrawRectangle(pen, c.Left, c.Top + 2, c.Width, c.Height - 4);
                        break;
                    case "color":
                        // The dot grows with the pen width and is clamped between 8 and r.Width −
                        // 8. On a 32-pixel button, PenWidth 6 gives 14, and PenWidth 30 is capped
                        // at 24.
                        int d = Math.Max(8, Math.Min(r.Width - 8, 8 + o.PenWidth));   // 色点大小跟着线宽
                        using (SolidBrush fill = new SolidBrush(o.CurrentColor))
                            g.FillEllipse(fill, r.Left + (r.Width - d) / 2, r.Top + (r.Height - d) / 2, d, d);
                        g.DrawEllipse(pen, r.Left + (r.Width - d) / 2, r.Top + (r.Height - d) / 2, d, d);
                        break;
                    case "thin":
                    case "thick":
                        // The diagonal is 1.5 px for thin and 5 px for thick. A minus sign
                        // follows, and thick adds a vertical bar to make it a plus.
                        using (Pen line = new Pen(fg, kind == "thin" ? 1.5f : 5f))
                            g.DrawLine(line, c.Left, c.Bottom - 2, c.Right - 7, c.Top + 7);
                        g.DrawLine(pen, c.Right - 6, c.Top + 2, c.Right, c.Top + 2);
                        if (kind == "thick") g.DrawLine(pen, c.Right - 3, c.Top - 1, c.Right - 3, c.Top + 5);
                        break;
                    case "undo":
                        // An arc starting at 200° and sweeping 250°, with an arrowhead at its
                        // upper-left start.
                        g.DrawArc(pen, c.Left + 2, c.Top + 3, c.Width - 2, c.Height - 3, 200, 250);
                        g.DrawLines(pen, new Point[] { new Point(c.Left, c.Top + 3), new Point(c.Left + 2, c.Top + 9), new Point(c.Left + 8, c.Top + 7) });
                        break;
                    case "settings":
                        // Eight spokes at 45° steps run from radius 5 to 8. The ring, inset 3 from
                        // the 16-pixel box, has diameter 10, so the spokes start on its edge.
                        for (int k = 0; k < 8; k++)
                        {
                            double a = k * Math.PI / 4;
                            float cx = c.Left + c.Width / 2f, cy = c.Top + c.Height / 2f;
                            g.DrawLine(pen, cx + (float)(5 * Math.Cos(a)), cy + (float)(5 * Math.Sin(a)),
                                            cx + (float)(8 * Math.Cos(a)), cy + (float)(8 * Math.Sin(a)));
                        }
                        g.DrawEllipse(pen, Rectangle.Inflate(c, -3, -3));
                        break;
                    case "eye":
                        g.DrawBezier(pen, c.Left, c.Top + c.Height / 2, c.Left + 5, c.Top, c.Right - 5, c.Top, c.Right, c.Top + c.Height / 2);
                        g.DrawBezier(pen, c.Left, c.Top + c.Height / 2, c.Left + 5, c.Bottom, c.Right - 5, c.Bottom, c.Right, c.Top + c.Height / 2);
                        g.FillEllipse(brush, c.Left + c.Width / 2 - 3, c.Top + c.Height / 2 - 3, 6, 6);
                        // A slash through the eye shows that the drawing layer is hidden.
                        if (!o.LayerVisible) g.DrawLine(pen, c.Left, c.Bottom, c.Right, c.Top);
                        break;
                    case "tray":
                        g.DrawLine(pen, c.Left, c.Bottom, c.Right, c.Bottom);
                        g.DrawLine(pen, c.Left + c.Width / 2, c.Top, c.Left + c.Width / 2, c.Bottom - 5);
                        g.DrawLines(pen, new Point[] { new Point(c.Left + 3, c.Bottom - 9), new Point(c.Left + c.Width / 2, c.Bottom - 5), new Point(c.Right - 3, c.Bottom - 9) });
                        break;
                    case "quit":
                        // The quit cross uses a fixed red regardless of the toolbar colours.
                        using (Pen red = new Pen(Color.FromArgb(226, 60, 60), 2.5f))
                        {
                            g.DrawLine(red, c.Left + 1, c.Top + 1, c.Right - 1, c.Bottom - 1);
                            g.DrawLine(red, c.Right - 1, c.Top + 1, c.Left + 1, c.Bottom - 1);
                        }
                        break;
                }
            }
        }

        // 一个按钮: 底色跟工具栏, 当前工具打底色标记
        private class ToolButton : Control
        {
            private readonly ToolbarForm bar;
            internal readonly string Kind;
            private bool hover;

            internal ToolButton(ToolbarForm bar, string kind)
            {
                this.bar = bar;
                Kind = kind;
                // The control paints itself entirely, double-buffered, so no background erase
                // flickers under the icon.
                SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
                Cursor = Cursors.Hand;
            }
            /// <summary>
            /// Entering and leaving toggle the hover wash and force a repaint.
            /// </summary>
            protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
            protected override void OnMouseLeave(EventArgs e) { hover = false; Invalidate(); base.OnMouseLeave(e); }

            protected override void OnPaint(PaintEventArgs e)
            {
                OverlayForm o = bar.overlay;
                Graphics g = e.Graphics;
                g.Clear(o.ToolbarBack);
                Color fg = IconColor(o.ToolbarDark);
                // A button is marked only when its position in KINDS equals the canvas's
                // ToolIndex.
                bool current = Array.IndexOf(KINDS, Kind) == o.ToolIndex;
                // The current tool gets translucent blue (alpha 90 on a dark bar, 60 on a light
                // one). Hover alone gets a faint 30-alpha wash of the icon colour.
                if (current || hover)
                    using (SolidBrush mark = new SolidBrush(current ? Color.FromArgb(o.ToolbarDark ? 90 : 60, 38, 110, 220) : Color.FromArgb(30, fg)))
                        g.FillRectangle(mark, ClientRectangle);
                if (current)
                    using (Pen p = new Pen(Color.FromArgb(38, 110, 220))) g.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
                DrawIcon(g, Kind, ClientRectangle, fg, o);
            }
        }

        // 调色板弹窗: 点一个颜色就选中并收起
        private class PaletteForm : Form
        {
            /// <summary>
            /// Edge length of one colour swatch in pixels.
            /// </summary>
            private const int SW = 24;
            private readonly ToolbarForm bar;

            internal PaletteForm(ToolbarForm bar)
            {
                this.bar = bar;
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.Manual;
                TopMost = true;
                ShowInTaskbar = false;
                DoubleBuffered = true;
                BackColor = bar.overlay.ToolbarBack;
                // With 8 colours the width is 4 + 8 × 28 = 228 and the height is 24 + 8 = 32.
                ClientSize = new Size(PAD + bar.overlay.Palette.Length * (SW + PAD), SW + PAD * 2);
            }

            /// <summary>
            /// The same formula serves both painting and hit testing, so a click always matches the
            /// swatch drawn there.
            /// </summary>
            internal static Rectangle Swatch(int i) { return new Rectangle(PAD + i * (SW + PAD), PAD, SW, SW); }

            protected override void OnPaint(PaintEventArgs e)
            {
                OverlayForm o = bar.overlay;
                Graphics g = e.Graphics;
                g.Clear(o.ToolbarBack);
                using (Pen border = new Pen(o.ToolbarLine)) g.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
                for (int i = 0; i < o.Palette.Length; i++)
                {
                    Rectangle r = Swatch(i);
                    using (SolidBrush b = new SolidBrush(o.Palette[i])) g.FillRectangle(b, r);
                    // The selected swatch gets a 2-pixel outline in the icon colour; the others
                    // get a 1-pixel outline in the toolbar line colour.
                    using (Pen p = new Pen(i == o.ColorIndex ? IconColor(o.ToolbarDark) : o.ToolbarLine, i == o.ColorIndex ? 2f : 1f))
                        g.DrawRectangle(p, r);
                }
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                for (int i = 0; i < bar.overlay.Palette.Length; i++)
                {
                    // Clicks in the gaps between swatches match no swatch and do nothing.
                    if (!Swatch(i).Contains(e.Location)) continue;
                    // The colour is set before the palette closes and the toolbar refreshes, so
                    // the colour button's dot redraws in the new colour.
                    bar.overlay.SetColorIndex(i);
                    bar.ClosePalette();
                    bar.RefreshToolbar();
                    return;
                }
            }
        }
    }
}
