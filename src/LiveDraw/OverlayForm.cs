/*
 * Runs an always-on-top transparent layer over the whole virtual desktop on which the user draws
 * freehand strokes, polylines, straight lines, arrows, ellipses and rectangles. It is driven by a
 * 12 ms timer instead of mouse events or hooks. Each tick polls keys and buttons with
 * GetAsyncKeyState, runs shortcuts, and feeds button transitions into the press, drag and release
 * handlers that build Stroke objects. It re-renders only when the dirty flag is set, by drawing
 * all strokes into a premultiplied bitmap, copying it into a DIB section and pushing it with
 * UpdateLayeredWindow. Shortcuts and appearance settings persist in shortcuts.ini; shortcuts may
 * also be claimed with RegisterHotKey, and polling then skips them. Draw mode toggles mouse
 * passthrough by rebuilding the window's extended styles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace LiveDraw
{
    // 透明、无边框、置顶画布 + 系统级快捷键.
    internal class OverlayForm : Form
    {
        // ---- 分层窗口（UpdateLayeredWindow）: 真 alpha 透明 + 直写，零拖影 ----
        private struct BITMAPINFOHEADER
        {
            /// <summary>
            /// Field order and types mirror the Win32 40-byte bitmap info header, because the
            /// struct is passed by reference to CreateDIBSection; RenderLayer fills in size 40, a
            /// negative height for top-down rows, 32 bits per pixel and compression 0 for
            /// uncompressed RGB.
            /// </summary>
            public uint biSize; public int biWidth, biHeight;
            public ushort biPlanes, biBitCount;
            public uint biCompression, biSizeImage;
            public int biXPelsPerMeter, biYPelsPerMeter;
            public uint biClrUsed, biClrImportant;
        }
        /// <summary>
        /// Holds only the header and no color table, which is all a 32-bit uncompressed bitmap
        /// needs.
        /// </summary>
        private struct BITMAPINFO { public BITMAPINFOHEADER bmiHeader; }
        private struct BLENDFUNCTION
        {
            /// <summary>
            /// Four single bytes in the order UpdateLayeredWindow reads them; RenderLayer uses full
            /// constant alpha plus the per-pixel source-alpha flag.
            /// </summary>
            public byte BlendOp, BlendFlags, SourceConstantAlpha, AlphaFormat;
        }
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_LAYERED = 0x00080000;
        /// <summary>
        /// WS_EX_TRANSPARENT lets clicks fall through to the windows beneath; CreateParams adds it
        /// only while passthrough is true.
        /// </summary>
        private const int WS_EX_TRANSPARENT = 0x00000020;
        private const int WS_EX_TOOLWINDOW = 0x00000080;
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int ULW_ALPHA = 0x00000002;
        private const uint SWP_NOSIZE = 0x0001;
        private const uint SWP_NOMOVE = 0x0002;
        private const uint SWP_NOZORDER = 0x0004;
        private const uint SWP_FRAMECHANGED = 0x0020;

        [DllImport("user32.dll", EntryPoint = "GetWindowLongW")] private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongW")] private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll")]      private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);
        /// <summary>
        /// Pushes the whole content of the memory DC, with its per-pixel alpha, as the window's
        /// image at the given screen position.
        /// </summary>
        [DllImport("user32.dll")]      private static extern bool UpdateLayeredWindow(
            IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc,
            ref Point pptSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);
        [DllImport("user32.dll")]      private static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")]      private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        [DllImport("gdi32.dll")]       private static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("gdi32.dll")]       private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [DllImport("gdi32.dll")]       private static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO pbmi, uint usage, out IntPtr ppvBits, IntPtr hSection, uint dwOffset);
        [DllImport("gdi32.dll")]       private static extern bool DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]       private static extern bool DeleteObject(IntPtr hObject);
        // ---------------------------------------------------------------

        // ---- 鼠标&键盘: 托管里轮询, 无 LL hook ----
        private const int VK_LBUTTON = 0x01, VK_RBUTTON = 0x02;
        private const int VK_SHIFT = 0x10, VK_CONTROL = 0x11, VK_MENU = 0x12;
        private const int KEY_ESC = 0x1B;
        private const int KEY_SNAP = 0x7B;     // F12 调试导出
        private const int WM_HOTKEY = 0x0312;
        private const int MOD_ALT = 0x0001, MOD_CONTROL = 0x0002, MOD_SHIFT = 0x0004, MOD_NOREPEAT = 0x4000;
        internal const int MIN_WIDTH = 1, MAX_WIDTH = 30, WIDTH_STEP = 2;

        /// <summary>
        /// Down tests the high bit of the result, which reports whether the key is held right now,
        /// whichever window has focus.
        /// </summary>
        [DllImport("user32.dll")]      private static extern short GetAsyncKeyState(int vKey);
        [DllImport("user32.dll")]      private static extern bool RegisterHotKey(IntPtr hWnd, int id, int fsModifiers, int vk);
        [DllImport("user32.dll")]      private static extern bool UnregisterHotKey(IntPtr hWnd, int id);
        [DllImport("user32.dll")]      private static extern bool GetCursorPos(out Point lpPoint);
        [DllImport("user32.dll")]      private static extern IntPtr WindowFromPoint(Point p);

        /// <summary>
        /// A WinForms timer, so Tick runs on the UI thread; the 12 ms interval sets how often keys
        /// and mouse are sampled and how often the layer can be redrawn.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer;
        /// <summary>
        /// Down state of each virtual key from the last time Pressed sampled it, used to find
        /// up-to-down transitions across ticks.
        /// </summary>
        private readonly Dictionary<int, bool> prevKeys = new Dictionary<int, bool>();
        /// <summary>
        /// Cleared at the start of every Tick, so a key asked about twice in one tick gets the same
        /// answer and its prevKeys entry is updated only once.
        /// </summary>
        private readonly Dictionary<int, bool> tickEdges = new Dictionary<int, bool>();   // 本轮已取的边沿

        // 调色板：黄 / 白 / 红 / 青 / 绿 / 粉 / 橙
        private readonly Color[] PALETTE = new Color[]
        {
            Color.FromArgb(255, 235, 0),
            Color.FromArgb(255, 255, 255),
            Color.FromArgb(255, 60, 60),
            Color.FromArgb(0, 225, 255),
            Color.FromArgb(80, 255, 130),
            Color.FromArgb(255, 90, 200),
            Color.FromArgb(255, 160, 40),
        };
        /// <summary>
        /// One name per PALETTE entry in the same order, so an index into either array refers to
        /// the same color.
        /// </summary>
        private readonly string[] COLOR_NAMES = new string[] { "黄", "白", "红", "青", "绿", "粉", "橙" };
        // 工具
        internal readonly string[] TOOLS = new string[] { "none", "free", "poly", "line", "arrow", "circle", "rect" };

        /// <summary>
        /// Committed strokes in drawing order; Undo removes the last one. A poly chain is added
        /// here on its first press and keeps growing in place while chainStroke refers to it.
        /// </summary>
        private readonly List<Stroke> strokes = new List<Stroke>();
        private readonly object sync = new object();      // 串行化 strokes
        private readonly List<Shortcut> shortcuts = new List<Shortcut>();
        /// <summary>
        /// Maps each id passed to RegisterHotKey to the shortcut id it runs; WndProc looks up
        /// WM_HOTKEY ids here, and ApplyHotkeys and SuspendHotkeys unregister every id in it.
        /// </summary>
        private readonly Dictionary<int, string> hotkeyMap = new Dictionary<int, string>();
        /// <summary>
        /// Ids of shortcuts currently held by a global hotkey; HandleShortcuts skips them so one
        /// key press does not run a shortcut twice, once via WM_HOTKEY and once via polling.
        /// </summary>
        private readonly HashSet<string> hotkeyActive = new HashSet<string>();
        /// <summary>
        /// Display names of shortcuts whose registration failed, and of those not registered
        /// because they are a bare key outside F1 to F24; ApplyHotkeys rebuilds both lists.
        /// </summary>
        private readonly List<string> hotkeyFailed = new List<string>();
        private readonly List<string> hotkeySkipped = new List<string>();
        /// <summary>
        /// When false, ApplyHotkeys registers nothing and polling alone serves every shortcut;
        /// saved as exclusive=.
        /// </summary>
        private bool exclusiveHotkeys = true;

        /// <summary>
        /// drawMode decides whether mouse buttons create strokes, formVisible tracks whether the
        /// layer is shown, and passthrough tracks WS_EX_TRANSPARENT, starting true so the layer
        /// begins click-through.
        /// </summary>
        private bool drawMode, formVisible = true, passthrough = true;
        private bool inputBlocked;
        /// <summary>
        /// toolIdx indexes TOOLS and colorIdx indexes PALETTE, starting at the third color; width
        /// is the pen width in pixels.
        /// </summary>
        private int toolIdx, colorIdx = 2, width = 3;
        private bool outlineOn;
        private int outlineWidth = 2;
        private int outlineColorIdx;
        // 描边配色：黑 / 白 / 黄
        internal static readonly Color[] OUTLINE_COLORS = new Color[]
        {
            Color.FromArgb(18, 20, 24), Color.White, Color.FromArgb(255, 214, 64),
        };
        // 浮窗标题栏自定义颜色
        internal static readonly Color[] TB_BACKS = new Color[]
        {
            Color.FromArgb(250, 250, 251), Color.FromArgb(255, 255, 255), Color.FromArgb(239, 243, 248), Color.FromArgb(247, 243, 234),
            Color.FromArgb(227, 238, 255), Color.FromArgb(228, 244, 233), Color.FromArgb(244, 238, 250),
            Color.FromArgb(44, 49, 59), Color.FromArgb(24, 26, 32),
        };
        internal static readonly Color[] TB_LINES = new Color[]
        {
            Color.FromArgb(212, 215, 220), Color.FromArgb(150, 157, 168), Color.FromArgb(56, 62, 72),
            Color.FromArgb(38, 110, 220), Color.FromArgb(38, 158, 108), Color.FromArgb(226, 74, 74),
            Color.FromArgb(202, 162, 40), Color.FromArgb(140, 96, 202),
        };
        /// <summary>
        /// Indexes into TB_BACKS and TB_LINES, starting at the second background and the first line
        /// color.
        /// </summary>
        private int tbBackIdx = 1, tbLineIdx = 0;
        internal int OutlineColorIndex
        {
            get { return outlineColorIdx; }
            // Clamps to a valid OUTLINE_COLORS index, so -1 becomes 0 and 99 becomes 2. An
            // unchanged value returns early; otherwise the choice is saved and the layer marked
            // for redraw.
            set { int v = Math.Max(0, Math.Min(OUTLINE_COLORS.Length - 1, value)); if (outlineColorIdx == v) return; outlineColorIdx = v; SaveShortcuts(); dirty = true; }
        }
        internal Color OutlineColor { get { return OUTLINE_COLORS[outlineColorIdx]; } }
        internal Color[] OutlineColors { get { return OUTLINE_COLORS; } }
        internal int OutlineWidth
        {
            get { return outlineWidth; }
            // Clamped to 1..8, the same range LoadShortcuts applies to outlineWidth=, so a saved
            // value loads back unchanged.
            set { int v = Math.Max(1, Math.Min(8, value)); if (outlineWidth == v) return; outlineWidth = v; SaveShortcuts(); dirty = true; }
        }
        internal int ToolbarBackIndex
        {
            get { return tbBackIdx; }
            set
            {
                // Clamped like the other index setters; it saves and repaints the toolbar but
                // leaves dirty alone, since the drawing layer does not use these colors.
                int v = Math.Max(0, Math.Min(TB_BACKS.Length - 1, value));
                if (tbBackIdx == v) return;
                tbBackIdx = v; SaveShortcuts();
                if (Toolbar != null) Toolbar.RefreshToolbar();
            }
        }
        internal int ToolbarLineIndex
        {
            get { return tbLineIdx; }
            set
            {
                int v = Math.Max(0, Math.Min(TB_LINES.Length - 1, value));
                if (tbLineIdx == v) return;
                tbLineIdx = v; SaveShortcuts();
                if (Toolbar != null) Toolbar.RefreshToolbar();
            }
        }
        internal Color ToolbarBack { get { return TB_BACKS[tbBackIdx]; } }
        internal Color ToolbarLine { get { return TB_LINES[tbLineIdx]; } }
        internal Color[] ToolbarBacks { get { return TB_BACKS; } }
        internal Color[] ToolbarLines { get { return TB_LINES; } }
        /// <summary>
        /// For TB_BACKS[7] (44,49,59), Lum gives about 0.19, below 0.55, so that background counts
        /// as dark; white gives 1.0 and counts as light.
        /// </summary>
        internal bool ToolbarDark { get { return Lum(ToolbarBack) < 0.55f; } }
        /// <summary>
        /// Weighted sum of R, G and B using the common 0.299/0.587/0.114 luma weights, scaled to
        /// 0..1.
        /// </summary>
        internal static float Lum(Color c) { return (0.299f * c.R + 0.587f * c.G + 0.114f * c.B) / 255f; }
        internal bool LayerVisible { get { return formVisible; } }
        internal Color[] Palette { get { return PALETTE; } }
        internal List<Shortcut> Shortcuts { get { return shortcuts; } }
        /// <summary>
        /// While true, Tick ignores drawing clicks and ESC, HandleShortcuts runs nothing, and
        /// WndProc drops WM_HOTKEY. Key edges are still consumed, so lifting the block does not
        /// replay presses made during it.
        /// </summary>
        internal bool InputBlocked
        {
            get { return inputBlocked; }
            set { inputBlocked = value; }
        }

        // 绘制状态
        private bool dragMoved;
        /// <summary>
        /// Screen point of the current press; OnDragTo measures its 5 px jitter threshold from
        /// here.
        /// </summary>
        private Point downPt = Point.Empty;
        /// <summary>
        /// Stroke being dragged out by free or a shape tool; RenderLayer draws it as a preview, but
        /// it joins strokes only on release.
        /// </summary>
        private Stroke dragStroke;
        /// <summary>
        /// The open poly stroke that later presses append to; null when no chain is in progress.
        /// </summary>
        private Stroke chainStroke;
        /// <summary>
        /// When set, RenderLayer draws a dashed preview from the anchor, or from the chain's last
        /// point, to the cursor, and the next click with a shape tool completes a two-point shape.
        /// </summary>
        private bool hasAnchor;
        private Point anchorPt = Point.Empty;
        private Point cursorPt = Point.Empty;
        /// <summary>
        /// Starts at int.MinValue so the first Tick always sees the cursor as moved.
        /// </summary>
        private Point lastCursor = new Point(int.MinValue, int.MinValue);

        // 上一次的左/右键状态
        private bool prevL;
        private bool prevR;

        // 双击检测
        private int lastClickMs;
        private Point lastClickPt = Point.Empty;

        // 图层
        private Bitmap drawBitmap;        // Format32bppPArgb, 给 UpdateLayeredWindow 用
        /// <summary>
        /// Set by any change to what is drawn; Tick calls RenderLayer only when it is set and
        /// clears it afterwards.
        /// </summary>
        private bool dirty = true;
        // 分层窗口资源
        private IntPtr layerDc = IntPtr.Zero;
        /// <summary>
        /// Memory DC, DIB section and pixel pointer that UpdateLayeredWindow reads from;
        /// RenderLayer creates them on first use and recreates them whenever layerW or layerH
        /// differ from the form size.
        /// </summary>
        private IntPtr layerBmp = IntPtr.Zero;
        private IntPtr layerBits = IntPtr.Zero;
        private int layerW, layerH;
        /// <summary>
        /// Set on the first UpdateLayeredWindow failure so that logging and hiding happen only
        /// once.
        /// </summary>
        private bool ulwFailed;

        // 浮窗 bounds (命中区)
        internal Rectangle ToolbarBounds = Rectangle.Empty;
        /// <summary>
        /// Screen rectangles of the floating windows, compared with GetCursorPos each tick; while
        /// the cursor is inside any non-empty one, mouse buttons do not draw.
        /// </summary>
        internal Rectangle SettingsBounds = Rectangle.Empty;
        internal Rectangle PaletteBounds = Rectangle.Empty;
        internal IntPtr ToolbarHandle = IntPtr.Zero;
        internal ToolbarForm Toolbar;

        /// <summary>
        /// Indexes into TOOLS, whose order must match the indexes RunShortcut passes to
        /// SetToolIndex: 0 none, 1 free, 2 poly, 3 line, 4 arrow, 5 circle, 6 rect.
        /// </summary>
        internal string CurrentTool { get { return TOOLS[toolIdx]; } }
        internal Color CurrentColor { get { return PALETTE[colorIdx]; } }
        internal int ColorIndex { get { return colorIdx; } }
        internal int ToolIndex { get { return toolIdx; } }
        internal int PenWidth { get { return width; } }
        internal bool OutlineOn
        {   // 描边: 给所有笔画&指示器加一圈对比色，任何底色都看得清
            get { return outlineOn; }
            // Saves and redraws only when the value actually changes.
            set { if (outlineOn == value) return; outlineOn = value; SaveShortcuts(); dirty = true; }
        }

        public OverlayForm()
        {
            // UserPaint and Opaque together with the empty OnPaintBackground stop WinForms from
            // painting anything; every visible pixel comes from UpdateLayeredWindow.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            Text = "直播间画线";
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Bounds = SystemInformation.VirtualScreen;   // 虚拟桌面 (含多显示器)
            BackColor = Color.Black;
            TopMost = true;
            ShowInTaskbar = false;
            Cursor = Cursors.Default;

            // Defaults must exist before loading, because LoadShortcuts only overwrites shortcuts
            // it finds by id; ids absent from the file keep their defaults.
            BuildDefaultShortcuts();
            LoadShortcuts();

            timer = new System.Windows.Forms.Timer();
            timer.Interval = 12;
            timer.Tick += Tick;
            timer.Start();
        }

        private void BuildDefaultShortcuts()
        {   // 不给切工具用裸字母键: 游戏/直播里那样会被输入框截胡
            // Clears first so ResetShortcuts can reuse it; undo starts unbound (Keys.None), so it
            // is neither polled nor registered until the user binds it.
            shortcuts.Clear();
            shortcuts.Add(new Shortcut("none",   "鼠标（不画）", Keys.F1));
            shortcuts.Add(new Shortcut("free",   "自由画",       Keys.F2));
            shortcuts.Add(new Shortcut("poly",   "连续直画",     Keys.F3));
            shortcuts.Add(new Shortcut("line",   "单直画线",     Keys.F4));
            shortcuts.Add(new Shortcut("arrow",  "箭头线",       Keys.F5));
            shortcuts.Add(new Shortcut("circle", "圆",          Keys.F6));
            shortcuts.Add(new Shortcut("rect",   "方框",         Keys.F7));
            shortcuts.Add(new Shortcut("color",  "换颜色",       Keys.F8));
            shortcuts.Add(new Shortcut("width",  "细 / 粗",      Keys.F9));
            shortcuts.Add(new Shortcut("undo",   "撤销",         Keys.None));
        }

        /// <summary>
        /// Linear search by exact, case-sensitive id; returns null for ids with no shortcut, such
        /// as lang from the settings file.
        /// </summary>
        internal Shortcut FindShortcut(string id)
        {
            for (int i = 0; i < shortcuts.Count; i++)
                if (shortcuts[i].Id == id) return shortcuts[i];
            return null;
        }

        /// <summary>
        /// If another shortcut already has exactly this key and modifiers, the two swap: the other
        /// receives this shortcut's previous combination. For example, binding color to F2 while
        /// free holds F2 leaves color on F2 and free on F8. Only the first holder is swapped;
        /// Keys.None and unknown ids change nothing. The result is saved and hotkeys are
        /// re-registered.
        /// </summary>
        internal void BindShortcut(string id, Keys key, bool ctrl, bool shift, bool alt)
        {
            Shortcut sc = FindShortcut(id);
            if (sc == null || key == Keys.None) return;
            for (int i = 0; i < shortcuts.Count; i++)   // 占用的组合让出来
            {
                Shortcut o = shortcuts[i];
                if (o == sc) continue;
                if (o.Key == key && o.Ctrl == ctrl && o.Shift == shift && o.Alt == alt)
                {
                    o.Key = sc.Key; o.Ctrl = sc.Ctrl; o.Shift = sc.Shift; o.Alt = sc.Alt;
                    break;
                }
            }
            sc.Key = key; sc.Ctrl = ctrl; sc.Shift = shift; sc.Alt = alt;
            SaveShortcuts();
            ApplyHotkeys();
        }

        internal void ResetShortcuts()
        {
            BuildDefaultShortcuts();
            SaveShortcuts();
            ApplyHotkeys();
        }

        private static string ShortcutPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "shortcuts.ini"); }
        }

        /// <summary>
        /// Rewrites the whole file each time: settings lines first, then one id=value line per
        /// shortcut in list order. The value is Ctrl+, Shift+ and Alt+ in that order plus the key's
        /// enum name, e.g. color=Ctrl+Shift+F8, or empty for an unbound key. Any I/O error is
        /// swallowed, so settings are simply not kept when the file cannot be written.
        /// </summary>
        internal void SaveShortcuts()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("# 直播间画线工具 快捷键配置（删掉本文件即恢复默认）");
                sb.AppendLine("exclusive=" + (exclusiveHotkeys ? "1" : "0"));
                sb.AppendLine("outline=" + (outlineOn ? "1" : "0"));
                sb.AppendLine("outlineWidth=" + outlineWidth);
                sb.AppendLine("outlineColor=" + outlineColorIdx);
                sb.AppendLine("tbBack=" + tbBackIdx);
                sb.AppendLine("tbLine=" + tbLineIdx);
                sb.AppendLine("lang=" + Lang.Code);
                for (int i = 0; i < shortcuts.Count; i++)
                {
                    Shortcut sc = shortcuts[i];
                    string v = "";
                    if (sc.Key != Keys.None)
                    {
                        if (sc.Ctrl) v += "Ctrl+";
                        if (sc.Shift) v += "Shift+";
                        if (sc.Alt) v += "Alt+";
                        v += sc.Key.ToString();
                    }
                    sb.AppendLine(sc.Id + "=" + v);
                }
                File.WriteAllText(ShortcutPath, sb.ToString(), Encoding.UTF8);
            }
            catch { }
        }

        /// <summary>
        /// Static so it can run before other setup; returns the first lang= value, lowercased, when
        /// it is one of Lang.Codes, and otherwise the fallback, including when the file is missing
        /// or unreadable.
        /// </summary>
        private static string ReadLangSetting(string fallback)
        {   // 启动前就读 lang=，避免先渲染成默认语言再闪一下
            try
            {
                if (!File.Exists(ShortcutPath)) return fallback;
                foreach (string line in File.ReadAllLines(ShortcutPath))
                {
                    string t = line.Trim();
                    if (t.Length == 0 || t[0] == '#' || t[0] == ';') continue;
                    int eq = t.IndexOf('=');
                    if (eq > 0 && string.Equals(t.Substring(0, eq).Trim(), "lang", StringComparison.OrdinalIgnoreCase))
                    {
                        string code = t.Substring(eq + 1).Trim().ToLowerInvariant();
                        for (int i = 0; i < Lang.Codes.Length; i++) if (Lang.Codes[i] == code) return code;
                        break;
                    }
                }
            }
            catch { }
            return fallback;
        }

        internal void LoadShortcuts()
        {
            // Language is set before the file-existence check, so the detected language still
            // applies when there is no settings file.
            Lang.Set(ReadLangSetting(Lang.Detect()));
            try
            {
                if (!File.Exists(ShortcutPath)) return;
                string[] lines = File.ReadAllLines(ShortcutPath);
                for (int li = 0; li < lines.Length; li++)
                {
                    string line = lines[li].Trim();
                    // Blank lines and lines starting with # or ; are comments; a line with no = or
                    // starting with = is skipped.
                    if (line.Length == 0 || line[0] == '#' || line[0] == ';') continue;
                    int eq = line.IndexOf('=');
                    if (eq <= 0) continue;
                    string id = line.Substring(0, eq).Trim();
                    // Setting keys match case-insensitively, and numeric ones are clamped to the
                    // same ranges as their property setters. Fields are written directly, so
                    // loading never triggers a save. A non-numeric value keeps the current value.
                    if (string.Equals(id, "exclusive", StringComparison.OrdinalIgnoreCase))
                    {
                        // Any value other than exactly 0 turns the option on, so a blank
                        // exclusive= means on.
                        exclusiveHotkeys = line.Substring(eq + 1).Trim() != "0";
                        continue;
                    }
                    if (string.Equals(id, "outline", StringComparison.OrdinalIgnoreCase))
                    {
                        outlineOn = line.Substring(eq + 1).Trim() != "0";
                        continue;
                    }
                    if (string.Equals(id, "outlineWidth", StringComparison.OrdinalIgnoreCase))
                    {
                        int oi;
                        if (int.TryParse(line.Substring(eq + 1).Trim(), out oi))
                            outlineWidth = Math.Max(1, Math.Min(8, oi));
                        continue;
                    }
                    if (string.Equals(id, "outlineColor", StringComparison.OrdinalIgnoreCase))
                    {
                        int ci;
                        if (int.TryParse(line.Substring(eq + 1).Trim(), out ci))
                            outlineColorIdx = Math.Max(0, Math.Min(OUTLINE_COLORS.Length - 1, ci));
                        continue;
                    }
                    if (string.Equals(id, "tbBack", StringComparison.OrdinalIgnoreCase))
                    {
                        int ti;
                        if (int.TryParse(line.Substring(eq + 1).Trim(), out ti))
                            tbBackIdx = Math.Max(0, Math.Min(TB_BACKS.Length - 1, ti));
                        continue;
                    }
                    if (string.Equals(id, "tbLine", StringComparison.OrdinalIgnoreCase))
                    {
                        int ti;
                        if (int.TryParse(line.Substring(eq + 1).Trim(), out ti))
                            tbLineIdx = Math.Max(0, Math.Min(TB_LINES.Length - 1, ti));
                        continue;
                    }
                    // Remaining keys are treated as shortcut ids; lang= and unknown ids find no
                    // shortcut and are skipped. A value that fails to parse, including an empty
                    // one, keeps the default binding.
                    Shortcut sc = FindShortcut(id);
                    if (sc == null) continue;
                    Keys k; bool c, s, a;
                    if (ParseKeyString(line.Substring(eq + 1), out k, out c, out s, out a))
                    {
                        sc.Key = k; sc.Ctrl = c; sc.Shift = s; sc.Alt = a;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Splits on +, treats Ctrl or Control, Shift and Alt as modifiers regardless of case, and
        /// takes the last other part as the main key for KeyNames.Parse. Ctrl+Shift+F5 gives F5
        /// with ctrl and shift set. Empty text or Ctrl+ alone returns false with Keys.None.
        /// </summary>
        internal static bool ParseKeyString(string text, out Keys key, out bool ctrl, out bool shift, out bool alt)
        {
            key = Keys.None; ctrl = shift = alt = false;
            if (string.IsNullOrEmpty(text)) return false;
            string[] parts = text.Split('+');
            string main = "";
            for (int i = 0; i < parts.Length; i++)
            {
                string p = parts[i].Trim();
                if (p.Length == 0) continue;
                if (string.Equals(p, "Ctrl", StringComparison.OrdinalIgnoreCase)
                 || string.Equals(p, "Control", StringComparison.OrdinalIgnoreCase)) ctrl = true;
                else if (string.Equals(p, "Shift", StringComparison.OrdinalIgnoreCase)) shift = true;
                else if (string.Equals(p, "Alt", StringComparison.OrdinalIgnoreCase)) alt = true;
                else main = p;
            }
            if (main.Length == 0) return false;
            key = KeyNames.Parse(main);
            return key != Keys.None;
        }

        /// <summary>
        /// Read at handle creation and again by UpdateStyles. The layered style is required for
        /// UpdateLayeredWindow, no-activate keeps clicks from taking focus from the window
        /// underneath, and tool-window keeps the layer out of the taskbar and Alt+Tab.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_LAYERED | WS_EX_NOACTIVATE | WS_EX_TOOLWINDOW; // WS_EX_TRANSPARENT 由 SetPassthrough 动态切换
                if (passthrough) cp.ExStyle |= WS_EX_TRANSPARENT;
                return cp;
            }
        }
        /// <summary>
        /// Left empty so no background is painted over the layered content.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) { }
        protected override void OnHandleCreated(EventArgs e)
        {   // 只挂鼠标&键盘, 不挂任何钩子
            base.OnHandleCreated(e);
            // Renders as soon as the handle exists so the layer has content before the first tick;
            // hotkeys are registered here because ApplyHotkeys returns early until a handle
            // exists.
            try { RenderLayer(); } catch { }   // 首帧绘制
            ApplyHotkeys();
        }
        protected override void WndProc(ref Message m)
        {
            // wParam carries the id given to RegisterHotKey. Ids not in hotkeyMap, and every id
            // while input is blocked, are consumed without running anything, and WM_HOTKEY never
            // reaches base.WndProc.
            if (m.Msg == WM_HOTKEY)
            {
                string id;
                if (hotkeyMap.TryGetValue(m.WParam.ToInt32(), out id) && !InputBlocked)
                    RunShortcut(id);
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// 独占模式下用 RegisterHotKey 注册全局快捷键（不挂键盘钩子）；
        /// 无修饰键的只允许 F1~F24，其余跳过。
        /// </summary>
        internal void ApplyHotkeys()
        {
            if (!IsHandleCreated) return;
            try
            {
                // Unregisters and clears everything first, so repeated calls never leave stale
                // registrations behind; with exclusive mode off, nothing is registered again.
                foreach (KeyValuePair<int, string> old in hotkeyMap) UnregisterHotKey(Handle, old.Key);
                hotkeyMap.Clear();
                hotkeyActive.Clear();
                hotkeyFailed.Clear();
                hotkeySkipped.Clear();
                if (!exclusiveHotkeys) return;
                // Ids follow list position (first shortcut 1, tenth 10) and are advanced for
                // unbound and skipped shortcuts too, so an id always means the same list slot.
                // MOD_NOREPEAT stops a held key from firing repeatedly.
                int next = 1;
                for (int i = 0; i < shortcuts.Count; i++)
                {
                    Shortcut sc = shortcuts[i];
                    if (sc.Key == Keys.None) { next++; continue; }
                    if (!IsExclusiveSafe(sc)) { hotkeySkipped.Add(sc.Name); next++; continue; }
                    int mods = MOD_NOREPEAT;
                    if (sc.Ctrl) mods |= MOD_CONTROL;
                    if (sc.Shift) mods |= MOD_SHIFT;
                    if (sc.Alt) mods |= MOD_ALT;
                    if (RegisterHotKey(Handle, next, mods, (int)sc.Key)) { hotkeyMap[next] = sc.Id; hotkeyActive.Add(sc.Id); }
                    else hotkeyFailed.Add(sc.Name);
                    next++;
                }
                Dbg.Log("hotkeys registered " + hotkeyActive.Count + "/" + shortcuts.Count);
            }
            catch { }
        }

        /// <summary>
        /// A combination with any modifier may be registered; a bare key only if it is F1 to F24,
        /// so a bare letter stays with polling and still reaches other applications.
        /// </summary>
        private static bool IsExclusiveSafe(Shortcut sc)
        {
            if (sc.Ctrl || sc.Shift || sc.Alt) return true;
            return sc.Key >= Keys.F1 && sc.Key <= Keys.F24;   // 裸 F1~F24
        }
        /// <summary>
        /// Unregisters every global hotkey without rebuilding; while hotkeyActive is empty, polling
        /// skips no shortcut until ApplyHotkeys runs again. The failed and skipped lists are left
        /// as they are.
        /// </summary>
        internal void SuspendHotkeys()   // 快捷键录入期间让出按键
        {
            try { foreach (KeyValuePair<int, string> old in hotkeyMap) UnregisterHotKey(Handle, old.Key); }
            catch { }
            hotkeyMap.Clear(); hotkeyActive.Clear();
        }
        internal bool ExclusiveHotkeys
        {   // 独占快捷键: 注册后连输入框里也不下传
            get { return exclusiveHotkeys; }
            // Re-registers before saving so the change takes effect immediately; setting the
            // current value does nothing.
            set { if (exclusiveHotkeys == value) return; exclusiveHotkeys = value; ApplyHotkeys(); SaveShortcuts(); }
        }
        internal List<string> HotkeyFailed { get { return hotkeyFailed; } }
        internal List<string> HotkeySkipped { get { return hotkeySkipped; } }
        internal int HotkeyActiveCount { get { return hotkeyActive.Count; } }

        /// <summary>
        /// UpdateStyles re-reads CreateParams, which adds or drops WS_EX_TRANSPARENT according to
        /// the new value. Before the handle exists only the flag changes, and CreateParams picks it
        /// up at creation.
        /// </summary>
        private void SetPassthrough(bool on)
        {   // 鼠标透传 => 点击直接落到下面窗口
            if (passthrough == on) return;
            passthrough = on;
            if (!IsHandleCreated) return;
            try { UpdateStyles(); Cursor = on ? Cursors.Default : Cursors.Cross; } catch { }
        }

        // ---------------- 输入轮询(托管里): 无 LL hook ----------------
        private static bool Down(int vk) { return (GetAsyncKeyState(vk) & 0x8000) != 0; }
        /// <summary>
        /// Example: with ESC held for three ticks, this returns true on the first tick and false on
        /// the next two, because prevKeys then holds true; releasing and pressing again gives true
        /// once more.
        /// </summary>
        private bool Pressed(int vk)   // 边沿: 本次为 down、上次未 down; 同一轮再问同一键得同一结果
        {
            bool edge;
            if (tickEdges.TryGetValue(vk, out edge)) return edge;
            bool cur = Down(vk);
            bool prev; prevKeys.TryGetValue(vk, out prev);
            prevKeys[vk] = cur;
            return tickEdges[vk] = cur && !prev;
        }

        /// <summary>
        /// Order matters. Edges are reset before any Pressed call. Shortcuts and ESC run before
        /// mouse handling, so a tool changed in this tick already applies to a press in the same
        /// tick. prevL and prevR are stored after handling, so the next tick compares against this
        /// one.
        /// </summary>
        private void Tick(object sender, EventArgs e)
        {   // 纯托管 UpdateLayeredWindow + async keys, 无 LL hook
            try
            {
                tickEdges.Clear();
                HandleShortcuts();

                if (Pressed(KEY_ESC) && !InputBlocked) ClearAll();     // ESC 全部清空
                if (Pressed(KEY_SNAP)) SaveSnap();            // F12 = 图层实际帧 → temp\overlay_snap.bmp

                Point cur;
                GetCursorPos(out cur);
                cursorPt = cur;

                // Bounds are in screen coordinates, like GetCursorPos; an empty rectangle is never
                // hit.
                bool inToolbar = !ToolbarBounds.IsEmpty && ToolbarBounds.Contains(cur);
                bool inSettings = !SettingsBounds.IsEmpty && SettingsBounds.Contains(cur);
                bool inPalette = !PaletteBounds.IsEmpty && PaletteBounds.Contains(cur);
                bool onToolbar = inToolbar || inSettings || inPalette;

                bool lDown = Down(VK_LBUTTON), rDown = Down(VK_RBUTTON);
                // Transitions become strokes only in draw mode, with the layer shown and the
                // cursor off the floating windows. States are still recorded below, so a button
                // already held when drawing becomes possible gives no press, and OnDragTo ignores
                // it because no dragStroke exists.
                if (drawMode && formVisible && !onToolbar && !InputBlocked)
                {
                    if (lDown && !prevL) OnPress(cur);
                    else if (lDown && prevL) OnDragTo(cur);
                    else if (!lDown && prevL) OnRelease(cur);
                    if (rDown && !prevR) OnRightClick();
                }

                // Only cursor movement during a drag or an anchor preview needs a redraw; other
                // movement leaves dirty unchanged.
                if (cursorPt != lastCursor)        // 鼠标动了 → 拖着画线 / 锚点预览 重绘
                {
                    lastCursor = cursorPt;
                    if (dragStroke != null || hasAnchor) dirty = true;
                }

                prevL = lDown;
                prevR = rDown;

                if (dirty)
                {
                    RenderLayer();
                    dirty = false;
                }
            }
            catch (Exception ex)
            {
                // WriteAllText replaces the file, so only the latest exception is kept; the rest
                // of this tick is skipped and the timer keeps running.
                try
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "error.log");
                    File.WriteAllText(path, ex.ToString(), Encoding.UTF8);   // 直接写盘，工具栏没起来也能查日志
                }
                catch { }
            }
        }

        /// <summary>
        /// Pressed is evaluated before the other tests, so every bound key's edge state is updated
        /// each tick even while blocked or globally registered. Modifiers must match exactly: F2
        /// bound without modifiers does not fire on Ctrl+F2.
        /// </summary>
        private void HandleShortcuts()
        {
            bool ctrl = Down(VK_CONTROL), shift = Down(VK_SHIFT), alt = Down(VK_MENU);
            for (int i = 0; i < shortcuts.Count; i++)
            {
                Shortcut sc = shortcuts[i];
                if (sc.Key == Keys.None) continue;
                if (!Pressed((int)sc.Key) || InputBlocked || hotkeyActive.Contains(sc.Id)) continue;
                if (sc.Ctrl != ctrl) continue;
                if (sc.Shift != shift) continue;
                if (sc.Alt != alt) continue;
                RunShortcut(sc.Id);
            }
        }

        /// <summary>
        /// Shared by polling and WM_HOTKEY. Tool ids map to SetToolIndex in TOOLS order; an unknown
        /// id changes nothing but still refreshes the toolbar.
        /// </summary>
        private void RunShortcut(string id)
        {
            if (Toolbar != null && !Toolbar.IsDisposed) Toolbar.RestoreIfMinimized();
            switch (id)
            {
                case "none": SetToolIndex(0); break;
                case "free": SetToolIndex(1); break;
                case "poly": SetToolIndex(2); break;
                case "line": SetToolIndex(3); break;
                case "arrow": SetToolIndex(4); break;
                case "circle": SetToolIndex(5); break;
                case "rect": SetToolIndex(6); break;
                case "color": CycleColor(); break;
                case "width": ToggleWidth(); break;
                case "undo": Undo(); break;
            }
            RefreshToolbar();
        }
        private void RefreshToolbar()
        {
            if (Toolbar != null && !Toolbar.IsDisposed) Toolbar.RefreshToolbar();
        }

        /// <summary>
        /// Locking with Format32bppArgb has GDI+ convert the premultiplied pixels to straight
        /// alpha. Rows are copied one at a time because Stride may exceed w*4, leaving px tightly
        /// packed.
        /// </summary>
        private void SaveSnap()
        {   // 调试: 图层实际合成帧 drawBitmap → BGRA top-down BMP
            try
            {
                if (drawBitmap == null) return;
                int w = drawBitmap.Width, h = drawBitmap.Height;
                BitmapData bd = drawBitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                byte[] px = new byte[w * h * 4];
                try
                {
                    for (int y = 0; y < h; y++)
                        Marshal.Copy(new IntPtr(bd.Scan0.ToInt64() + y * bd.Stride), px, y * w * 4, w * 4);
                }
                finally { drawBitmap.UnlockBits(bd); }

                // 透明处合成到固定底色，方便看图（运行期仍是真透明）
                for (int i = 0; i < px.Length; i += 4)
                {
                    // Partly transparent pixels are blended per channel over a fixed backdrop as
                    // (c*a + backdrop*(255-a))/255: a channel of 200 with a=128 against 95 gives
                    // (25600 + 12065)/255 = 147. Opaque pixels are left unchanged.
                    int a = px[i + 3];
                    if (a == 255) continue;
                    int inv = 255 - a;
                    px[i]     = (byte)((px[i]     * a + 95 * inv) / 255);
                    px[i + 1] = (byte)((px[i + 1] * a + 120 * inv)/ 255);
                    px[i + 2] = (byte)((px[i + 2] * a + 90  * inv)/ 255);
                    px[i + 3] = 255;
                }
                // Falls back to the current directory when TEMP is not set.
                string path = Path.Combine(Environment.GetEnvironmentVariable("TEMP") ?? ".", "overlay_snap.bmp");
                using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    // Writes a 14-byte file header plus a 40-byte info header: total size at
                    // offset 2, pixel data start at 10, info size at 14, width at 18, negative
                    // height for top-down rows at 22, one plane at 26, 32 bits at 28. At 1920×1080
                    // the pixels take 8,294,400 bytes and fileSize is 8,294,454.
                    int fileSize = 54 + px.Length;
                    byte[] hdr = new byte[54];
                    hdr[0] = 0x42; hdr[1] = 0x4D;
                    BitConverter.GetBytes(fileSize).CopyTo(hdr, 2);
                    BitConverter.GetBytes(54).CopyTo(hdr, 10);
                    BitConverter.GetBytes(40).CopyTo(hdr, 14);
                    BitConverter.GetBytes(w).CopyTo(hdr, 18);
                    BitConverter.GetBytes(-h).CopyTo(hdr, 22);   // top-down
                    BitConverter.GetBytes((short)1).CopyTo(hdr, 26);
                    BitConverter.GetBytes((short)32).CopyTo(hdr, 28);
                    fs.Write(hdr, 0, 54);
                    fs.Write(px, 0, px.Length);
                }
                Dbg.Log("snap ok " + path + " strokes=" + strokes.Count);
            }
            catch (Exception e) { Dbg.Log("snap fail " + e.Message); }
        }

        // ---------------- 三种绘制模式 ----------------
        private static int Dist2(Point a, Point b)
        {
            // Squared distance, compared with squared thresholds to avoid a square root: 25 means
            // 5 px, 9 means 3 px, 4 means 2 px.
            int dx = a.X - b.X, dy = a.Y - b.Y;
            return dx * dx + dy * dy;
        }

        private static bool IsClickTool(string t)
        {
            // Tools for which a quick second press ends the chain or pending anchor instead of
            // starting a new shape; free is not one of them.
            return t == "poly" || t == "line" || t == "arrow" || t == "circle" || t == "rect";
        }

        private void OnPress(Point p)
        {
            // poly grows on each press and never uses dragStroke, so its release returns at once.
            // free and the shape tools start a dragStroke whose fate OnRelease decides. With line,
            // pressing and releasing at (100,100) without moving sets the anchor, and a later
            // click at (300,200) adds a two-point line; dragging produces the line directly.
            Dbg.Log("press " + p + " tool=" + CurrentTool + " drawMode=" + drawMode);
            downPt = p;
            dragMoved = false;
            // Both presses must be within 380 ms and within 8 px on each axis. lastClickMs is
            // reset to 0 afterwards, so a third quick press starts fresh rather than counting as
            // another double-click.
            int now = Environment.TickCount;
            // 双击检测 (阈值 380ms + 8 px)
            bool dbl = lastClickMs != 0 && (now - lastClickMs) <= 380
                       && Math.Abs(p.X - lastClickPt.X) <= 8 && Math.Abs(p.Y - lastClickPt.Y) <= 8;
            if (dbl && IsClickTool(CurrentTool))
            {
                FinishChain();
                lastClickMs = 0;
                return;
            }
            lastClickMs = now;
            lastClickPt = p;
            switch (CurrentTool)
            {
                // The first poly press creates the stroke and commits it at once, so it renders
                // and can be undone; later presses append. The anchor follows the newest point for
                // the dashed preview.
                case "poly":
                    if (chainStroke == null)
                    {
                        chainStroke = new Stroke("poly", CurrentColor, width, p);
                        lock (sync) strokes.Add(chainStroke);
                    }
                    else chainStroke.Points.Add(p);
                    hasAnchor = true; anchorPt = p;
                    break;
                case "free":
                    dragStroke = new Stroke("free", CurrentColor, width, p);
                    break;
                default:                              // 单直画线/箭头/圆/方框 -- 拖拽
                    dragStroke = new Stroke(CurrentTool, CurrentColor, width, p);
                    break;
            }
            dirty = true;
        }

        private void OnDragTo(Point p)
        {
            if (dragStroke == null) return;
            // Nothing is recorded until the pointer has moved 5 px from the press point; after
            // that the threshold no longer applies for this drag.
            if (!dragMoved && Dist2(p, downPt) < 25) return;   // 5px 阈值, 防抖
            dragMoved = true;
            // Freehand appends a point only when it is at least 2 px from the previous one; shape
            // tools keep exactly two points, the start and the latest cursor position.
            if (dragStroke.Tool == "free")
            {
                Point last = dragStroke.Points[dragStroke.Points.Count - 1];
                if (Dist2(last, p) >= 4) dragStroke.Points.Add(p);
            }
            else
            {
                if (dragStroke.Points.Count < 2) dragStroke.Points.Add(p);
                else dragStroke.Points[dragStroke.Points.Count - 1] = p;
            }
            dirty = true;
        }

        private void OnRelease(Point p)
        {
            if (dragStroke == null) return;
            // A real drag commits the stroke when its first and last points are at least 2 px
            // apart; a press without movement is handled as a click.
            if (dragMoved)
            {
                if (dragStroke.Tool == "free")
                {
                    if (dragStroke.Points.Count < 2) dragStroke.Points.Add(p);
                }
                else
                {
                    if (dragStroke.Points.Count < 2) dragStroke.Points.Add(p);
                    else dragStroke.Points[dragStroke.Points.Count - 1] = p;
                }
                if (Dist2(dragStroke.Points[0], dragStroke.Points[dragStroke.Points.Count - 1]) >= 4)
                    lock (sync) strokes.Add(dragStroke);
                dragStroke = null;
            }
            else
            {
                dragStroke = null;
                HandleClick(p);
            }
            dirty = true;
        }

        /// <summary>
        /// With free, a click leaves a single-point stroke that DrawShape renders as a dot. With
        /// shape tools, the first click sets the anchor and the second builds the shape from anchor
        /// to click; a second click within 2 px of the anchor only clears it.
        /// </summary>
        private void HandleClick(Point p)
        {
            if (CurrentTool == "free")
            {   // click-free = ink dot
                lock (sync) strokes.Add(new Stroke("free", CurrentColor, width, p));
                dirty = true;
                return;
            }
            if (!hasAnchor) { hasAnchor = true; anchorPt = p; dirty = true; return; }
            if (Dist2(anchorPt, p) >= 4)
            {
                Stroke st = new Stroke(CurrentTool, CurrentColor, width, anchorPt);
                st.Points.Add(p);
                lock (sync) strokes.Add(st);
            }
            hasAnchor = false;
            dirty = true;
        }

        private void OnRightClick()
        {
            // Right-click ends a poly chain and keeps what was drawn; with other tools it drops
            // the pending drag and anchor.
            if (CurrentTool == "poly") FinishChain();
            else CancelPending();
        }

        private void FinishChain()
        {
            // A chain holding only its first point would stay behind as a lone dot, so it is
            // removed; longer chains stay in strokes. Also drops any drag in progress and resets
            // double-click tracking.
            if (chainStroke != null && chainStroke.Points.Count < 2) lock (sync) strokes.Remove(chainStroke);
            chainStroke = null;
            hasAnchor = false;
            dragStroke = null;
            lastClickMs = 0;
            dirty = true;
        }

        private void CancelPending()
        {
            dragStroke = null;
            if (hasAnchor)
            {
                // With an anchor set and a chain of more than one point, the newest point is
                // removed; a one-point chain keeps its point.
                if (chainStroke != null && chainStroke.Points.Count > 1)
                    chainStroke.Points.RemoveAt(chainStroke.Points.Count - 1);
                hasAnchor = false;
            }
            dirty = true;
        }

        // ---------------- 渲染 ----------------
        private void RenderLayer()
        {   // 单一图层: 画进 drawBitmap -> UpdateLayeredWindow 直写 (带 alpha)
            // Sizes follow the form bounds; a zero-size form returns before any GDI resource is
            // touched.
            int w = this.Bounds.Width, h = this.Bounds.Height;
            if (w <= 0 || h <= 0) return;
            IntPtr screenDc = GetDC(IntPtr.Zero);
            // Resources are built on the first call and rebuilt only when the size changes. The
            // DIB section is top-down (negative height) and 32-bit, so its rows line up with
            // drawBitmap's rows in the copy below.
            if (layerDc == IntPtr.Zero || layerW != w || layerH != h)
            {
                if (layerDc != IntPtr.Zero) { SelectObject(layerDc, IntPtr.Zero); DeleteObject(layerBmp); DeleteDC(layerDc); }
                layerW = w; layerH = h;
                layerDc = CreateCompatibleDC(screenDc);
                BITMAPINFO bi = new BITMAPINFO();
                bi.bmiHeader.biSize = 40; bi.bmiHeader.biWidth = w; bi.bmiHeader.biHeight = -h;
                bi.bmiHeader.biPlanes = 1; bi.bmiHeader.biBitCount = 32; bi.bmiHeader.biCompression = 0;
                layerBmp = CreateDIBSection(layerDc, ref bi, 0, out layerBits, IntPtr.Zero, 0);
                SelectObject(layerDc, layerBmp);
                // Premultiplied ARGB, because UpdateLayeredWindow with per-pixel alpha expects
                // premultiplied pixels, so the bytes can be copied unchanged.
                drawBitmap = new Bitmap(w, h, PixelFormat.Format32bppPArgb);
            }

            using (Graphics g = Graphics.FromImage(drawBitmap))
            {
                // Cleared to fully transparent every frame, so every stroke is drawn again each
                // time.
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                // Stroke points are in screen coordinates; subtracting Left and Top, which are
                // negative when a monitor lies left of or above the primary, gives bitmap
                // coordinates.
                int ox = Left, oy = Top;
                lock (sync) foreach (Stroke st in strokes) DrawStroke(g, st, ox, oy);
                if (dragStroke != null) DrawStroke(g, dragStroke, ox, oy);
                if (hasAnchor)
                {
                    // The preview starts at the chain's last point when a chain exists, otherwise
                    // at the click anchor. It is drawn only when the cursor is more than 3 px
                    // away, in the current color at alpha 190, with a 6 px dot at its start.
                    Point fromRaw = anchorPt;
                    if (chainStroke != null && chainStroke.Points.Count > 0)
                        fromRaw = chainStroke.Points[chainStroke.Points.Count - 1];
                    Point from = new Point(fromRaw.X - ox, fromRaw.Y - oy);
                    Point to = new Point(cursorPt.X - ox, cursorPt.Y - oy);
                    if (Dist2(from, to) > 9)
                    {
                        using (Pen preview = new Pen(Color.FromArgb(190, CurrentColor), Math.Max(1, width)))
                        {
                            preview.DashStyle = DashStyle.Dash;
                            preview.StartCap = preview.EndCap = LineCap.Round;
                            g.DrawLine(preview, from, to);
                        }
                        using (SolidBrush b = new SolidBrush(Color.FromArgb(230, CurrentColor))) g.FillEllipse(b, from.X - 3, from.Y - 3, 6, 6);
                    }
                }
            }

            BitmapData data = drawBitmap.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, drawBitmap.PixelFormat);
            try
            {
                // Copies at most w*4 bytes per row through a managed buffer, reading at the
                // bitmap's Stride and writing at the DIB's packed w*4 row length.
                int rowBytes = Math.Min(Math.Abs(data.Stride), w * 4);
                byte[] row = new byte[rowBytes];
                for (int y = 0; y < h; y++)
                {
                    IntPtr src = new IntPtr(data.Scan0.ToInt64() + y * data.Stride);
                    Marshal.Copy(src, row, 0, rowBytes);
                    Marshal.Copy(row, 0, new IntPtr(layerBits.ToInt64() + y * w * 4), rowBytes);
                }
            } finally { drawBitmap.UnlockBits(data); }

            Point pos = new Point(this.Left, this.Top);
            Size sz = new Size(w, h);
            Point src0 = Point.Empty;
            // SourceConstantAlpha 255 leaves per-pixel alpha untouched; the window is placed at
            // Left and Top, so the layer covers exactly the form's bounds.
            BLENDFUNCTION blend = new BLENDFUNCTION { BlendOp = 0, BlendFlags = 0, SourceConstantAlpha = 255, AlphaFormat = 1 /* AC_SRC_ALPHA */ };
            bool ok = UpdateLayeredWindow(Handle, screenDc, ref pos, ref sz, layerDc, ref src0, 0, ref blend, ULW_ALPHA);
            ReleaseDC(IntPtr.Zero, screenDc);
            // On the first failure the error is logged and the form hidden; later failures are
            // silent.
            if (!ok && !ulwFailed)
            {
                ulwFailed = true;
                Dbg.Log("UpdateLayeredWindow failed " + Marshal.GetLastWin32Error());
                try { this.Visible = false; } catch { }
            }
        }

        /// <summary>
        /// Normalizes two corners given in any order: (50,80) and (10,20) give x 10, y 20, width
        /// 40, height 60.
        /// </summary>
        private static Rectangle MakeRect(Point a, Point b)
        {
            return new Rectangle(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y),
                                 Math.Abs(b.X - a.X), Math.Abs(b.Y - a.Y));
        }

        private void DrawArrow(Graphics g, Pen pen, Point a, Point b, int w)
        {
            g.DrawLine(pen, a, b);
            double ang = Math.Atan2(b.Y - a.Y, b.X - a.X);
            // Barbs are 14 px long or four times the width, whichever is larger (32 px at width
            // 8), each rotated 2.6 radians from the shaft direction so they point back from the
            // tip on either side.
            float hl = Math.Max(14, w * 4);
            for (int i = 0; i < 2; i++)
            {
                double off = ang + (i == 0 ? 2.6 : -2.6);
                g.DrawLine(pen, b.X, b.Y, (float)(b.X + hl * Math.Cos(off)), (float)(b.Y + hl * Math.Sin(off)));
            }
        }

        private void DrawStroke(Graphics g, Stroke st, int ox, int oy)
        {
            if (st.Points.Count == 0) return;
            Point[] pts = new Point[st.Points.Count];
            for (int i = 0; i < pts.Length; i++)
                pts[i] = new Point(st.Points[i].X - ox, st.Points[i].Y - oy);
            // 外层描边先画, 笔心色盖在上面 → 深底/浅底都清晰
            if (outlineOn && outlineWidth > 0)
            {
                // The outline pen is the stroke width plus outlineWidth on each side, e.g. 3 + 2*2
                // = 7, and is drawn first so the colored pen covers its middle.
                int ow = st.Width + outlineWidth * 2;
                using (Pen outline = new Pen(OutlineColor, ow))
                {
                    outline.StartCap = outline.EndCap = LineCap.Round;
                    outline.LineJoin = LineJoin.Round;
                    DrawShape(g, st, pts, outline, ow);
                }
            }
            using (Pen pen = new Pen(st.Color, st.Width))
            {
                pen.StartCap = pen.EndCap = LineCap.Round;
                pen.LineJoin = LineJoin.Round;
                DrawShape(g, st, pts, pen, st.Width);
            }
        }

        private void DrawShape(Graphics g, Stroke st, Point[] pts, Pen pen, int w)
        {
            switch (st.Tool)
            {
                case "free":
                    // A one-point free or poly stroke is a filled circle of diameter w centered on
                    // the point; with the outline pen, w is the wider outline width, so the dot
                    // gets a ring too.
                    if (pts.Length == 1)
                    {   // 单击无移动 → 实心墨点
                        using (SolidBrush b = new SolidBrush(pen.Color))
                            g.FillEllipse(b, pts[0].X - w / 2f, pts[0].Y - w / 2f, w, w);
                    }
                    else g.DrawLines(pen, pts);
                    break;
                case "line":
                    // line, arrow, circle and rect use only the first and last points; circle
                    // draws the ellipse inscribed in their bounding rectangle.
                    if (pts.Length >= 2) g.DrawLine(pen, pts[0], pts[pts.Length - 1]);
                    break;
                case "poly":
                    if (pts.Length == 1)
                    {
                        using (SolidBrush b = new SolidBrush(pen.Color))
                            g.FillEllipse(b, pts[0].X - w / 2f, pts[0].Y - w / 2f, w, w);
                    }
                    else if (pts.Length >= 2) g.DrawLines(pen, pts);
                    break;
                case "arrow":
                    if (pts.Length >= 2) DrawArrow(g, pen, pts[0], pts[pts.Length - 1], w);
                    break;
                case "circle":
                    if (pts.Length >= 2) g.DrawEllipse(pen, MakeRect(pts[0], pts[pts.Length - 1]));
                    break;
                case "rect":
                    if (pts.Length >= 2) g.DrawRectangle(pen, MakeRect(pts[0], pts[pts.Length - 1]));
                    break;
            }
        }

        // ---------------- 运行时操作 ----------------
        internal void ToggleDraw()
        {
            // Turning draw mode on with tool none switches to free first and shows a hidden layer;
            // turning it off ends any chain and restores click-through.
            if (!drawMode && TOOLS[toolIdx] == "none") toolIdx = 1;   // 开启绘制模式时必须落到已知工具
            drawMode = !drawMode;
            if (drawMode && !formVisible) ToggleVisible();
            if (!drawMode) FinishChain();
            SetPassthrough(!drawMode);
            dirty = true;
        }
        internal void EnterDrawMode()
        {
            // Always shows the layer. With tool none it leaves draw mode, acting as the mouse-only
            // mode; otherwise it turns draw mode on and disables passthrough.
            if (!formVisible) { formVisible = true; Visible = true; }
            if (TOOLS[toolIdx] == "none")
            {
                if (drawMode) FinishChain();
                drawMode = false;
                SetPassthrough(true);
                Cursor = Cursors.Default;
                dirty = true;
                return;
            }
            if (!drawMode) { drawMode = true; SetPassthrough(false); }
            dirty = true;
        }
        internal bool DrawMode { get { return drawMode; } }
        internal void ToggleVisible()
        {
            formVisible = !formVisible;
            Visible = formVisible;
            dirty = true;
        }
        internal void HideForTray()
        {
            // 收起时结束未完成的连线并隐藏图层
            FinishChain();
            // Sets Visible directly and leaves dirty unchanged; nothing is rendered while hidden.
            formVisible = false;
            Visible = false;
        }
        internal void RestoreFromTray()
        {
            formVisible = true;
            Visible = true;
            // 同步重绘一次，避免旧画面闪出来
            if (IsHandleCreated) RenderLayer();
            dirty = true;
        }
        internal void ClearAll()
        {
            FinishChain();
            lock (sync) strokes.Clear();
            dirty = true;
        }
        internal void Undo()
        {
            // Removes the newest stroke; if that is the open chain, chainStroke is dropped so the
            // next poly press starts a new stroke. Clearing hasAnchor hides any preview, and with
            // no strokes only the anchor is cleared.
            lock (sync)
            {
                if (strokes.Count > 0)
                {
                    if (chainStroke != null && strokes[strokes.Count - 1] == chainStroke)
                        chainStroke = null;
                    strokes.RemoveAt(strokes.Count - 1);
                }
            }
            hasAnchor = false;
            dirty = true;
        }
        internal void CycleColor()
        {
            // Wraps from the last palette entry back to the first.
            colorIdx = (colorIdx + 1) % PALETTE.Length;
            dirty = true;
        }
        internal void CycleTool()
        {
            // Wraps through all seven tools, including none, but unlike SetToolIndex leaves draw
            // mode unchanged.
            toolIdx = (toolIdx + 1) % TOOLS.Length;
            FinishChain();
            dirty = true;
        }
        internal void SetColorIndex(int i)
        {
            if (i >= 0 && i < PALETTE.Length) { colorIdx = i; dirty = true; }
        }

        internal void SetToolIndex(int i)
        {
            // Out-of-range indexes are ignored. A tool change ends any chain. EnterDrawMode then
            // runs even for the same tool, so picking a drawing tool always enables drawing and
            // picking none (0) always disables it.
            if (i < 0 || i >= TOOLS.Length) return;
            if (i != toolIdx) { toolIdx = i; FinishChain(); dirty = true; }
            EnterDrawMode();
        }

        internal void ChangeWidth(int delta)
        {
            // Clamped to MIN_WIDTH..MAX_WIDTH: width 29 with delta +2 gives 30.
            width = Math.Max(MIN_WIDTH, Math.Min(MAX_WIDTH, width + delta));
            dirty = true;
        }

        internal void ToggleWidth()
        {
            // Switches between thin and thick: any width up to 5 becomes 8 and anything larger
            // becomes 3, so 4 goes to 8 and 12 goes to 3.
            width = width <= 5 ? 8 : 3;
            dirty = true;
        }

        internal void Quit()
        {
            // Ends the application's message loops, not just this form.
            Application.Exit();
        }
    }
}
