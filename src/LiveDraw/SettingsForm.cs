using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LiveDraw
{
    // 画线设置: 语言 + 默认 / 工具栏 / 快捷键 / 使用说明 / 版本更新. 改动立即生效, 由画布的 setter 存进 shortcuts.ini.
    internal class SettingsForm : Form
    {
        private static SettingsForm open;
        private static readonly string[] TOOL_NAMES = { "鼠标", "自由", "连续", "单直", "箭头", "圆", "方框" };

        private readonly OverlayForm overlay;
        private readonly List<Action> syncs = new List<Action>();   // 每个控件从画布状态刷新自己
        private readonly Timer unblock = new Timer();
        internal TabControl Tabs;
        internal Label Status;
        private string recording;   // 正在录的快捷键 Id
        private bool building;      // 重建控件时旧控件的值变化不算用户操作

        internal static SettingsForm Current { get { return open != null && !open.IsDisposed ? open : null; } }

        internal static void ShowFor(OverlayForm overlay)
        {
            if (Current == null) { open = new SettingsForm(overlay); open.Show(); }
            open.BringToFront();
            open.Activate();
        }

        internal static void BringOpenToFront()
        {
            if (Current != null && open.Visible) open.BringToFront();
        }

        private SettingsForm(OverlayForm overlay)
        {
            this.overlay = overlay;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ShowInTaskbar = false;
            ClientSize = new Size(560, 600);
            unblock.Interval = 200;   // 录完的键松开前不让画布把它当快捷键
            unblock.Tick += delegate { unblock.Stop(); overlay.InputBlocked = false; };
            Build();
        }

        private void Build()
        {
            int tab = Tabs != null ? Tabs.SelectedIndex : 0;
            building = true;
            SuspendLayout();
            Control[] old = new Control[Controls.Count];
            Controls.CopyTo(old, 0);
            Controls.Clear();
            foreach (Control c in old) c.Dispose();
            syncs.Clear();
            Font = UiFont.Get(9f);
            Text = Lang.T("画线设置");

            Controls.Add(MakeLabel("语言", 16, 16));
            ComboBox lang = new ComboBox();
            lang.DropDownStyle = ComboBoxStyle.DropDownList;
            lang.Items.AddRange(Lang.Names);
            lang.SelectedIndex = Lang.Index;
            lang.SetBounds(90, 12, 170, 24);
            lang.SelectedIndexChanged += delegate { SetLanguage(Lang.Codes[lang.SelectedIndex]); };
            Controls.Add(lang);

            Tabs = new TabControl();
            Tabs.SetBounds(12, 46, 536, 500);
            Tabs.TabPages.Add(BuildDefaultTab());
            Tabs.TabPages.Add(BuildToolbarTab());
            Tabs.TabPages.Add(BuildHotkeyTab());
            Tabs.TabPages.Add(BuildHelpTab());
            Tabs.TabPages.Add(BuildAboutTab());
            Tabs.SelectedIndex = tab;
            Controls.Add(Tabs);

            Button done = new Button();
            done.Text = Lang.T("完成");
            done.SetBounds(448, 558, 100, 30);
            done.Click += delegate { Close(); };
            Controls.Add(done);
            ResumeLayout();
            building = false;
            Sync();
        }

        internal void SetLanguage(string code)
        {
            Lang.Set(code);
            UiFont.Reset();
            overlay.SaveShortcuts();
            BeginInvoke((MethodInvoker)Build);   // 不在下拉框自己的事件里拆掉它
            if (overlay.Toolbar != null) overlay.Toolbar.RefreshToolbar();
        }

        // 画布状态 → 所有控件 + 工具栏
        private void Sync()
        {
            foreach (Action a in syncs) a();
            if (overlay.Toolbar != null && !overlay.Toolbar.IsDisposed) overlay.Toolbar.RefreshToolbar();
        }

        // ---------------- 默认 ----------------
        private TabPage BuildDefaultTab()
        {
            TabPage p = new TabPage(Lang.T("默认"));
            p.Controls.Add(MakeHeading("画笔颜色", 12, 10));
            AddSwatches(p, 16, 34, overlay.Palette, delegate { return overlay.ColorIndex; }, overlay.SetColorIndex);

            p.Controls.Add(MakeHeading("线条粗细", 12, 76));
            TrackBar width = new TrackBar();
            width.Minimum = OverlayForm.MIN_WIDTH;
            width.Maximum = OverlayForm.MAX_WIDTH;
            width.TickStyle = TickStyle.None;
            width.SetBounds(12, 98, 240, 30);
            width.ValueChanged += delegate { if (!building && width.Value != overlay.PenWidth) { overlay.ChangeWidth(width.Value - overlay.PenWidth); Sync(); } };
            Label px = MakeLabel("", 258, 102);
            p.Controls.Add(width);
            p.Controls.Add(px);
            p.Controls.Add(MakeLabel("（F9 一键切换细 / 粗）", 310, 102));
            syncs.Add(delegate { width.Value = overlay.PenWidth; px.Text = overlay.PenWidth + " px"; });

            p.Controls.Add(MakeHeading("画笔工具", 12, 146));
            for (int i = 0; i < TOOL_NAMES.Length; i++)
            {
                int index = i;
                RadioButton tool = new RadioButton();
                tool.Appearance = Appearance.Button;
                tool.TextAlign = ContentAlignment.MiddleCenter;
                tool.Text = Lang.T(TOOL_NAMES[i]);
                tool.SetBounds(16 + i * 70, 168, 66, 28);
                tool.Click += delegate { overlay.SetToolIndex(index); Sync(); };
                p.Controls.Add(tool);
                syncs.Add(delegate { tool.Checked = overlay.ToolIndex == index; });
            }

            p.Controls.Add(MakeHeading("线条描边", 12, 208));
            CheckBox outline = new CheckBox();
            outline.Text = Lang.T("启用");
            outline.SetBounds(16, 232, 90, 26);
            outline.Click += delegate { overlay.OutlineOn = outline.Checked; Sync(); };
            p.Controls.Add(outline);
            AddSwatches(p, 110, 230, overlay.OutlineColors, delegate { return overlay.OutlineColorIndex; }, delegate(int i) { overlay.OutlineColorIndex = i; });
            NumericUpDown ow = new NumericUpDown();
            ow.Minimum = 1;
            ow.Maximum = 8;
            ow.SetBounds(230, 234, 56, 24);
            ow.ValueChanged += delegate { if (!building && (int)ow.Value != overlay.OutlineWidth) { overlay.OutlineWidth = (int)ow.Value; Sync(); } };
            p.Controls.Add(ow);
            p.Controls.Add(MakeLabel("px", 290, 238));
            syncs.Add(delegate { outline.Checked = overlay.OutlineOn; ow.Value = overlay.OutlineWidth; });

            p.Controls.Add(MakeHeading("画线效果", 12, 272));
            Panel preview = new Panel();
            preview.SetBounds(16, 296, 496, 90);
            preview.BackColor = Color.FromArgb(22, 92, 58);   // 台呢绿
            preview.Paint += delegate(object s, PaintEventArgs e) { PaintPenPreview(e.Graphics, preview.ClientRectangle); };
            p.Controls.Add(preview);
            syncs.Add(preview.Invalidate);

            p.Controls.Add(MakeNote("· 选中画法后就能直接画；连续直画用右键收笔，其它画法右键放弃这一笔。\n· Esc 清除全部画线，撤销键可在「快捷键」页自己设置。\n· 鼠标模式（F1）下不画线，鼠标交还给直播软件。", 16, 398));
            return p;
        }

        private void PaintPenPreview(Graphics g, Rectangle r)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Point[] pts = { new Point(r.Left + 30, r.Bottom - 25), new Point(r.Left + 180, r.Top + 25), new Point(r.Left + 330, r.Bottom - 25), new Point(r.Right - 30, r.Top + 30) };
            int w = overlay.PenWidth;
            if (overlay.OutlineOn)
                using (Pen o = new Pen(overlay.OutlineColor, w + overlay.OutlineWidth * 2))
                {
                    o.StartCap = o.EndCap = LineCap.Round; o.LineJoin = LineJoin.Round;
                    g.DrawLines(o, pts);
                }
            using (Pen pen = new Pen(overlay.CurrentColor, w))
            {
                pen.StartCap = pen.EndCap = LineCap.Round; pen.LineJoin = LineJoin.Round;
                g.DrawLines(pen, pts);
            }
            string caption = w + " px" + (overlay.OutlineOn ? " + " + Lang.T("描边") + " " + overlay.OutlineWidth + " px" : "");
            g.DrawString(caption, Font, Brushes.White, r.Left + 6, r.Top + 4);
        }

        // ---------------- 工具栏 ----------------
        private TabPage BuildToolbarTab()
        {
            TabPage p = new TabPage(Lang.T("工具栏"));
            p.Controls.Add(MakeHeading("工具栏底色", 12, 10));
            AddSwatches(p, 16, 34, overlay.ToolbarBacks, delegate { return overlay.ToolbarBackIndex; }, delegate(int i) { overlay.ToolbarBackIndex = i; });
            p.Controls.Add(MakeHeading("外框描边", 12, 76));
            AddSwatches(p, 16, 100, overlay.ToolbarLines, delegate { return overlay.ToolbarLineIndex; }, delegate(int i) { overlay.ToolbarLineIndex = i; });
            p.Controls.Add(MakeNote("· 底色决定工具栏整条的外观，选深色时图标会自动变成浅色，不会看不清。\n· 外框描边就是工具栏四周那一圈细线，8 种颜色可选。\n· 改完立即生效，并记在 shortcuts.ini 里，下次打开还是这套配色。", 16, 144));

            Button reset = new Button();
            reset.Text = Lang.T("恢复默认外观");
            reset.SetBounds(16, 236, 150, 30);
            reset.Click += delegate { overlay.ToolbarBackIndex = 1; overlay.ToolbarLineIndex = 0; Sync(); };
            p.Controls.Add(reset);

            p.Controls.Add(MakeHeading("实际效果", 12, 282));
            Panel preview = new Panel();
            preview.SetBounds(16, 306, 496, 44);
            preview.Paint += delegate(object s, PaintEventArgs e)
            {
                Graphics g = e.Graphics;
                g.Clear(overlay.ToolbarBack);
                using (Pen border = new Pen(overlay.ToolbarLine)) g.DrawRectangle(border, 0, 0, preview.Width - 1, preview.Height - 1);
                Color fg = ToolbarForm.IconColor(overlay.ToolbarDark);
                for (int i = 0; i < ToolbarForm.KINDS.Length; i++)
                    ToolbarForm.DrawIcon(g, ToolbarForm.KINDS[i], new Rectangle(8 + i * 32, 6, 32, 32), fg, overlay);
            };
            p.Controls.Add(preview);
            syncs.Add(preview.Invalidate);
            return p;
        }

        // ---------------- 快捷键 ----------------
        private TabPage BuildHotkeyTab()
        {
            TabPage p = new TabPage(Lang.T("快捷键"));
            p.Controls.Add(MakeNote("点击右侧键位即可改键，支持 Ctrl / Alt / Shift 组合键；空框表示未设置", 12, 10));
            for (int i = 0; i < overlay.Shortcuts.Count; i++)
            {
                string id = overlay.Shortcuts[i].Id;   // 恢复默认键位会换掉 Shortcut 对象, 每次按 Id 重新找
                int y = 38 + i * 28;
                p.Controls.Add(MakeLabel(overlay.Shortcuts[i].Name, 16, y + 4));
                Button box = new Button();
                box.Name = "key_" + id;
                box.SetBounds(200, y, 200, 26);
                box.Click += delegate { StartRecording(id, box); };
                p.Controls.Add(box);
                syncs.Add(delegate { box.Text = recording == id ? Lang.T("请按键…") : KeyText(overlay.FindShortcut(id)); });
            }

            CheckBox exclusive = new CheckBox();
            exclusive.Text = Lang.T("独占快捷键（防止被直播伴侣 / 浏览器 / 游戏抢走）");
            exclusive.SetBounds(16, 322, 490, 24);
            exclusive.Click += delegate { overlay.ExclusiveHotkeys = exclusive.Checked; Sync(); };
            p.Controls.Add(exclusive);
            p.Controls.Add(MakeNote("独占模式会把按键向系统注册，其他软件收不到这些按键；\n已被别的软件占用的按键会自动退回普通监听，功能照常可用。", 34, 348));

            Button reset = new Button();
            reset.Text = Lang.T("恢复默认键位");
            reset.SetBounds(16, 388, 150, 28);
            reset.Click += delegate { CancelRecording(); overlay.ResetShortcuts(); Sync(); };
            p.Controls.Add(reset);

            Status = MakeNote("", 16, 424);
            Status.AutoSize = false;   // 文字会变: 固定三行高, 自动换行
            Status.Size = new Size(490, 48);
            p.Controls.Add(Status);
            syncs.Add(delegate { exclusive.Checked = overlay.ExclusiveHotkeys; SyncStatus(); });
            return p;
        }

        internal static string KeyText(Shortcut sc)
        {
            if (sc.Key == Keys.None) return "";
            return (sc.Ctrl ? "Ctrl+" : "") + (sc.Shift ? "Shift+" : "") + (sc.Alt ? "Alt+" : "") + sc.Key;
        }

        private void SyncStatus()
        {
            Status.ForeColor = SystemColors.ControlText;
            if (recording != null) { Status.Text = Lang.T("录制中：按下要使用的按键，Esc 取消"); return; }
            string s;
            if (!overlay.ExclusiveHotkeys) s = Lang.T("当前：普通监听模式（不会抢占其他软件的按键）。若按下没反应，勾选上方独占。");
            else if (overlay.HotkeySkipped.Count > 0) s = Lang.F("当前：独占模式，已独占 {0} 个快捷键；{1} 走普通监听（不抢系统按键）。", overlay.HotkeyActiveCount, Names(overlay.HotkeySkipped));
            else s = Lang.F("当前：独占模式，已独占 {0} 个快捷键。", overlay.HotkeyActiveCount);
            if (overlay.ExclusiveHotkeys && overlay.HotkeyFailed.Count > 0)
            {
                s += Lang.F("\n已被其他软件占用：{0}，请改成 Ctrl+F1 这类组合键。", Names(overlay.HotkeyFailed));
                Status.ForeColor = Color.FromArgb(210, 40, 40);
            }
            Status.Text = s;
        }

        private static string Names(List<string> names)
        {
            string[] t = new string[names.Count];
            for (int i = 0; i < t.Length; i++) t[i] = Lang.T(names[i]);
            return string.Join(" / ", t);
        }

        // 录键: 画布不画线、快捷键让出来, 下一个非修饰键 (带着按住的 Ctrl / Shift / Alt) 就是新键位
        private void StartRecording(string id, Button box)
        {
            unblock.Stop();
            recording = id;
            overlay.InputBlocked = true;
            overlay.SuspendHotkeys();
            box.Focus();
            Sync();
        }

        private void EndRecording()
        {
            recording = null;
            unblock.Start();
            Sync();
        }

        private void CancelRecording()
        {
            if (recording == null) return;
            overlay.ApplyHotkeys();
            EndRecording();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (recording == null) return base.ProcessCmdKey(ref msg, keyData);
            Keys key = keyData & Keys.KeyCode;
            if (key == Keys.ShiftKey || key == Keys.ControlKey || key == Keys.Menu || key == Keys.LWin || key == Keys.RWin || key == Keys.None)
                return true;   // 只按了修饰键: 继续等
            if (key == Keys.Escape) { CancelRecording(); return true; }
            overlay.BindShortcut(recording, key, (keyData & Keys.Control) != 0, (keyData & Keys.Shift) != 0, (keyData & Keys.Alt) != 0);
            EndRecording();
            return true;
        }

        // ---------------- 使用说明 ----------------
        private TabPage BuildHelpTab()
        {
            TabPage p = new TabPage(Lang.T("使用说明"));
            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.Dock = DockStyle.Fill;
            flow.FlowDirection = FlowDirection.TopDown;
            flow.WrapContents = false;
            flow.AutoScroll = true;
            flow.Padding = new Padding(8);
            string[] parts = {
                "#台球画线  V1.0",
                "台球直播间全屏画线工具。画线层浮在直播画面最上层，屏幕采集 / 录屏可以同步显示。",
                "#怎么用",
                "1. 双击 {0}，屏幕下方出现工具栏，可用鼠标拖到任意位置。\n2. 点工具栏上的画法图标（或按 F2~F7），选中后就能在画面上直接画。\n3. 画错一笔先设好撤销键：到「快捷键」页点一下“撤销”输入框，再按你想用的键。\n4. 按 F1 切到“鼠标”，此时不画线，鼠标可以正常操作直播软件。\n5. 点工具栏齿轮 ⚙ 打开本窗口：颜色、粗细、快捷键、工具栏底色与描边都在这里改。\n6. 想让工具栏更配你的直播画面，就到「工具栏」页换底色和外框颜色。",
                "#六种画法",
                "自由画（F2）：按住左键随手涂画，适合圈人、圈球、画轨迹。\n连续直画（F3）：单击落一个点，逐段连成折线；画完右键收笔，线保留。\n单直画线（F4）：单击起点、再单击终点，两点之间连一条直线。\n箭头线（F5）：拖出带箭头的指示线，讲球路最直观。\n圆（F6）/ 方框（F7）：拖动或点两点确定范围。",
                "#默认快捷键",
                "F1 鼠标（不画）\u3000\u3000F2 自由画\u3000\u3000F3 连续直画\u3000\u3000F4 单直画线\nF5 箭头线\u3000\u3000F6 圆\u3000\u3000F7 方框\u3000\u3000F8 换颜色\u3000\u3000F9 细 / 粗\n撤销：默认留空（不绑定按键），可在「快捷键」页自己设置\u3000\u3000Esc 清除全部画线",
                "· 到「默认」页勾选“启用描边”，每条线外面会多一圈轮廓，浅色球桌、花背景上也看得清。\n· 描边颜色有黑 / 白 / 金三种，粗细 1~8 px 可调，和线条颜色、粗细一起实时预览。\n· 默认关闭，画出来是纯色线条；设置会记住，下次打开还是上次的样子。",
                "#支持什么电脑",
                "· 系统：Windows 7 / 8 / 8.1 / 10 / 11 均可（32 位、64 位都支持），推荐 Windows 10 / 11。\n· 运行库：需 .NET Framework 4.0 或以上；Win10 / Win11 系统自带 4.8，解压即可直接运行。\n· 屏幕：1280×720 起，1920×1080 及以上效果最好；多显示器也能用，画线层覆盖整个桌面。\n· 配置：纯 GDI+ 绘制，不占显卡，4G 内存的老机器、集成显卡都能流畅跑，不影响推流帧率。\n· 权限：普通用户即可运行；若直播伴侣 / OBS 是“以管理员身份运行”，本工具也要右键“以管理员身份运行”，否则画线层会被压在直播画面下面。\n· 不支持：Windows XP 及更早系统、macOS、Linux、手机和平板。",
                "#快捷键被别的软件抢走怎么办",
                "· 到「快捷键」标签勾选“独占快捷键”，本工具会向系统注册这些按键，直播伴侣、浏览器就抢不到了。\n· 若某个键已经被其他软件占用（状态栏会标红提示），把它改成 Ctrl+F1、Alt+1 这类组合键即可。\n· 不想抢键就用普通模式，直接点工具栏图标，功能完全一样。",
                "#直播 / 录制提示",
                "· 用 OBS、直播伴侣的“窗口采集 / 屏幕采集”直播整个屏幕，画线会一起被录进去。\n· 建议把工具栏拖到画面边缘，避免它出现在观众看到的画面里。\n· 关掉本工具（点工具栏红色 ×）画线就全部消失。",
            };
            foreach (string part in parts)
            {
                bool heading = part.StartsWith("#");
                Label l = new Label();
                l.AutoSize = true;
                l.MaximumSize = new Size(480, 0);
                l.Margin = new Padding(0, heading ? 10 : 2, 0, 2);
                l.Text = Lang.F(heading ? part.Substring(1) : part, Brand.ExeName);
                if (heading) l.Font = UiFont.Get(10.5f, FontStyle.Bold);
                flow.Controls.Add(l);
            }
            Label dev = new Label();
            dev.AutoSize = true;
            dev.Margin = new Padding(0, 14, 0, 8);
            dev.Text = Lang.F("开发者：{0}\u3000\u3000联系：{1}", Brand.Company, Brand.Email);
            flow.Controls.Add(dev);
            p.Controls.Add(flow);
            return p;
        }

        // ---------------- 版本更新 ----------------
        private TabPage BuildAboutTab()
        {
            TabPage p = new TabPage(Lang.T("版本更新"));
            Label name = MakeLabel(Brand.AppName, 20, 18);
            name.Font = UiFont.Get(16f, FontStyle.Bold);
            p.Controls.Add(name);
            p.Controls.Add(MakeLabel(Brand.Tagline, 22, 56));
            string[] rows = { "软件名称", "软件版本", "开发者", "联系人", "更新日期", "更新官网" };
            string[] values = { Lang.T(Brand.AppName), "V1.0", Brand.Company, Brand.Email, Lang.T("2026 年 11 月 28 日") };
            for (int i = 0; i < rows.Length; i++)
            {
                int y = 96 + i * 28;
                p.Controls.Add(MakeLabel(rows[i], 22, y));
                if (i < values.Length) { Label v = MakeLabel("", 140, y); v.Text = values[i]; p.Controls.Add(v); continue; }
                LinkLabel site = new LinkLabel();
                site.AutoSize = true;
                site.Location = new Point(140, y);
                site.Text = Brand.Site;
                site.LinkClicked += delegate { OpenSite(); };
                p.Controls.Add(site);
            }
            p.Controls.Add(MakeNote("· 官网可下载最新版本，升级时直接覆盖安装，快捷键和描边设置会自动保留。\n· 使用中遇到问题，欢迎把截图和现象发到上面的邮箱。", 22, 272));
            Label copy = MakeLabel("", 22, 340);
            copy.Text = Lang.F("© 2026 {0}\u3000保留所有权利", Brand.Company);
            p.Controls.Add(copy);
            return p;
        }

        internal static void OpenSite()
        {
#if LINUX
            try { Process.Start("xdg-open", Brand.SiteUrl); }   // Mono 在 Linux 上打不开网址, 交给桌面的 xdg-open
#else
            try { Process.Start(Brand.SiteUrl); }
#endif
            catch (Exception e) { Dbg.Log("open site fail " + e.Message); }
        }

        // ---------------- 小部件 ----------------
        private static Label MakeLabel(string zh, int x, int y)
        {
            Label l = new Label();
            l.AutoSize = true;
            l.Location = new Point(x, y);
            l.Text = Lang.T(zh);
            return l;
        }

        private static Label MakeHeading(string zh, int x, int y)
        {
            Label l = MakeLabel(zh, x, y);
            l.Font = UiFont.Get(9f, FontStyle.Bold);
            return l;
        }

        private static Label MakeNote(string zh, int x, int y)
        {
            Label l = MakeLabel(zh, x, y);
            l.MaximumSize = new Size(490, 0);
            l.ForeColor = SystemColors.GrayText;
            return l;
        }

        // 一排色块, 当前的打勾
        private void AddSwatches(Control parent, int x, int y, Color[] colors, Func<int> current, Action<int> pick)
        {
            for (int i = 0; i < colors.Length; i++)
            {
                int index = i;
                Button b = new Button();
                b.FlatStyle = FlatStyle.Flat;
                b.BackColor = colors[i];
                b.ForeColor = OverlayForm.Lum(colors[i]) < 0.55f ? Color.White : Color.Black;
                b.SetBounds(x + i * 34, y, 30, 30);
                b.Click += delegate { pick(index); Sync(); };
                parent.Controls.Add(b);
                syncs.Add(delegate { b.Text = current() == index ? "✓" : ""; });
            }
        }

        // ---------------- 命中区 / 关闭 ----------------
        private void UpdateHitBounds() { overlay.SettingsBounds = Visible ? Bounds : Rectangle.Empty; }
        protected override void OnMove(EventArgs e) { base.OnMove(e); UpdateHitBounds(); }
        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateHitBounds(); }
        protected override void OnVisibleChanged(EventArgs e) { base.OnVisibleChanged(e); UpdateHitBounds(); }
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            CancelRecording();
            unblock.Stop();
            unblock.Dispose();
            overlay.InputBlocked = false;
            overlay.SettingsBounds = Rectangle.Empty;
            base.OnFormClosed(e);
        }
    }
}
